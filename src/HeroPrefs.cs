using System;

/// <summary>
/// Saved progress of one hero. A class, so changes made through a lookup reach GamePlayerPrefs.
/// </summary>
[Serializable]
public class HeroPrefs
{
	public string id;
	public int unlock;
	public int level;
	public int selected;

	public HeroPrefs(string id, int unlock, int level, int selected)
	{
		this.id = id;
		this.unlock = unlock;
		this.level = level;
		this.selected = selected;
	}
}
