using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;

/// <summary>
/// Confirms the stage MapManager chose (GameData.currentLevel) and starts its battle.
/// </summary>
public class PopBattleConfirm : PopBase
{
    [SerializeField] Button btnFight;
    [SerializeField] Button btnClose;
    [SerializeField] TextMeshProUGUI txtLevel;

    private void Start()
    {
        btnFight.onClick.AsObservable().Subscribe(_ =>
        {
            Fight();
        });
        btnClose.onClick.AsObservable().Subscribe(_ =>
        {
            SoundManager.PlaySoundUI("effect_button1");
            CloseDialog();
        });
    }

    /// <summary>
    /// Stages are numbered 1 to 25 within each land, as the map buttons show them.
    /// </summary>
    public override void OnPreOpen()
    {
        txtLevel.text = "" + (GameData.instance.currentLevel % 25 + 1);
    }

    /// <summary>
    /// Tutorial 2 points at the fight button and starts the battle.
    /// </summary>
    public override void OnOpen()
    {
        GameData.instance.tutorials.GetTutorial(2).Show(() =>
        {
            Fight();
        }, btnFight.transform.position, null);
    }

    private void Fight()
    {
        SoundManager.PlaySoundUI("effect_button1");
        GameUtils.ShowLoading("game");
    }
}
