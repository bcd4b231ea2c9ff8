/*
 * Runs a match-3 grid six cells wide in x and seven tall in y, with y = 0 at the bottom, holding
 * UI tiles in m_Tiles and pieces in m_Pieces and turning input into swaps, matches, special bombs,
 * clears and refills. Input comes by drag (ClickTile, DragToTile, ReleaseTile) or by two taps and
 * the bomb item (EnableSelected), and SwitchTilesRoutine decides whether a swap scores, is undone
 * or sets off bombs. Score work is queued as ExplodeObject records and handed to GameManager when
 * pieces are cleared, while new bombs wait in m_BombPices until the clear that made them is done.
 * ClearAndRefillBoardRoutine repeats clear, collapse toward y = 0 and refill from above until
 * FindAllMatches finds nothing, and sets m_InputEnable back to true only when it ends. Tutorial
 * setups lay fixed gems for scripted swaps, and in Hard mode a timer pushes pieces upward, adds
 * breakable pieces on the bottom row and calls GM.Lose when ContainsBreak finds them on the top
 * row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using UniRx;

/// <summary>
/// Expects GM, both parents and the prefab arrays to be set in the Inspector; the piece and bomb
/// lookups index the arrays directly, and the tutorial and Hard-mode paths call GM.
/// </summary>
public class Board : MonoBehaviour
{
    [SerializeField]
    private GameManager GM;
    /// <summary>
    /// (41, 41) is half of an 82-unit tile. Tiles, pieces, bombs and hints are all placed at (x *
    /// 82, y * 82) plus this offset, so cell (0, 0) lands at (41, 41) and cell (5, 6) at (451,
    /// 533).
    /// </summary>
    [HideInInspector]
    public Vector2 PIVOT_OFFSET = new Vector2(41, 41);
    [Header("Setting")]
    [SerializeField]
    private Transform tilesParent = null;
    [SerializeField]
    private Transform piecesParent = null;

    [Header("Tile Prefabs")]
    [SerializeField]
    private RectTransform rtSelected;
    [SerializeField]
    private GameObject hintPrefab = null;
    [SerializeField]
    private GameObject tileNormalPrefab = null;
    [SerializeField]
    private GameObject tileBreakPrefab = null;

    [Header("Piece Prefabs")]
    [SerializeField]
    private GameObject[] m_GemPiecePrefabs = null;
    /// <summary>
    /// MakeBreak draws from indices 0 to Constant.MaximumBreakPieces - 1, so the array must hold at
    /// least that many entries.
    /// </summary>
    [SerializeField]
    private GameObject[] m_BreakPiecePrefabs = null;
    /// <summary>
    /// DropBomb indexes this by the integer value of the matched piece's MatchValue, so entry n is
    /// the bomb made from gems whose MatchValue casts to n.
    /// </summary>
    [SerializeField]
    private GameObject[] m_RowAndColumnBombPrefabs = null;
    /// <summary>
    /// Indexed the same way as m_RowAndColumnBombPrefabs; DropBomb picks from it for a straight
    /// line of exactly four.
    /// </summary>
    [SerializeField]
    private GameObject[] m_AdjacentBombPrefabs = null;
    [SerializeField]
    private GameObject colorBombPrefab = null;

    [Header("Efx Prefabs")]
    [SerializeField]
    private GameObject efxFirePrefab = null;
    [SerializeField]
    private GameObject efxDarkPrefab = null;
    [SerializeField]
    private GameObject efxCirleLight = null;
    [SerializeField]
    private GameObject efxVerticalLightPrefab = null;
    [SerializeField]
    private GameObject efxHorizontalLightPrefab = null;
    [SerializeField]
    public GameObject efxBreakSoilPrefab = null;
    [SerializeField]
    public GameObject efxBreakStonePrefab = null;

    /// <summary>
    /// Searched by name in GetPieceSprite; when names repeat, the first entry wins.
    /// </summary>
    [SerializeField]
    public PieceSprite[] pieceSprites;

    /// <summary>
    /// Rows bounds the x index (0 to 5) and Colums bounds the y index (0 to 6); every array, loop
    /// and IsWithinBounds check uses them in that order, so the grids are [x, y] with 42 cells.
    /// </summary>
    public const int Rows = 6;
    public const int Colums = 7;
    public const int TILE_WIDTH = 82;
    public const int TILE_HEIGHT = 82;

    /// <summary>
    /// Durations handed to Piece.Move and DestroyPiece; CollapseBombTime is also the pause
    /// ClearAndCollapseRoutine takes before clearing four or more pieces, and CollapseMoveTime the
    /// wait in CollapseToBomb.
    /// </summary>
    public const float SwapTime = 0.1f;
    /// <summary>
    /// New pieces start at y = 7, one step above the top valid index 6, and slide down to their
    /// cell; an offset of 0 means a piece is placed without that slide.
    /// </summary>
    public const int FillYOffset = 7;
    public const float FillMoveTime = 0.3f;
    public const float CollapseMoveTime = 0.25f;
    public const float CollapseBombTime = 0.25f;
    /// <summary>
    /// Seconds of accumulated Update time between Hard-mode pull-ups, compared against
    /// m_ReversTimeCount.
    /// </summary>
    public const float ReversTime = 25;

    /// <summary>
    /// Fixed gems laid by SetupPieces before the random fill; each entry's z is passed on as its
    /// drop offset, and null entries are skipped.
    /// </summary>
    public StartingObject[] startingPieces;

    /// <summary>
    /// Score records queued by AddExplodeObject during match finding, then passed to
    /// GameManager.AddExplode and emptied by the list form of ClearPieceAt.
    /// </summary>
    protected List<ExplodeObject> explodePieces;
    GameObject m_ClickedBomb;
    GameObject m_TargetBomb;
    /// <summary>
    /// Holds the last result of DropBomb inside FindMatchesAt; non-null results are also queued in
    /// m_BombPices.
    /// </summary>
    GameObject m_AutomaticBomb;
    //Cache bomb when drop automatic bomb, then explode after clear board
    List<GameObject> m_BombPices;
   
    /// <summary>
    /// Hint markers parented under tilesParent; ClearHint destroys them all and empties the list.
    /// </summary>
    List<GameObject> m_HintObjects;
    
    Tile m_ClickedTile;
    Tile m_TargetTile;
    /// <summary>
    /// Tiles by [x, y], filled by MakeTile; a tile's tileType decides whether IsNextTo lets two
    /// cells swap.
    /// </summary>
    Tile[,] m_Tiles;
    /// <summary>
    /// Pieces by [x, y]; every match, collapse, bomb and hint search reads this array, and an empty
    /// cell is null.
    /// </summary>
    Piece[,] m_Pieces;

    /// <summary>
    /// Armed by BombBoard; while true, the next accepted tap clears a 3 by 3 block instead of
    /// selecting. Both reactive properties are created in Awake and are null before it.
    /// </summary>
    public BoolReactiveProperty m_IsBombed;
    /// <summary>
    /// The shared input gate: taps and drags are ignored while it is false. Input callers set it
    /// false before a swap, and FillNewBoardRoutine, ClearAndRefillBoardRoutine,
    /// CollapsePullUpRoutine, the undo branch of SwitchTilesRoutine and the tutorial setups set it
    /// true again.
    /// </summary>
    public BoolReactiveProperty m_InputEnable;

    /// <summary>
    /// Two-tap selection state: after the first tap m_IsDoubleSelect is true and m_TileTemp holds
    /// that tile; the second tap always resets both.
    /// </summary>
    [HideInInspector]
    bool m_IsDoubleSelect = false;
    Tile m_TileTemp;
    /// <summary>
    /// Seconds counted in Hard mode; reset to 0 only when a pull-up actually starts.
    /// </summary>
    float m_ReversTimeCount;

    /// <summary>
    /// Returns the board's own array, so changes made through it alter m_Tiles.
    /// </summary>
    public Tile[,] GetTiles() 
    {
        return m_Tiles;
    }

    /// <summary>
    /// Linear search by name; returns the first matching sprite, or null when no entry has that
    /// name.
    /// </summary>
    public Sprite GetPieceSprite(string spriteName) 
    {
        for (int index = 0; index < pieceSprites.Length; index++)
        {
            if(pieceSprites[index].name == spriteName)
            {
                return pieceSprites[index].sprite;
            }
        }
        return null;
    }

    /// <summary>
    /// Creates the grids, lists and reactive properties, so other scripts must not read m_IsBombed
    /// or m_InputEnable before this runs; input starts disabled until a setup or fill turns it on.
    /// </summary>
    void Awake()
    {
        m_Tiles = new Tile[Rows, Colums];
        m_Pieces = new Piece[Rows, Colums];
        m_BombPices = new List<GameObject>();
        m_HintObjects = new List<GameObject>();
        explodePieces = new List<ExplodeObject>();

        m_IsBombed = new BoolReactiveProperty(false);
        m_InputEnable = new BoolReactiveProperty(false);

        m_IsDoubleSelect = false;
    }

    /// <summary>
    /// Lays three copies of gem 0 at (0,6), (1,5) and (2,5) on an otherwise random board; swapping
    /// (0,6) with (0,5), as OnTutorial3 does, lines all three up on y = 5. The fill uses offset 0
    /// so nothing drops in, input is left off, and StartTutorial3 is the later step that adds hints
    /// and turns input on.
    /// </summary>
    public void SetupTutorial3()
    {
        // IsTutorial makes ClearAndCollapseRoutine stop right after clearing, with no collapse,
        // refill or chain scan.
        GameData.instance.IsTutorial = true;
        ClearBoard();
        //Create arrangement exploding able
        startingPieces = new StartingObject[]
        {
            new StartingObject(m_GemPiecePrefabs[0], 0, 6),
            new StartingObject(m_GemPiecePrefabs[0], 1, 5),
            new StartingObject(m_GemPiecePrefabs[0], 2, 5)
        };
        SetupTiles();
        SetupPieces();
        FillNewBoard(0);
        m_InputEnable.Value = false;
    }

    /// <summary>
    /// Gem 1 at (0,4), (1,4), (3,4) and (2,5): swapping (2,5) with (2,4) makes a straight line of
    /// four on y = 4, which DropBomb turns into an adjacent bomb. Enemies are stopped, a hint is
    /// placed over each fixed gem, and tutorial 4 is shown at the piece on (2,5) with OnTutorial4
    /// and OnCompleteTutorial4 as its callbacks.
    /// </summary>
    public void SetupTutorial4()
    {
        GameData.instance.IsTutorial = true;
        ClearBoard();
        //Create arrangement exploding able
        startingPieces = new StartingObject[]
        {
            new StartingObject(m_GemPiecePrefabs[1], 0, 4),
            new StartingObject(m_GemPiecePrefabs[1], 1, 4),
            new StartingObject(m_GemPiecePrefabs[1], 2, 5),
            new StartingObject(m_GemPiecePrefabs[1], 3, 4)
        };
        SetupTiles();
        SetupPieces();
        FillNewBoard(0);
        GM.StopEnemies();
        for (int i = 0; i < startingPieces.Length; i++)
        {
            GameObject clone = Instantiate(hintPrefab);
            clone.name = "Hint (" + startingPieces[i].x + "," + startingPieces[i].y + ")";
            clone.transform.SetParent(tilesParent, false);
            clone.GetComponent<RectTransform>().anchoredPosition = new Vector2(startingPieces[i].x * TILE_WIDTH, startingPieces[i].y * TILE_HEIGHT) + PIVOT_OFFSET;
            m_HintObjects.Add(clone);
        }
        GameData.instance.tutorials.GetTutorial(4).Show(OnTutorial4, m_Pieces[2, 5].transform.position, OnCompleteTutorial4, 1);
        m_InputEnable.Value = true;
    }

    /// <summary>
    /// Gem 2 forms a T around (2,3): (1,3) and (3,3) beside it, (2,1) and (2,2) below, and the
    /// moving gem at (2,4). Swapping (2,4) with (2,3) gives five pieces in which (2,3) has
    /// neighbours along both x and y, so IsCorner is true and DropBomb makes a row-and-column bomb.
    /// </summary>
    public void SetupTutorial5()
    {
        GameData.instance.IsTutorial = true;
        ClearBoard();
        //Create arrangement exploding able
        startingPieces = new StartingObject[]
        {
            new StartingObject(m_GemPiecePrefabs[2], 2, 4),
            new StartingObject(m_GemPiecePrefabs[2], 1, 3),
            new StartingObject(m_GemPiecePrefabs[2], 3, 3),
            new StartingObject(m_GemPiecePrefabs[2], 2, 1),
            new StartingObject(m_GemPiecePrefabs[2], 2, 2)
        };
        SetupTiles();
        SetupPieces();
        FillNewBoard(0);
        GM.StopEnemies();
        for (int i = 0; i < startingPieces.Length; i++)
        {
            GameObject clone = Instantiate(hintPrefab);
            clone.name = "Hint (" + startingPieces[i].x + "," + startingPieces[i].y + ")";
            clone.transform.SetParent(tilesParent, false);
            clone.GetComponent<RectTransform>().anchoredPosition = new Vector2(startingPieces[i].x * TILE_WIDTH, startingPieces[i].y * TILE_HEIGHT) + PIVOT_OFFSET;
            m_HintObjects.Add(clone);
        }
        GameData.instance.tutorials.GetTutorial(5).Show(OnTutorial5, m_Pieces[2, 4].transform.position, OnCompleteTutorial5, 1);
        m_InputEnable.Value = true;
    }

    /// <summary>
    /// Gem 2 at (1,4), (2,4), (4,4), (5,4) and (3,5): swapping (3,5) with (3,4) fills the gap and
    /// makes five in a row on y = 4, which is not a corner, so DropBomb makes a colour bomb.
    /// </summary>
    public void SetupTutorial6()
    {
        GameData.instance.IsTutorial = true;
        ClearBoard();
        //Create arrangement exploding able
        startingPieces = new StartingObject[]
        {
            new StartingObject(m_GemPiecePrefabs[2], 3, 5),
            new StartingObject(m_GemPiecePrefabs[2], 1, 4),
            new StartingObject(m_GemPiecePrefabs[2], 2, 4),
            new StartingObject(m_GemPiecePrefabs[2], 4, 4),
            new StartingObject(m_GemPiecePrefabs[2], 5, 4)
        };
        SetupTiles();
        SetupPieces();
        FillNewBoard(0);
        GM.StopEnemies();
        for (int i = 0; i < startingPieces.Length; i++)
        {
            GameObject clone = Instantiate(hintPrefab);
            clone.name = "Hint (" + startingPieces[i].x + "," + startingPieces[i].y + ")";
            clone.transform.SetParent(tilesParent, false);
            clone.GetComponent<RectTransform>().anchoredPosition = new Vector2(startingPieces[i].x * TILE_WIDTH, startingPieces[i].y * TILE_HEIGHT) + PIVOT_OFFSET;
            m_HintObjects.Add(clone);
        }
        GameData.instance.tutorials.GetTutorial(6).Show(OnTutorial6, m_Pieces[3, 5].transform.position, OnCompleteTutorial6, 1);
        m_InputEnable.Value = true;
    }

    /// <summary>
    /// Empties the board and sets every startingPieces entry to null, which SetupPieces skips, so
    /// the board is refilled entirely at random with pieces dropping from y = 7. Existing tiles
    /// stay because SetupTiles only fills empty slots.
    /// </summary>
    public void SetupTutorialFinal()
    {
        ClearBoard();
        System.Array.Clear(startingPieces, 0, startingPieces.Length);
        SetupTiles();
        SetupPieces();
        FillNewBoard(FillYOffset);
    }

    /// <summary>
    /// Places a hint over each fixed gem of SetupTutorial3 and shows tutorial 3 at the piece on
    /// (0,6); it relies on startingPieces still holding that tutorial's entries.
    /// </summary>
    public void StartTutorial3() 
    {
        for (int i = 0; i < startingPieces.Length; i++)
        {
            GameObject clone = Instantiate(hintPrefab);
            clone.name = "Hint (" + startingPieces[i].x + "," + startingPieces[i].y + ")";
            clone.transform.SetParent(tilesParent, false);
            clone.GetComponent<RectTransform>().anchoredPosition = new Vector2(startingPieces[i].x * TILE_WIDTH, startingPieces[i].y * TILE_HEIGHT) + PIVOT_OFFSET;
            m_HintObjects.Add(clone);
        }
        GameData.instance.tutorials.GetTutorial(3).Show(OnTutorial3, m_Pieces[0, 6].transform.position, OnCompleteTutorial3, 1);
        m_InputEnable.Value = true;
    }

    /// <summary>
    /// Scripted swap for tutorial 3; it starts the swap routine directly, so it does not depend on
    /// m_InputEnable.
    /// </summary>
    void OnTutorial3() 
    {
        StartCoroutine(SwitchTilesRoutine(m_Tiles[0, 6], m_Tiles[0, 5]));
    }

    /// <summary>
    /// Same shape in all four completion callbacks: block input, remove the hint markers and
    /// restart enemies, which tutorials 4 to 6 stopped in their setups.
    /// </summary>
    void OnCompleteTutorial3() 
    {
        m_InputEnable.Value = false;
        ClearHint();
        GM.StartEnemies();
    }

    /// <summary>
    /// Swaps (2,5) with (2,4), the move that completes the line of four from SetupTutorial4.
    /// </summary>
    void OnTutorial4()
    {
        StartCoroutine(SwitchTilesRoutine(m_Tiles[2, 5], m_Tiles[2, 4]));
    }

    void OnCompleteTutorial4()
    {
        m_InputEnable.Value = false;
        ClearHint();
        GM.StartEnemies();
    }

    /// <summary>
    /// Swaps (2,4) with (2,3), completing the T of five from SetupTutorial5.
    /// </summary>
    void OnTutorial5()
    {
        StartCoroutine(SwitchTilesRoutine(m_Tiles[2, 4], m_Tiles[2, 3]));
    }

    void OnCompleteTutorial5()
    {
        m_InputEnable.Value = false;
        ClearHint();
        GM.StartEnemies();
    }

    /// <summary>
    /// Swaps (3,5) with (3,4), completing the five in a row from SetupTutorial6.
    /// </summary>
    void OnTutorial6()
    {
        StartCoroutine(SwitchTilesRoutine(m_Tiles[3, 5], m_Tiles[3, 4]));
    }

    void OnCompleteTutorial6()
    {
        m_InputEnable.Value = false;
        ClearHint();
        GM.StartEnemies();
    }

    /// <summary>
    /// Gives the tutorial 3 board until that tutorial is marked complete; afterwards every start
    /// gets a normal random board that drops in from above.
    /// </summary>
    public void StartBoard() 
    {
        if(!GameData.instance.tutorials.GetTutorial(3).IsComplete)
        {
            SetupTutorial3();
        }
        else
        {
            SetupBoard();
        }
    }

    /// <summary>
    /// Once the game state is FINISH nothing here runs. In Hard mode the timer keeps counting while
    /// input is off, so a pull-up that falls due during a swap or cascade fires on the first frame
    /// input is back; at 26 s with a cascade running it waits, then fires and resets to 0.
    /// </summary>
    void Update()
    {
        if(GameData.instance.GameState.Value == GameState.FINISH)
        {
            return;
        }
        //Automatic pull up in hard mode
        if (GameData.instance.currentMode.Value == GameMode.Hard)
        {
            m_ReversTimeCount += Time.deltaTime;
            if (m_ReversTimeCount >= ReversTime && m_InputEnable.Value)
            {
                // Input goes off before PullUp so no swap can start while pieces shift;
                // CollapsePullUpRoutine turns it back on.
                m_InputEnable.Value = false;
                m_ReversTimeCount = 0.0f;
                PullUp();
            }
        }
    }

    /// <summary>
    /// Destroys every hint marker and empties the list; a null or empty list is left alone.
    /// </summary>
    void ClearHint() 
    {
        if(m_HintObjects != null && m_HintObjects.Count > 0)
        {
            foreach (var item in m_HintObjects)
            {
                Destroy(item);
            }
            m_HintObjects.Clear();
        }
    }

    void SetupBoard()
    {
        SetupTiles();
        SetupPieces();
        FillNewBoard(FillYOffset);
    }

    /// <summary>
    /// Instantiates the prefab, names and positions it at its cell and calls Tile.Init; only
    /// in-bounds coordinates are stored in m_Tiles, though the object is created either way.
    /// </summary>
    void MakeTile(GameObject prefab, int x, int y, int z = 0)
    {
        if (prefab != null)
        {
            GameObject tile = Instantiate(prefab) as GameObject;
            tile.name = "Tile (" + x + "," + y + ")";
            tile.transform.SetParent(tilesParent, false);
            tile.GetComponent<RectTransform>().anchoredPosition = new Vector2(x * TILE_WIDTH, y * TILE_HEIGHT) + PIVOT_OFFSET;
            tile.GetComponent<Tile>().Init(this, x, y);
            if (IsWithinBounds(x, y))
            {
                m_Tiles[x, y] = tile.GetComponent<Tile>();
            }
        }
    }

    /// <summary>
    /// The prefab argument must already be an instance: callers pass Instantiate results, and this
    /// names and reparents that object. PlacePiece registers it at (x, y) first; with a non-zero
    /// offset it is then moved up to y = falseYOffset and slid back down over FillMoveTime, so
    /// offset 7 at x = 2 starts it at (205, 615).
    /// </summary>
    void MakeGemPiece(GameObject prefab, int x, int y, int falseYOffset = 0)
    {
        if (prefab != null)
        {
            prefab.name = "Piece (" + x + "," + y + ")";
            prefab.transform.SetParent(piecesParent, false);
            PlacePiece(prefab.GetComponent<Piece>(), x, y);
            if (falseYOffset != 0)
            {
                prefab.GetComponent<RectTransform>().anchoredPosition = 
                    new Vector2(x * TILE_WIDTH, falseYOffset * TILE_HEIGHT) + PIVOT_OFFSET;
                prefab.GetComponent<Piece>().Move
                    (x, y, FillMoveTime, Piece.InterpType.CurveBack);
            }
        }
    }

	/// <summary>
	/// Creates and positions a bomb and gives it its coordinates but does not write it into
	/// m_Pieces; ActivateBomb or the caller does that. Returns null for a null prefab or an
	/// out-of-bounds cell.
	/// </summary>
	GameObject MakeBomb(GameObject prefab, int x, int y)
	{
        if (prefab != null && IsWithinBounds(x, y))
		{
			GameObject bomb = Instantiate(prefab);
			bomb.name = "Bomb (" + x + "," + y + ")";
			bomb.transform.SetParent(piecesParent, false);
			bomb.GetComponent<RectTransform>().anchoredPosition = 
				new Vector2(x * TILE_WIDTH, y * TILE_HEIGHT) + PIVOT_OFFSET;
			bomb.GetComponent<Bomb>().Init(this);
			bomb.GetComponent<Bomb>().SetCoord(x, y);
            return bomb;
		}
        return null;
    }

    /// <summary>
    /// Put prefab into tile map with position and offset
    /// </summary>
    public GameObject MakeEfx(GameObject prefab, int x, int y, int offsetX = 0, int offsetY = 0)
    {
        if (prefab != null)
        {
            GameObject efx = Instantiate(prefab) as GameObject;
            efx.name = "Efx (" + x + "," + y + ")";
            efx.transform.SetParent(tilesParent, false);
            // Unlike pieces, no PIVOT_OFFSET is added. Callers pass half a tile as an offset when
            // the effect must be centred on a cell.
            efx.GetComponent<RectTransform>().anchoredPosition = 
                new Vector2(x * TILE_WIDTH + offsetX, y * TILE_HEIGHT + offsetY); 
            return efx;
        }
        return null;
    }

    /// <summary>
    /// Creates a normal tile only where m_Tiles is still empty, so calling it again after a
    /// tutorial keeps the existing tiles.
    /// </summary>
    void SetupTiles()
    {
        for (int i = 0; i < Rows; i++)
        {
            for (int j = 0; j < Colums; j++)
            {
                if (m_Tiles[i, j] == null && tileNormalPrefab != null)
                {
                    MakeTile(tileNormalPrefab, i, j, 0);
                }
            }
        }
    }

    /// <summary>
    /// Instantiates each non-null starting gem with its z as drop offset, then adds the Hard-mode
    /// breakable row; fixed gems go in first so the random fill that follows leaves their cells
    /// alone.
    /// </summary>
    void SetupPieces()
    {
        foreach (StartingObject start in startingPieces)
        {
            if (start != null)
            {
                GameObject piece = Instantiate(start.prefab) as GameObject;
                MakeGemPiece(piece, start.x, start.y, start.z);
            }
        }
        MakeBreak();
    }

    /// <summary>
    /// Only in Hard mode: each empty cell on the bottom row gets a random breakable piece and its
    /// tile is switched to Breakable. Returns the new pieces, or null in any other mode, so that
    /// result may only be waited on in Hard mode.
    /// </summary>
    List<Piece> MakeBreak()
    {
        if(GameData.instance.currentMode.Value == GameMode.Hard)
        {
            List<Piece> pieces = new List<Piece>();
            for (int i = 0; i < Rows; i++)
            {
                // The inner loop covers only j = 0, the bottom row.
                for (int j = 0; j < 1; j++)
                {
                    if (m_Pieces[i, j] == null)
                    {
                        Piece piece = GetRandomBreakPiece();

                        if (IsWithinBounds(i, j))
                        {
                            GameObject newPiece = Instantiate(piece.gameObject);
                            MakeGemPiece(newPiece, i, j, 0);
                            m_Tiles[i, j].SwapType(TileType.Breakable);
                            pieces.Add(newPiece.GetComponent<Piece>());
                        }
                    }
                }
            }
            return pieces;
        }
        return null;
    }

    /// <summary>
    /// Picks an index from 0 to gem_num - 1; a missing entry is logged but still returned.
    /// </summary>
    GameObject GetRandomGemPiece()
    {
        int piece = UnityEngine.Random.Range(0, GM.DataMap.gem_num);

        if (m_GemPiecePrefabs[piece] == null)
        {
            Debug.LogWarning("BOARD: " + piece + " does not contain a valid GameTile prefab!");
        }

        return m_GemPiecePrefabs[piece];
    }

    /// <summary>
    /// Same draw over the break prefabs, bounded by Constant.MaximumBreakPieces, returning the
    /// prefab's Piece component rather than an instance.
    /// </summary>
    Piece GetRandomBreakPiece()
    {
        int piece = UnityEngine.Random.Range(0, Constant.MaximumBreakPieces);

        if (m_BreakPiecePrefabs[piece] == null)
        {
            Debug.LogWarning("BOARD: " + piece + " does not contain a valid GameTile prefab!");
        }

        return m_BreakPiecePrefabs[piece].GetComponent<Piece>();
    }

    /// <summary>
    /// Same draw as GetRandomGemPiece, but returns the prefab's Piece so FillNewBoardRoutine can
    /// compare match values before anything is instantiated.
    /// </summary>
    Piece GetRandomPiece()
    {
        int piece = UnityEngine.Random.Range(0, GM.DataMap.gem_num);

        if (m_GemPiecePrefabs[piece] == null)
        {
            Debug.LogWarning("BOARD: " + piece + " does not contain a valid GameTile prefab!");
        }

        return m_GemPiecePrefabs[piece].GetComponent<Piece>();
    }

    /// <summary>
    /// Create special piece wwhen the piece number condition is satisfied, than explode peice 
    /// </summary>
    GameObject DropBomb(int x, int y, List<Piece> pieces, MatchValue matchValue)
	{
        GameObject bomb = null;
        // Fewer than four pieces make no bomb. Shape is checked before count: any corner gives a
        // row-and-column bomb even with five or more, a straight five or more gives a colour bomb,
        // and a straight four an adjacent bomb. Each branch also starts CollapseToBomb, and a
        // missing prefab entry leaves the result null.
        if (pieces.Count >= 4)
        {
            if (IsCorner(pieces))
            {
                //Generate when the pieces contain a corner 
                //Create bomb vertical and horizontal
                if (m_RowAndColumnBombPrefabs[(int)matchValue] != null)
                {
                    StartCoroutine(CollapseToBomb(x, y, pieces));
                    bomb = MakeBomb(m_RowAndColumnBombPrefabs[(int)matchValue], x, y);
                }
            }
            else if (pieces.Count >= 5)
            {
                //Generate when are five or more peice
                //Create bomb color
                if (colorBombPrefab != null)
                {
                    StartCoroutine(CollapseToBomb(x, y, pieces));
                    bomb = MakeBomb(colorBombPrefab, x, y);
                }
            }
            else
            {
                //Generate when are four peice
                //Create bomb explode after explode current bomb 
                if (m_AdjacentBombPrefabs[(int)matchValue] != null)
                {
                    StartCoroutine(CollapseToBomb(x, y, pieces));
                    bomb = MakeBomb(m_AdjacentBombPrefabs[(int)matchValue], x, y);
                }
            }
        }
        return bomb;
    }

    /// <summary>
    /// Spawns visual effects only and changes no board state. Adjacent puts a fire effect on each
    /// listed piece's cell and Color a dark effect on each; RowAndColumn uses only x and y, and any
    /// other type spawns nothing.
    /// </summary>
    void DropEfx(int x, int y, List<Piece> pieces, BombType bombType)
    {
        if (bombType == BombType.Adjacent)
        {
            foreach (Piece item in pieces)
            {
                if (item != null)
                {
                    MakeEfx(efxFirePrefab, item.xIndex, item.yIndex, 0, 0);
                }
            }
        }
        else if (bombType == BombType.RowAndColumn)
        {
            // The vertical light is laid from the bottom cell of column x and the horizontal one
            // from the left cell of row y. Each is centred with a half-tile offset along its own axis.
            MakeEfx(efxVerticalLightPrefab, x, 0, TILE_WIDTH / 2, 0);
            MakeEfx(efxHorizontalLightPrefab, 0, y, 0, TILE_HEIGHT / 2);
            MakeEfx(efxCirleLight, x, y, TILE_WIDTH / 2, TILE_HEIGHT / 2);
        }
        else if (bombType == BombType.Color)
        {
            foreach (Piece item in pieces)
            {
                MakeEfx(efxDarkPrefab, item.xIndex, item.yIndex, 0, 0);
            }
        }
    }

    /// <summary>
    /// True for 0 &lt;= x &lt; 6 and 0 &lt;= y &lt; 7; (5, 6) is inside and (6, 0) is not.
    /// </summary>
    public bool IsWithinBounds(int x, int y)
    {
        return (x >= 0 && x < Rows && y >= 0 && y < Colums);
    }

    /// <summary>
    /// Snaps the piece to its cell, initialises it, sets its coordinates and stores it in m_Pieces
    /// when in bounds, overwriting whatever reference was there without destroying it. A null piece
    /// is only logged.
    /// </summary>
    public void PlacePiece(Piece piece, int x, int y)
    {
        if (piece == null)
        {
            Debug.LogWarning("BOARD:  Invalid Piece!");
            return;
        }

        piece.GetComponent<RectTransform>().anchoredPosition = new Vector2(x * TILE_WIDTH, y * TILE_HEIGHT) + PIVOT_OFFSET;
        piece.GetComponent<Piece>().Init(this);
        piece.GetComponent<Piece>().SetCoord(x, y);
        if (IsWithinBounds(x, y))
        {
            m_Pieces[x, y] = piece.GetComponent<Piece>();
        }
    }

    /// <summary>
    /// Same cell-to-UI formula used for placement; (2, 3) gives (205, 287).
    /// </summary>
    public Vector2 GetPositionPieceAt(int x, int y) 
    {
        return new Vector2(x * TILE_WIDTH, y * TILE_HEIGHT) + PIVOT_OFFSET;
    }

    /// <summary>
    /// Instantiates a random gem at an in-bounds cell with the given drop offset and returns its
    /// Piece; out of bounds it creates nothing and returns null.
    /// </summary>
    Piece FillRandomPieceAt(int x, int y, int falseYOffset = 0)
    {
        if (IsWithinBounds(x, y))
        {
            GameObject randomPiece = Instantiate(GetRandomGemPiece());
            MakeGemPiece(randomPiece, x, y, falseYOffset);
            return randomPiece.GetComponent<Piece>();
        }
        return null;
    }

    /// <summary>
    /// Each listed piece's slot is emptied and refilled with a fresh random gem at the same
    /// coordinates; both branches end in the same call.
    /// </summary>
    void ReplaceWithRandom(List<Piece> pieces, int falseYOffset = 0)
    {
        foreach (Piece item in pieces)
        {
            ClearPieceAt(item.xIndex, item.yIndex);
            if (falseYOffset == 0)
            {
                FillRandomPieceAt(item.xIndex, item.yIndex, 0);
            }
            else
            {
                FillRandomPieceAt(item.xIndex, item.yIndex, falseYOffset);
            }
        }
    }

    void FillNewBoard(int falseYOffset)
    {
        StartCoroutine(FillNewBoardRoutine(falseYOffset));
    }

    /// <summary>
    /// Fills every empty cell while avoiding lines of three, then waits for the added pieces to
    /// stop moving before enabling input. Cells are visited x by x and bottom to top, so the cells
    /// checked below and to the left are already filled.
    /// </summary>
    IEnumerator FillNewBoardRoutine(int falseYOffset = 0)
    {
        m_InputEnable.Value = false;
        List<Piece> addedPieces = new List<Piece>();

        for (int i = 0; i < Rows; i++)
        {
            for (int j = 0; j < Colums; j++)
            {
                if (m_Pieces[i, j] == null)
                {
                    // A candidate is rerolled until it makes three in a line neither with the two
                    // pieces below it (j-1, j-2) nor with the two to its left (i-1, i-2).
                    Piece randomPiece = GetRandomPiece();

                    //Exception matchs when created 
                    while (j >= 2 && (randomPiece.IsSameMatchValue(m_Pieces[i, j - 1]) && randomPiece.IsSameMatchValue(m_Pieces[i, j - 2]))
                        || i >= 2 && (randomPiece.IsSameMatchValue(m_Pieces[i - 1, j]) && randomPiece.IsSameMatchValue(m_Pieces[i - 2, j])))
                    {
                        randomPiece = GetRandomPiece();
                    }

                    if (IsWithinBounds(i, j))
                    {
                        GameObject fillPiece = Instantiate(randomPiece.gameObject);
                        MakeGemPiece(fillPiece, i, j, falseYOffset);
                        addedPieces.Add(fillPiece.GetComponent<Piece>());
                    }
                }
            }
        }
        // An empty list, or pieces that are not moving, passes at once.
        while (!IsCollapsed(addedPieces))
        {
            yield return null;
        }
        m_InputEnable.Value = true;
    }

    /// <summary>
    /// Fills every empty cell with a random gem, with no check against lines of three; any line
    /// formed here is picked up by the chain scan in ClearAndCollapseRoutine. Returns the added
    /// pieces so the caller can wait for them to land.
    /// </summary>
    List<Piece> FillBoard(int falseYOffset = 0)
    {
        List<Piece> addedPieces = new List<Piece>();
        for (int i = 0; i < Rows; i++)
        {
            for (int j = 0; j < Colums; j++)
            {
                if (m_Pieces[i, j] == null)
                {
                    if (falseYOffset == 0)
                    {
                        addedPieces.Add(FillRandomPieceAt(i, j, 0));
                    }
                    else
                    {
                        addedPieces.Add(FillRandomPieceAt(i, j, falseYOffset));
                    }

                }
            }
        }
        return addedPieces;
    }

    /// <summary>
    /// Drag start: stores the pressed tile only while input is on and no drag is already active.
    /// </summary>
    public void ClickTile(Tile tile)
    {
        if (m_InputEnable.Value && m_ClickedTile == null)
        {
            m_ClickedTile = tile;
        }
    }

    /// <summary>
    /// Accepts the first tile reached that IsNextTo the pressed one; input goes off at that moment,
    /// so later drag events cannot choose a second target.
    /// </summary>
    public void DragToTile(Tile tile)
    {
        if (m_InputEnable.Value && m_ClickedTile != null && IsNextTo(tile, m_ClickedTile))
        {
            m_InputEnable.Value = false;
            m_TargetTile = tile;
        }
    }

    /// <summary>
    /// On release a swap starts only if a target was reached; both drag fields are cleared either
    /// way, and input stays off until the swap or cascade routine restores it.
    /// </summary>
    public void ReleaseTile()
    {
        if (m_ClickedTile != null && m_TargetTile != null)
        {
            SwitchTiles(m_ClickedTile, m_TargetTile);
        }
        m_ClickedTile = null;
        m_TargetTile = null;
    }

    /// <summary>
    /// Tap handling, ignored while input is off. With the bomb item armed, the tap disarms it,
    /// turns input off and blasts the 3 by 3 block around the tapped cell. Otherwise any tap
    /// removes hints; the first marks a tile and shows rtSelected over it, and the second swaps
    /// when IsNextTo holds, while a non-adjacent or repeated tap only cancels the selection.
    /// </summary>
    public void EnableSelected(Tile tile, Transform parent)
    {
        if(m_InputEnable.Value)
        {
            //Activate when click bombed icon
            if (m_IsBombed.Value)
            {
                m_IsBombed.Value = false;
                m_InputEnable.Value = false;
                // The tapped cell must hold a piece, since the blast routine reads its
                // coordinates.
                Piece piece = m_Pieces[tile.xIndex, tile.yIndex];
                ClearPieceByBomb(piece);
                //Cachebomb
                UIManager.instance.CooldownBomb();
            }
            else
            {
                ClearHint();
                if (!m_IsDoubleSelect)
                {
                    m_IsDoubleSelect = true;
                    m_TileTemp = tile;
                    //Make click effect
                    if (rtSelected != null)
                    {
                        rtSelected.gameObject.SetActive(true);
                        rtSelected.transform.SetParent(parent, false);
                        rtSelected.anchoredPosition = Vector2.zero;
                    }
                }
                else 
                {
                    //Swap tiles
                    if (tile != m_TileTemp && IsNextTo(tile, m_TileTemp))
                    {
                        m_InputEnable.Value = false;
                        StartCoroutine(SwitchTilesRoutine(m_TileTemp, tile));
                    }
                    m_IsDoubleSelect = false;
                    m_TileTemp = null;

                    //Disable efx
                    DisableSelected();
                }
            }
        }
    }

    public void DisableSelected()
    {
        if (rtSelected != null)
        {
            rtSelected.gameObject.SetActive(false);
        }
    }

    void SwitchTiles(Tile clickedTile, Tile targetTile)
    {
        StartCoroutine(SwitchTilesRoutine(clickedTile, targetTile));
    }

    /// <summary>
    /// Each swap starts a new combo at 0. A swap involving a missing piece does nothing and leaves
    /// input as the caller left it.
    /// </summary>
    IEnumerator SwitchTilesRoutine(Tile clickedTile, Tile targetTile)
    {
        GameManager.instance.comboNumber.Value = 0;

        Piece clickedPiece = m_Pieces[clickedTile.xIndex, clickedTile.yIndex];
        Piece targetPiece = m_Pieces[targetTile.xIndex, targetTile.yIndex];

        if (clickedPiece == null || targetPiece == null)
        {
            yield break;
        }
        else if (IsColorBomb(clickedPiece) || IsColorBomb(targetPiece))
        {
            //Avoid switch animation when a color bomb is switched
        }
        else
        {
            //Animation when switch the players
            if (targetPiece != null && clickedPiece != null)
            {
                clickedPiece.Move(targetTile.xIndex, targetTile.yIndex, SwapTime, Piece.InterpType.SmootherStep);
                targetPiece.Move(clickedTile.xIndex, clickedTile.yIndex, SwapTime, Piece.InterpType.SmootherStep);
            }
            // Waiting on the clicked piece alone is enough because both moves use the same
            // SwapTime.
            while (clickedPiece.IsMove)
            {
                yield return null;
            }
        }
        //Find matches pieces
        List<Piece> clickedPieceMatches = FindMatchesAt(clickedTile.xIndex, clickedTile.yIndex);
        List<Piece> targetPieceMatches = FindMatchesAt(targetTile.xIndex, targetTile.yIndex);
        // colorMatches stays empty unless a colour bomb is involved; the branches below fill it.
        List<Piece> colorMatches = new List<Piece>();


        // A colour bomb swapped with a normal piece takes on that piece's MatchValue, so
        // FindAllMatchValue returns every piece sharing that value, the bomb included.
        if(IsColorBomb(clickedPiece) && !IsColorBomb(targetPiece))
        {
            clickedPiece.matchValue = targetPiece.matchValue;
            colorMatches = FindAllMatchValue(clickedPiece.matchValue);
        }
        else if (!IsColorBomb(clickedPiece) && IsColorBomb(targetPiece))
        {
            targetPiece.matchValue = clickedPiece.matchValue;
            colorMatches = FindAllMatchValue(targetPiece.matchValue);
        }
        else if (IsColorBomb(clickedPiece) && IsColorBomb(targetPiece))
        {
            //Explode all pieces on board
            foreach (var piece in m_Pieces)
            {
                // Two colour bombs take every cell once; pieces whose MatchValue is None are
                // cleared without a score record.
                if (!colorMatches.ContainsNoAlloc(piece))
                {
                    colorMatches.Add(piece);
                    if (piece.matchValue != MatchValue.None)
                    {
                        AddExplodeObject(piece.xIndex, piece.yIndex, 1, GetBombType(piece));
                    }
                }
            }
            if (colorMatches.Count > 0)
            {
                GameManager.instance.ScreenShake();
                DropEfx(clickedPiece.xIndex, clickedPiece.yIndex, colorMatches, BombType.Color);
            }

            // The board is cleared straight away and the scoring branches below are skipped.
            ClearAndRefillBoard(clickedPieceMatches.ToList().Union(targetPieceMatches).ToList().Union(colorMatches).ToList());
            yield break;
        }


        // With no line and no colour match, two bombs still go off together; any other pair slides
        // back and input is re-enabled.
        if (clickedPieceMatches.Count == 0 && targetPieceMatches.Count == 0 && colorMatches.Count == 0)
        {
            //Bomb and bomb
            if (IsBomb(clickedPiece) && IsBomb(targetPiece))
            {
                List<Piece> bombPieces = new List<Piece>();
                bombPieces.Add(clickedPiece);
                bombPieces.Add(targetPiece);
                ClearAndRefillBoard(bombPieces);
            }
            else
            {
                //Switched tile back
                clickedPiece.Move(clickedTile.xIndex, clickedTile.yIndex, SwapTime, Piece.InterpType.SmootherStep);
                targetPiece.Move(targetTile.xIndex, targetTile.yIndex, SwapTime, Piece.InterpType.SmootherStep);
                while (clickedPiece.IsMove)
                {
                    yield return null;
                }
                m_InputEnable.Value = true;
            }
        }
        else
        {
            if (colorMatches.Count > 0)
            {
                GameManager.instance.ScreenShake();
                DropEfx(clickedPiece.xIndex, clickedPiece.yIndex, colorMatches, BombType.Color);
            }

            //Explode clickedPiece when switch whti target piece
            if (clickedPieceMatches.Count > 0 || IsBomb(clickedPiece))
            {
                // A side scores when it formed a line or when its piece is a bomb. The sound plays
                // before the combo is raised, so the first scoring side plays effect_pop1 and the
                // second effect_pop2; a bomb side with no line records a count of 0.
                PlaySoundMatches();
                GameManager.instance.comboNumber.Value += 1;

                BombType bombType = BombType.None;
                // The record keeps the bomb type found among the matched pieces.
                foreach (var piece in clickedPieceMatches)
                {
                    bombType = GetBombType(piece) != BombType.None ? GetBombType(piece) : bombType;
                }

                // With a colour match the record counts the union of the line and the colour set,
                // and its bomb type is forced to Color.
                if (colorMatches.Count == 0)
                {
                    AddExplodeObject(targetPiece.xIndex, targetPiece.yIndex, clickedPieceMatches.Count, bombType);
                }
                else
                {
                    bombType = BombType.Color;
                    AddExplodeObject(targetPiece.xIndex, targetPiece.yIndex, clickedPieceMatches.ToList().Union(colorMatches).ToList().Count, bombType);

                }
            }
            //Explode targetPiece when switch clicked piece
            if (targetPieceMatches.Count > 0 || IsBomb(targetPiece))
            {
                PlaySoundMatches();
                GameManager.instance.comboNumber.Value += 1;

                BombType bombType = BombType.None;
                foreach (var piece in targetPieceMatches)
                {
                    bombType = GetBombType(piece) != BombType.None ? GetBombType(piece) : bombType;
                }

                if (colorMatches.Count == 0)
                {
                    AddExplodeObject(clickedPiece.xIndex, clickedPiece.yIndex, targetPieceMatches.Count, bombType);
                }
                else
                {
                    bombType = BombType.Color;
                    AddExplodeObject(clickedPiece.xIndex, clickedPiece.yIndex, targetPieceMatches.ToList().Union(colorMatches).ToList().Count, bombType);
                }
            }

            // The final clear takes the union of both lines and the colour set, so a piece found
            // more than once is cleared once.
            ClearAndRefillBoard(clickedPieceMatches.ToList().Union(targetPieceMatches).ToList().Union(colorMatches).ToList());
        }
    }

    /// <summary>
    /// Picks the pop sound by the current combo: 0 plays effect_pop1, 1 plays effect_pop2 and so
    /// on, with 8 and above all playing effect_pop9. Callers raise the combo after this, so the nth
    /// scoring step of a swap plays pop n.
    /// </summary>
    void PlaySoundMatches()
    {
        if (GameManager.instance.comboNumber.Value == 0)
        {
            SoundManager.PlaySound("effect_pop1");
        }
        else if (GameManager.instance.comboNumber.Value == 1)
        {
            SoundManager.PlaySound("effect_pop2");
        }
        else if (GameManager.instance.comboNumber.Value == 2)
        {
            SoundManager.PlaySound("effect_pop3");
        }
        else if (GameManager.instance.comboNumber.Value == 3)
        {
            SoundManager.PlaySound("effect_pop4");
        }
        else if (GameManager.instance.comboNumber.Value == 4)
        {
            SoundManager.PlaySound("effect_pop5");
        }
        else if (GameManager.instance.comboNumber.Value == 5)
        {
            SoundManager.PlaySound("effect_pop6");
        }
        else if (GameManager.instance.comboNumber.Value == 6)
        {
            SoundManager.PlaySound("effect_pop7");
        }
        else if (GameManager.instance.comboNumber.Value == 7)
        {
            SoundManager.PlaySound("effect_pop8");
        }
        else if (GameManager.instance.comboNumber.Value == 8)
        {
            SoundManager.PlaySound("effect_pop9");
        }
        else
        {
            SoundManager.PlaySound("effect_pop9");
        }
    }

    /// <summary>
    /// True only for orthogonal neighbours whose tiles share a tileType; diagonals, the same tile,
    /// and a Normal tile beside a Breakable one all return false.
    /// </summary>
    bool IsNextTo(Tile start, Tile end)
    {
        if (Mathf.Abs(start.xIndex - end.xIndex) == 1 && start.yIndex == end.yIndex && start.tileType == end.tileType)
        {
            return true;
        }

        if (Mathf.Abs(start.yIndex - end.yIndex) == 1 && start.xIndex == end.xIndex && start.tileType == end.tileType)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Looks one cell away in the given direction and returns that neighbour in a one-item list
    /// when its MatchValue is Gem09 through Gem12. Returns null when the start cell is empty or out
    /// of bounds, or the neighbour is missing or of another value.
    /// </summary>
    List<Piece> FindBreaks(int x, int y, Vector2 searchDirection)
    {
        List<Piece> pieces = new List<Piece>();
        Piece pieceStart = null;

        if (IsWithinBounds(x, y))
        {
            pieceStart = m_Pieces[x, y];
        }

        if (pieceStart == null)
        {
            return null;
        }

        // Clamping keeps the step to one cell even for a longer direction vector.
        int nextX = x + (int)Mathf.Clamp(searchDirection.x, -1, 1);
        int nextY = y + (int)Mathf.Clamp(searchDirection.y, -1, 1);

        if (IsWithinBounds(nextX, nextY))
        {
            Piece next = m_Pieces[nextX, nextY];
            if (next != null && (next.matchValue == MatchValue.Gem09 || next.matchValue == MatchValue.Gem10 || next.matchValue == MatchValue.Gem11 || next.matchValue == MatchValue.Gem12))
            {
                pieces.Add(next);
            }
        }

        if (pieces.Count >= 1)
        {
            return pieces;
        }

        return null;
    }

    /// <summary>
    /// Merges the results above and below (x, y); null stands for nothing found on either side.
    /// </summary>
    List<Piece> FindBreakVertical(int x, int y)
    {
        List<Piece> up = FindBreaks(x, y, Vector2.up);
        List<Piece> down = FindBreaks(x, y, Vector2.down);

        if (up == null)
        {
            up = new List<Piece>();
        }

        if (down == null)
        {
            down = new List<Piece>();
        }

        List<Piece> breaks = up.ToList().Union(down).ToList();

        return (breaks.Count >= 1) ? (breaks) : (null);
    }

    /// <summary>
    /// Same as FindBreakVertical, checking the cells to the right and left.
    /// </summary>
    List<Piece> FindBreakHorizontal(int x, int y)
    {
        List<Piece> right = FindBreaks(x, y, Vector2.right);
        List<Piece> left = FindBreaks(x, y, Vector2.left);

        if (right == null)
        {
            right = new List<Piece>();
        }

        if (left == null)
        {
            left = new List<Piece>();
        }

        List<Piece> breaks = right.ToList().Union(left).ToList();

        return (breaks.Count >= 1) ? (breaks) : (null);
    }

    /// <summary>
    /// Walks from the start cell in one direction, collecting consecutive pieces with its
    /// MatchValue, not None, where both start and next are of type Normal; the first mismatch, gap
    /// or edge stops the walk. The start piece is always in the list, so the result needs minLength
    /// pieces including it, else null.
    /// </summary>
    List<Piece> FindMatches(int startX, int startY, Vector2 searchDirection, int minLength = 3)
    {
        List<Piece> matches = new List<Piece>();
        Piece startPiece = null;

        if (IsWithinBounds(startX, startY))
        {
            startPiece = m_Pieces[startX, startY];
        }

        if (startPiece != null)
        {
            matches.Add(startPiece);
        }
        else
        {
            return null;
        }

        // The loop runs i = 1 to 5, so a single walk holds at most six pieces.
        int maxMatch = 7;
        int nextX, nextY;

        for (int i = 1; i < maxMatch - 1; i++)
        {
            nextX = startX + (int)Mathf.Clamp(searchDirection.x, -1, 1) * i;
            nextY = startY + (int)Mathf.Clamp(searchDirection.y, -1, 1) * i;

            if (!IsWithinBounds(nextX, nextY))
            {
                break;
            }

            Piece nextPiece = m_Pieces[nextX, nextY];

            if (nextPiece == null)
            {
                break;
            }

            else
            {
                if (nextPiece.matchValue == startPiece.matchValue && !matches.ContainsNoAlloc(nextPiece) && 
                    nextPiece.matchValue != MatchValue.None && startPiece.pieceType == Piece.PieceType.Normal && nextPiece.pieceType == Piece.PieceType.Normal)
                {
                    matches.Add(nextPiece);
                }
                else
                {
                    break;
                }

            }
        }

        if (matches.Count >= minLength)
        {
            return matches;
        }

        return null;
    }

    /// <summary>
    /// Joins the upward and downward runs, which both contain the start piece, so Union counts it
    /// once. With equal gems at y = 3, 4 and 5 in one column, starting at y = 4 gives up = {4, 5}
    /// and down = {4, 3}, three pieces, returned only if that reaches Constant.MinimumMatches.
    /// </summary>
    List<Piece> FindVerticalMatches(int startX, int startY)
    {
        List<Piece> up = FindMatches(startX, startY, Vector2.up, 2);
        List<Piece> down = FindMatches(startX, startY, Vector2.down, 2);

        if (up == null)
        {
            up = new List<Piece>();
        }

        if (down == null)
        {
            down = new List<Piece>();
        }

        List<Piece> combinedMatches = up.ToList().Union(down).ToList();


        return (combinedMatches.Count >= Constant.MinimumMatches) ? (combinedMatches) : (null);
    }

    /// <summary>
    /// Same as FindVerticalMatches along x, joining the runs to the right and left.
    /// </summary>
    List<Piece> FindHorizontalMatches(int startX, int startY)
    {
        List<Piece> right = FindMatches(startX, startY, Vector2.right, 2);
        List<Piece> left = FindMatches(startX, startY, Vector2.left, 2);

        if (right == null)
        {
            right = new List<Piece>();
        }

        if (left == null)
        {
            left = new List<Piece>();
        }

        List<Piece> combinedMatches = right.ToList().Union(left).ToList();


        return (combinedMatches.Count >= Constant.MinimumMatches) ? (combinedMatches) : (null);
    }

    /// <summary>
    /// Find matches pieces at coordinate
    /// </summary>
    List<Piece> FindMatchesAt(int x, int y)
    {
        // Calling this is not read-only. For each matched piece it breaks neighbouring breakable
        // gems, and it may create a special bomb and queue it in m_BombPices. FindAllMatches runs
        // it on every cell not already in a found line, so one line makes one bomb.
        List<Piece> verticalMatches = FindVerticalMatches(x, y);
        List<Piece> horizontalMatches = FindHorizontalMatches(x, y);
        bool isBomb = false;

        //Avoid exception return 'null'
        if (verticalMatches == null)
        {
            verticalMatches = new List<Piece>();
        }
        else
        {
            foreach (var piece in verticalMatches)
            {
                List<Piece> breakPieces = FindBreakAt(piece.xIndex, piece.yIndex);
                foreach (var breakPiece in breakPieces)
                {
                    breakPiece.BreakPiece();
                }
            }

            // A line containing a bomb is widened by that bomb's blast area, and such a line never
            // creates a new bomb.
            if (ContainsBomb(verticalMatches))
            {
                isBomb = true;
                verticalMatches = verticalMatches.ToList().Union(GetEntireBombedPieces(verticalMatches)).ToList();
            }
        }

        if (horizontalMatches == null)
        {
            horizontalMatches = new List<Piece>();
        }
        else
        {
            foreach (var piece in horizontalMatches)
            {
                List<Piece> breakPieces = FindBreakAt(piece.xIndex, piece.yIndex);
                foreach (var breakPiece in breakPieces)
                {
                    breakPiece.BreakPiece();
                }
            }

            if (ContainsBomb(horizontalMatches))
            {
                isBomb = true;
                horizontalMatches = horizontalMatches.ToList().Union(GetEntireBombedPieces(horizontalMatches)).ToList();
            }

        }

        List<Piece> combinedMatches = horizontalMatches.ToList().Union(verticalMatches).ToList();

       
        //Drop the bomb and fight when it match piece
        //if is bomb just drop, no fight  bomb
        if (!isBomb && m_Pieces[x, y] != null)
        {
            // DropBomb counts the whole union, so three along x plus two more along y through (x,
            // y) is five pieces with a corner.
            m_AutomaticBomb = DropBomb(x, y, combinedMatches, m_Pieces[x, y].matchValue);
            if (m_AutomaticBomb != null)
            {
                m_BombPices.Add(m_AutomaticBomb);
            }
        }

        return combinedMatches;
    }

    /// <summary>
    /// Records the piece at (x, y) with its world position, MatchValue, bomb type and count; the
    /// cell must hold a piece. The record reaches GameManager at the next list clear.
    /// </summary>
    void AddExplodeObject(int x, int y, int number, BombType bombType)
    {
        ExplodeObject explodeObject = new ExplodeObject();
        explodeObject.piece = m_Pieces[x, y];
        explodeObject.position = m_Pieces[x, y].transform.position;
        explodeObject.type = m_Pieces[x, y].matchValue;
        explodeObject.bomb = bombType;
        explodeObject.number = number;
        explodePieces.Add(explodeObject);
    }

    /// <summary>
    /// Maps the piece's Bomb component to its type; a piece with no Bomb, or a Bomb of any other
    /// type, gives None.
    /// </summary>
    BombType GetBombType(Piece piece) 
    {
        var bomb = piece.GetComponent<Bomb>();
        if(bomb!= null)
        {
            if(bomb.bombType == BombType.Adjacent)
            {
                return BombType.Adjacent;
            }
            else if(bomb.bombType == BombType.RowAndColumn)
            {
                return BombType.RowAndColumn;
            }
            else if(bomb.bombType == BombType.Color)
            {
                return BombType.Color;
            }
        }
        return BombType.None;
    }

    /// <summary>
    /// Scans the given pieces, skipping any already flagged isMatch, and for each new line flags
    /// every member, breaks their neighbouring breakables and queues one score record; that
    /// record's bomb type is the last bomb met in the line. Returns the union of all lines found.
    /// </summary>
    List<Piece> FindMatchesAt(List<Piece> pieces)
    {
        List<Piece> matches = new List<Piece>();

        foreach (var piece in pieces)
        {
            if (!piece.isMatch)
            {
                List<Piece> newMatches = FindMatchesAt(piece.xIndex, piece.yIndex);

                if (newMatches != null && newMatches.Count > 0)
                {
                    PlaySoundMatches();
                    GameManager.instance.comboNumber.Value += 1;

                    BombType bombType = BombType.None;
                    foreach (var item in newMatches)
                    {
                        if (item != null)
                        {
                            item.isMatch = true;

                            var bomb = item.GetComponent<Bomb>();
                            if(bomb!=null)
                            {
                                if(bomb.bombType == BombType.Adjacent)
                                {
                                    bombType = BombType.Adjacent;
                                }
                                else if (bomb.bombType == BombType.RowAndColumn)
                                {
                                    bombType = BombType.RowAndColumn;
                                }
                                else if (bomb.bombType == BombType.Color)
                                {
                                    bombType = BombType.Color;
                                }
                            }

                            List<Piece> breakPieces = FindBreakAt(item.xIndex, item.yIndex);

                            foreach (var breakPiece in breakPieces)
                            {
                                breakPiece.BreakPiece();
                            }
                        }
                    }

                    // Random.Range with ints excludes the upper bound, so any member from 0 to
                    // Count - 1 can hold the record.
                    Piece currentPiece = newMatches[Random.Range(0, newMatches.Count)];
                    AddExplodeObject(currentPiece.xIndex, currentPiece.yIndex, newMatches.Count, bombType);
                }
                matches = matches.ToList().Union(newMatches).ToList();
            }
        }
        return matches;
    }

    /// <summary>
    /// Runs FindMatchesAt on every cell not already part of a found line, so each line is searched,
    /// and can make a bomb, only once.
    /// </summary>
    List<Piece> FindAllMatches()
    {
        List<Piece> matches = new List<Piece>();

        for (int i = 0; i < Rows; i++)
        {
            for (int j = 0; j < Colums; j++)
            {
                if (matches.ContainsNoAlloc(m_Pieces[i, j]))
                {
                    continue;
                }
                List<Piece> newMatches = FindMatchesAt(i, j);
                matches = matches.ToList().Union(newMatches).ToList();
            }
        }
        return matches;
    }

    /// <summary>
    /// Collects every piece whose MatchValue equals the argument, in x-then-y order; empty cells
    /// are skipped.
    /// </summary>
    List<Piece> FindAllMatchValue(MatchValue matchValue) 
    {
        List<Piece> matches = new List<Piece>();

        for (int i = 0; i < Rows; i++)
        {
            for (int j = 0; j < Colums; j++)
            {
                if(m_Pieces[i , j] != null && m_Pieces[i, j].matchValue == matchValue)
                {
                    matches.Add(m_Pieces[i, j]);
                }
            }
        }
        return matches;
    }

    /// <summary>
    /// Empties the slot first so searches see the cell as empty at once, then asks the piece to
    /// destroy itself with CollapseBombTime; an empty cell does nothing.
    /// </summary>
    public void ClearPieceAt(int x, int y)
    {
        Piece pieceToClear = m_Pieces[x, y];

        if (pieceToClear != null)
        {
            m_Pieces[x, y] = null;
            pieceToClear.DestroyPiece(CollapseBombTime);
        }
    }

    /// <summary>
    /// Hands every queued score record to GameManager first, then removes each listed piece,
    /// resetting a breakable piece's tile to Normal, and empties the queue so each record is
    /// delivered once.
    /// </summary>
    void ClearPieceAt(List<Piece> pieces)
    {
        foreach (ExplodeObject item in explodePieces)
        {
            GameManager.instance.AddExplode(item);
        }

        foreach (Piece item in pieces)
        {
            if (item != null)
            {
                if (item.pieceType == Piece.PieceType.Breakable)
                {
                    m_Tiles[item.xIndex, item.yIndex].SwapType(TileType.Normal);
                }

                ClearPieceAt(item.xIndex, item.yIndex);
            }
        }
        explodePieces.Clear();
    }

    /// <summary>
    /// Clears all 42 cells; tiles are kept.
    /// </summary>
    void ClearBoard()
    {
        for (int i = 0; i < Rows; i++)
        {
            for (int j = 0; j < Colums; j++)
            {
                ClearPieceAt(i, j);
            }
        }
    }

    void ClearPieceByBomb(Piece piece)
    {
        StartCoroutine(ClearPieceByBombRoutine(piece));
    }

    /// <summary>
    /// Union of the breakable neighbours in the four directions around (x, y), at most four pieces
    /// and never null.
    /// </summary>
    List<Piece> FindBreakAt(int x, int y)
    {
        List<Piece> breakVertical = FindBreakVertical(x, y);
        List<Piece> breakHorizontal = FindBreakHorizontal(x, y);

        //Avoid exception return 'null'
        if (breakVertical == null)
        {
            breakVertical = new List<Piece>();
        }

        if (breakHorizontal == null)
        {
            breakHorizontal = new List<Piece>();
        }

        return breakHorizontal.ToList().Union(breakVertical).ToList();
    }

    /// <summary>
    /// Fire effects show on the 3 by 3 block for one second before the block is cleared and the
    /// board refilled; at a corner such as (0, 0) only four cells are in bounds.
    /// </summary>
    IEnumerator ClearPieceByBombRoutine(Piece piece)
    {
        Piece clickedPiece = m_Pieces[piece.xIndex, piece.yIndex];
        List<Piece> piecesToClear = GetAdjacentPieces(clickedPiece.xIndex, clickedPiece.yIndex, 1);

        DropEfx(clickedPiece.xIndex, clickedPiece.yIndex, piecesToClear, BombType.Adjacent);
        yield return new WaitForSeconds(1f);
        ClearAndRefillBoard(piecesToClear);
    }

    /// <summary>
    /// Pulls the pieces of one x column down into gaps, bottom to top: each empty y takes the
    /// nearest piece above, which is moved, given its new coordinates and stored while its old slot
    /// is emptied. With pieces at y 0 and 3, y = 1 takes the piece from 3 and y = 2 finds nothing
    /// above. Each moved piece is returned once.
    /// </summary>
    List<Piece> CollapseColumn(int column)
    {
        List<Piece> movingPieces = new List<Piece>();
        // The scan stops below the top cell. Nothing lies above it that could fill it.
        for (int i = 0; i < Colums - 1; i++)
        {
            if (m_Pieces[column, i] == null)
            {
               for (int j = i + 1; j < Colums; j++) {
                    if (m_Pieces[column, j] != null)
                    {
                        m_Pieces[column, j].Move(column, i, CollapseMoveTime, Piece.InterpType.CurveBack);

                        m_Pieces[column, i] = m_Pieces[column, j];
                        m_Pieces[column, i].SetCoord(column, i);

                        if (!movingPieces.ContainsNoAlloc(m_Pieces[column, i]))
                        {
                            movingPieces.Add(m_Pieces[column, i]);
                        }
                        m_Pieces[column, j] = null;
                        break;
                    }
                }
            }
        }
        return movingPieces;
    }

    /// <summary>
    /// Collapses each distinct x column that held a listed piece and returns the union of all moved
    /// pieces.
    /// </summary>
    List<Piece> CollapseColumn(List<Piece> pieces)
    {
        List<Piece> movingPieces = new List<Piece>();
        List<int> columnsToCollapse = GetColumns(pieces);

        foreach (int column in columnsToCollapse)
        {
            movingPieces = movingPieces.ToList().Union(CollapseColumn(column)).ToList();
        }
        return movingPieces;
    }

    /// <summary>
    /// Distinct xIndex values in first-seen order.
    /// </summary>
    List<int> GetColumns(List<Piece> pieces)
    {
        var columns = new List<int>();
        foreach (var item in pieces)
        {
            if (!columns.Contains(item.xIndex))
            {
                columns.Add(item.xIndex);
            }
        }
        return columns;
    }

    void ClearAndRefillBoard(List<Piece> pieces)
    {
        StartCoroutine(ClearAndRefillBoardRoutine(pieces));
    }

    /// <summary>
    /// Clears the given pieces with their cascades, then rescans the whole board and repeats while
    /// any line remains; input comes back only after a scan finds nothing.
    /// </summary>
    IEnumerator ClearAndRefillBoardRoutine(List<Piece> pieces)
    {
        List<Piece> matches = pieces;

        do
        {
            yield return StartCoroutine(ClearAndCollapseRoutine(matches));
            yield return null;
            matches = FindAllMatches();
        } while (matches.Count != 0);


        m_InputEnable.Value = true;
    }

    /// <summary>
    /// Clears a set of pieces with every effect of the clear: bomb blasts, queued new bombs,
    /// collapse, refill and the chain matches among pieces that moved or arrived. Chain matches are
    /// cleared by a nested call before this level goes on.
    /// </summary>
    IEnumerator ClearAndCollapseRoutine(List<Piece> pieces)
    {
        List<Piece> movingPieces = new List<Piece>();
        List<Piece> matches = new List<Piece>();

        bool isFinish = false;


        // The pause matches CollapseBombTime, the slide CollapseToBomb starts when DropBomb makes
        // a bomb from four or more pieces.
        if (pieces.Count >= 4)
        {
            //Animation bomb
            yield return new WaitForSeconds(CollapseBombTime);
        }


        while (!isFinish)
        {
            //Find bombed pieces
            List<Piece> bombedPieces1 = GetBombedPieces(pieces);
            pieces = pieces.ToList().Union(bombedPieces1).ToList();

            // A second round adds the areas of bombs that the first round's blasts reached; colour
            // bombs add nothing in either round.
            List<Piece> bombedPieces2 = GetBombedPieces(pieces);
            pieces = pieces.ToList().Union(bombedPieces2).ToList();

            if (ContainsBomb(pieces))
            {
                //Animation exploring
                yield return new WaitForSeconds(0.5f);
            }

            ClearPieceAt(pieces);


            //Activate special pieces color when it is holding
            if (m_ClickedBomb != null)
            {
                ActivateBomb(m_ClickedBomb);
                m_ClickedBomb = null;
            }
            if (m_TargetBomb != null)
            {
                ActivateBomb(m_TargetBomb);
                m_TargetBomb = null;
            }
            // New bombs from DropBomb join m_Pieces only now, after the clear, so clearing their
            // cell did not remove them.
            if (m_BombPices.Count > 0)
            {
                foreach (var bomb in m_BombPices)
                {
                    if (bomb != null)
                    {
                        ActivateBomb(bomb);
                    }
                }
                m_BombPices.Clear();
            }
            // In a tutorial the board is left with its holes: no collapse, refill or chain scan.
            if (GameData.instance.IsTutorial)
            {
                isFinish = true;
                yield break;
            }

            // Only columns that held a cleared piece are collapsed.
            movingPieces = CollapseColumn(pieces);

            //Waiting for collapse to complete
            while (!IsCollapsed(movingPieces))
            {
                yield return null;
            }

            List<Piece> refillPieces = FillBoard(FillYOffset);

            //Waiting for filling to complete
            while (!IsCollapsed(refillPieces))
            {
                yield return null;
            }

            // Records from this clear were already delivered, so the queue starts empty for the
            // chain scan below.
            explodePieces.Clear();

            //Waiting for chain bomb
            matches = FindMatchesAt(movingPieces.Concat(refillPieces).ToList());

            //Check pieces matching
            if (matches.Count == 0)
            {
                isFinish = true;
                break;
            }
            // The nested call clears the chain with its own collapse, refill and further chain
            // scan.
            yield return StartCoroutine(ClearAndCollapseRoutine(matches));
        }
    }

    /// <summary>
    /// Fills empty cells with pieces dropping from y = 7 and ends after one frame, without waiting
    /// for them to land.
    /// </summary>
    IEnumerator RefillRoutine()
    {
        FillBoard(FillYOffset);
        yield return null;
    }

    /// <summary>
    /// Slides each matched piece to the bomb cell over CollapseBombTime, waits CollapseMoveTime,
    /// then destroys those still present; Unity compares destroyed objects equal to null, so pieces
    /// already gone are skipped.
    /// </summary>
    IEnumerator CollapseToBomb(int toX, int toY, List<Piece> pieces)
    {
        foreach (Piece item in pieces)
        {
            item.Move(toX, toY, CollapseBombTime, Piece.InterpType.SmootherStep);
        }

        yield return new WaitForSeconds(CollapseMoveTime);


        foreach (Piece item in pieces)
        {
            if (item != null)
            {
                item.DestroyPiece();
            }

        }
    }

    /// <summary>
    /// True when no listed piece is moving; null or destroyed entries are ignored and an empty list
    /// counts as settled.
    /// </summary>
    bool IsCollapsed(List<Piece> pieces)
    {
        foreach (Piece item in pieces)
        {
            if (item != null)
            {
                if (item.IsMove)
                {
                    return false;
                }
            }
        }
        return true;
    }

    //Get all of pieces in row from a bomb peice
    List<Piece> GetRowPieces(int row)
    {
        // The argument is a y value and the loop runs over x.
        List<Piece> pieces = new List<Piece>();
        for (int i = 0; i < Rows; i++)
        {
            if (m_Pieces[i, row] != null)
            {
                pieces.Add(m_Pieces[i, row]);
            }
        }
        return pieces;
    }

    /// <summary>
    /// The argument is an x value; returns that column's pieces from y = 0 upward, skipping empty
    /// cells.
    /// </summary>
    List<Piece> GetColumnPieces(int column)
    {
        List<Piece> pieces = new List<Piece>();

        for (int i = 0; i < Colums; i++)
        {
            if (m_Pieces[column, i] != null)
            {
                pieces.Add(m_Pieces[column, i]);
            }
        }
        return pieces;
    }

    /// <summary>
    /// Return all of piece around current piece with distance =(offset * 2) + 1
    /// </summary>
    List<Piece> GetAdjacentPieces(int x, int y, int offset = 1)
    {
        List<Piece> pieces = new List<Piece>();

        // Offset 1 covers up to nine cells including the centre; at (0, 0) only the four in-bounds
        // cells are returned.
        for (int i = x - offset; i <= x + offset; i++)
        {
            for (int j = y - offset; j <= y + offset; j++)
            {
                if (IsWithinBounds(i, j) && m_Pieces[i, j] != null)
                {
                    pieces.Add(m_Pieces[i, j]);
                }
            }
        }
        return pieces;
    }

    /// <summary>
    /// Return all of pieces by triggering exploosion bomb pieces 
    /// </summary>
    List<Piece> GetEntireBombedPieces(List<Piece> pieces)
    {
        List<Piece> allPieces = new List<Piece>();

        foreach (var piece in pieces)
        {
            if (piece != null)
            {
                List<Piece> bombPieces = new List<Piece>();
                Bomb bomb = piece.GetComponent<Bomb>();

                if (bomb != null)
                {
                    // Widens a found line by each bomb's area: a row-and-column bomb adds its
                    // whole y row and x column, an adjacent bomb the 3 by 3 block around it, and a
                    // colour bomb nothing. Effects spawn as the areas are found.
                    switch (bomb.bombType)
                    {
                        case BombType.RowAndColumn:
                            bombPieces = GetRowPieces(bomb.yIndex).ToList().Union(GetColumnPieces(bomb.xIndex)).ToList();
                            DropEfx(bomb.xIndex, bomb.yIndex, bombPieces, BombType.RowAndColumn);
                            break;
                        case BombType.Adjacent:
                            bombPieces = GetAdjacentPieces(bomb.xIndex, bomb.yIndex, 1);
                            DropEfx(bomb.xIndex, bomb.yIndex, bombPieces, BombType.Adjacent);
                            break;
                        default:
                            break;
                    }

                    allPieces = allPieces.ToList().Union(bombPieces.ToList()).ToList();
                }
            }
        }
        return allPieces;
    }

    // Get all of pieces when player had begun a bomb    
    List<Piece> GetBombedPieces(List<Piece> pieces)
    {
        List<Piece> allPieces = new List<Piece>();

        foreach (var piece in pieces)
        {
            if (piece != null)
            {
                List<Piece> bombPieces = new List<Piece>();
                Bomb bomb = piece.GetComponent<Bomb>();

                if (bomb != null)
                {
                    // Same expansion as GetEntireBombedPieces, used while clearing, with a screen
                    // shake for each row-and-column or adjacent bomb.
                    switch (bomb.bombType)
                    {
                        case BombType.RowAndColumn:
                            GameManager.instance.ScreenShake();
                            bombPieces = GetRowPieces(bomb.yIndex).ToList().Union(GetColumnPieces(bomb.xIndex)).ToList();
                            DropEfx(bomb.xIndex, bomb.yIndex, bombPieces, BombType.RowAndColumn);
                            break;
                        case BombType.Adjacent:
                            GameManager.instance.ScreenShake();
                            bombPieces = GetAdjacentPieces(bomb.xIndex, bomb.yIndex, 1);
                            DropEfx(bomb.xIndex, bomb.yIndex, bombPieces, BombType.Adjacent);
                            break;
                        default:
                            break;
                    }
                    allPieces = allPieces.ToList().Union(bombPieces.ToList()).ToList();
                }
            }
        }
        return allPieces;
    }

    List<Piece> GetEntireAdjacentPieces(int x, int y, List<Piece> matches)
    {
        List<Piece> newMatches = new List<Piece>();

        foreach (var item in matches)
        {
            if (newMatches.ContainsNoAlloc(item))
            {
                newMatches.Add(item);
            }
        }
        return newMatches;
    }

    /// <summary>
    /// Corner means some piece has at least one listed neighbour along x and at least one along y.
    /// A straight four gives false; the T from SetupTutorial5 gives true at (2, 3), which has (1,
    /// 3) and (3, 3) beside it and (2, 2) below.
    /// </summary>
    bool IsCorner(List<Piece> pieces)
    {
        //List has "L" shape or "7" shape
        foreach (Piece piece in pieces)
        {
            int horizontalCount, verticalCount;
            horizontalCount = verticalCount = 0;

            if (IsWithinMatch(pieces, piece.xIndex - 1, piece.yIndex)) horizontalCount++;
            if (IsWithinMatch(pieces, piece.xIndex + 1, piece.yIndex)) horizontalCount++;

            if (IsWithinMatch(pieces, piece.xIndex, piece.yIndex - 1)) verticalCount++;
            if (IsWithinMatch(pieces, piece.xIndex, piece.yIndex + 1)) verticalCount++;

            //Case "7" shape
            if ((verticalCount >= 1 && horizontalCount > 0) || (verticalCount > 0 && horizontalCount >= 1))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Return true when coordinate (x,y) is in the same with at least one peice "sources"
    /// </summary>
    bool IsWithinMatch(List<Piece> sources, int x, int y)
    {
        // IsCorner probes only cells next to a listed piece, which shares their row or column, so
        // the result comes down to whether (x, y) is in bounds and holds a listed piece.
        foreach (Piece item in sources)
        {
            if (x == item.xIndex || y == item.yIndex)
                if (IsWithinBounds(x, y) && sources.ContainsNoAlloc(m_Pieces[x, y]))
                {
                    return true;
                }
        }
        return false;
    }

    /// <summary>
    /// Takes the first piece as reference and returns true only when some later piece shares its y
    /// at another x and some shares its x at another y.
    /// </summary>
    bool IsCornerMatch(List<Piece> pieces)
    {
        bool vertical = false;
        bool horizontal = false;

        int initX = -1;
        int initY = -1;
        foreach (Piece piece in pieces)
        {
            if (initX == -1 || initY == -1)
            {
                initX = piece.xIndex;
                initY = piece.yIndex;
                continue;
            }

            if (piece.xIndex != initX && piece.yIndex == initY)
            {
                horizontal = true;
            }

            if (piece.xIndex == initX && piece.yIndex != initY)
            {
                vertical = true;
            }
        }
        return (horizontal && vertical);
    }

    /// <summary>
    /// False for a piece without a Bomb component; the piece itself must not be null.
    /// </summary>
    bool IsColorBomb(Piece piece) 
    {
        var bomb = piece.GetComponent<Bomb>();
        if(bomb!= null)
        {
            return bomb.bombType == BombType.Color;
        }
        return false;
    }

    /// <summary>
    /// True for any piece carrying a Bomb component; null gives false.
    /// </summary>
    bool IsBomb(Piece piece)
    {
        if (piece != null)
        {
            Bomb bomb = piece.GetComponent<Bomb>();
            if (bomb != null)
            {
                return true;
            }
        }
        return false;
    }

    bool IsBreak(Piece piece)
    {
        if (piece != null && piece.pieceType == Piece.PieceType.Breakable)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Lists shorter than Constant.MinimumMatches report false even when they hold a bomb.
    /// </summary>
    bool ContainsBomb(List<Piece> matches)
    {
        if (matches.Count >= Constant.MinimumMatches)
        {
            foreach (Piece piece in matches)
            {
                if (IsBomb(piece))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Same length rule as ContainsBomb, looking for a Breakable piece instead.
    /// </summary>
    bool ContainsBreak(List<Piece> matches)
    {
        if (matches.Count >= Constant.MinimumMatches)
        {
            foreach (Piece piece in matches)
            {
                if (IsBreak(piece))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Activate bomb piece
    /// </summary>
    bool ActivateBomb(GameObject bomb)
    {
        // Activates the bomb object and writes its Piece into m_Pieces at the bomb's stored
        // coordinates, overwriting any reference there; out-of-bounds coordinates leave it
        // unregistered and return false.
        bomb.SetActive(true);
        int x = bomb.GetComponent<Bomb>().xIndex;
        int y = bomb.GetComponent<Bomb>().yIndex;

        if (IsWithinBounds(x, y))
        {
            m_Pieces[x, y] = bomb.GetComponent<Piece>();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Keeps drawing random cells until one holds a normal, non-bomb piece, then replaces it with a
    /// colour bomb written straight into m_Pieces.
    /// </summary>
    public void ReplaceToColorPiece()
    {
        while(true)
        {
            int x = UnityEngine.Random.Range(0, m_Pieces.GetLength(0));
            int y = UnityEngine.Random.Range(0, m_Pieces.GetLength(1));

            //Make sure that object is not color bomb or break tile
            if(IsWithinBounds(x, y) &&!IsBomb(m_Pieces[x, y]) && m_Pieces[x, y].pieceType == Piece.PieceType.Normal)
            {
                ClearPieceAt(x, y);
                m_Pieces[x, y] = MakeBomb(colorBombPrefab, x, y).GetComponent<Piece>();
                break;
            }
        }
    }

    /// <summary>
    /// Discards all pieces and refills with a falling board free of starting lines; input is off
    /// until the new pieces land.
    /// </summary>
    public void RefreshBoard()
    {
        ClearBoard();
        FillNewBoard(FillYOffset);
    }

    /// <summary>
    /// Toggles the bomb item; EnableSelected disarms it when it is used.
    /// </summary>
    public void BombBoard()
    {
        if (!m_IsBombed.Value)
        {
            m_IsBombed.Value = true;
        }
        else
        {
            m_IsBombed.Value = false;
        }
    }

    /// <summary>
    /// Search board and find a possible match
    /// </summary>
    public void SearchBoard()
    {
        // Adds one hint per piece of a possible move; earlier hints stay until ClearHint.
        List<Piece> result = GetPotentialMatches();
        if(result != null)
        {
            foreach (var item in result)
            {
                GameObject clone = Instantiate(hintPrefab);
                clone.name = "Hint (" + item.xIndex + "," + item.yIndex + ")";
                clone.transform.SetParent(tilesParent, false);
                clone.GetComponent<RectTransform>().anchoredPosition = new Vector2(item.xIndex * TILE_WIDTH, item.yIndex * TILE_HEIGHT) + PIVOT_OFFSET;
                m_HintObjects.Add(clone);
            }
        }
    }

    /// <summary>
    /// Runs all eight pattern checks per cell, scanning x then y and adding every hit to one
    /// growing list. It returns a random candidate once three or more are found, or, from x = 3 on,
    /// once one or two are; null means no pattern was found.
    /// </summary>
    private List<Piece> GetPotentialMatches()
    {
        List<List<Piece>> lists = new List<List<Piece>>();

        // Check for potential matches using Horizontal Swapping
        for (int x = 0; x < Rows; x++)
        {
            for (int y = 0; y < Colums; y++)
            {
                var l1 = CheckHorizontal1(x, y);
                var l2 = CheckHorizontal2(x, y);
                var l3 = CheckHorizontal3(x, y);
                var l4 = CheckHorizontal4(x, y);

                var v1 = CheckVertical1(x, y);
                var v2 = CheckVertical2(x, y);
                var v3 = CheckVertical3(x, y);
                var v4 = CheckVertical4(x, y);

                if (l1 != null)
                {
                    lists.Add(l1);
                }

                if (l2 != null)
                {
                    lists.Add(l2);
                }

                if (l3 != null)
                {
                    lists.Add(l3);
                }

                if (l4 != null)
                {
                    lists.Add(l4);
                }

                if (v1 != null)
                {
                    lists.Add(v1);
                }

                if (v2 != null)
                {
                    lists.Add(v2);
                }

                if (v3 != null)
                {
                    lists.Add(v3);
                }

                if (v4 != null)
                {
                    lists.Add(v4);
                }

                if (lists.Count >= 3)
                {
                    return lists[Random.Range(0, lists.Count - 1)];
                }
                else if(x >= 3)
                {
                    if (lists.Count > 0 && lists.Count <= 2)
                    {
                        return lists[Random.Range(0, lists.Count - 1)];
                    }
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Equal pieces at (x, y) and (x+1, y) plus an equal one at (x-1, y-1) or (x-1, y+1): moving
    /// that one along y into (x-1, y) makes three in a row. Returns the three pieces or null.
    /// </summary>
    List<Piece> CheckHorizontal1(int x, int y) 
    {
        //Create hintHorizontal1
        //Contain four types
        //. . . . .
        //0 0 0 0 0
        //0 0 . . .
        if (x <= 4 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x + 1, y]))
        {
            if (x >= 1 && y >= 1 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x - 1, y - 1]))
            {
                return new List<Piece>() { m_Pieces[x, y], m_Pieces[x + 1, y], m_Pieces[x - 1, y - 1] };
            }
            else if (y <= 4 && x >= 1 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x - 1, y + 1]))
            {
                return new List<Piece>() { m_Pieces[x, y], m_Pieces[x + 1, y], m_Pieces[x - 1, y + 1] };
            }
        }
        return null;
    }

    /// <summary>
    /// Same pair, with the third piece at (x+2, y-1) or (x+2, y+1), which one step along y brings
    /// to (x+2, y).
    /// </summary>
    List<Piece> CheckHorizontal2(int x, int y)
    {
        //Create hintHorizontal2
        //Contain four types
        //. . . . .
        //0 0 0 0 0
        //. . 0 . .
        if (x <= 3 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x + 1, y]))
        {
            if (x <= 3 && y >= 1 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x + 2, y - 1]))
            {
                return new List<Piece>() { m_Pieces[x, y], m_Pieces[x + 1, y], m_Pieces[x + 2, y - 1] };
            }
            else if (x <= 4 && y <= 4 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x + 2, y + 1]))
            {
                return new List<Piece>() { m_Pieces[x, y], m_Pieces[x + 1, y], m_Pieces[x + 2, y + 1] };
            }
        }
        return null;
    }

    /// <summary>
    /// A pair at x and x+1 with an equal piece at x+3, or at x-2 when x is 2; one swap along x
    /// closes the line.
    /// </summary>
    List<Piece> CheckHorizontal3(int x, int y)
    {
        //Create hintHorizontal3
        //Contain four types
        //. . . . .
        //0 0 0 0 0
        //0 . 0 0 .
        if (x <= 2)
        {
            if (m_Pieces[x, y].IsSameMatchValue(m_Pieces[x + 1, y]) && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x + 3, y]))
            {
                return new List<Piece>() { m_Pieces[x, y], m_Pieces[x + 1, y], m_Pieces[x + 3, y] };
            }
            else if (x >= 2 && x <= 4 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x + 1, y]) && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x - 2, y]))
            {
                return new List<Piece>() { m_Pieces[x, y], m_Pieces[x + 1, y], m_Pieces[x - 2, y] };
            }
        }
        return null;
    }

    /// <summary>
    /// Equal pieces at (x, y) and (x+2, y) with an equal piece at (x+1, y-1) or (x+1, y+1); moving
    /// it into (x+1, y) fills the gap.
    /// </summary>
    List<Piece> CheckHorizontal4(int x, int y)
    {
        //Create hintHorizontal4
        //Contain four types
        //. . . . .
        //0 . 0 0 .
        //. 0 . . .
        if (x <= 3 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x + 2, y]))
        {
            if (y >= 1 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x + 1, y - 1]))
            {
                return new List<Piece>() { m_Pieces[x, y], m_Pieces[x + 1, y - 1], m_Pieces[x + 2, y] };
            }
            else if (y <= 5 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x + 1, y + 1]))
            {
                return new List<Piece>() { m_Pieces[x, y], m_Pieces[x + 1, y + 1], m_Pieces[x + 2, y] };
            }
        }
        return null;
    }

    /// <summary>
    /// A pair along y at (x, y) and (x, y+1) with an equal piece at (x-1, y-1) or (x+1, y-1); one
    /// step along x puts it at (x, y-1), below the pair.
    /// </summary>
    List<Piece> CheckVertical1(int x, int y)
    {
        //Create hintVertical1
        //Contain four types
        //0 . .
        //0 . . 
        //. 0 0
        //. . .
        if (y <= 5 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x, y + 1]))
        {
            if (x >= 1 && y >= 1 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x - 1, y - 1]))
            {
                return new List<Piece>() { m_Pieces[x, y], m_Pieces[x, y + 1], m_Pieces[x - 1, y - 1] };
            }
            else if (x <= 4 && y >= 1 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x + 1, y - 1]))
            {
                return new List<Piece>() { m_Pieces[x, y], m_Pieces[x, y + 1], m_Pieces[x + 1, y - 1] };
            }
        }
        return null;
    }

    /// <summary>
    /// Same pair with the third piece at (x-1, y+2) or (x+1, y+2), which one step along x brings
    /// directly above the pair.
    /// </summary>
    List<Piece> CheckVertical2(int x, int y)
    {
        //Create hintVertical2
        //Contain four types
        //0 . . 
        //0 . .
        //. . 0
        //. . .
        if (y <= 4 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x, y + 1]))
        {
            if (x >= 1 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x - 1, y + 2]))
            {
                return new List<Piece>() { m_Pieces[x, y], m_Pieces[x, y + 1], m_Pieces[x - 1, y + 2] };
            }
            else if (x <= 4 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x + 1, y + 2]))
            {
                return new List<Piece>() { m_Pieces[x, y], m_Pieces[x, y + 1], m_Pieces[x + 1, y + 2] };
            }
        }
        return null;
    }

    /// <summary>
    /// A pair along y with an equal piece at y+3, or at y-2 from y = 2 on; one swap along y closes
    /// the line.
    /// </summary>
    List<Piece> CheckVertical3(int x, int y)
    {
        //Create hintVertical3
        //Contain four types
        //0 . .
        //0 . .
        //. 0 .
        //0 . .
        if (y <= 3 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x, y + 1]) && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x, y + 3]))
        {
            return new List<Piece>() { m_Pieces[x, y], m_Pieces[x, y + 1], m_Pieces[x, y + 3] };
        }
        if (y >= 2 && y <= 5 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x, y + 1]) && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x, y - 2]))
        {
            return new List<Piece>() { m_Pieces[x, y], m_Pieces[x, y + 1], m_Pieces[x, y - 2] };
        }
        return null;
    }

    /// <summary>
    /// Equal pieces at (x, y) and (x, y+2) with an equal piece at (x-1, y+1) or (x+1, y+1); moving
    /// it into (x, y+1) fills the gap.
    /// </summary>
    List<Piece> CheckVertical4(int x, int y)
    {
        //Create hintVertical4
        //Contain four types
        //0 . .
        //0 . .
        //. 0 .
        //. . 0
        if (y <= 4 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x, y + 2]))
        {
            if (x >= 1 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x - 1, y + 1]))
            {
                return new List<Piece>() { m_Pieces[x, y], m_Pieces[x - 1, y + 1], m_Pieces[x, y + 2] };
            }
            else if (x < 4 && m_Pieces[x, y].IsSameMatchValue(m_Pieces[x + 1, y + 1]))
            {
                return new List<Piece>() { m_Pieces[x, y], m_Pieces[x + 1, y + 1], m_Pieces[x, y + 2] };
            }
        }
        return null;
    }

    /// <summary>
    /// Second half of a pull-up: the scan moves pieces one step toward higher y, carrying the
    /// Breakable tile type with each breakable piece, waits for them, adds the new breakable row at
    /// y = 0 and waits again. If ContainsBreak then finds breakable pieces on the top row, GM.Lose
    /// is called; input comes back on in either case.
    /// </summary>
    IEnumerator CollapsePullUpRoutine()
    {
        List<Piece> movingPieces = new List<Piece>();

        for (int i = 0; i < Rows; i++)
        {
            for (int j = 0; j < Colums; j++)
            {
                if (m_Pieces[i, j] == null)
                {
                    for (int k = j - 1; k >= 0; k--) 
                    {
                        if (m_Pieces[k, i] != null)
                        {
                            m_Pieces[k, i].Move(k, i + 1, CollapseMoveTime, Piece.InterpType.SmootherStep);

                            if (m_Pieces[k, i].pieceType == Piece.PieceType.Breakable)
                            {
                                m_Tiles[k, i + 1].SwapType(TileType.Breakable);
                            }

                            if (!movingPieces.ContainsNoAlloc(m_Pieces[k, i + 1]))
                            {
                                movingPieces.Add(m_Pieces[k, i + 1]);
                            }
                            m_Pieces[k, i] = null;
                        }
                    }
                }
            }
        }
        //Waiting for move to complete
        while (!IsCollapsed(movingPieces))
        {
            yield return null;
        }

        // MakeBreak returns a list here because pull-ups only run in Hard mode.
        List<Piece> breakPieces = MakeBreak();

        //Waiting for collapse to complete
        while (!IsCollapsed(breakPieces))
        {
            yield return null;
        }

        List<Piece> rowPieces = GetRowPieces(Colums - 1);

        //Game Over
        if (ContainsBreak(rowPieces))
        {
            GM.Lose();
        }
        
        //Wait finish animation
        m_InputEnable.Value = true;
    }

    /// <summary>
    /// Removes the top row (y = 6), delivering any queued score records with it, then starts the
    /// upward shift; Update has already turned input off.
    /// </summary>
    void PullUp() 
    {
        List<Piece> matches = GetRowPieces(Colums - 1);
        ClearPieceAt(matches);
        StartCoroutine(CollapsePullUpRoutine());
    }

    /// <summary>
    /// Inspector-editable placement of one fixed gem; the constructor sets z to 0, which
    /// SetupPieces passes as a drop offset meaning no slide.
    /// </summary>
    [System.Serializable]
    public class StartingObject
    {
        public GameObject prefab;
        public int x;
        public int y;
        public int z;

        public StartingObject(GameObject prefab, int x, int y)
        {
            this.prefab = prefab;
            this.x = x;
            this.y = y;
            z = 0;
        }
    }
}
