/*
 * Starts an in-app purchase for its product id, then closes.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class PopGiftNew : PopBase
{
    public void onClickClose()
    {
        CloseDialog();
    }
    public void onClickPurchase()
    {
        InappController.Buy("com.mirorex.gem.blitz.match3.rpg.starterpack");
        CloseDialog();
    }

}
