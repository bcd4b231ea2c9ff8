/*
 * Grants 100 coins and 2 bomb items, and records the current day save value.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class PopGiftLogin : PopBase
{
    public void onClickClose()
    {
        CloseDialog();
    }
    public void onClickPurchase()
    {
        GamePlayerPrefs.coin.Value += 100;
        GamePlayerPrefs.bombItem.Value += 2;
        GamePlayerPrefs.daySave = LevelSceneManager.daySaveYear;
        CloseDialog();
    }

}
