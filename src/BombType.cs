/// <summary>
/// Blast kinds a Bomb can carry: none, 3x3, row-and-column, colour.
/// </summary>
public enum BombType
{
    None,
    Adjacent,
    RowAndColumn,
    Color
}
