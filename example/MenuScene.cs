using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The title scene, the first one loaded: MenuManager with its start button, and the ad and store services.
/// </summary>
public static class MenuScene
{
    public static void Register()
    {
        SceneManager.RegisterScene("menu", () =>
        {
            Build.Go("AdsController", null, typeof(AdsController));
            Build.Go("InappController", null, typeof(InappController));
            var canvas = SharedPopups.Canvas();
            var menu = Build.Go("MenuManager", null, typeof(MenuManager)).GetComponent<MenuManager>();
            Build.Set(menu, "btnStart", Build.Btn("btnStart", canvas, menu, "ClickStart"));
        });
    }
}
