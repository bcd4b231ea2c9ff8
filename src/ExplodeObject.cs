using UnityEngine;

/// <summary>
/// One explosion record the board sends to GameManager.AddExplode: the piece, its world position,
/// its gem type, the bomb that set it off and the number of pieces in the match.
/// </summary>
public class ExplodeObject
{
    public Piece piece;
    public Vector2 position;
    public MatchValue type;
    public BombType bomb;
    public int number;
}
