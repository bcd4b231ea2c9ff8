/*
 * Drives the battle scene end to end, as a player would, through the Play base's helpers. Each
 * test sets saved preferences such as items, unlocks and tutorials, enters a battle, then clicks
 * buttons, runs text commands (swap, tap, show) and waits before checking the board, monsters,
 * fence hp and popups. The private helpers reach the live manager through Gm and read the board
 * through Pieces(). Battle, ToBattle or FirstBattle must run before Fight, Win or Finger, since
 * those act on a battle already open. The private hp field of monsters is written by reflection,
 * so a monster can be set to die on the next hit.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The battle (jobs G1-G23), driven as a player does from the menu.</summary>
public class GameTests : Play
{
    /// <summary>
    /// Evaluated on every access rather than cached, so after a restart or a scene reload (G14, the
    /// random-monster test) it returns the new manager.
    /// </summary>
    static GameManager Gm => GameManager.instance;

    /// <summary>
    /// Flattens the two-dimensional board into a new array of piece references, with empty cells
    /// kept as null. A snapshot taken before a move can then be compared with the board after it.
    /// </summary>
    static Piece[] All() => Pieces().Cast<Piece>().ToArray();

    /// <summary>
    /// True only when no cell is empty, which is how the tests check that a clear has been
    /// refilled.
    /// </summary>
    static bool Full() => All().All(p => p != null);

    static void SetHp(MonsterBase m, int hp)
    {
        // Writes the non-public field directly and skips any setter. If the field is missing,
        // GetField returns null and the test throws.
        typeof(MonsterBase).GetField("hp", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(m, hp);
    }

    static bool WaitFor(Func<bool> done, float seconds)
    {
        // Polls every half second until done holds or the time is spent. For example, seconds 5
        // gives at most ten waits, and seconds 0 gives none.
        for (float t = 0; t < seconds && !done(); t += 0.5f)
            Wait(0.5f);
        // Checked once more, so a condition that became true during the last wait still counts.
        return done();
    }

    /// <summary>From the menu to the battle of a stage of land 1 (unlocked), in Easy or Hard.</summary>
    static void Battle(int index, bool hard = false)
    {
        SkipTutorials();
        // Both easy and hard records are unlocked, so the same helper serves either mode.
        GamePlayerPrefs.MapPrefs[index].unlock = 1;
        GamePlayerPrefs.HardMapPrefs[index].unlock = 1;
        if (hard)
            GamePlayerPrefs.MapPrefs[index].star = 3; // a hard stage opens behind a three-star easy one
        ToMap();
        // Hard mode is chosen on the map before the stage is touched, so the touch opens the hard
        // stage.
        if (hard)
            Click("btnHardMode", 2);
        TouchStage(index);
        Click("btnFight");
        // The fight button must have loaded the battle scene before a caller acts on Gm.
        Assert.Equal("game", Scene);
    }

    /// <summary>Monsters on the field drop to 1 hp, then matches are made (the heroes' hits kill) until done.</summary>
    static void Fight(Func<bool> done)
    {
        // Capped at 40 rounds, so a condition that never holds fails the assertion below instead
        // of looping. With no monster on the field, for example between waves, it waits a second
        // instead of spending a match.
        for (int i = 0; i < 40 && !done(); i++)
        {
            if (Gm.enemies.Count == 0)
            {
                Wait(1);
                continue;
            }
            // Each monster at 1 hp dies to any hero hit from the next match.
            foreach (var m in Gm.enemies)
                SetHp(m, 1);
            SwapMatch();
        }
        Assert.True(done());
    }

    /// <summary>
    /// FINISH is also the state after a loss (see G17), so this condition alone does not tell a win
    /// from a loss.
    /// </summary>
    static void Win() => Fight(() => GameData.instance.GameState.Value == GameState.FINISH);

    /// <summary>A fresh save through the real tutorial path: level, tutorials 0, 1, 2, then the battle's tutorial 3 finger.</summary>
    static void FirstBattle()
    {
        ToLevel();
        // Three finger taps take tutorials 0, 1 and 2 from the land select into the battle. The
        // wait below lets tutorial 3's finger appear before a test reads its scripted board.
        for (int i = 0; i < 3; i++)
            Click("btnFinger", 2);
        Assert.Equal("game", Scene);
        Assert.True(WaitFor(() => Shown("btnFinger"), 5));
    }

    /// <summary>Taps the tutorial finger (its scripted swap) and waits for the next tutorial's finger.</summary>
    static bool Finger()
    {
        Click("btnFinger", 0.5f);
        // Returns false when no further finger appears within ten seconds. G21 and G22 use this to
        // see that the scripted tutorials have ended.
        return WaitFor(() => Shown("btnFinger"), 10);
    }

    /// <summary>
    /// Returns what the show command prints for the named object. Tests search it for quoted label
    /// text such as "1/2".
    /// </summary>
    static string Show(string name) => Run("show " + name);

    [Fact]
    public void G1_StartBattleSetsUpBoardHeroAndWaves()
    {
        var hero = GameData.instance.GetHeroPrefsById("n5");
        // Selecting hero n5 puts a hero on the field, which the slot reassignment at the end
        // needs.
        hero.unlock = hero.selected = 1;
        ToBattle();
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(GameState.GAME, GameData.instance.GameState.Value);
        Assert.True(Full());
        Assert.NotNull(Find<HeroObject>());
        Assert.Equal(500, Gm.curHp);
        // Before the first wave arrives the counter reads 0 of 2. Four seconds later the first
        // wave's four monsters are on the field.
        Assert.Contains("\"0/2\"", Show("txtWave"));
        Wait(4);
        Assert.Equal(4, Gm.enemies.Count);
        Assert.Contains("\"1/2\"", Show("txtWave"));
        // The same hero given its slot again still fires one bullet an attack.
        var slot = Get<HeroBase[]>(Gm, "heroes")[0];
        slot.SetSlot(Find<HeroObject>());
        slot.Attack(new ExplodeObject { number = 1 });
        Assert.True(WaitFor(() => Find<BulletBase>() != null, 3));
        Assert.Single(UnityEngine.Object.FindObjectsOfType<BulletBase>());
    }

    [Fact]
    public void G2_SwapClearsMatchRefillsAndHeroHitsFirstMonster()
    {
        ToBattle();
        // Waits for the first wave, so a monster exists to be hit.
        Wait(4);
        var first = Gm.GetFirstMonster();
        var before = All();
        SwapMatch();
        // Destroyed pieces still held in the snapshot compare equal to null under Unity's
        // overloaded equality, so this counts the cleared cells.
        Assert.True(before.Count(p => p == null) >= 3);
        Assert.True(Full());
        // The first monster may already be destroyed (null). Otherwise its hp must have dropped
        // below 50.
        Assert.True(first == null || Get<int>(first, "hp") < 50);
    }

    /// <summary>A neighbour (x, y) the bomb can swap to and line up with two of its colour, or null.</summary>
    static (int x, int y)? BombSwap(Bomb b)
    {
        var p = Pieces();
        // Tries the four orthogonal neighbours in this order and returns the first that would
        // complete a line.
        foreach (var (dx, dy) in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
        {
            int x = b.xIndex + dx, y = b.yIndex + dy;
            // Counts pieces of the bomb's colour in a straight run from the target cell in
            // direction (sx, sy). The run stops at the 6 by 7 board edge, at the first mismatch,
            // or at the bomb's own cell, which the bomb leaves when swapped.
            int Line(int sx, int sy)
            {
                int n = 0;
                for (int i = x + sx, j = y + sy; i >= 0 && j >= 0 && i < 6 && j < 7 && (i, j) != (b.xIndex, b.yIndex)
                    && b.IsSameMatchValue(p[i, j]); i += sx, j += sy)
                    n++;
                return n;
            }
            // The bounds test runs first, so Line never starts from an off-board cell. Example: a
            // bomb at (2,3) swapped to (3,3), with matches at (3,4) and (3,5), gives Line(0,1) =
            // 2, so (3,3) is returned.
            if (x >= 0 && y >= 0 && x < 6 && y < 7 && (Line(1, 0) + Line(-1, 0) >= 2 || Line(0, 1) + Line(0, -1) >= 2))
                return (x, y);
        }
        return null;
    }

    [Fact]
    public void G3_FourInALineMakesBombThatBlastsItsArea()
    {
        ToBattle();
        Wait(4);
        // Huge hp keeps the wave alive while the test hunts for a bomb, and keeps a second monster
        // for the final check.
        foreach (var m in Gm.enemies)
            SetHp(m, 100000);
        Bomb bomb = null;
        // Up to 12 random matches, stopping once a bomb exists that also has a matching swap.
        // Waiting for input to re-enable lets cascades finish before the board is read.
        for (int i = 0; i < 12 && (bomb == null || BombSwap(bomb) == null); i++)
        {
            SwapMatch();
            Assert.True(WaitFor(() => Find<Board>().m_InputEnable.Value, 5));
            bomb = All().OfType<Bomb>().FirstOrDefault();
        }
        Assert.Equal(BombType.Adjacent, bomb.bombType);
        var (x, y) = BombSwap(bomb).Value;
        var p = Pieces();
        // The 3 by 3 block around the swap target, clipped to the board. For example, target (0,3)
        // keeps columns 0 and 1 and rows 2 to 4, six pieces.
        var area = (from i in Enumerable.Range(x - 1, 3) from j in Enumerable.Range(y - 1, 3)
                    where i >= 0 && j >= 0 && i < 6 && j < 7 select p[i, j]).ToList();
        // A plain hit reaches the first monster only; the bomb's special attack reaches two.
        var second = Gm.enemies[1];
        // Read before the swap. The wave must hold at least two monsters for enemies[1] to exist.
        int hp = Get<int>(second, "hp");
        Run($"swap {bomb.xIndex} {bomb.yIndex} {x} {y}");
        Wait(3);
        Assert.All(area, a => Assert.True(a == null));
        Assert.True(Full());
        Assert.True(Get<int>(second, "hp") < hp);
    }

    [Fact]
    public void G4_ShieldGemsShowShieldThatAbsorbsFenceHit()
    {
        Battle(0, hard: true);
        Wait(4);
        // Up to ten matches until at least one shield is earned.
        for (int i = 0; i < 10 && Gm.shieldNumber.Value == 0; i++)
            SwapMatch();
        int shields = Gm.shieldNumber.Value;
        Assert.True(shields > 0);
        Assert.Contains("\"" + shields + "\"", Show("txtShield"));
        var m = Gm.enemies.Last();
        // Moves the last monster to x -2.3, so it strikes the fence without walking there.
        m.transform.position = new Vector3(-2.3f, m.transform.position.y, 0);
        Assert.True(WaitFor(() => Gm.shieldNumber.Value < shields, 5));
        // The strike takes a shield instead of fence hp, so curHp still equals the full hp.
        Assert.Equal(Gm.hp, Gm.curHp);
    }

    [Fact]
    public void G5_ChargedDragonHitsMonstersOnScreen()
    {
        // Dragon 0 unlocked at level 1, so its button is shown in battle.
        GamePlayerPrefs.DragonPrefs[0].unlock = GamePlayerPrefs.DragonPrefs[0].level = 1;
        ToBattle();
        Assert.True(Shown("dragonButton1"));
        Wait(4);
        SwapMatch();
        var button = Find<UIDragonButton>();
        // After one match the fill lies strictly between 0 and 1, because the pattern needs a
        // nonzero digit after "0.".
        Assert.Matches(@"filled fill=0\.\d*[1-9]", Show("dragonButton1"));
        // Charges the dragon fully, so the click fires it.
        button.SetValue(1);
        int enemies = Gm.enemies.Count;
        Click("dragonButton1", 4);
        Assert.True(Gm.enemies.Count < enemies);
        // The fill is back to exactly 0. The (\s|$) ending keeps a value such as 0.5 from
        // matching.
        Assert.Matches(@"filled fill=0(\s|$)", Show("dragonButton1"));
    }

    [Fact]
    public void G6_EnergyItemMakesColourBomb()
    {
        GamePlayerPrefs.energyItem.Value = 1;
        ToBattle();
        Wait(2);
        Click("btnEnergy");
        // The single energy item puts a colour bomb on the board and is used up.
        Assert.Contains(All(), p => p is Bomb b && b.bombType == BombType.Color);
        Assert.Equal(0, GamePlayerPrefs.energyItem.Value);
        Assert.True(Shown("imgMaskEnergy"));
    }

    [Fact]
    public void G7_RefreshItemDealsNewBoard()
    {
        GamePlayerPrefs.refreshItem.Value = 1;
        ToBattle();
        Wait(2);
        var before = All();
        Click("btnRefresh", 3);
        // Every old piece is gone, so the board was dealt anew rather than rearranged.
        Assert.All(before, p => Assert.True(p == null));
        Assert.True(Full());
        Assert.Equal(0, GamePlayerPrefs.refreshItem.Value);
    }

    [Fact]
    public void G8_BombItemClearsThreeByThreeOnTap()
    {
        GamePlayerPrefs.bombItem.Value = 1;
        ToBattle();
        Wait(2);
        Click("btnBomb", 0.2f);
        // The red tint marks the bomb item as waiting for a tap. It turns white again after use.
        Assert.Equal(Color.red, GameObject.Find("btnBomb").GetComponent<Image>().color);
        var p = Pieces();
        // The centre and the four corners of the 3 by 3 block around (2,2).
        var area = new[] { p[1, 1], p[2, 2], p[3, 3], p[1, 3], p[3, 1] };
        var kept = p[5, 5];
        Run("tap 2 2");
        // A swap during the blast's one second is not taken.
        Run("swap 5 5 5 6");
        // Ten checks 0.05 s apart: (5,5) keeps the same piece at its resting position, so the swap
        // was neither applied nor animated.
        for (int i = 0; i < 10; i++)
        {
            Wait(0.05f);
            Assert.Same(kept, Pieces()[5, 5]);
            Assert.Equal(Find<Board>().GetPositionPieceAt(5, 5), kept.GetComponent<RectTransform>().anchoredPosition);
        }
        Wait(3);
        Assert.All(area, a => Assert.True(a == null));
        Assert.True(Full());
        Assert.Equal(0, GamePlayerPrefs.bombItem.Value);
        Assert.Equal(Color.white, GameObject.Find("btnBomb").GetComponent<Image>().color);
    }

    [Fact]
    public void G9_SearchItemHintsAMatch()
    {
        GamePlayerPrefs.searchItem.Value = 1;
        ToBattle();
        Wait(2);
        Click("btnSearch");
        // Each hint gives a cell as two single digits. Three hints sharing one matchValue form the
        // suggested match.
        var hints = System.Text.RegularExpressions.Regex.Matches(Show("Tiles"), @"Hint \((\d),(\d)\)");
        Assert.Equal(3, hints.Count);
        Assert.Single(hints.Select(h => Pieces()[int.Parse(h.Groups[1].Value), int.Parse(h.Groups[2].Value)].matchValue).Distinct());
        Assert.Equal(0, GamePlayerPrefs.searchItem.Value);
        // A tap anywhere clears the hints.
        Run("tap 0 0");
        Assert.DoesNotContain("Hint (", Show("Tiles"));
    }

    [Fact]
    public void G10_TrapBoxDropsTrapThatIsLaid()
    {
        Battle(2);
        Assert.True(Shown("trapButton1"));
        Wait(4);
        // The trap box drifts from the spawn edge into its lane and bobs as it goes.
        var box = Find<TrapBox>().transform;
        float y = box.position.y;
        // The condition can only hold when MinX is greater than MaxX. The box is in its lane when
        // its x lies between the two.
        Assert.True(WaitFor(() => box.position.x < Gm.MinX && box.position.x > Gm.MaxX, 10));
        // A y different from the start value shows the bob.
        Assert.NotEqual(y, box.position.y);
        Fight(() => Find<TrapBox>() == null);
        Wait(2);
        var counts = new[] { Gm.trapClamp, Gm.trapMushroom, Gm.trapThorn };
        // Exactly one of the three counters holds the dropped trap. Its index picks trapButton1 to
        // trapButton3.
        int slot = Array.FindIndex(counts, c => c.Value == 1);
        Assert.True(slot >= 0);
        Assert.Equal(1, counts.Sum(c => c.Value));
        Assert.Contains("\"x1\"", Show("trapButton" + (slot + 1)));
        Click("trapButton" + (slot + 1), 0.2f);
        Assert.Equal(0, counts[slot].Value);
        // Laying the trap puts one object under TrapRoot.
        Assert.Equal(1, GameObject.Find("TrapRoot").transform.childCount);
    }

    [Fact]
    public void G11_ClearedWaveBringsNextWaveEarly()
    {
        Battle(0, hard: true);
        // Time.time is scaled game time. The second wave must start within 15 s of the battle
        // start.
        float start = Time.time;
        Wait(4);
        Assert.Contains("\"1/3\"", Show("txtWave"));
        Assert.Equal(2, Gm.enemies.Count);
        Fight(() => Gm.curWave.Value == 2);
        Assert.True(Time.time - start < 15);
        Assert.Contains("\"2/3\"", Show("txtWave"));
        Assert.Equal(2, Gm.enemies.Count);
    }

    [Fact]
    public void G12_HardModeStonesRise()
    {
        Battle(0, hard: true);
        Wait(2);
        bool Stone(int x, int y) => Pieces()[x, y] != null && Pieces()[x, y].pieceType == Piece.PieceType.Breakable;
        // Row 0 is all stone and row 1 has none at the start. After 26 more seconds a second row
        // of stone has risen.
        Assert.True(Enumerable.Range(0, 6).All(x => Stone(x, 0)));
        Assert.DoesNotContain(Enumerable.Range(0, 6), x => Stone(x, 1));
        Wait(26);
        Assert.True(Enumerable.Range(0, 6).All(x => Stone(x, 0) && Stone(x, 1)));
    }

    [Fact]
    public void RandomMonsterComesFromThePlayedMapUnderItsRowsLand()
    {
        Battle(0, hard: true);
        // Hard stage 20 holds monsters 2 and n20; its easy stage holds 1, which a hard battle never loads.
        GameData.instance.currentLevel = 19;
        GameUtils.ShowLoading("game");
        Assert.True(WaitFor(() => Gm != null && Gm.DataMap.id == 20, 5));
        for (int i = 0; i < 8; i++)
            Gm.MonsterRandom(Vector2.zero);
        Assert.Equal(8, Gm.enemies.Count);
        foreach (var m in Gm.enemies)
            Assert.Same(Get<Transform>(Gm, "rootLand" + (4 - Get<int>(m, "row"))), m.transform.parent);
    }

    [Fact]
    public void G13_PauseAndResumeWithMusicToggle()
    {
        ToBattle();
        Wait(2);
        var before = All();
        // The matching swap is chosen before pausing, so the same move can be tried while covered
        // and again after resume.
        var swap = MatchingSwap();
        Click("btnPause");
        Assert.True(Shown("PopPause"));
        Assert.Equal(0f, Time.timeScale);
        // The open popup covers the board: a swap under it reaches no tile, not even after resume.
        Assert.Contains("covered", Run("swap " + swap));
        Click("btnMusic");
        Assert.True(SoundManager.GetMusicMuted());
        Click("btnResume");
        Assert.False(Shown("PopPause"));
        Assert.Equal(1f, Time.timeScale);
        // xUnit compares the arrays element by element, so the board is unchanged by the covered
        // swap.
        Assert.Equal(before, All());
        Run("swap " + swap);
        Wait(3);
        // At least three of the old pieces are gone after the swap made on resume.
        Assert.True(All().Count(p => before.Contains(p)) <= before.Length - 3);
    }

    [Fact]
    public void G14_RestartFromPauseStartsLevelAgain()
    {
        ToBattle();
        Wait(4);
        // Kept so NotSame can show that restart built a new manager.
        var old = Gm;
        Click("btnPause");
        Click("btnRestart", 2);
        Assert.Equal("game", Scene);
        Assert.NotSame(old, Gm);
        Assert.Equal(1f, Time.timeScale);
        // The same level index, with the wave counter back at 0.
        Assert.Equal(0, GameData.instance.currentLevel);
        Assert.Equal(0, Gm.curWave.Value);
    }

    [Fact]
    public void G15_QuitFromPauseGoesToMap()
    {
        ToBattle();
        // The battle's coin label is captured so it can be checked after the scene is left.
        var coin = Get<TMPro.TextMeshProUGUI>(UIManager.instance, "txtCoin");
        Click("btnPause");
        Click("btnBack", 2);
        Assert.Equal("map", Scene);
        // Leaving from pause restores timeScale to 1. At 0 the map would stay frozen.
        Assert.Equal(1f, Time.timeScale);
        // The battle's labels no longer follow the balance.
        GamePlayerPrefs.coin.Value = 777;
        Assert.NotEqual("777", coin.text);
    }

    [Fact]
    public void G16_WinBossStageReleaseThenCapture()
    {
        // Stage index 1 ends in a choice to release or capture hero n6.
        Battle(1);
        Win();
        Wait(1);
        Assert.True(Shown("PopVictory"));
        Click("btnRelease");
        Assert.True(Shown("PopWin"));
        // Releasing leaves n6 locked but still records the stars and opens the next stage.
        Assert.Equal(0, GameData.instance.GetHeroPrefsById("n6").unlock);
        Assert.True(GamePlayerPrefs.MapPrefs[1].star >= 1);
        Assert.Equal(1, GamePlayerPrefs.MapPrefs[2].unlock);
        // Replay enters the same battle for a second win, used to test capture.
        Click("btnReplay", 2);
        Assert.Equal("game", Scene);
        Win();
        Wait(1);
        Click("btnCapture");
        Assert.True(Shown("PopWin"));
        Assert.Equal(1, GameData.instance.GetHeroPrefsById("n6").unlock);
    }

    [Fact]
    public void G17_MonsterAtFenceLowersBloodBarAndLoses()
    {
        ToBattle();
        // Allows up to 40 s for a monster to reach the fence.
        Assert.True(WaitFor(() => Gm.curHp < Gm.hp, 40));
        Wait(1);
        // After that hit the bar's fill starts with 0.9.
        Assert.Matches("filled fill=0\\.9", Show("bloodBar"));
        // At curHp 1 the next hit ends the battle with the lose popup.
        Gm.curHp = 1;
        Assert.True(WaitFor(() => Shown("PopLose"), 5));
        Assert.Equal(GameState.FINISH, GameData.instance.GameState.Value);
    }

    [Fact]
    public void G18_Tutorial3FirstSwap()
    {
        FirstBattle();
        Assert.Equal(0, GamePlayerPrefs.Tutorials[3]);
        // Split pieces minus one is the number of hint markers, three here.
        Assert.Equal(3, Show("Tiles").Split("Hint (").Length - 1);
        var p = Pieces();
        // The three pieces the tutorial's swap must clear.
        var line = new[] { p[0, 6], p[1, 5], p[2, 5] };
        // Set again mid-bob, the finger bobs once more from its start, never past it.
        var tutorial = Find<UITutorial>();
        var image = Get<GameObject>(tutorial, "fingerImage").transform;
        Wait(0.4f);
        // Calls SetTutorial again 0.4 s into the bob, with the tutorial's own stored arguments
        // read by reflection.
        tutorial.SetTutorial(Get<BaseTutorial>(tutorial, "_baseTutorial"), Get<Action>(tutorial, "_action"), Vector3.zero, Get<Action>(tutorial, "_complete"), 1);
        for (int i = 0; i < 10; i++)
        {
            Wait(0.1f);
            // y must stay between -82 and 0, with a 0.01 margin, at every 0.1 s step for a second.
            Assert.InRange(image.localPosition.y, -82.01f, 0.01f);
        }
        Click("btnFinger", 0.5f);
        Assert.Equal(1, GamePlayerPrefs.Tutorials[3]);
        Assert.All(line, q => Assert.True(q == null));
        Assert.DoesNotContain("Hint (", Show("Tiles"));
    }

    [Fact]
    public void G19_Tutorial4FourMatch()
    {
        FirstBattle();
        Assert.True(Finger());
        Assert.Equal(0, GamePlayerPrefs.Tutorials[4]);
        Assert.NotEmpty(Gm.enemies);
        // While tutorial 4 waits, every monster is stopped. The tap sets them moving again.
        Assert.All(Gm.enemies, m => Assert.True(m.IsStop));
        var p = Pieces();
        // Three pieces in row 4 match the one at (2,5), so moving it into (2,4) fills columns 0 to
        // 3 of row 4: four in a line.
        Assert.True(p[0, 4].IsSameMatchValue(p[1, 4]) && p[1, 4].IsSameMatchValue(p[2, 5]) && p[2, 5].IsSameMatchValue(p[3, 4]));
        Click("btnFinger", 0.5f);
        Assert.Equal(1, GamePlayerPrefs.Tutorials[4]);
        Assert.All(Gm.enemies, m => Assert.False(m.IsStop));
        Assert.True(WaitFor(() => Shown("btnFinger"), 10));
    }

    [Fact]
    public void G20_Tutorial5LMatch()
    {
        FirstBattle();
        Assert.True(Finger());
        Assert.True(Finger());
        Assert.Equal(0, GamePlayerPrefs.Tutorials[5]);
        var p = Pieces();
        // (1,3) and (3,3) across and (2,1) and (2,2) below match (2,4). Moving it into (2,3) makes
        // a row and a column that meet there.
        Assert.All(new[] { p[1, 3], p[3, 3], p[2, 1], p[2, 2] }, q => Assert.True(q.IsSameMatchValue(p[2, 4])));
        Assert.True(Finger());
        Assert.Equal(1, GamePlayerPrefs.Tutorials[5]);
    }

    [Fact]
    public void G21_Tutorial6FiveMatch()
    {
        FirstBattle();
        for (int i = 0; i < 3; i++)
            Assert.True(Finger());
        Assert.Equal(0, GamePlayerPrefs.Tutorials[6]);
        var p = Pieces();
        // Moving (3,5) into (3,4) fills row 4 from column 1 to 5: five in a line.
        Assert.All(new[] { p[1, 4], p[2, 4], p[4, 4], p[5, 4] }, q => Assert.True(q.IsSameMatchValue(p[3, 5])));
        // No finger follows tutorial 6's tap.
        Assert.False(Finger());
        Assert.Equal(1, GamePlayerPrefs.Tutorials[6]);
    }

    [Fact]
    public void G22_Tutorial7EndsScriptedBoards()
    {
        FirstBattle();
        for (int i = 0; i < 3; i++)
            Assert.True(Finger());
        Assert.False(Finger());
        // After the last scripted board IsTutorial is off, and a random swap plays as in a normal
        // battle.
        Assert.False(GameData.instance.IsTutorial);
        Assert.True(Full());
        Assert.All(Gm.enemies, m => Assert.False(m.IsStop));
        var before = All();
        SwapMatch();
        Assert.True(before.Count(p => p == null) >= 3);
        Assert.True(Full());
    }

    [Fact]
    public void G23_BossAtRangeShootsTheFence()
    {
        Battle(1);
        // Allows up to 25 s for the boss to arrive, with its warning popup shown.
        Assert.True(WaitFor(() => Find<Boss00>() != null, 25));
        Assert.True(Shown("Pop-Warning"));
        var boss = Find<Boss00>();
        // Placed at x 0.8, the boss must take at least 60 fence hp within 16 s.
        boss.transform.position = new Vector3(0.8f, boss.transform.position.y, 0);
        Assert.True(WaitFor(() => Gm.curHp <= Gm.hp - 60, 16));
    }
}
