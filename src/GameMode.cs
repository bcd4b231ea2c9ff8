/// <summary>
/// Difficulty: Hard keeps its stage progress in HardMapPrefs, Easy in MapPrefs.
/// </summary>
public enum GameMode
{
    Easy,
    Hard
}
