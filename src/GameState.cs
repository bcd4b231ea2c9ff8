/// <summary>
/// Battle phase held in GameData.GameState, which starts at GAME.
/// </summary>
public enum GameState
{
    GAME,
    FINISH
}
