using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Content of one board cell (a gem or a breakable). The board owns the grid; a piece knows its
/// coordinates, animates its own moves and re-registers itself in the grid when a move ends.
/// </summary>
public class Piece : MonoBehaviour
{
    public enum InterpType
    {
        CurveBack,
        SmootherStep
    }

    public enum PieceType
    {
        Normal,
        Breakable
    }

    public int xIndex;
    public int yIndex;
    public MatchValue matchValue;
    public PieceType pieceType;
    [HideInInspector]
    public bool isMatch;

    protected Board board;
    private Tweener moveTween;
    private int moveCount;
    // Set by DestroyPiece: a piece on its way out never writes itself back into the grid.
    private bool isDestroying;

    public bool IsMove { get; private set; }

    public void Init(Board board)
    {
        this.board = board;
    }

    public void SetCoord(int x, int y)
    {
        xIndex = x;
        yIndex = y;
    }

    /// <summary>
    /// IsMove is true as soon as this returns and false once the piece has arrived and been placed
    /// at (destX, destY) through board.PlacePiece. A new move replaces one still running.
    /// </summary>
    public void Move(int destX, int destY, float timeToMove, InterpType interpolation)
    {
        if (moveTween != null)
        {
            moveTween.Kill();
        }
        IsMove = true;
        int move = ++moveCount;
        Ease ease = (interpolation == InterpType.CurveBack) ? Ease.OutBack : Ease.Linear;
        moveTween = GetComponent<RectTransform>().DOAnchorPos(board.GetPositionPieceAt(destX, destY), timeToMove)
            .SetEase(ease)
            .OnComplete(() =>
            {
                moveTween = null;
                StartCoroutine(PlaceRoutine(move, destX, destY));
            });
    }

    /// <summary>
    /// Placing waits one frame after the tween, so a board routine waiting the same time runs
    /// first: pieces sliding into a new bomb are cleared from their own cells before they could
    /// be placed on the bomb's cell.
    /// </summary>
    IEnumerator PlaceRoutine(int move, int destX, int destY)
    {
        yield return null;
        if (move != moveCount)
        {
            yield break;
        }
        if (!isDestroying)
        {
            board.PlacePiece(this, destX, destY);
        }
        IsMove = false;
    }

    /// <summary>
    /// False for null, so empty neighbour slots never match. Works on prefab components too.
    /// </summary>
    public bool IsSameMatchValue(Piece other)
    {
        return other != null && other.matchValue == matchValue;
    }

    /// <summary>
    /// A breakable piece next to a match cracks open: the soil (Gem09, Gem10) or stone (Gem11,
    /// Gem12) effect plays, it shows its plain gem sprite (named like its MatchValue), becomes a
    /// Normal piece and its tile a Normal tile. Further calls do nothing.
    /// </summary>
    public void BreakPiece()
    {
        if (pieceType != PieceType.Breakable || board == null)
        {
            return;
        }
        pieceType = PieceType.Normal;

        GameObject efx = (matchValue == MatchValue.Gem09 || matchValue == MatchValue.Gem10) ? board.efxBreakSoilPrefab : board.efxBreakStonePrefab;
        board.MakeEfx(efx, xIndex, yIndex, Board.TILE_WIDTH / 2, Board.TILE_HEIGHT / 2);

        Sprite sprite = board.GetPieceSprite(matchValue.ToString());
        Image image = GetComponent<Image>();
        if (sprite != null && image != null)
        {
            image.sprite = sprite;
        }

        Tile[,] tiles = board.GetTiles();
        if (board.IsWithinBounds(xIndex, yIndex) && tiles[xIndex, yIndex] != null)
        {
            tiles[xIndex, yIndex].SwapType(TileType.Normal);
        }
    }

    /// <summary>
    /// The piece stays visible for delay seconds, then its object is destroyed.
    /// </summary>
    public void DestroyPiece(float delay = 0f)
    {
        isDestroying = true;
        if (delay > 0f)
        {
            StartCoroutine(DestroyRoutine(delay));
        }
        else
        {
            Destroy(gameObject);
        }
    }

    IEnumerator DestroyRoutine(float delay)
    {
        yield return new WaitForSeconds(delay);
        Destroy(gameObject);
    }
}
