using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the battle jobs rest on: match finding and bomb making, cascades, the wave timer, and fence damage.
/// </summary>
public class RuleTests : Play
{
    // A board with no line of three: gems 1..3 in a pattern, '0' (Gem01) only where a layout puts it.
    const string Plain =
        "132132" +
        "213213" +
        "321321" +
        "132132" +
        "213213" +
        "321321" +
        "132132";

    static void Call(object target, string method, params object[] args)
    {
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null,
            args.Select(a => a.GetType()).ToArray(), null).Invoke(target, args);
    }

    /// <summary>
    /// Lays a whole board, rows from the top (y = 6) down, one digit a gem (its index into the gem prefabs), the way the
    /// board's tutorial setups do: starting pieces, cleared board, pieces placed, then the (empty) fill that gives input back.
    /// </summary>
    static void Lay(string rows)
    {
        var board = Find<Board>();
        var gems = Get<GameObject[]>(board, "m_GemPiecePrefabs");
        var start = new List<Board.StartingObject>();
        for (int y = 0; y < Board.Colums; y++)
            for (int x = 0; x < Board.Rows; x++)
                start.Add(new Board.StartingObject(gems[rows[(Board.Colums - 1 - y) * Board.Rows + x] - '0'], x, y));
        board.startingPieces = start.ToArray();
        Call(board, "ClearBoard");
        Call(board, "SetupPieces");
        Call(board, "FillNewBoard", 0);
        Wait(0.5f);
        Assert.True(board.m_InputEnable.Value);
    }

    /// <summary>A layout: Plain with Gem01 at the given cells.</summary>
    static string With(params (int x, int y)[] cells)
    {
        var rows = Plain.ToCharArray();
        foreach (var (x, y) in cells)
            rows[(Board.Colums - 1 - y) * Board.Rows + x] = '0';
        return new string(rows);
    }

    static void BattleReady()
    {
        ToBattle();
        Wait(3);
        Assert.True(Find<Board>().m_InputEnable.Value);
    }

    /// <summary>The board once settled: input back, every cell filled by a piece that knows its cell and stands on it, no
    /// line of three left, and no piece outside the grid.</summary>
    static void Settled()
    {
        var board = Find<Board>();
        for (int i = 0; i < 300 && !board.m_InputEnable.Value; i++)
            Wait(0.1f);
        Assert.True(board.m_InputEnable.Value);
        var p = Pieces();
        for (int x = 0; x < Board.Rows; x++)
            for (int y = 0; y < Board.Colums; y++)
            {
                Assert.True(p[x, y] != null, "hole at " + x + "," + y);
                Assert.Equal((x, y), (p[x, y].xIndex, p[x, y].yIndex));
                Assert.Equal(board.GetPositionPieceAt(x, y), p[x, y].GetComponent<RectTransform>().anchoredPosition);
                foreach (var (dx, dy) in new[] { (1, 0), (0, 1) })
                    if (x + 2 * dx < Board.Rows && y + 2 * dy < Board.Colums)
                        Assert.False(p[x, y].matchValue == p[x + dx, y + dy].matchValue && p[x, y].matchValue == p[x + 2 * dx, y + 2 * dy].matchValue,
                            "line left at " + x + "," + y);
            }
        // No piece is left outside the grid or in two cells.
        Assert.Equal(42, Object.FindObjectsOfType<Piece>().Length);
    }

    public static IEnumerable<object[]> Shapes => new[]
    {
        // swap, Gem01 cells, the bomb expected and its cell once the column has collapsed under it
        new object[] { "3 6 3 5", new (int, int)[0], null, null },                                // no line: swapped back
        new object[] { "2 1 2 0", new[] { (0, 0), (1, 0), (2, 1) }, null, null },                // 3 in a row: no bomb
        new object[] { "2 1 2 0", new[] { (0, 0), (1, 0), (3, 0), (2, 1) }, BombType.Adjacent, (2, 0) },
        new object[] { "1 1 0 1", new[] { (0, 0), (0, 2), (0, 3), (1, 1) }, BombType.Adjacent, (0, 0) }, // 4 in a column
        new object[] { "2 1 2 0", new[] { (0, 0), (1, 0), (3, 0), (4, 0), (2, 1) }, BombType.Color, (2, 0) },
        new object[] { "0 1 1 1", new[] { (2, 1), (3, 1), (1, 2), (1, 3), (0, 1) }, BombType.RowAndColumn, (1, 1) }, // L
    };

    [Theory]
    [MemberData(nameof(Shapes))]
    public void MatchShapesMakeTheirBombs(string swap, (int x, int y)[] cells, BombType? bomb, (int x, int y)? at)
    {
        BattleReady();
        Lay(With(cells));
        var before = (Piece[,])Pieces().Clone();
        var s = swap.Split(' ').Select(int.Parse).ToArray();
        Run("swap " + swap);
        Wait(0.8f);
        var bombs = Object.FindObjectsOfType<Bomb>();
        if (bomb == null)
            Assert.Empty(bombs);
        else
        {
            var made = Assert.Single(bombs);
            Assert.Equal(bomb, made.bombType);
            Assert.Equal(at, (made.xIndex, made.yIndex));
            Assert.Same(made, Pieces()[at.Value.x, at.Value.y]);
            Assert.Equal(bomb == BombType.Color ? MatchValue.None : MatchValue.Gem01, made.matchValue);
        }
        // Every Gem01 of the line is gone; with no line, the two gems are back in their cells.
        foreach (var (x, y) in cells)
            Assert.True(before[x, y] == null, "Gem01 at " + x + "," + y + " is left");
        if (cells.Length == 0)
        {
            Assert.Same(before[s[0], s[1]], Pieces()[s[0], s[1]]);
            Assert.Same(before[s[2], s[3]], Pieces()[s[2], s[3]]);
        }
        Settled();
    }

    [Fact]
    public void CascadeClearsNewLinesAndLeavesFullConsistentBoard()
    {
        BattleReady();
        // Gem01 (0,0) (1,0) + (2,1) swapped down clears row 0; column 2 then drops its Gem04 (2,2) beside (3,1) (4,1).
        Lay("121212" +
            "212121" +
            "121212" +
            "212121" +
            "123212" +
            "210331" +
            "001212");
        var before = (Piece[,])Pieces().Clone();
        Run("swap 2 1 2 0");
        Settled();
        Assert.True(before[3, 1] == null && before[4, 1] == null && before[2, 2] == null, "the cascade line is left");
        Assert.True(GameManager.instance.comboNumber.Value >= 2);
    }

    [Fact]
    public void WholeBoardRescanMakesOneBombALine()
    {
        GamePlayerPrefs.bombItem.Value = 1;
        BattleReady();
        // A column of four that no move made: only the rescan after the bomb item's blast, far from it, finds it.
        Lay(With((0, 0), (0, 1), (0, 2), (0, 3)));
        Click("btnBomb", 0.2f);
        Run("tap 4 5");
        Settled();
        Assert.Single(Object.FindObjectsOfType<Bomb>(), b => b.xIndex == 0);
    }

    [Fact]
    public void DealtBoardsHoldNoLine()
    {
        BattleReady();
        for (int seed = 1; seed <= 20; seed++)
        {
            Run("seed " + seed);
            Find<Board>().RefreshBoard();
            Settled();
        }
    }

    /// <summary>Steps until the wave count reaches n (at most 40 s); the time it did.</summary>
    static float UntilWave(int n)
    {
        for (int i = 0; i < 400 && GameManager.instance.curWave.Value < n; i++)
            Wait(0.1f);
        Assert.Equal(n, GameManager.instance.curWave.Value);
        return Time.time;
    }

    [Fact]
    public void WavesKeepTheirTimesAndAnEarlyClearCallsTheNextAtOnce()
    {
        ToBattle();
        // Stage 51 has three waves, at 3, 18 and 32 s: 2, 2 and 3 monsters.
        GameData.instance.currentLevel = 50;
        GameUtils.ShowLoading("game");
        for (int i = 0; i < 100 && Scene != "game"; i++)
            Wait(1 / 30f);
        float start = Time.time;
        Wait(0.1f);
        var gm = GameManager.instance;
        Assert.Equal(3, gm.TotalWave);
        Assert.InRange(UntilWave(1) - start, 2.9f, 3.2f);
        Assert.Equal(2, gm.enemies.Count);
        // The field cleared early (2 s into wave 1): wave 2 comes at once, its old timer (15 s after wave 1) is
        // cancelled, and wave 3 waits its 14 s from wave 2, not from the start.
        Wait(2);
        foreach (var monster in gm.enemies.ToList())
            monster.HitDamage(100000);
        float cleared = Time.time;
        Assert.Equal(2, gm.curWave.Value);
        Assert.Equal(2, gm.enemies.Count);
        Wait(13.5f);
        Assert.Equal(2, gm.curWave.Value);
        Assert.Equal(2, gm.enemies.Count);
        Assert.InRange(UntilWave(3) - cleared, 13.9f, 14.3f);
        Assert.Equal(5, gm.enemies.Count);
        Wait(16);
        Assert.Equal(5, gm.enemies.Count);
    }

    [Fact]
    public void ShieldTakesWholeHitsThenFenceLosesHpAndZeroLoses()
    {
        ToBattle();
        Wait(1);
        var gm = GameManager.instance;
        var fence = GameObject.Find("Fence1");
        var bar = Find<BloodBarScript>();
        Assert.Equal(500, gm.curHp);
        gm.shieldNumber.Value = 2;
        Assert.Contains("\"2\"", Run("show txtShield"));
        gm.FenceHitDamage(400, fence);
        Assert.Equal((1, 500), (gm.shieldNumber.Value, gm.curHp));
        gm.FenceHitDamage(400, fence);
        Assert.Equal((0, 500), (gm.shieldNumber.Value, gm.curHp));
        Assert.False(Shown("shield"));
        gm.FenceHitDamage(120, fence);
        Wait(2);
        Assert.Equal(380, gm.curHp);
        Assert.Equal(380f, bar.CurrentValue);
        Assert.Contains("fill=0.76", Run("show bloodBar"));
        Assert.False(Shown("PopLose"));
        // A hit that takes exactly the hp left loses; later hits are ignored.
        gm.FenceHitDamage(380, fence);
        Wait(1);
        Assert.Equal(0, gm.curHp);
        Assert.Equal(GameState.FINISH, GameData.instance.GameState.Value);
        Assert.True(Shown("PopLose"));
        gm.FenceHitDamage(50, fence);
        Assert.Equal(0, gm.curHp);
    }
}
