/*
 * Builds prefab objects in code and either registers them under Resources paths or keeps them in
 * static fields. Register needs to run before the shared popups are built, because
 * SharedPopups.Hero and Dragon read the head and confirm fields, which are null until then. Within
 * Register, AddConfirm is built before HeadHorizontalAdd because that head stores it as popAdd.
 * The private builders each return a finished root object, and Map produces the stage map of one
 * land.
 */
using System.Linq;
using Tiled2Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefabs the menu, level and map scenes load from Resources or hold in their fields.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// All of these stay null until Register assigns them.
    /// </summary>
    public static GameObject HeadHorizontal, HeadHorizontalAdd, HeadEmpty, HeadItem, HeadNull;
    public static GameObject UpgradeConfirm, RestConfirm, TrashConfirm, DragonUpgradeConfirm, AddConfirm;

    public static void Register()
    {
        Resources.Register("ui/UI_Tutorial", Tutorial());
        Resources.Register("ui/PopLoading", Loading());
        // Distinct ensures that a hero id appearing in several HeroPrefs entries is registered
        // only once, under ui/hero/<id>.
        foreach (var id in GamePlayerPrefs.HeroPrefs.Select(h => h.id).Distinct())
            Resources.Register("ui/hero/" + id, Build.Prefab(id, typeof(Image)));
        for (int i = 0; i < 5; i++)
            Resources.Register("ui/dragon/" + i, Build.Prefab("dragon" + i, typeof(Image)));
        // Lands 0 to 4 are registered as map_scene/map1 to map5.
        for (int land = 0; land < 5; land++)
            Resources.Register("map_scene/map" + (land + 1), Map(land));

        // The last argument says whether a txtMessage text is built: the upgrade confirms get one,
        // while rest and trash do not. Their cancel button names also differ.
        UpgradeConfirm = Confirm<PopUpgradeConfirm>("PopUpgradeConfirm", "btnCancel", true);
        RestConfirm = Confirm<PopRestConfirm>("PopRestConfirm", "btnCancel", false);
        TrashConfirm = Confirm<PopTrashConfirm>("PopTrashConfirm", "btnClose", false);
        DragonUpgradeConfirm = Confirm<PopDragonUpgradeConfirm>("PopDragonUpgradeConfirm", "btnClose", true);
        // AddConfirm skips Confirm, so it has no panel, root or message, and its two buttons sit
        // directly on the prefab's own transform.
        AddConfirm = Build.Prefab("PopAddConfirm", typeof(PopAddConfirm));
        SharedPopups.Buttons(AddConfirm.GetComponent<PopAddConfirm>(), AddConfirm.transform, "btnConfirm", "btnClose");

        HeadHorizontal = Head("HeadHorizontal");
        HeadItem = Head("HeadItem");
        HeadEmpty = Build.Prefab("HeadEmpty", typeof(Image));
        HeadNull = Build.Prefab("HeadNull", typeof(Image));
        // A click on this head calls OnClickAdd on its own HeadHorizontalAdd component, which
        // holds AddConfirm as popAdd.
        HeadHorizontalAdd = Build.Prefab("HeadHorizontalAdd", typeof(Image), typeof(Button), typeof(HeadHorizontalAdd));
        var add = HeadHorizontalAdd.GetComponent<HeadHorizontalAdd>();
        Build.Set(add, "popAdd", AddConfirm);
        HeadHorizontalAdd.GetComponent<Button>().onClick.AddPersistentListener(add, "OnClickAdd");
    }

    /// <summary>The tutorial finger: pressing btnFinger is UITutorial.Clicked.</summary>
    static GameObject Tutorial()
    {
        // The tutorial's canvas field is the prefab's own Canvas, and the finger's image,
        // animation and button are all children of the finger object.
        var go = Build.Prefab("UI_Tutorial", typeof(Canvas), typeof(UITutorial));
        var tutorial = go.GetComponent<UITutorial>();
        var finger = Build.Go("finger", go.transform);
        Build.Set(tutorial, "canvas", go.GetComponent<Canvas>());
        Build.Set(tutorial, "finger", finger.transform);
        Build.Set(tutorial, "fingerImage", Build.Img("fingerImage", finger.transform).gameObject);
        Build.Set(tutorial, "fingerAnimate", Build.Img("fingerAnimate", finger.transform).gameObject);
        Build.Set(tutorial, "btnFinger", Build.Btn("btnFinger", finger.transform, tutorial, "Clicked"));
        return go;
    }

    static GameObject Loading()
    {
        var go = Build.Prefab("PopLoading", typeof(Canvas), typeof(PopLoading));
        var loading = go.GetComponent<PopLoading>();
        loading.imgBg = Build.Img("imgBg", go.transform);
        loading.imgFilled = Build.Img("imgFilled", go.transform);
        // The three background arts for PopLoading come from Build.Arts with the key loading_bg.
        Build.Set(loading, "spriteBgs", Build.Arts("loading_bg", 3));
        return go;
    }

    /// <summary>A confirm prefab: panel, root, message, confirm and cancel buttons.</summary>
    static GameObject Confirm<T>(string name, string cancel, bool message) where T : MonoBehaviour
    {
        var go = Build.Prefab(name, typeof(T));
        var pop = go.GetComponent<T>();
        Build.Set(pop, "panel", Build.Img("panel", go.transform));
        var root = Build.Go("root", go.transform).transform;
        Build.Set(pop, "root", root);
        // A CanvasGroup is added only when the popup derives from PopBase, and then it is stored
        // as canvasGroup.
        if (pop is PopBase)
        {
            var group = go.AddComponent<CanvasGroup>();
            Build.Set(pop, "canvasGroup", group);
        }
        if (message)
            SharedPopups.Texts(pop, root, "txtMessage");
        SharedPopups.Buttons(pop, root, "btnConfirm", cancel);
        return go;
    }

    /// <summary>A hero head (PopHero's tabs and PopHeroAll's grid): pressing it opens the hero's details.</summary>
    static GameObject Head(string name)
    {
        // Both hero heads share this builder, so HeadItem is also a HeadHorizontal component with
        // the same images and texts.
        var go = Build.Prefab(name, typeof(Image), typeof(Button), typeof(HeadHorizontal));
        var head = go.GetComponent<HeadHorizontal>();
        Build.Set(head, "button", go.GetComponent<Button>());
        SharedPopups.Images(head, go.transform, "imgHeadBack", "imgHead", "imgStar", "imgLevelBack");
        SharedPopups.Texts(head, go.transform, "txtLevel", "txtLabel");
        return go;
    }

    /// <summary>A land's stage map: 25 stage buttons (global stage index land*25+i) along a 33-unit wide strip.</summary>
    static GameObject Map(int land)
    {
        var go = Build.Prefab("map" + (land + 1), typeof(TiledMap));
        var map = go.GetComponent<TiledMap>();
        map.width = 33;
        // A height of 12.8 matches the camera's 12.8-unit view, and a width of 33 exceeds the
        // 7.2-unit view width.
        map.height = 12.8f;
        var holder = Build.Go("UIMapButtons", go.transform).transform;
        map.UIMapButtons = new UIMapButton[25];
        for (int i = 0; i < 25; i++)
        {
            // The stage index is global across lands: for land 2 and i 4, index is 54 and the
            // object is named stage55.
            int index = land * 25 + i;
            var stage = Build.Go("stage" + (index + 1), holder, typeof(BoxCollider), typeof(UIMapButton));
            stage.tag = "UIMapButton";
            // x runs from 1.5 to 30.3 in steps of 1.2, and y cycles -8.4, -6.4, -4.4 as i%3 goes
            // 0, 1, 2. For example, i 4 gives x 6.3 and y -6.4.
            stage.transform.localPosition = new Vector3(1.5f + 1.2f * i, -6.4f + 2 * (i % 3 - 1), 0);
            stage.GetComponent<BoxCollider>().size = new Vector3(1, 1, 1);
            var button = stage.GetComponent<UIMapButton>();
            button.idxMap = index;
            var locked = Sprite("mapLocked", stage.transform);
            var normal = Sprite("mapNormal", stage.transform);
            var passed = Sprite("mapPassed", stage.transform);
            Build.Set(button, "mapLocked", locked);
            Build.Set(button, "mapNormal", normal);
            Build.Set(button, "mapPassed", passed);
            // The normal sprite shows the local number 1 to 25, not the global index; the two
            // map-number labels are stored but left empty here.
            Label("txtNumber", normal.transform).text = "" + (i + 1);
            Build.Set(button, "txtMapNumber1", Label("txtMapNumber1", locked.transform));
            Build.Set(button, "txtMapNumber2", Label("txtMapNumber2", passed.transform));
            // The three stars are children of the passed sprite.
            for (int s = 1; s <= 3; s++)
                Build.Set(button, "star" + s, Sprite("star" + s, passed.transform));
            Build.Set(button, "spriteNormalPassed", Build.Art("stage_passed"));
            Build.Set(button, "spriteHardPassed", Build.Art("stage_hard_passed"));
            map.UIMapButtons[i] = button;
        }
        return go;
    }

    static GameObject Sprite(string name, Transform parent)
    {
        var go = Build.Go(name, parent, typeof(SpriteRenderer));
        // The art is looked up by the object's own name, so names like mapLocked and star1 double
        // as art keys.
        go.GetComponent<SpriteRenderer>().sprite = Build.Art(name);
        return go;
    }

    static TextMeshPro Label(string name, Transform parent)
    {
        return Build.Go(name, parent, typeof(TextMeshPro)).GetComponent<TextMeshPro>();
    }
}
