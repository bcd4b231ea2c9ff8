using System;

/// <summary>
/// Saved progress of one stage. id is the stage number within its land; boss is 0 normal, 1 boss,
/// 2 the land's final.
/// </summary>
[Serializable]
public class MapPrefs
{
	public int id;
	public int unlock;
	public int star;
	public int boss;

	public MapPrefs(int id, int unlock, int star, int boss)
	{
		this.id = id;
		this.unlock = unlock;
		this.star = star;
		this.boss = boss;
	}
}
