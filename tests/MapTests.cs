/*
 * Checks the stage map and the records a win leaves, using the Play base's helpers to set
 * preferences, change scenes and read objects through show commands. Stars pre-fills easy stage
 * records. Win skips play: it sets the fence hp and the FINISH state, opens the win popup
 * directly, and releases if the victory popup comes first. The Win tests then call Restart() and
 * access GameData.instance again before reading the stored stars, unlocks, lands and dragons.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The stage map of a land (jobs P1-P11), and what a win records (PopWin).</summary>
public class MapTests : Play
{
    /// <summary>Easy stages from the first on: unlocked, with these stars.</summary>
    static void Stars(params int[] stars)
    {
        // Index i is the zero-based stage, so stars[0] goes to the first stage.
        for (int i = 0; i < stars.Length; i++)
        {
            GamePlayerPrefs.MapPrefs[i].unlock = 1;
            GamePlayerPrefs.MapPrefs[i].star = stars[i];
        }
    }

    /// <summary>The battle is won with curHp of the fence's hp left: the win dialog opens as the battle opens it.</summary>
    static void Win(int hp, int curHp)
    {
        GameManager.instance.hp = hp;
        GameManager.instance.curHp = curHp;
        // hp, curHp and the state are set before the popup opens, because the popup's stars follow
        // curHp against hp (see the Win theory).
        GameData.instance.GameState.Value = GameState.FINISH;
        UIManager.instance.ShowPopWin();
        Wait(1);
        // Boss stages show PopVictory first. Releasing lets the helper end on PopWin for either
        // kind of stage.
        if (Shown("PopVictory"))
            Click("btnRelease");
        Assert.True(Shown("PopWin"));
    }

    [Fact]
    public void P1_MapShowsTheLandsStagesAndStars()
    {
        SkipTutorials();
        GamePlayerPrefs.Lands[1] = 1;
        // Twenty-eight records: the 25 stages of land 1 at 3 stars, then stages 26 and 27 at 3 and
        // 2, and stage 28 unlocked with none.
        Stars(new int[25].Select(_ => 3).Concat(new[] { 3, 2, 0 }).ToArray());
        ToMap(2);
        Assert.True(Shown("map2(Clone)"));
        Assert.Equal("bg_map_2", SoundManager.CurrentMusic);
        Assert.Equal(25, MapManager.instance.lastIndexMapPassed);
        // Stage 26 shows passed art and three stars, in that order.
        Assert.Matches("mapPassed(.|\n)*star1(.|\n)*star2(.|\n)*star3", Run("show stage26"));
        var two = Run("show stage27");
        Assert.Contains("star2", two);
        Assert.DoesNotContain("star3", two);
        Assert.Matches("mapNormal(.|\n)*\"3\"", Run("show stage28")); // numbered within the land
        var locked = Run("show stage29");
        Assert.Contains("mapLocked", locked);
        // No touch appears for a locked stage, so it cannot be opened.
        Assert.DoesNotContain("touch", locked);
    }

    [Fact]
    public void P2_DragScrollsTheMapWithinItsEdges()
    {
        SkipTutorials();
        ToMap();
        var camera = Camera.main.transform;
        // A 500-pixel drag to the left puts the camera at x 5. The later huge drag stops at 25.8.
        Run("touch 600 1100", "touch 100 1100", "release");
        Assert.Equal(5f, camera.position.x, 2);
        Run("touch 700 1100", "touch -3000 1100", "release");
        Assert.Equal(25.8f, camera.position.x, 2); // the map's right edge less half a view
        Click("btnSetting");
        Run("touch 0 1100", "touch 700 1100", "release");
        // With the settings popup open, a drag does not move the camera.
        Assert.Equal(25.8f, camera.position.x, 2);
    }

    [Fact]
    public void P3_TouchAnUnlockedStageAndFight()
    {
        SkipTutorials();
        GamePlayerPrefs.MapPrefs[1].unlock = 1;
        ToMap();
        // Stage 3 is still locked, so it offers no touch.
        Assert.DoesNotContain("touch", Run("show stage3"));
        TouchStage(1);
        Assert.True(Shown("PopBattleConfirm"));
        // Index 1 is shown as stage 2, and its DataMap id is 2 as well.
        Assert.Contains("\"2\"", Run("show txtLevel"));
        Click("btnFight", 2);
        Assert.Equal("game", Scene);
        Assert.Equal(2, GameManager.instance.DataMap.id);
    }

    [Fact]
    public void P4_HardModeShowsHardStagesOfPassedEasyStages()
    {
        SkipTutorials();
        Stars(3, 3);
        // Hard stage 3 is unlocked, while easy stage 3 is given no stars here.
        GamePlayerPrefs.HardMapPrefs[2].unlock = 1;
        ToMap();
        Click("btnHardMode", 0.5f);
        // A cloud covers the mode switch and is gone a second later.
        Assert.True(Shown("cloud"));
        Wait(1);
        Assert.False(Shown("cloud"));
        Assert.Equal(GameMode.Hard, GameData.instance.currentMode.Value);
        Assert.Contains("[hardModeLight]", Run("show btnHardMode"));
        Assert.Contains("[easyModeNormal]", Run("show btnEasyMode"));
        Assert.Contains("mapNormal", Run("show stage1"));
        Assert.Contains("mapLocked", Run("show stage2"));
        Assert.Contains("mapLocked", Run("show stage3")); // unlocked in Hard, but easy stage 3 lacks 3 stars
        Click("btnEasyMode", 2);
        Assert.Equal(GameMode.Easy, GameData.instance.currentMode.Value);
        Assert.Contains("mapPassed", Run("show stage2"));
        Assert.Contains("[easyModeLight]", Run("show btnEasyMode"));
    }

    [Fact]
    public void P5_BackGoesToLandSelect()
    {
        SkipTutorials();
        ToLevel();
        // Both coin labels are captured as their scenes open, so they can be checked after those
        // scenes are left.
        var levelCoin = Get<TMPro.TextMeshProUGUI>(LevelSceneManager.Instance, "txtCoin");
        Click("btnMap1");
        var mapCoin = Get<TMPro.TextMeshProUGUI>(MapManager.instance, "txtCoin");
        Click("btnBack", 2);
        Assert.Equal("level", Scene);
        // Only the land select now on screen follows the balance.
        GamePlayerPrefs.coin.Value = 777;
        Assert.Equal("777", Get<TMPro.TextMeshProUGUI>(LevelSceneManager.Instance, "txtCoin").text);
        Assert.NotEqual("777", levelCoin.text);
        Assert.NotEqual("777", mapCoin.text);
    }

    [Fact]
    public void P6_NextAfterAWinConfirmsTheNextStage()
    {
        ToBattle(0);
        Win(300, 300);
        Click("btnNext", 2);
        Assert.Equal("map", Scene);
        Assert.True(Shown("PopBattleConfirm"));
        Assert.Contains("\"2\"", Run("show txtLevel"));
        // currentLevel moves to 1, and the next-button flag is cleared once the confirm shows.
        Assert.Equal(1, GameData.instance.currentLevel);
        Assert.False(GameData.instance.IsFlagNextButton);
    }

    [Fact]
    public void P7_UpgradeAfterADefeatOpensHeroes()
    {
        ToBattle(0);
        // Opens the lose popup directly, without playing to a loss.
        UIManager.instance.ShowPopLose();
        Wait(1);
        Click("btnUp", 2);
        Assert.Equal("map", Scene);
        Assert.True(Shown("PopHero"));
        // Once: the map entered again does not open the hero list.
        Click("btnClose");
        Click("btnBack", 2);
        Click("btnMap1", 2);
        Assert.False(Shown("PopHero"));
    }

    [Fact]
    public void P8_Tutorial1TapsTheFirstStage()
    {
        SkipTutorials(1);
        ToMap();
        Click("btnFinger");
        Assert.True(Shown("PopBattleConfirm"));
        // Tutorial 1's tap opens the confirm for stage index 0 and records the tutorial as done.
        Assert.Equal(0, GameData.instance.currentLevel);
        Assert.Equal(1, GamePlayerPrefs.Tutorials[1]);
    }

    [Fact]
    public void P9_Tutorial2ConfirmsTheBattle()
    {
        SkipTutorials(2);
        ToMap();
        TouchStage(0);
        Click("btnFinger", 2);
        Assert.Equal("game", Scene);
        Assert.Equal(1, GamePlayerPrefs.Tutorials[2]);
    }

    [Fact]
    public void P10_Tutorial10OpensHeroes()
    {
        SkipTutorials(10);
        Stars(3, 3);
        // Hero n6 is unlocked alongside two three-star stages before tutorial 10's finger is
        // tapped.
        GameData.instance.GetHeroPrefsById("n6").unlock = 1;
        ToMap();
        Assert.False(Shown("PopHero"));
        Click("btnFinger");
        Assert.True(Shown("PopHero"));
        Assert.Equal(1, GamePlayerPrefs.Tutorials[10]);
    }

    [Fact]
    public void P11_Tutorial15LeadsToStage3()
    {
        SkipTutorials(15);
        ToMap();
        // The hero list is opened and closed first. The finger then leads to stage 3, index 2.
        Click("btnHero");
        Click("btnClose");
        Click("btnFinger");
        Assert.True(Shown("PopBattleConfirm"));
        Assert.Contains("\"3\"", Run("show txtLevel"));
        Assert.Equal(2, GameData.instance.currentLevel);
    }

    /// <summary>Stars by the fence hp left (bounds at 2/3 and 1/3), the best kept, the next stage opened, all saved.</summary>
    [Theory]
    [InlineData(200, 0, 3)]
    [InlineData(199, 0, 2)]
    [InlineData(100, 0, 2)]
    [InlineData(99, 0, 1)]
    [InlineData(99, 3, 3)]
    public void Win_StarsFromFenceHpLeft(int curHp, int before, int stars)
    {
        // The record before the win. A lower new result must not overwrite it: 99 hp left earns 1
        // star, but 3 stay stored.
        GamePlayerPrefs.MapPrefs[0].star = before;
        ToBattle(0);
        Win(300, curHp);
        // PopWin shows this win's stars alone. With hp 300, a curHp of 200 or more gives 3, 100 to
        // 199 gives 2, and anything lower gives 1.
        Assert.Equal(curHp >= 200 ? 3 : curHp >= 100 ? 2 : 1, Regex.Matches(Run("show PopWin"), @"star\d").Count);
        Restart();
        // Accessed after Restart, so the checks below go through a fresh GameData access.
        _ = GameData.instance;
        Assert.Equal(stars, GamePlayerPrefs.MapPrefs[0].star);
        Assert.Equal(1, GamePlayerPrefs.MapPrefs[1].unlock);
    }

    /// <summary>A land's last stage opens the next land and the land's dragon; Hard records in HardMapPrefs.</summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Win_LandFinalUnlocksNextLandAndDragon(bool hard)
    {
        SkipTutorials();
        // All 25 stages of land 1 are unlocked, at 3 stars for Hard (P4 shows a hard stage needs
        // them on its easy stage) and at 0 for Easy.
        Stars(new int[25].Select(_ => hard ? 3 : 0).ToArray());
        GamePlayerPrefs.HardMapPrefs[24].unlock = 1;
        GameData.instance.currentMode.Value = hard ? GameMode.Hard : GameMode.Easy;
        ToMap();
        // Index 24 is land 1's last stage.
        TouchStage(24);
        Click("btnFight");
        Win(300, 300);
        // Next shows the next land's map with the confirm for its first stage.
        Click("btnNext", 2);
        Assert.True(Shown("map2(Clone)"));
        Assert.Contains("\"1\"", Run("show txtLevel"));
        // currentLevel 25 is the next land's first stage, shown as "1" because stages are numbered
        // within their land.
        Assert.Equal(25, GameData.instance.currentLevel);
        Restart();
        _ = GameData.instance;
        // won is the mode played and other the mode not played. Only won gains the next stage.
        MapPrefs[] won = hard ? GamePlayerPrefs.HardMapPrefs : GamePlayerPrefs.MapPrefs, other = hard ? GamePlayerPrefs.MapPrefs : GamePlayerPrefs.HardMapPrefs;
        Assert.Equal(3, won[24].star);
        Assert.Equal(1, won[25].unlock);
        Assert.Equal(0, other[25].unlock);
        Assert.Equal(1, GamePlayerPrefs.Lands[1]);
        Assert.Equal(1, GamePlayerPrefs.DragonPrefs[0].unlock);
        Assert.Equal(1, GamePlayerPrefs.DragonPrefs[0].level);
    }

    [Fact]
    public void Win_LastStageOffersNoNext()
    {
        SkipTutorials();
        GamePlayerPrefs.Lands[4] = 1;
        // Index 124 is the last stage of the fifth land, reached with ToMap(5).
        GamePlayerPrefs.MapPrefs[124].unlock = 1;
        ToMap(5);
        TouchStage(124);
        Click("btnFight");
        Win(300, 300);
        // The win popup of the final stage hides the next button.
        Assert.False(Shown("btnNext"));
    }
}
