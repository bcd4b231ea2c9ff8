/*
 * Shows one hero's portrait entry with a background, head, star and level badge. SetInfomation
 * fills in the images and the level text. It also stores the popup and the hero data that a button
 * click later passes to ShowPopHeroDetail.
 */
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class HeadHorizontal : MonoBehaviour
{
    [SerializeField] Button button;
    [SerializeField] Image imgHeadBack;
    [SerializeField] Image imgHead;
    [SerializeField] Image imgStar;
    [SerializeField] Image imgLevelBack;
    [SerializeField] TextMeshProUGUI txtLevel;
    [SerializeField] TextMeshProUGUI txtLabel;

    PopHero popHero;
    HeroPrefs heroPrefs;
    void Start()
    {
        button.onClick.AsObservable().Subscribe(_ =>
        {
            // Clicks made before SetInfomation has supplied a popup do nothing.
            if (popHero != null)
            {
                popHero.ShowPopHeroDetail(heroPrefs);
            }
        });
    }

    public void SetLevelToText(int level)
    {
        // For example, level 12 is shown as Lv12.
        txtLevel.text = "Lv" + level;
    }

    public void SetInfomation(PopHero popHero, HeroPrefs heroPrefs, Sprite headBack, Sprite head, Sprite star, Sprite lvlBg, int level)
    {
        this.popHero = popHero;
        this.heroPrefs = heroPrefs;
        // A null sprite leaves that image's current sprite in place, and SetNativeSize resizes
        // each image to fit its new sprite.
        if (headBack != null)
        {
            imgHeadBack.sprite = headBack;
            imgHeadBack.SetNativeSize();
        }
        if (head != null)
        {
            imgHead.sprite = head;
            imgHead.SetNativeSize();
        }
        if (star != null)
        {
            imgStar.sprite = star;
            imgStar.SetNativeSize();
        }
        if (lvlBg != null)
        {
            imgLevelBack.sprite = lvlBg;
            imgLevelBack.SetNativeSize();
        }
        SetLevelToText(level);
    }
}
