/*
 * Starts an in-app purchase for its product id, plays a button sound, then closes.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class PopGiftHero : PopBase
{
    public void onClickClose()
    {
        CloseDialog();
    }
    public void onClickPurchase()
    {
        InappController.Buy("com.mirorex.gem.blitz.match3.rpg.heropack");
        SoundManager.PlaySoundUI("effect_button1");
        CloseDialog();
    }

}
