/// <summary>
/// A special piece. The board reads its bombType to pick the blast: adjacent 3x3, row and
/// column, or every piece of one colour (a colour bomb takes the colour it is swapped with).
/// </summary>
public class Bomb : Piece
{
    public BombType bombType;
}
