using System;

/// <summary>
/// Saved progress of one dragon; id is also its position in GamePlayerPrefs.DragonPrefs.
/// </summary>
[Serializable]
public class DragonPrefs
{
	public int id;
	public int unlock;
	public int level;

	public DragonPrefs(int id, int unlock, int level)
	{
		this.id = id;
		this.unlock = unlock;
		this.level = level;
	}
}
