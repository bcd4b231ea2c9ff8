using UnityEngine;
using TMPro;

public class PopDragonUpgradeConfirm : PopConfirmBase
{
    [SerializeField]
    TextMeshProUGUI txtMessage;

    PopDragonDetail popDragonDetail;
    DragonPrefs dragonPrefs;

    int Cost
    {
        get { return GameData.instance.GetDataDragonById(dragonPrefs.id).cost[dragonPrefs.level]; }
    }

    private void SetMessage()
    {
        if (txtMessage != null)
        {
            // Shows the same cost entry as textCost on the detail board: cost[level] for the
            // current level.
            txtMessage.text = "" + Cost;
        }
    }

    public void SetReference(PopDragonDetail popDragonDetail, DragonPrefs dragonPrefs)
    {
        this.popDragonDetail = popDragonDetail;
        this.dragonPrefs = dragonPrefs;

        SetMessage();
    }

    public override void OnClickConfirm()
    {
        // With enough coins, pays the shown cost and raises the level, then redraws the detail
        // board so its labels and cost follow it.
        int cost = Cost;
        if (GamePlayerPrefs.coin.Value >= cost)
        {
            GamePlayerPrefs.coin.Value -= cost;
            dragonPrefs.level++;

            popDragonDetail.UpgradeOptions();
        }
    }
}
