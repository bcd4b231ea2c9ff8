/*
 * Registers a builder for the "level" scene that creates the land-select screen in code: a canvas,
 * a LevelSceneManager, and the objects its fields and click handlers expect, all wired by field
 * and method name. The islands are made first, and their image, label and lock arrays are derived
 * from them, so index i means the same island in every array. The shared popups, the login gift
 * and the three one-time packs are attached last, all under the same canvas.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The land-select scene: LevelSceneManager, its HUD and island buttons, the shared popups, the login gift and the gift packs.
/// </summary>
public static class LevelScene
{
    public static void Register()
    {
        // The lambda is stored under the name "level"; nothing is built until the scene system
        // invokes it.
        SceneManager.RegisterScene("level", () =>
        {
            var canvas = SharedPopups.Canvas();
            var level = Build.Go("LevelSceneManager", null, typeof(LevelSceneManager)).GetComponent<LevelSceneManager>();
            // The time service is started here, and whatever Start returns becomes the manager's
            // OnlineTimeUrl.
            Build.Set(level, "OnlineTimeUrl", Stubs.TimeService.Start());
            SharedPopups.Texts(level, canvas, "txtCoin", "txtDiamond");
            Build.Btn("btnAddCoin", canvas, level, "OnClickAddCoin");
            Build.Btn("btnAddDiamond", canvas, level, "OnClickAddDiamond");
            Build.Btn("btnStore", canvas, level, "OnClickButtonStore");
            Build.Btn("btnHero", canvas, level, "OnClickButtonHero");
            Build.Btn("btnDragon", canvas, level, "OnClickButtonDragon");
            Build.Btn("btnSetting", canvas, level, "OnClickButtonSetting");
            Build.Btn("btnGiftCode", canvas, level, "OnClickGiftCode");
            Build.Btn("btnLeaderBoard", canvas, level, "OnClickLeaderBoard");
            Build.Btn("btnRate", canvas, level, "ShowRate");
            // Of the HUD buttons, only btnGift is also stored on the manager; the others are only
            // wired to a click handler.
            Build.Set(level, "btnGift", Build.Btn("btnGift", canvas, level, "OnClickGift"));

            // Each island is a button (its image greyed while locked) with a label and a lock.
            var islands = Enumerable.Range(1, 5).Select(i => Build.Btn("btnMap" + i, canvas)).ToArray();
            // Each island is stored twice: once in its own field btnMap1 to btnMap5, and once in
            // the btnMapIsland array, where index i holds btnMap(i+1).
            for (int i = 0; i < 5; i++)
                Build.Set(level, "btnMap" + (i + 1), islands[i]);
            Build.Set(level, "btnMapIsland", islands);
            Build.Set(level, "imgMapIsland", islands.Select(b => b.GetComponent<Image>()).ToArray());
            // Labels and locks are created as children of their island's transform, in the same
            // order as the islands, so arrays built from the same source stay aligned.
            Build.Set(level, "imgMapLabel", islands.Select((b, i) => Build.Img("label" + (i + 1), b.transform)).ToArray());
            Build.Set(level, "imgMapLock", islands.Select((b, i) => Build.Img("lock" + (i + 1), b.transform)).ToArray());
            Build.Set(level, "uiGrayMaterial", new Material("ui_gray"));
            // The curve rises from 0 at time 0 to 0.2 at time 1 and falls back to 0 at time 2.
            Build.Set(level, "myCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 0.2f), new Keyframe(2, 0)));

            // The bird is created on the canvas with an Image, and its horizontalSpeed,
            // verticalSpeed and aplitude are set as soon as it exists.
            var bird = Build.Go("bird", canvas, typeof(Image), typeof(MovingBird)).GetComponent<MovingBird>();
            bird.horizontalSpeed = 0.02f;
            bird.verticalSpeed = 1;
            bird.aplitude = 0.3f;

            // Place needs the canvas that was built above, and it stores the hero, dragon, store,
            // setting and gift popups on the manager.
            SharedPopups.Place(level, canvas);

            // The login gift and the three one-time packs: their buttons open their popups; the login gift's also hides itself.
            var login = Build.Btn("btnGiftLogin", canvas, SharedPopups.Pack<PopGiftLogin>("PopGiftLogin", canvas), "OpenDialog");
            // The extra listener passes false to SetActive on the button's own object, so a click
            // on the login gift button also hides that button.
            login.onClick.AddPersistentListener(login.gameObject, "SetActive", false);
            Build.Set(level, "btnGiftLogin", login);
            // The pack buttons fill btnGiftPackage in the order new, growup, hero, and each one
            // opens its own popup made by Pack.
            Build.Set(level, "btnGiftPackage", new[]
            {
                Build.Btn("btnGiftNew", canvas, SharedPopups.Pack<PopGiftNew>("PopGiftNew", canvas), "OpenDialog"),
                Build.Btn("btnGiftGrowup", canvas, SharedPopups.Pack<PopGiftGrowup>("PopGiftGrowup", canvas), "OpenDialog"),
                Build.Btn("btnGiftHero", canvas, SharedPopups.Pack<PopGiftHero>("PopGiftHero", canvas), "OpenDialog"),
            });
        });
    }
}
