/*
 * Shows two random gift rewards and closes after showing an ad.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
public class PopGift : PopBase
{
    public TextMeshProUGUI countGift1;
    public TextMeshProUGUI countGift2;
    public Image iconGift1;
    public Image iconGift2;

    public Sprite[] arrIcon1;
    public Sprite[] arrIcon2;
    private string[] count1 = { "100", "5" };
    /// <summary>
    /// rd1 and rd2 are static, so the last roll can be read from outside this instance.
    /// </summary>
    public static int rd1;
    public static int rd2;



    public void onClickClose()
    {
        CloseDialog();
    }

    public override void OpenDialog()
    {
        base.OpenDialog();
        // Random.Range with ints excludes the upper bound. rd1 is 0 or 1, picking from arrIcon1
        // and count1, and rd2 is 0–3 for arrIcon2.
        rd1 = UnityEngine.Random.Range(0, 2);
         rd2 = UnityEngine.Random.Range(0, 4);
        iconGift1.sprite = arrIcon1[rd1];
        iconGift2.sprite = arrIcon2[rd2];
        countGift1.text = "x" + count1[rd1];
        countGift2.text = "x1";
    }
    public void onClickWatch()
    {
        AdsController.ShowAds();
        CloseDialog();
    }

}
