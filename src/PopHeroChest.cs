/*
 * Opens a hero chest. packageID 1–4 chooses the GetDataHeroByStar arguments (packageID, packageID
 * + 2). The result is passed to PopChestOpen, which opens while this dialog closes. Any other
 * packageID does nothing.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class PopHeroChest : PopBase
{
   public PopChestOpen popChestOpen;
   public int packageID;

    public void onClickClose()
    {
        CloseDialog();
    }
    public void onClickOpen()
    {
        if(packageID ==1)
        {
            // Init is called before OpenDialog, so the chest popup has its data before it is
            // shown.
            popChestOpen.Init(GameData.instance.GetDataHeroByStar(1, 3));
            popChestOpen.OpenDialog();
            CloseDialog();
        }
        else if(packageID == 2)
        {
            popChestOpen.Init(GameData.instance.GetDataHeroByStar(2, 4));
            popChestOpen.OpenDialog();
            CloseDialog();
        }
        else if (packageID == 3)
        {
            popChestOpen.Init(GameData.instance.GetDataHeroByStar(3, 5));
            popChestOpen.OpenDialog();
            CloseDialog();
        }
        else if (packageID == 4)
        {
            popChestOpen.Init(GameData.instance.GetDataHeroByStar(4, 6));
            popChestOpen.OpenDialog();
            CloseDialog();
        }
    }
}
