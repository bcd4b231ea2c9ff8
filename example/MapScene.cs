/*
 * Registers the "map" scene builder, which places an orthographic camera and a top-left anchor in
 * world space and then builds a canvas holding MapManager, its HUD, the shared popups, the battle
 * confirm and the cloud. MapManager receives these objects through fields set by name. The camera
 * and the anchor are plain scene objects, not children of the canvas.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A land's stage map: MapManager with the camera (720x1280 screen, 100 pixels a unit), the anchor the map prefab
/// hangs from, the HUD, the shared popups, the battle confirm and the mode-switch cloud.
/// </summary>
public static class MapScene
{
    public static void Register()
    {
        SceneManager.RegisterScene("map", () =>
        {
            var camera = new GameObject("Main Camera", typeof(Camera));
            camera.tag = "MainCamera";
            camera.transform.position = new Vector3(0, 0, -10);
            // Orthographic size is half the view height, so 6.4 gives 12.8 units, which is 1280
            // pixels at 100 per unit; a 720-pixel width is then 7.2 units.
            camera.GetComponent<Camera>().orthographicSize = 6.4f;
            var anchor = new GameObject("anchorTopLeft");
            // x -3.6 is the left edge, half of 7.2, and y 5.65 sits 0.75 below the top edge at
            // 6.4.
            anchor.transform.position = new Vector3(-3.6f, 5.65f, 0);

            var canvas = SharedPopups.Canvas();
            var map = Build.Go("MapManager", null, typeof(MapManager)).GetComponent<MapManager>();
            Build.Set(map, "mainCamera", camera.GetComponent<Camera>());
            Build.Set(map, "anchorTopLeft", anchor.transform);
            SharedPopups.Texts(map, canvas, "txtCoin", "txtDiamond");
            SharedPopups.Arts(map, "easyModeNormal", "easyModeLight", "hardModeNormal", "hardModeLight");
            SharedPopups.Buttons(map, canvas, "btnBack", "btnAddCoin", "btnAddDiamond", "btnEasyMode", "btnHardMode", "btnSetting",
                "btnStore", "btnHero", "btnDragon");
            Build.Set(map, "btnGift", Build.Btn("btnGift", canvas, map, "OnClickGift"));
            Build.Btn("btnRate", canvas, map, "ShowRate");

            SharedPopups.Place(map, canvas);

            // The popup's buttons and txtLevel go under the root it hands back, and the manager
            // keeps the popup's GameObject rather than its component.
            var battle = SharedPopups.Pop<PopBattleConfirm>("PopBattleConfirm", canvas, out var root);
            SharedPopups.Buttons(battle, root, "btnFight", "btnClose");
            SharedPopups.Texts(battle, root, "txtLevel");
            Build.Set(map, "popBattleConfirm", battle.gameObject);

            var cloud = Build.Go("PopCloud", canvas, typeof(PopCloud));
            // The cloud child starts inactive, and its transform is what PopCloud holds as cloud.
            Build.Set(cloud.GetComponent<PopCloud>(), "cloud", SharedPopups.Obj("cloud", cloud.transform, false).transform);
            Build.Set(map, "popCloud", cloud);
        });
    }
}
