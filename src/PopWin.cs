using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// The win dialog. Opening it records the win: the stage's best stars, the next stage, and after a
/// land's last stage the next land and the land's dragon. Then it saves.
/// </summary>
public class PopWin : PopBase
{
    #region Variable
    [SerializeField] Button btnNext;
    [SerializeField] Button btnReplay;
    [SerializeField] Button btnBack;
    [SerializeField] GameObject star1;
    [SerializeField] GameObject star2;
    [SerializeField] GameObject star3;
    #endregion

    #region Unity
    private void Start()
    {
        btnNext.onClick.AsObservable().Subscribe(_ =>
        {
            Next();
        });
        btnReplay.onClick.AsObservable().Subscribe(_ =>
        {
            SoundManager.PlaySoundUI("effect_button1");
            GameUtils.ShowLoading("game");
        });
        btnBack.onClick.AsObservable().Subscribe(_ =>
        {
            SoundManager.PlaySoundUI("effect_button1");
            GameUtils.ShowLoading("map");
        });
    }
    #endregion

    public override void OnPreOpen()
    {
        // Stars from the fence hp left: 3 from two thirds up, 2 from one third up, else 1.
        GameManager gm = GameManager.instance;
        int star = gm.curHp * 3 >= gm.hp * 2 ? 3 : (gm.curHp * 3 >= gm.hp ? 2 : 1);

        MapPrefs[] maps = GameData.instance.currentMode.Value == GameMode.Hard ? GamePlayerPrefs.HardMapPrefs : GamePlayerPrefs.MapPrefs;
        int index = GameData.instance.currentLevel;
        if (maps[index].star < star)
            maps[index].star = star;
        if (index + 1 < maps.Length)
            maps[index + 1].unlock = 1;

        // Each land has 25 stages; its last one opens the next land and hatches the land's dragon.
        if (index % 25 == 24)
        {
            int land = index / 25;
            if (land + 1 < GamePlayerPrefs.Lands.Length)
                GamePlayerPrefs.Lands[land + 1] = 1;
            if (GamePlayerPrefs.DragonPrefs[land].unlock == 0)
            {
                GamePlayerPrefs.DragonPrefs[land].unlock = 1;
                GamePlayerPrefs.DragonPrefs[land].level = 1;
            }
        }
        SaveManager.Instance.Save();

        star1.SetActive(true);
        star2.SetActive(star >= 2);
        star3.SetActive(star >= 3);
        // The last stage of all has no next stage.
        btnNext.gameObject.SetActive(index + 1 < maps.Length);
    }

    /// <summary>
    /// Tutorials 7 and 8 point at back and replay; when each finishes the next one shows, and
    /// tutorial 9 points at next and goes on to the next stage.
    /// </summary>
    public override void OnOpen()
    {
        GameData.instance.tutorials.GetTutorial(7).Show(null, btnBack.transform.position, delegate
        {
            GameData.instance.tutorials.GetTutorial(8).Show(null, btnReplay.transform.position, delegate
            {
                GameData.instance.tutorials.GetTutorial(9).Show(delegate
                {
                    Next();
                }, btnNext.transform.position, null, 0);
            }, 0);
        }, 0);
    }

    /// <summary>
    /// The map shown is the next stage's land, so it holds the stage its confirm opens.
    /// </summary>
    private void Next()
    {
        SoundManager.PlaySoundUI("effect_button1");
        GameData.instance.currentLand = (GameData.instance.currentLevel + 1) / 25;
        GameData.instance.IsFlagNextButton = true;
        GameUtils.ShowLoading("map");
    }
}
