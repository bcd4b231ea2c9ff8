using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// One board cell's background. It turns pointer events into the board's drag and tap input.
/// </summary>
public class Tile : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerUpHandler, IPointerClickHandler
{
    public int xIndex;
    public int yIndex;
    public TileType tileType;

    private Board board;

    public void Init(Board board, int x, int y)
    {
        this.board = board;
        xIndex = x;
        yIndex = y;
    }

    /// <summary>
    /// Only tiles of the same type can swap their pieces.
    /// </summary>
    public void SwapType(TileType type)
    {
        tileType = type;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        board.ClickTile(this);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        board.DragToTile(this);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        board.ReleaseTile();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        board.EnableSelected(this, transform);
    }
}
