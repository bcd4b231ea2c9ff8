using System;

/// <summary>
/// One wave of a stage: its spawn time in seconds from the battle start and its monsters.
/// </summary>
[Serializable]
public class DataWave
{
    public float time;
    public MonsterData[] monsters;
}
