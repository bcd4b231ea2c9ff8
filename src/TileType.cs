/// <summary>
/// A board tile's kind, as held in Tile.tileType and set by Tile.SwapType.
/// </summary>
public enum TileType
{
    Normal,
    Breakable
}
