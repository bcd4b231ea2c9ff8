using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using Facebook.Unity;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class BootMenuLevelTests : Play
{
    /// <summary>What the game prints while action runs.</summary>
    static string Printed(Action action)
    {
        var output = Console.Out;
        var printed = new StringWriter();
        Console.SetOut(printed);
        try { action(); } finally { Console.SetOut(output); }
        return printed.ToString();
    }

    /// <summary>Waits (bounded) until the online time reply has decided the login gift.</summary>
    static bool GiftLoginShown()
    {
        for (int i = 0; i < 40 && !Shown("btnGiftLogin"); i++)
            System.Threading.Thread.Sleep(50);
        Wait(0.2f);
        return Shown("btnGiftLogin");
    }

    /// <summary>Runs the land select's time check again against a server that answers once with this status and body.</summary>
    static void TimeReply(int status, string body)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        using var server = new HttpListener();
        server.Prefixes.Add(url);
        server.Start();
        var reply = server.GetContextAsync().ContinueWith(t =>
        {
            var bytes = Encoding.UTF8.GetBytes(body);
            t.Result.Response.StatusCode = status;
            t.Result.Response.OutputStream.Write(bytes, 0, bytes.Length);
            t.Result.Response.Close();
        });
        var level = LevelSceneManager.Instance;
        typeof(LevelSceneManager).GetField("OnlineTimeUrl", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(level, url);
        level.StartCoroutine((IEnumerator)typeof(LevelSceneManager).GetMethod("SetRefreshNewDay", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(level, null));
        Assert.True(reply.Wait(5000));
    }

    [Fact]
    public void B1_AdsAnalyticsAndSocialServicesStartAndSurvive()
    {
        Assert.True(FB.IsInitialized);
        Assert.IsType<PlayGamesPlatform>(Social.Active);
        ToLevel();
        Assert.Single(UnityEngine.Object.FindObjectsOfType<AdsController>());
    }

    [Fact]
    public void B2_StoreInitialisedWithEveryProduct()
    {
        Assert.True(InappController.IsInitialized());
        foreach (var id in new[] { InappController.coin_5000, InappController.diamond_6000, InappController.star6Pack, InappController.starterPack, InappController.heroPack, InappController.supportPack })
            Assert.NotNull(InappController.m_StoreController.products.WithID(id));
        ToLevel();
        Assert.Single(UnityEngine.Object.FindObjectsOfType<InappController>());
    }

    [Fact]
    public void B3_PaidPurchaseWithInvalidReceiptGrantsNothing()
    {
        ToLevel();
        Click("btnAddCoin");
        TestStore.PayNext = true;
        var said = Run("click btnBuyCoin1");
        Assert.Contains("Purchase Failed", said);
        Assert.False(TestStore.PayNext);
        Assert.Equal(0, GamePlayerPrefs.coin.Value);
        InappController.BuySuccess(InappController.coin_5000);
        Assert.Equal(5000, GamePlayerPrefs.coin.Value);
    }

    [Fact]
    public void B4_RestorePurchasesOnlyLogsOffApple()
    {
        var said = Printed(InappController.RestorePurchases);
        Assert.Contains("Not supported on this platform", said);
        Assert.Equal(0, GamePlayerPrefs.coin.Value);
    }

    [Fact]
    public void B5_ProgressSurvivesRestart()
    {
        ToLevel();
        GamePlayerPrefs.coin.Value = 1234;
        Click("btnMap1");
        Restart();
        ToLevel();
        Assert.Contains("\"1234\"", Run("show txtCoin"));
    }

    [Fact]
    public void B6_LoadingScreenShowsThenNextSceneLoads()
    {
        Run("click btnStart");
        Assert.Equal("menu", Scene);
        Assert.StartsWith("loading_bg", Find<PopLoading>().imgBg.sprite.name);
        Wait(1);
        Assert.Equal("level", Scene);
        Assert.Null(Find<PopLoading>());
    }

    [Fact]
    public void B7_AssetBundleLoadsObject()
    {
        GameObject loaded = null;
        AssetBundleUtils.Initialize(Find<MenuManager>());
        AssetBundleUtils.LoadObjectFromBundle1(Find<MenuManager>(), "ui", "ui/PopLoading", go => loaded = go);
        Wait(0.1f);
        Assert.Equal("PopLoading", loaded.name);
        Assert.EndsWith("/AssetBundles/Windows", AssetBundleUtils.GetAssetBundlePath());
    }

    [Fact]
    public void M1_StartFromTitleKeepsMenuMusic()
    {
        Assert.Equal("bg_main", SoundManager.CurrentMusic);
        ToLevel();
        Assert.Equal("bg_main", SoundManager.CurrentMusic);
    }

    [Fact]
    public void L1_LandSelectShowsBalancesAndLocks()
    {
        GamePlayerPrefs.coin.Value = 500;
        GamePlayerPrefs.diamond.Value = 7;
        GamePlayerPrefs.Lands[1] = 1;
        ToLevel();
        Assert.Contains("\"500\"", Run("show txtCoin"));
        Assert.Contains("\"7\"", Run("show txtDiamond"));
        Assert.Contains("btnMap2 (button)", Run("show btnMap2"));
        Assert.False(Shown("lock2"));
        Assert.Contains("btnMap3 (button, off)", Run("show btnMap3"));
        Assert.True(Shown("lock3"));
        GamePlayerPrefs.coin.Value += 5;
        Assert.Contains("\"505\"", Run("show txtCoin"));
        var island = GameObject.Find("btnMap2").transform;
        var y = island.position.y;
        Wait(0.5f);
        Assert.NotEqual(y, island.position.y);
    }

    [Fact]
    public void L2_OpenUnlockedLandMapOnly()
    {
        SkipTutorials();
        GamePlayerPrefs.Lands[1] = 1;
        ToLevel();
        Assert.Contains("no active button", Run("click btnMap3"));
        Click("btnMap2");
        Assert.Equal("map", Scene);
        Assert.Equal(1, GameData.instance.currentLand);
    }

    [Fact]
    public void L3_ClaimDailyLoginGiftOncePerDay()
    {
        SkipTutorials();
        ToLevel();
        Assert.True(GiftLoginShown());
        Click("btnGiftLogin");
        Click("btnPurchase");
        Assert.False(Shown("PopGiftLogin"));
        Assert.False(Shown("btnGiftLogin"));
        Assert.Equal(100, GamePlayerPrefs.coin.Value);
        Assert.Equal(2, GamePlayerPrefs.bombItem.Value);
        Assert.Equal(DateTime.Now.DayOfYear, GamePlayerPrefs.daySave);
        // Closing the app keeps the gift, with no scene change before.
        Run("quit");
        Restart();
        ToLevel();
        Assert.False(GiftLoginShown());
        Assert.Equal((100, 2), (GamePlayerPrefs.coin.Value, GamePlayerPrefs.bombItem.Value));
        // An error reply is not read, even one whose body is a date, and a reply that is no date leaves today's
        // local date: still no gift.
        TimeReply(503, "2001-01-01");
        Assert.False(GiftLoginShown());
        TimeReply(200, "not a date");
        Assert.False(GiftLoginShown());
    }

    [Fact]
    public void L4_Tutorial0TapsFirstLandOnce()
    {
        ToLevel();
        Assert.True(Shown("UI_Tutorial"));
        Click("btnFinger");
        Assert.Equal("map", Scene);
        Assert.Equal(0, GameData.instance.currentLand);
        Assert.Equal(1, GamePlayerPrefs.Tutorials[0]);
        Restart();
        ToLevel();
        Assert.False(Shown("UI_Tutorial"));
    }

    [Fact]
    public void L5_GiftPackRefusedThenGrantedAndHidden()
    {
        SkipTutorials();
        ToLevel();
        // A declined hero pack leaves its popup to open again.
        Click("btnGiftHero");
        Click("btnPurchase");
        Click("btnGiftHero");
        Assert.True(Shown("PopGiftHero"));
        Click("btnClose");
        Click("btnGiftNew");
        TestStore.PayNext = true;
        Click("btnPurchase");
        Assert.Equal(0, GamePlayerPrefs.coin.Value);
        Assert.Equal(0, GamePlayerPrefs.packPurchase[0]);
        InappController.BuySuccess(InappController.starterPack);
        Assert.Equal(new[] { 3000, 100, 3, 3 }, new[] { GamePlayerPrefs.coin.Value, GamePlayerPrefs.diamond.Value, GamePlayerPrefs.bombItem.Value, GamePlayerPrefs.energyItem.Value });
        Click("btnMap1");
        Restart();
        ToLevel();
        Assert.False(Shown("btnGiftNew"));
        Assert.True(Shown("btnGiftGrowup"));
    }

    [Fact]
    public void L6_GiftCodeOpensFacebookPage()
    {
        ToLevel();
        Assert.Contains("OpenURL fb://page/", Run("click btnGiftCode"));
        Assert.Equal(0, GamePlayerPrefs.coin.Value);
    }

    [Fact]
    public void L7_LeaderboardShows()
    {
        ToLevel();
        var said = Run("click btnLeaderBoard");
        Assert.Contains("Leaderboard LEADERBOARD_ID", said);
        Assert.DoesNotContain("error", said);
    }

    [Fact]
    public void L8_WinningLandFinalUnlocksNextLand()
    {
        GamePlayerPrefs.MapPrefs[24].unlock = 1;
        ToBattle(24);
        for (int i = 0; i < 120 && !Shown("PopVictory") && !Shown("PopWin"); i++)
        {
            foreach (var m in UnityEngine.Object.FindObjectsOfType<MonsterBase>())
                m.HitDamage(1000000);
            Wait(1);
        }
        if (Shown("PopVictory"))
            Click("btnRelease");
        Assert.True(Shown("PopWin"));
        Click("btnBack");
        Click("btnBack");
        Assert.Equal("level", Scene);
        Assert.Contains("btnMap2 (button)", Run("show btnMap2"));
        Assert.Equal(1, GamePlayerPrefs.DragonPrefs[0].unlock);
    }

    [Fact]
    public void SavingAndLoadingKeepsEveryKindOfProgress()
    {
        SkipTutorials();
        GamePlayerPrefs.coin.Value = 11;
        GamePlayerPrefs.diamond.Value = 12;
        GamePlayerPrefs.searchItem.Value = 13;
        GamePlayerPrefs.bombItem.Value = 14;
        GamePlayerPrefs.refreshItem.Value = 15;
        GamePlayerPrefs.energyItem.Value = 16;
        GamePlayerPrefs.packPurchase[2] = 1;
        GamePlayerPrefs.Lands[3] = 1;
        GamePlayerPrefs.daySave = 77;
        GamePlayerPrefs.HeroPrefs[5].unlock = 1;
        GamePlayerPrefs.HeroPrefs[5].level = 9;
        GamePlayerPrefs.MapPrefs[7].star = 2;
        GamePlayerPrefs.MapPrefs[8].unlock = 1;
        GamePlayerPrefs.HardMapPrefs[3].star = 3;
        GamePlayerPrefs.DragonPrefs[2].unlock = 1;
        GamePlayerPrefs.DragonPrefs[2].level = 4;
        SoundManager.SetMusicMuted(true);
        SoundManager.SetSoundMuted(true);
        ToLevel();
        // The next start saves on its first scene change, before GameData has read the saves.
        Restart();
        Click("btnStart");
        Restart();
        ToLevel();
        Assert.Equal(new[] { 11, 12, 13, 14, 15, 16 }, new[] { GamePlayerPrefs.coin, GamePlayerPrefs.diamond, GamePlayerPrefs.searchItem, GamePlayerPrefs.bombItem, GamePlayerPrefs.refreshItem, GamePlayerPrefs.energyItem }.Select(p => p.Value));
        Assert.All(GamePlayerPrefs.Tutorials, t => Assert.Equal(1, t));
        Assert.Equal(1, GamePlayerPrefs.packPurchase[2]);
        Assert.Equal(1, GamePlayerPrefs.Lands[3]);
        Assert.Equal(77, GamePlayerPrefs.daySave);
        Assert.Equal((1, 9), (GamePlayerPrefs.HeroPrefs[5].unlock, GamePlayerPrefs.HeroPrefs[5].level));
        Assert.Equal((2, 1), (GamePlayerPrefs.MapPrefs[7].star, GamePlayerPrefs.MapPrefs[8].unlock));
        Assert.Equal(3, GamePlayerPrefs.HardMapPrefs[3].star);
        Assert.Equal((1, 4), (GamePlayerPrefs.DragonPrefs[2].unlock, GamePlayerPrefs.DragonPrefs[2].level));
        Assert.True(SoundManager.GetMusicMuted() && SoundManager.GetSoundMuted());
    }

    [Fact]
    public void TutorialShowsOnlyAfterThePreviousOneOnce()
    {
        ToLevel();
        var second = GameData.instance.tutorials.GetTutorial(1);
        second.Show(null, Vector3.zero);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<UITutorial>());
        GamePlayerPrefs.Tutorials[0] = 1;
        second.Show(null, Vector3.zero);
        second.Show(null, Vector3.zero);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<UITutorial>().Length);
        second.Hide();
        Wait(0.1f);
        new BaseTutorial(1).Show(null, Vector3.zero);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<UITutorial>());
        Assert.Equal(1, GamePlayerPrefs.Tutorials[1]);
    }
}
