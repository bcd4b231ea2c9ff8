/*
 * Exercises the popups shared by the level and map scenes through the same button clicks and
 * "show" readouts a player's session would produce. Each test begins in the level scene with every
 * tutorial marked done. It then sets balances, items or hero and dragon prefs directly and clicks
 * through. Afterwards it checks the stored values and the text the Host reports for named objects.
 * The helpers below read quoted texts, list visible store tabs, prepare heroes, open a hero's
 * detail, and run a paid purchase up to the point where the store refuses the receipt.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UniRx;
using Xunit;

/// <summary>The popups shared by "level" and "map" (jobs S1–S22), driven from the level scene.</summary>
public class SharedPopupTests : Play
{
    /// <summary>
    /// Coin and diamond balances are read live from the saved prefs, so every assertion sees the
    /// value after the last click.
    /// </summary>
    static ReactiveProperty<int> Coin => GamePlayerPrefs.coin;
    static ReactiveProperty<int> Diamond => GamePlayerPrefs.diamond;
    /// <summary>
    /// The order search, bomb, refresh, energy matters: S1 indexes this array with PopGift.rd2 to
    /// find the item the gift granted.
    /// </summary>
    static ReactiveProperty<int>[] Items => new[] { GamePlayerPrefs.searchItem, GamePlayerPrefs.bombItem, GamePlayerPrefs.refreshItem, GamePlayerPrefs.energyItem };

    /// <summary>
    /// Runs after Play's constructor has booted the app. The save therefore starts with all
    /// tutorials done and the level scene open, and tutorial tests lower that state again with
    /// SkipTutorials(n).
    /// </summary>
    public SharedPopupTests()
    {
        SkipTutorials();
        ToLevel();
    }

    /// <summary>
    /// Takes the quoted part of a "show" readout, for example "Lv2" from a line holding "Lv2" in
    /// quotes. The pattern is greedy, so it spans from the first quote to the last. When there is
    /// no quote it returns an empty string.
    /// </summary>
    static string Text(string name) => Regex.Match(Run("show " + name), "\"(.*)\"").Groups[1].Value;

    /// <summary>The store tabs and arrows on screen.</summary>
    static string Tabs() => string.Join(" ", new[] { "tab1", "tab2", "tab3", "tab4", "arrow1", "arrow2", "arrow3", "arrow4" }.Where(Shown));

    /// <summary>
    /// Sets a hero's prefs directly: a level above 0 unlocks it and 0 locks it. Tests read fields
    /// of the returned object after clicks to see what the popups changed.
    /// </summary>
    static HeroPrefs Hero(string id, int level, int selected = 0)
    {
        var hero = GameData.instance.GetHeroPrefsById(id);
        hero.unlock = level > 0 ? 1 : 0;
        hero.level = level;
        hero.selected = selected;
        return hero;
    }

    /// <summary>Opens the hero list and presses the last head of the first tab.</summary>
    static void Detail()
    {
        // HeadHorizontal is clicked as the hero list shows it, which the summary gives as the last
        // head of the first tab.
        Click("btnHero");
        Click("HeadHorizontal");
        Assert.True(Shown("PopHeroDetail"));
    }

    /// <summary>The hero the open chest shows: unlocked at level 1 with a star in range.</summary>
    static void AssertChestHero(int minStar, int maxStar)
    {
        // The chest popup shows only a name, so the hero is found by matching that display name
        // against the hero data; First throws if no hero has that name.
        Assert.True(Shown("PopChestOpen"));
        var name = Text("txtName");
        var hero = GamePlayerPrefs.HeroPrefs.First(h => GameData.instance.GetDataHeroById(h.id).namae == name);
        Assert.Equal((1, 1), (hero.unlock, hero.level));
        Assert.InRange(GameData.instance.GetDataHeroById(hero.id).star, minStar, maxStar);
    }

    [Fact]
    public void S1_RewardedAdGivesRandomGift()
    {
        Assert.False(Shown("btnGift")); // no video loaded yet: hidden while it is fetched
        Click("btnMap1");
        Click("btnGift");
        Assert.False(Shown("btnGift"));
        // rd1 and rd2 are read after the gift popup has picked them: rd1 0 means the 100-coin
        // gift, otherwise 5 diamonds, and rd2 picks the item.
        int rd1 = PopGift.rd1, rd2 = PopGift.rd2;
        Assert.Equal(rd1 == 0 ? "x100" : "x5", Text("countGift1"));
        var said = Run("click btnWatch");
        Assert.Contains("Congratulations", said);
        Assert.Contains("GiftVideoSuccess", said);
        // The fresh save holds no coins, diamonds or items, so the balances after watching equal
        // exactly what the gift gave.
        Assert.Equal(rd1 == 0 ? (100, 0) : (0, 5), (Coin.Value, Diamond.Value));
        Assert.Equal(1, Items[rd2].Value);
        // A total of 1 over all four items proves only the one picked item was granted.
        Assert.Equal(1, Items.Sum(i => i.Value));
    }

    [Fact]
    public void S2_RateOpensStorePage()
    {
        // The Host reports URL opens as text, so the rate button is checked by the store-scheme
        // URL it asks for and by the saved isRate flag.
        Assert.Contains("OpenURL market://", Run("click btnRate"));
        Assert.Equal(1, GamePlayerPrefs.isRate);
    }

    [Fact]
    public void S3_StoreOpensOnTabAndSwitches()
    {
        // The opener picks the store tab: the diamond button opens tab3, the coin button tab2, and
        // the store button tab1, each with its matching arrow.
        Click("btnAddDiamond");
        Assert.Equal("tab3 arrow3", Tabs());
        Click("btnTab4");
        Assert.Equal("tab4 arrow4", Tabs());
        Click("btnClose");
        Assert.False(Shown("PopStore"));
        Click("btnAddCoin");
        Assert.Equal("tab2 arrow2", Tabs());
        Click("btnClose");
        // The bomb count is set before the store opens, so the readout shows it is filled from the
        // prefs on opening.
        GamePlayerPrefs.bombItem.Value = 7;
        Click("btnStore");
        Assert.Equal("tab1 arrow1", Tabs());
        Assert.Equal("7", Text("txtBombNumber"));
    }

    [Fact]
    public void S4_BuyBoostersWithCoins()
    {
        // 4800 is the four boosters' prices together (400 + 2000 + 400 + 2000, as in
        // StoreChargesOnlyWhenAffordable). The one buy of each must end at 0 coins and 5 of every
        // item.
        Coin.Value = 4800;
        Click("btnStore");
        foreach (var item in new[] { "Search", "Bomb", "Refresh", "Energy" })
            Click("btnBuy" + item, 0.1f);
        Assert.Equal(0, Coin.Value);
        Assert.All(Items, i => Assert.Equal(5, i.Value));
        Assert.Equal("5", Text("txtSearchNumber"));
        Assert.Equal("5", Text("txtEnergyNumber"));
    }

    /// <summary>A paid purchase from a store button: the receipt is refused, so nothing is granted; the product
    /// it asked for grants its amount once a valid receipt reaches BuySuccess.</summary>
    static void PaidPack(string opener, string button, ReactiveProperty<int> balance, int grant)
    {
        Click(opener);
        // PayNext makes the test store complete the next purchase, so the refusal seen next comes
        // from receipt validation and not from payment.
        UnityEngine.Purchasing.TestStore.PayNext = true;
        var said = Run("click " + button);
        Assert.Contains("Invalid receipt", said);
        Assert.Equal(0, balance.Value);
        // The product id is taken from the purchasing log line and handed straight to BuySuccess,
        // which must then grant the pack's full amount.
        InappController.BuySuccess(Regex.Match(said, "Purchasing product asychronously: '(.*)'").Groups[1].Value);
        Assert.Equal(grant, balance.Value);
    }

    [Fact]
    public void S5_CoinPackNeedsValidReceipt()
    {
        PaidPack("btnAddCoin", "btnBuyCoin2", Coin, 30000);
    }

    [Fact]
    public void S6_DiamondPackNeedsValidReceipt()
    {
        PaidPack("btnAddDiamond", "btnBuyDiamond3", Diamond, 2500);
    }

    [Fact]
    public void S7_BuyHeroChests()
    {
        // 3000 coins and 1000 diamonds are exactly the prices of package 1 and package 4, so both
        // buys must end at zero. The first chest gives a 1–3 star hero, the fourth a 4–6 star
        // hero.
        Coin.Value = 3000;
        Diamond.Value = 1000;
        Click("btnStore");
        Click("btnTab4");
        Click("btnBuyPackage1");
        Assert.Equal(0, Coin.Value);
        AssertChestHero(1, 3);
        Click("btnClose");
        Assert.False(Shown("PopChestOpen"));
        Click("btnBuyPackage4");
        Assert.Equal(0, Diamond.Value);
        AssertChestHero(4, 6);
    }

    [Fact]
    public void S8_HeroChestPopupOpensChest()
    {
        Click("btnStore");
        Click("btnTab4");
        Click("btnBuyPackage1"); // refused (no coins), but it picks package 1
        Click("btnTab4");
        // The hero chest popup opens the package picked by the earlier refused buy, and its open
        // button must close it and show the chest hero.
        Click("btnChest");
        Click("btnOpen");
        Assert.False(Shown("PopHeroChest"));
        AssertChestHero(1, 3);
    }

    [Fact]
    public void S9_HeroAndSupportPacksNeedValidReceipt()
    {
        InappController.Buy(InappController.star3Pack); // no store UI: called as the program would
        Assert.Equal(0, GameData.instance.GetHeroPrefsById("m35").unlock);
        // Even a paid purchase leaves m35 locked while the receipt is refused; only BuySuccess
        // unlocks m35 and m5 at level 1.
        UnityEngine.Purchasing.TestStore.PayNext = true;
        InappController.Buy(InappController.star3Pack);
        Assert.Equal(0, GameData.instance.GetHeroPrefsById("m35").unlock);
        InappController.BuySuccess(InappController.star3Pack);
        foreach (var id in new[] { "m35", "m5" })
            Assert.Equal((1, 1), (GameData.instance.GetHeroPrefsById(id).unlock, GameData.instance.GetHeroPrefsById(id).level));
        InappController.BuySuccess(InappController.supportPack);
        // The support pack grants 1000 coins, 100 diamonds, 10 bombs and 10 energy items to an
        // otherwise empty save.
        Assert.Equal((1000, 100, 10, 10), (Coin.Value, Diamond.Value, GamePlayerPrefs.bombItem.Value, GamePlayerPrefs.energyItem.Value));
    }

    [Fact]
    public void S10_MuteMusicAndSound()
    {
        Click("btnSetting");
        Click("btnMusic");
        Click("btnSound");
        Assert.True(SoundManager.GetMusicMuted());
        Assert.Contains("fill=0", Run("show imgFillSound"));
        Click("btnClose");
        Assert.DoesNotContain("Sound:", Run("click btnStore"));
        // Restart boots again on the same save folder, so the mute flags must come back from the
        // saves. The constructor's steps are repeated because the app starts over.
        Restart();
        SkipTutorials();
        ToLevel();
        Click("btnSetting");
        Assert.Contains("[spriteOff]", Run("show btnMusic"));
        Assert.Contains("[spriteOff]", Run("show btnSound"));
        // Unmuting sound alone must leave the music muted: the two flags are kept apart.
        Click("btnSound");
        Assert.False(SoundManager.GetSoundMuted());
        Assert.Contains("[spriteOn]", Run("show btnSound"));
        Assert.True(SoundManager.GetMusicMuted());
    }

    [Fact]
    public void S11_BrowseHeroTabsAndGrid()
    {
        // n5 is selected so it stands on base1, n23 at level 2 appears under the second tab, and
        // n15 is a third unlocked hero for the grid count.
        Hero("n5", 1, 1);
        Hero("n23", 2);
        Hero("n15", 1);
        Click("btnHero");
        Assert.Contains("n5(Clone)", Run("show base1"));
        Assert.Contains("[n5]", Run("show content1"));
        Assert.False(Shown("view2"));
        Click("btnProp2");
        Assert.False(Shown("view1"));
        Assert.Contains("\"Lv2\"", Run("show content2"));
        Assert.Contains("[n23]", Run("show content2"));
        Click("btnAll");
        var grid = Run("show grid");
        // The full grid holds one HeadItem per unlocked hero (3 here) and a HeadNull for every
        // other hero, with all items before the first null.
        Assert.Equal(3, Regex.Matches(grid, "HeadItem").Count);
        Assert.Equal(GamePlayerPrefs.HeroPrefs.Length - 3, Regex.Matches(grid, "HeadNull").Count);
        Assert.True(grid.IndexOf("HeadItem") < grid.IndexOf("HeadNull"));
        Click("btnAllClose");
        Click("btnClose");
        Assert.False(Shown("PopHero"));
        // Closing the list must destroy the heads it built, leaving every tab content with no
        // children.
        Assert.All(Get<UnityEngine.Transform[]>(Find<PopHero>(), "contentProps"), c => Assert.Equal(0, c.childCount));
    }

    [Fact]
    public void S12_HeroDetails()
    {
        Hero("n5", 4);
        Detail();
        Assert.Equal("Hero N5", Text("nameText"));
        Assert.Equal("Lv4", Text("levelText1"));
        Assert.Equal("Normal Damage: 21", Text("dmgText1"));
        Assert.Equal("23 x3", Text("nextDmgText2"));
        // At level 4 the next step leads to level 5, a fifth level, so the cost shown is
        // CoinsUpgradeHero[4] with the diamond sprite.
        Assert.Equal("" + GameData.instance.CoinsUpgradeHero[4], Text("costText"));
        Assert.Contains("[diamondSprite]", Run("show spriteCost"));
        Assert.True(Shown("star1"));
        Assert.False(Shown("star2"));
        Assert.Contains("n5(Clone)", Run("show hero"));
    }

    [Fact]
    public void S13_SelectAndBenchHero()
    {
        var n5 = Hero("n5", 1, 1);
        var n20 = Hero("n20", 1); // same element, so the same base
        Detail();
        Assert.Equal("Hero N20", Text("nameText"));
        Click("btnSelect");
        // Selecting n20 benches n5, since both share the same base; the button then shows the rest
        // sprite.
        Assert.Equal((0, 1), (n5.selected, n20.selected));
        Assert.Contains("[spriteRest]", Run("show btnSelect"));
        var base1 = Run("show base1");
        Assert.Contains("n20(Clone)", base1);
        Assert.DoesNotContain("n5(Clone)", base1);
        Click("btnSelect");
        Assert.Equal(0, n20.selected);
        Assert.DoesNotContain("(Clone)", Run("show base1"));
    }

    [Fact]
    public void S14_UpgradeHeroWithCoins()
    {
        var n5 = Hero("n5", 1);
        Coin.Value = 100;
        Detail();
        // Level 1 to 2 costs 100 coins, so 100 coins are paid down to 0 and both level labels
        // update.
        Click("btnUp");
        Assert.Contains("100 coins", Text("txtMessage"));
        Click("btnConfirm");
        Assert.Equal((0, 2), (Coin.Value, n5.level));
        Assert.Equal("Lv2", Text("levelText1"));
        Assert.Equal("Lv2", Text("txtLevel"));
        Assert.False(Shown("PopUpgradeConfirm"));
    }

    [Fact]
    public void S15_ResetHeroRefundsSixtyPercent()
    {
        var n5 = Hero("n5", 6); // spent 100+200+300+500 coins and 10 diamonds
        Detail();
        Click("btnReset");
        Click("btnConfirm");
        // The refund is 60% of what was spent: 1100 coins give 660 and 10 diamonds give 6. The
        // hero drops to level 1, where reset is no longer offered.
        Assert.Equal((660, 6, 1), (Coin.Value, Diamond.Value, n5.level));
        Assert.Equal("Lv1", Text("levelText1"));
        Assert.False(Shown("btnReset"));
        Assert.False(Shown("PopRestConfirm"));
    }

    [Fact]
    public void S16_DiscardHero()
    {
        var n5 = Hero("n5", 3, 1);
        Detail();
        // Discarding locks, unlevels and deselects the hero, removes its head and base model, and
        // refunds nothing.
        Click("btnTrash");
        Click("btnConfirm");
        Assert.Equal((0, 0, 0), (n5.unlock, n5.level, n5.selected));
        Assert.False(Shown("PopHeroDetail"));
        Assert.False(Shown("PopTrashConfirm"));
        Assert.DoesNotContain("HeadHorizontal(Clone)", Run("show content1"));
        Assert.DoesNotContain("n5(Clone)", Run("show base1"));
        Assert.Equal(0, Coin.Value);
    }

    [Fact]
    public void S17_AddEmptyHeadToTab()
    {
        Hero("n5", 1);
        Click("btnHero");
        Click("HeadHorizontalAdd");
        Assert.True(Shown("PopAddConfirm"));
        Click("btnConfirm");
        Assert.False(Shown("PopAddConfirm"));
        // Only lines with a two-space indent are taken, which are the direct children of content1
        // in the readout. After confirming, an empty head sits between the hero's head and the add
        // button.
        var heads = Regex.Matches(Run("show content1"), @"^  (\w+)", RegexOptions.Multiline).Select(m => m.Groups[1].Value);
        Assert.Equal(new[] { "HeadHorizontal", "HeadEmpty", "HeadHorizontalAdd" }, heads);
    }

    static DragonPrefs UnlockDragon0()
    {
        // Dragon 0 is unlocked at level 1 before the dragon popup opens, so the popup is built
        // with it unlocked.
        var dragon = GamePlayerPrefs.DragonPrefs[0];
        dragon.unlock = 1;
        dragon.level = 1;
        Click("btnDragon");
        return dragon;
    }

    [Fact]
    public void S18_ViewDragons()
    {
        UnlockDragon0();
        Assert.True(Shown("dragon0"));
        Assert.False(Shown("egg0"));
        Assert.True(Shown("egg1")); // the next egg is shown unlocked
        Assert.False(Shown("lock1"));
        Assert.True(Shown("lock2"));
        // Dragon 1 is still locked, so pressing it must open no detail popup.
        Click("btnDragon1");
        Assert.False(Shown("PopDragonDetail"));
        Click("btnDragon0");
        Assert.Equal("Lv.1", Text("levelText0"));
        Assert.Equal("3", Text("levelText2"));
        Assert.Equal("Dmg: 20", Text("text2"));
        Assert.Equal("1000", Text("textCost"));
        Assert.Contains("dragon0(Clone)", Run("show PopDragonDetail"));
    }

    [Fact]
    public void S19_UpgradeDragon()
    {
        var dragon = UnlockDragon0();
        Click("btnDragon0");
        // One coin short: nothing is paid and the level stays.
        Coin.Value = 999;
        Click("btnUp");
        // The confirm message shows the 1000-coin cost even when 999 coins can't pay it.
        Assert.Equal("1000", Text("txtMessage"));
        Click("btnConfirm");
        Assert.Equal((1, 999), (dragon.level, Coin.Value));
        Coin.Value = 1200;
        Click("btnUp");
        Click("btnConfirm");
        // 1200 minus the 1000 cost leaves 200. Level 2 raises the damage from 20 to 25 and the
        // next cost to 1500.
        Assert.Equal((2, 200), (dragon.level, Coin.Value));
        Assert.Equal("Lv.2", Text("levelText0"));
        Assert.Equal("Dmg: 25", Text("text2"));
        Assert.Equal("1500", Text("textCost"));
        Assert.False(Shown("PopDragonUpgradeConfirm"));
    }

    [Fact]
    public void S20_Tutorial11TapsNewHero()
    {
        // Marks tutorials 0–10 done, so tutorial 11 is the first open one and its finger leads to
        // the new hero's detail.
        SkipTutorials(11);
        Hero("n6", 1);
        Click("btnHero");
        Assert.True(Shown("UI_Tutorial"));
        Assert.Contains("[n6]", Run("show PopHero")); // its head is on the open tab
        Click("btnFinger");
        Assert.Equal("Hero N6", Text("nameText"));
        Assert.Equal(1, GamePlayerPrefs.Tutorials[11]);
    }

    [Fact]
    public void S21_Tutorials12And13SelectThenClose()
    {
        // Leaves tutorials 12 and 13 open: the first finger selects the hero, the second closes
        // the detail, and both end up marked done.
        SkipTutorials(12);
        var n6 = Hero("n6", 1);
        Click("btnHero");
        Click("HeadHorizontal");
        Click("btnFinger");
        Assert.Equal(1, n6.selected);
        Assert.Contains("n6(Clone)", Run("show base1"));
        Assert.True(Shown("PopHeroDetail"));
        Click("btnFinger");
        Assert.False(Shown("PopHeroDetail"));
        Assert.Equal((1, 1), (GamePlayerPrefs.Tutorials[12], GamePlayerPrefs.Tutorials[13]));
    }

    [Fact]
    public void S22_Tutorial14ClosesHeroList()
    {
        // Leaves tutorial 14 open, so closing the detail keeps the hero list up until the finger
        // closes it.
        SkipTutorials(14);
        Hero("n5", 1);
        Detail();
        Click("btnClose");
        Assert.True(Shown("PopHero"));
        Click("btnFinger");
        Assert.False(Shown("PopHero"));
        Assert.Equal(1, GamePlayerPrefs.Tutorials[14]);
    }

    /// <summary>The step to every fifth level costs diamonds, the others coins, both CoinsUpgradeHero[level];
    /// when short, nothing is paid and the store opens on the diamond or coin tab, in the land select or the map.</summary>
    [Theory]
    [InlineData(4, 1000, 10, 5, 1000, 0, null, false)]
    [InlineData(4, 1000, 9, 4, 1000, 9, "tab3", false)]
    [InlineData(3, 299, 1000, 3, 299, 1000, "tab2", false)]
    [InlineData(3, 299, 1000, 3, 299, 1000, "tab2", true)]
    public void UpgradePriceByLevelRule(int level, int coin, int diamond, int newLevel, int newCoin, int newDiamond, string tab, bool map)
    {
        // Row one pays 10 diamonds exactly for level 4 to 5. Row two is one diamond short and
        // opens tab3. Rows three and four are 1 coin short of 300 for level 3 to 4 and open tab2,
        // the last from the map scene.
        var n5 = Hero("n5", level);
        Coin.Value = coin;
        Diamond.Value = diamond;
        if (map)
            Click("btnMap1");
        Detail();
        Click("btnUp");
        Click("btnConfirm");
        Assert.Equal((newLevel, newCoin, newDiamond), (n5.level, Coin.Value, Diamond.Value));
        Assert.Equal(tab != null, Shown("PopStore"));
        if (tab != null)
            Assert.True(Shown(tab));
    }

    /// <summary>Each booster and chest is refused one short of its price (balances and goods unchanged, the
    /// coin or diamond tab shown) and bought at exactly its price.</summary>
    [Theory]
    [InlineData("btnTab1", "btnBuySearch", 400, false)]
    [InlineData("btnTab1", "btnBuyBomb", 2000, false)]
    [InlineData("btnTab1", "btnBuyRefresh", 400, false)]
    [InlineData("btnTab1", "btnBuyEnergy", 2000, false)]
    [InlineData("btnTab4", "btnBuyPackage1", 3000, false)]
    [InlineData("btnTab4", "btnBuyPackage2", 10000, false)]
    [InlineData("btnTab4", "btnBuyPackage3", 300, true)]
    [InlineData("btnTab4", "btnBuyPackage4", 1000, true)]
    public void StoreChargesOnlyWhenAffordable(string tab, string buy, int price, bool diamonds)
    {
        var pay = diamonds ? Diamond : Coin;
        var other = diamonds ? Coin : Diamond;
        // Counts items plus unlocked heroes; a fresh save has none, so any grant shows up as a
        // rise from 0.
        int Goods() => Items.Sum(i => i.Value) + GamePlayerPrefs.HeroPrefs.Count(h => h.unlock == 1);
        pay.Value = price - 1;
        other.Value = 50000;
        Click("btnStore");
        Click(tab);
        Click(buy);
        // A refused buy changes neither balance nor goods and switches the store to the tab for
        // the missing currency.
        Assert.Equal((price - 1, 50000, 0), (pay.Value, other.Value, Goods()));
        Assert.Equal(diamonds ? "tab3 arrow3" : "tab2 arrow2", Tabs());
        pay.Value = price;
        // The tab is clicked again because the refusal left the store on a payment tab.
        Click(tab);
        Click(buy);
        Assert.Equal((0, 50000), (pay.Value, other.Value));
        Assert.True(Goods() > 0);
    }
}
