/*
 * Defeat popup with three buttons that each play a click sound and load a scene: back and upgrade
 * go to map, and replay reloads game.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UniRx;

public class PopLose : PopBase
{
    #region Variable
    [SerializeField] Button btnBack;
    [SerializeField] Button btnReplay;
    [SerializeField] Button btnUp;
    #endregion


    #region Unity
    private void Start()
    {
        btnBack.onClick.AsObservable().Subscribe(_ =>
        {
            SoundManager.PlaySoundUI("effect_button1");
            GameUtils.ShowLoading("map");
        });

        btnReplay.onClick.AsObservable().Subscribe(_ =>
        {
            SoundManager.PlaySoundUI("effect_button1");
            GameUtils.ShowLoading("game");
        });
        btnUp.onClick.AsObservable().Subscribe(_ =>
        {
            SoundManager.PlaySoundUI("effect_button1");
            GameUtils.ShowLoading("map");
            // The flag is set after the map load has been started; it is only raised here and
            // nothing in this file clears it.
            GameData.instance.IsFlagUpButton = true;
        });
    }
    #endregion
    public override void OnOpen()
    {
        SoundManager.PlaySound("effect_fail");
    }
}
