using System;

/// <summary>
/// One stage: id (index + 1), fence hp, number of gem kinds on the board, boss hero id ("" for
/// none) and its waves.
/// </summary>
[Serializable]
public class DataMaps
{
    public int id;
    public int hp;
    public int gem_num;
    public string boss_id = "";
    public DataWave[] waves;
}
