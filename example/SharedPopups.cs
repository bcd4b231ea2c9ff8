/*
 * Builds the popups that the level and map scenes share, each parented to the scene canvas and
 * linked to the others through fields set by name. Pop makes the common shell: a hidden
 * CanvasGroup, a panel and a root under which content goes. Place is the entry point, and it
 * builds hero first because the store's chest-open popup holds it. Hero and Dragon read Prefabs'
 * static fields, so Prefabs.Register has to run first. The helpers create child objects named
 * after the fields they fill.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The popups that both "level" and "map" hold (store, setting, hero, dragon, gift), and small helpers for scene fields.
/// Popups stay active and are hidden by their CanvasGroup (alpha 0) until opened.
/// </summary>
public static class SharedPopups
{
    #region Helpers
    /// <summary>A root UI canvas.</summary>
    public static Transform Canvas(string name = "Canvas")
    {
        // The canvas is created with no parent, at the top of the scene.
        return Build.Go(name, null, typeof(Canvas)).transform;
    }

    /// <summary>A popup: CanvasGroup hidden, a panel and a root that holds its content; rootCanvas is the scene canvas.</summary>
    public static T Pop<T>(string name, Transform canvas, out Transform root) where T : MonoBehaviour
    {
        var go = Build.Go(name, canvas, typeof(CanvasGroup), typeof(T));
        var group = go.GetComponent<CanvasGroup>();
        // With alpha 0 and both interactable and blocksRaycasts false, the popup stays active but
        // is invisible and lets clicks pass through.
        group.alpha = 0;
        group.interactable = false;
        group.blocksRaycasts = false;
        var pop = go.GetComponent<T>();
        // The panel and root are siblings under the popup, and all content is added under root.
        var panel = Build.Img("panel", go.transform);
        root = Build.Go("root", go.transform).transform;
        // rootCanvas holds the scene canvas passed in, not the popup's own object.
        Build.Set(pop, "rootCanvas", canvas);
        Build.Set(pop, "root", root);
        Build.Set(pop, "panel", panel);
        Build.Set(pop, "canvasGroup", group);
        return pop;
    }

    /// <summary>Button fields named like their objects.</summary>
    public static void Buttons(Component target, Transform parent, params string[] names)
    {
        foreach (var name in names)
            Build.Set(target, name, Build.Btn(name, parent));
    }

    public static void Texts(Component target, Transform parent, params string[] names)
    {
        foreach (var name in names)
            Build.Set(target, name, Build.Text(name, parent));
    }

    public static void Images(Component target, Transform parent, params string[] names)
    {
        foreach (var name in names)
            Build.Set(target, name, Build.Img(name, parent));
    }

    public static void Arts(Component target, params string[] names)
    {
        // Arts creates no objects; it only loads art by name into the field of that name.
        foreach (var name in names)
            Build.Set(target, name, Build.Art(name));
    }

    public static GameObject Obj(string name, Transform parent, bool active = true)
    {
        // Obj builds an Image object, and those made with active false (store tabs, arrows, the
        // cloud) start hidden.
        var go = Build.Img(name, parent).gameObject;
        go.SetActive(active);
        return go;
    }

    /// <summary>A popup with a buy button and a close button, as the gift packs are.</summary>
    public static T Pack<T>(string name, Transform canvas) where T : MonoBehaviour
    {
        var pop = Pop<T>(name, canvas, out var root);
        // The purchase and close buttons are wired to the pack's handlers but are not stored on
        // it.
        Build.Btn("btnPurchase", root, pop, "onClickPurchase");
        Build.Btn("btnClose", root, pop, "onClickClose");
        return pop;
    }
    #endregion

    /// <summary>The store with its hero chest and the chest-open popup (which shows heads from hero).</summary>
    /// <summary>The shared popups, held by the scene manager's popHero, popDragon, popStore, popSetting and popGift.</summary>
    public static void Place(Component owner, Transform canvas)
    {
        // Hero is built first and passed into Store, since PopChestOpen keeps it as popHero. The
        // owner receives GameObjects, not the components.
        var hero = Hero(canvas);
        Build.Set(owner, "popHero", hero.gameObject);
        Build.Set(owner, "popDragon", Dragon(canvas).gameObject);
        Build.Set(owner, "popStore", Store(canvas, hero).gameObject);
        Build.Set(owner, "popSetting", Setting(canvas).gameObject);
        Build.Set(owner, "popGift", Gift(canvas).gameObject);
    }

    public static PopStore Store(Transform canvas, PopHero hero)
    {
        var store = Pop<PopStore>("PopStore", canvas, out var root);
        Buttons(store, root, "btnClose", "btnTab1", "btnTab2", "btnTab3", "btnTab4");
        // tabs[0] to tabs[3] are tab1 to tab4. Both tabs and arrows start inactive, and the loop
        // pairs tab i+1 with arrow i+1.
        var tabs = Enumerable.Range(1, 4).Select(i => Obj("tab" + i, root, false)).ToArray();
        for (int i = 0; i < 4; i++)
        {
            Build.Set(store, "tab" + (i + 1), tabs[i]);
            Build.Set(store, "arrow" + (i + 1), Obj("arrow" + (i + 1), root, false));
        }
        // Tab 1 holds the item buys with their count texts, tabs 2 and 3 hold the coin and diamond
        // buys, and tab 4 holds the packages plus the chest button.
        Buttons(store, tabs[0].transform, "btnBuySearch", "btnBuyBomb", "btnBuyRefresh", "btnBuyEnergy");
        Texts(store, tabs[0].transform, "txtSearchNumber", "txtBombNumber", "txtRefreshNumber", "txtEnergyNumber");
        Buttons(store, tabs[1].transform, "btnBuyCoin1", "btnBuyCoin2", "btnBuyCoin3", "btnBuyCoin4");
        Buttons(store, tabs[2].transform, "btnBuyDiamond1", "btnBuyDiamond2", "btnBuyDiamond3", "btnBuyDiamond4");
        Buttons(store, tabs[3].transform, "btnBuyPackage1", "btnBuyPackage2", "btnBuyPackage3", "btnBuyPackage4");

        // The chest popup sits directly on the canvas rather than inside the store, and the
        // btnChest button in tab 4 opens it.
        var chest = Pop<PopHeroChest>("PopHeroChest", canvas, out var chestRoot);
        Build.Btn("btnOpen", chestRoot, chest, "onClickOpen");
        Build.Btn("btnClose", chestRoot, chest, "onClickClose");
        Build.Btn("btnChest", tabs[3].transform, chest, "OpenDialog");

        var open = Pop<PopChestOpen>("PopChestOpen", canvas, out var openRoot);
        Build.Set(open, "popHero", hero);
        Build.Set(open, "btnClose", Build.Btn("btnClose", openRoot));
        Texts(open, openRoot, "txtName");
        Images(open, openRoot, "imgHead");
        // The store and the chest both hold the same PopChestOpen instance.
        store.popHeroChest = chest;
        store.popChestOpen = open;
        chest.popChestOpen = open;
        return store;
    }

    public static PopSetting Setting(Transform canvas)
    {
        var setting = Pop<PopSetting>("PopSetting", canvas, out var root);
        Buttons(setting, root, "btnMusic", "btnSound", "btnClose");
        Images(setting, root, "imgFillMusic", "imgFillSound");
        // The thumbs are stored as RectTransforms under the names musicThumbUPos and
        // soundThumbUPos.
        Build.Set(setting, "musicThumbUPos", Build.Img("musicThumb", root).rectTransform);
        Build.Set(setting, "soundThumbUPos", Build.Img("soundThumb", root).rectTransform);
        Arts(setting, "spriteOn", "spriteOff");
        return setting;
    }

    public static PopHero Hero(Transform canvas)
    {
        var hero = Pop<PopHero>("PopHero", canvas, out var root);
        Build.Set(hero, "btnClose", Build.Btn("btnClose", root, hero, "OnClickClose"));
        Build.Btn("btnAll", root, hero, "OnClickAll");
        for (int i = 1; i <= 4; i++)
        {
            // Each of the four slots gets a UIHeroButton, and its child base object is what
            // PopHero holds as base1 to base4.
            var slot = Build.Btn("heroBase" + i, root);
            slot.gameObject.AddComponent<UIHeroButton>();
            Build.Set(hero, "base" + i, Build.Go("base" + i, slot.transform).transform);
        }
        var props = new Image[4];
        var views = new GameObject[4];
        var contents = new Transform[4];
        for (int i = 0; i < 4; i++)
        {
            // Each prop button passes its index i, 0 to 3, to OnClickSwitchProp, and props, views
            // and contents share that index.
            props[i] = Build.Btn("btnProp" + (i + 1), root, hero, "OnClickSwitchProp", i).GetComponent<Image>();
            views[i] = Build.Go("view" + (i + 1), root);
            contents[i] = Build.Go("content" + (i + 1), views[i].transform).transform;
        }
        Build.Set(hero, "imgProps", props);
        Build.Set(hero, "viewProps", views);
        Build.Set(hero, "contentProps", contents);
        Build.Set(hero, "spritePropNormal", Build.Arts("prop_normal", 4));
        Build.Set(hero, "spritePropPress", Build.Arts("prop_press", 4));
        // Each hero in HeroPrefs is mapped to its head sprite name via GameData.instance, so that
        // data has to be loaded first. Distinct leaves one entry per sprite name even when heroes
        // share a head.
        Build.Set(hero, "headAll", GamePlayerPrefs.HeroPrefs.Select(p => GameData.instance.GetDataHeroById(p.id).head_sprite_name)
            .Distinct().Select(n => new HeadSprite { name = n, sprite = Build.Art(n) }).ToArray());
        // These lists take 6 arts each, while the prop lists above and below take 4.
        Build.Set(hero, "spriteHeadBack", Build.Arts("head_back", 6));
        Build.Set(hero, "spriteLevelBack", Build.Arts("level_back", 6));
        Build.Set(hero, "spriteStarBack", Build.Arts("star_back", 6));
        Build.Set(hero, "spriteCardBack", Build.Arts("card_back", 6));
        Build.Set(hero, "spritePropBack", Build.Arts("prop_back", 4));
        Build.Set(hero, "headHorizontalPrefab", Prefabs.HeadHorizontal);
        Build.Set(hero, "headHorizontalAddPrefab", Prefabs.HeadHorizontalAdd);
        Build.Set(hero, "headHorizontalEmpty", Prefabs.HeadEmpty);

        // PopHero and PopHeroAll reference each other through popHero and popHeroAll.
        var all = Pop<PopHeroAll>("PopHeroAll", canvas, out var allRoot);
        Buttons(all, allRoot, "btnAllClose");
        Build.Set(all, "gridContent", Build.Go("grid", allRoot).transform);
        Build.Set(all, "headPrefab", Prefabs.HeadItem);
        Build.Set(all, "headNullPrefab", Prefabs.HeadNull);
        Build.Set(all, "popHero", hero);
        Build.Set(hero, "popHeroAll", all);

        var detail = Pop<PopHeroDetail>("PopHeroDetail", canvas, out var detailRoot);
        // The detail popup holds the confirm prefabs from Prefabs, not copies of them.
        Build.Set(detail, "popResetConfirm", Prefabs.RestConfirm);
        Build.Set(detail, "popUpgradeConfirm", Prefabs.UpgradeConfirm);
        Build.Set(detail, "popTrashConfirm", Prefabs.TrashConfirm);
        Build.Set(detail, "heroTransform", Build.Go("hero", detailRoot).transform);
        Images(detail, detailRoot, "cardBack", "starBack", "propBack", "star1", "star2", "star3", "star4", "star5", "star6", "imgProp");
        Texts(detail, detailRoot, "levelText1", "nameText", "descText", "skillText", "levelText2", "nextLevelText", "dmgText1", "dmgText2",
            "dmgText3", "dmgText4", "nextDmgText1", "nextDmgText2", "nextDmgText3", "nextDmgText4");
        // The cost row (hidden at the top level) holds its icon and text.
        var cost = Build.Go("cost", detailRoot).transform;
        Images(detail, cost, "spriteCost");
        Texts(detail, cost, "costText");
        Arts(detail, "spriteRest", "spriteFight", "coinSprite", "diamondSprite");
        var select = Build.Btn("btnSelect", detailRoot);
        // btnSelect is stored both as a Button and as its Image, imgSelectButton.
        Build.Set(detail, "btnSelect", select);
        Build.Set(detail, "imgSelectButton", select.GetComponent<Image>());
        Buttons(detail, detailRoot, "btnUp", "btnReset", "btnTrash");
        Build.Set(detail, "btnClose", Build.Btn("btnClose", detailRoot, detail, "OnClickClose"));
        Build.Set(hero, "popHeroDetail", detail);
        return hero;
    }

    public static PopDragon Dragon(Transform canvas)
    {
        var dragon = Pop<PopDragon>("PopDragon", canvas, out var root);
        Build.Btn("btnClose", root, dragon, "OnClickClose");
        var left = new Image[5];
        var right = new Image[5];
        var eggs = new GameObject[5];
        var dragons = new GameObject[5];
        var locks = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // Dragon slots are numbered from 0, unlike the hero slots, and each one passes its
            // index to OnClickDragon.
            var slot = Build.Btn("btnDragon" + i, root, dragon, "OnClickDragon", i).transform;
            left[i] = Build.Img("frameLeft" + i, slot);
            right[i] = Build.Img("frameRight" + i, slot);
            // Eggs, dragons and locks are all made active, since Obj defaults to true.
            eggs[i] = Obj("egg" + i, slot);
            dragons[i] = Obj("dragon" + i, slot);
            locks[i] = Obj("lock" + i, slot);
        }
        Build.Set(dragon, "imgFrameLeft", left);
        Build.Set(dragon, "imgFrameRight", right);
        Build.Set(dragon, "eggs", eggs);
        Build.Set(dragon, "dragons", dragons);
        Build.Set(dragon, "locks", locks);
        Arts(dragon, "sprFrame0", "sprFrame1");

        var detail = Pop<PopDragonDetail>("PopDragonDetail", canvas, out var detailRoot);
        Build.Set(detail, "popUpgradeConfirm", Prefabs.DragonUpgradeConfirm);
        Build.Set(detail, "skeletonRoot", Build.Go("dragon", detailRoot).transform);
        Build.Set(detail, "btnUp", Build.Btn("btnUp", detailRoot, detail, "OnClickButtonUp"));
        Build.Btn("btnClose", detailRoot, detail, "OnClickClose");
        Texts(detail, detailRoot, "levelText0", "levelText1", "levelText2", "text1", "text2", "text3", "textCost");
        Images(detail, detailRoot, "iconDragonSkill");
        // Five skill arts are loaded, one for each of the five dragon slots above.
        Build.Set(detail, "spriteDragonSkill", Build.Arts("dragon_skill", 5));
        Build.Set(dragon, "popDragonDetail", detail);
        return dragon;
    }

    public static PopGift Gift(Transform canvas)
    {
        var gift = Pop<PopGift>("PopGift", canvas, out var root);
        gift.countGift1 = Build.Text("countGift1", root);
        gift.countGift2 = Build.Text("countGift2", root);
        gift.iconGift1 = Build.Img("iconGift1", root);
        gift.iconGift2 = Build.Img("iconGift2", root);
        // The order of the icon arrays is fixed: arrIcon1 is coin then diamond, and arrIcon2 is
        // search, bomb, refresh, energy.
        gift.arrIcon1 = new[] { Build.Art("coin"), Build.Art("diamond") };
        gift.arrIcon2 = new[] { Build.Art("search"), Build.Art("bomb"), Build.Art("refresh"), Build.Art("energy") };
        Build.Btn("btnWatch", root, gift, "onClickWatch");
        Build.Btn("btnClose", root, gift, "onClickClose");
        return gift;
    }
}
