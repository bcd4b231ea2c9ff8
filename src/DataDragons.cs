using System;

/// <summary>
/// One dragon definition from data/dragons.json. cost[level] is the price of the next level.
/// </summary>
[Serializable]
public class DataDragons
{
	public int id;
	public int atk;
	public int intelli;
	public int maxLv;
	public int[] cost;
}
