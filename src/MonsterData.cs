using System;

/// <summary>
/// One spawn entry of a wave: the monster prefab id under monster_ingame/ and its lane (0..3).
/// </summary>
[Serializable]
public class MonsterData
{
    public string id;
    public int row;
}
