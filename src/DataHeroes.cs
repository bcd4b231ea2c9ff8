using System;

/// <summary>
/// One hero definition from data/heroes.json. star is 1..6, prop 1..4; damage is
/// atk + (level - 1) * intelli.
/// </summary>
[Serializable]
public class DataHeroes
{
	public string id;
	public string namae;
	public string desc;
	public string skillDesc;
	public string head_sprite_name;
	public int star;
	public int prop;
	public int atk;
	public int intelli;
	public int maxLv;
}
