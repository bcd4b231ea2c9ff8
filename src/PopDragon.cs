/*
 * Shows the dragon roster with one slot per entry in GamePlayerPrefs.DragonPrefs, and opens the
 * detail board for a dragon the player has unlocked. OnOpen first sets each slot to a locked egg
 * or a visible dragon from its unlock flag. It then opens up the slot after the last unlocked one.
 * The eggs, dragons, locks and frame arrays are indexed in step with DragonPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopDragon : PopBase
{
    [SerializeField]
    PopDragonDetail popDragonDetail;

    [SerializeField]
    Image[] imgFrameLeft, imgFrameRight;

    [SerializeField]
    Sprite sprFrame0, sprFrame1;

    [SerializeField]
    GameObject[] eggs, dragons, locks;



    public override void OnOpen()
    {
        for (int i = 0; i < GamePlayerPrefs.DragonPrefs.Length; i++)
        {
            // An unlock value of 0 means a locked slot: the egg and lock are shown, the dragon is
            // hidden and both frames use sprFrame0.
            if (GamePlayerPrefs.DragonPrefs[i].unlock == 0)
            {
                eggs[i].SetActive(true);
                locks[i].SetActive(true);
                dragons[i].SetActive(false);

                imgFrameLeft[i].sprite = sprFrame0;
                imgFrameRight[i].sprite = sprFrame0;
            }
            else
            {
                eggs[i].SetActive(false);
                locks[i].SetActive(false);
                dragons[i].SetActive(true);

                imgFrameLeft[i].sprite = sprFrame1;
                imgFrameRight[i].sprite = sprFrame1;
            }
        }

        // The slot after the last unlocked one shows an egg without its lock and with the active
        // frame. If nothing is unlocked, lastIdx is -1 and slot 0 gets this look. If dragons 0–2
        // are unlocked, lastIdx is 2 and slot 3 gets it. At index 4 or above no slot is changed.
        var lastIdx = LastUnlockedIndex();
        if (lastIdx < 4)
        {
            eggs[lastIdx + 1].SetActive(true);
            locks[lastIdx + 1].SetActive(false);
            dragons[lastIdx + 1].SetActive(false);

            imgFrameLeft[lastIdx + 1].sprite = sprFrame1;
            imgFrameRight[lastIdx + 1].sprite = sprFrame1;
        }
    }



    public override void OnClose()
    {

    }

    public void OnClickClose()
    {
        CloseDialog();
    }

    public void OnClickDragon(int id)
    {
        // Locked dragons ignore the click; only unlock == 1 opens the detail board for that id.
        if (GamePlayerPrefs.DragonPrefs[id].unlock == 1)
        {
            popDragonDetail.OpenDialog();
            popDragonDetail.SetDetailBoard(GameData.instance.GetDragonPrefsById(id));
        }
    }

    private int LastUnlockedIndex()
    {
        // Starts at -1 so that "none unlocked" makes the caller's lastIdx + 1 land on slot 0. The
        // loop keeps the highest unlocked index, not the count.
        int result = -1;
        for (int i = 0; i < GamePlayerPrefs.DragonPrefs.Length; i++)
        {
            if (GamePlayerPrefs.DragonPrefs[i].unlock == 1)
            {
                result = i;
            }
        }
        return result;
    }
}
