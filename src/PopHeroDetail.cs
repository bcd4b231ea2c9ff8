/*
 * Shows one hero's detail card and lets the player field, reset, upgrade or discard that hero.
 * SetDetailBoard must run first: it stores the parent PopHero and the hero's HeroPrefs, then fills
 * the card from the static data found by the hero's id. Reset, upgrade and trash clicks each open
 * a confirm popup that is handed this panel and the same HeroPrefs, and that calls back into
 * RestOptions, UpgradeOptions or TrashOptions. Field and bench choices are passed on to PopHero's
 * slot for the hero's prop, and closing destroys the hero model and asks PopHero for tutorial 14.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;
using UniRx;
using DG.Tweening;

public class PopHeroDetail : PopBase
{
    #region variable
    /// <summary>
    /// Confirm popup prefabs, created fresh on each click and attached under rootCanvas.
    /// </summary>
    [SerializeField] GameObject popResetConfirm;
    [SerializeField] GameObject popUpgradeConfirm;
    [SerializeField] GameObject popTrashConfirm;

    [SerializeField] Transform heroTransform;
    [SerializeField] Image cardBack;
    [SerializeField] Image starBack;
    [SerializeField] Image propBack;
    [SerializeField] TextMeshProUGUI levelText1;
    [SerializeField] Image imgSelectButton;
    [SerializeField] Image star1;
    [SerializeField] Image star2;
    [SerializeField] Image star3;
    [SerializeField] Image star4;
    [SerializeField] Image star5;
    [SerializeField] Image star6;
    [SerializeField] Image imgProp;
    [SerializeField] TextMeshProUGUI nameText;
    [SerializeField] TextMeshProUGUI descText;
    [SerializeField] TextMeshProUGUI skillText;

    [SerializeField] TextMeshProUGUI levelText2;
    [SerializeField] TextMeshProUGUI nextLevelText;
    [SerializeField] TextMeshProUGUI dmgText1;
    [SerializeField] TextMeshProUGUI dmgText2;
    [SerializeField] TextMeshProUGUI dmgText3;
    [SerializeField] TextMeshProUGUI dmgText4;
    [SerializeField] TextMeshProUGUI nextDmgText1;
    [SerializeField] TextMeshProUGUI nextDmgText2;
    [SerializeField] TextMeshProUGUI nextDmgText3;
    [SerializeField] TextMeshProUGUI nextDmgText4;
    [SerializeField] TextMeshProUGUI costText;
    /// <summary>
    /// spriteRest is shown while the hero is selected and spriteFight while it is not.
    /// </summary>
    [SerializeField] Sprite spriteRest;
    [SerializeField] Sprite spriteFight;
    /// <summary>
    /// Cost icon, switched between coinSprite and diamondSprite by the level rule in
    /// SetPropertiesDynamic.
    /// </summary>
    [SerializeField] Image spriteCost;
    [SerializeField] Sprite coinSprite;
    [SerializeField] Sprite diamondSprite;

    [SerializeField] Button btnClose;
    [SerializeField] Button btnSelect;
    [SerializeField] Button btnUp;
    [SerializeField] Button btnReset;
    [SerializeField] Button btnTrash;

    /// <summary>
    /// Parent hero list, given by SetDetailBoard; it owns the four base slots and the head row.
    /// </summary>
    private PopHero popHero;
    /// <summary>
    /// The player's saved record for this hero; the buttons read it and the option methods edit its
    /// selected, level and unlock fields.
    /// </summary>
    private HeroPrefs heroPrefs;
    /// <summary>
    /// Static data for the hero, looked up again on every SetPropertiesDynamic call so it matches
    /// heroPrefs.id.
    /// </summary>
    private DataHeroes dataHero;
    #endregion
    #region Unity
    /// <summary>
    /// Wires the buttons; every handler reads heroPrefs, so SetDetailBoard has to run before the
    /// player can click.
    /// </summary>
    private void Start()
    {
        btnSelect.onClick.AsObservable().Subscribe(_ =>
        {
            OnClickSelect();
        });
        btnReset.onClick.AsObservable().Subscribe(_ =>
        {
            // Reset is offered only above level 1, since level 1 is what a reset returns to.
            if (heroPrefs.level > 1)
            {
                GameObject confirm = Instantiate(popResetConfirm);
                // Passing false keeps the popup's own layout values rather than its world
                // position.
                confirm.transform.SetParent(rootCanvas,false);
                confirm.GetComponent<PopRestConfirm>().SetReference(this, heroPrefs);
            }
        });
        btnUp.onClick.AsObservable().Subscribe(_ =>
        {
            // Upgrade opens only below the hero's maxLv, which is the same limit
            // SetPropertiesDynamic uses to hide the button.
            if (heroPrefs.level < dataHero.maxLv)
            {
                GameObject confirm = Instantiate(popUpgradeConfirm);
                confirm.transform.SetParent(rootCanvas,false);
                confirm.GetComponent<PopUpgradeConfirm>().SetReference(this, heroPrefs);
            }
        });
        btnTrash.onClick.AsObservable().Subscribe(_ =>
        {
            // Discarding is allowed only for a hero with unlock == 1; TrashOptions sets unlock
            // back to 0.
            if (heroPrefs.unlock == 1)
            {
                GameObject confirm = Instantiate(popTrashConfirm);
                confirm.transform.SetParent(rootCanvas,false);
                confirm.GetComponent<PopTrashConfirm>().SetReference(this, heroPrefs);
            }
        });
    }
    #endregion
    /// <summary>
    /// Reads heroPrefs, so it also depends on SetDetailBoard having run.
    /// </summary>
    public override void OnPreOpen()
    {
        if (heroPrefs.level <= 1)
        {
            btnReset.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Tutorial 12 is anchored at the select button and given OnClickSelect as a callback; its
    /// other callback shows tutorial 13 at the close button, wired to OnClickClose.
    /// </summary>
    public override void OnOpen()
    {
        GameData.instance.tutorials.GetTutorial(12).Show(delegate
        {
            OnClickSelect();
        }, btnSelect.transform.position, delegate
        {
            GameData.instance.tutorials.GetTutorial(13).Show(delegate
            {
                OnClickClose();
            },btnClose.transform.position, null, 0);
        }, 0);
    }
    /// <summary>
    /// Toggles the hero between fielded and benched, and mirrors the change in the PopHero slot
    /// chosen by prop 1 to 4; any other prop value only flips the sprite and the flag.
    /// </summary>
    private void OnClickSelect()
    {
        Image img = btnSelect.GetComponent<Image>();
        if (heroPrefs.selected == 1)
        {
            // Benching: the slot for this prop is cleared and emptied, with nothing placed back.
            img.sprite = spriteFight;
            heroPrefs.selected = 0;

            if (dataHero.prop == 1)
            {
                popHero.ClearBase1();
                popHero.RemoveHeroToBase1();
            }
            else if (dataHero.prop == 2)
            {
                popHero.ClearBase2();
                popHero.RemoveHeroToBase2();
            }
            else if (dataHero.prop == 3)
            {
                popHero.ClearBase3();
                popHero.RemoveHeroToBase3();
            }
            else if (dataHero.prop == 4)
            {
                popHero.ClearBase4();
                popHero.RemoveHeroToBase4();
            }
        }
        else
        {
            img.sprite = spriteRest;
            heroPrefs.selected = 1;

            if (dataHero.prop == 1)
            {
                // Fielding: the slot is cleared first so the hero that held it is removed before
                // this one is set there.
                popHero.ClearBase1();
                popHero.RemoveHeroToBase1();

                popHero.SetHeroToBase1(heroPrefs);
            }
            else if (dataHero.prop == 2)
            {
                popHero.ClearBase2();
                popHero.RemoveHeroToBase2();

                popHero.SetHeroToBase2(heroPrefs);
            }
            else if (dataHero.prop == 3)
            {
                popHero.ClearBase3();
                popHero.RemoveHeroToBase3();

                popHero.SetHeroToBase3(heroPrefs);
            }
            else if (dataHero.prop == 4)
            {
                popHero.ClearBase4();
                popHero.RemoveHeroToBase4();

                popHero.SetHeroToBase4(heroPrefs);
            }
        }
    }
    public void OnClickClose()
    {
        CloseDialog();
    }
    /// <summary>
    /// Destroys the hero model added by SetDetailBoard, then hands the tutorial chain back to
    /// PopHero.
    /// </summary>
    public override void OnClose()
    {
        DestroyAllChilds();

        popHero.ShowTutorial14();
    }
    #region Functions
    /// <summary>
    /// Stores the references, then has SetPropertiesDynamic load dataHero before any line below
    /// reads it.
    /// </summary>
    public void SetDetailBoard(PopHero popHero, HeroPrefs heroPrefs)
    {
        this.popHero = popHero;
        this.heroPrefs = heroPrefs;
        // data
        SetPropertiesDynamic();

        nameText.text = dataHero.namae;
        descText.text = dataHero.desc;
        skillText.text = dataHero.skillDesc;

        // selected 0 shows the fight sprite, meaning the button would field the hero; any other
        // value shows rest.
        if (heroPrefs.selected == 0)
        {
            imgSelectButton.sprite = spriteFight;
        }
        else
        {
            imgSelectButton.sprite = spriteRest;
        }
        // Star counts 1 to 6 pick background index star - 1 and show that many stars; for example,
        // star 3 uses index 2 and shows star1 to star3. Any other value leaves the current sprites
        // and stars untouched.
        switch (dataHero.star)
        {
            case 1:
                cardBack.sprite = popHero.spriteCardBack[0];
                starBack.sprite = popHero.spriteStarBack[0];
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(false);
                star3.gameObject.SetActive(false);
                star4.gameObject.SetActive(false);
                star5.gameObject.SetActive(false);
                star6.gameObject.SetActive(false);
                break;
            case 2:
                cardBack.sprite = popHero.spriteCardBack[1];
                starBack.sprite = popHero.spriteStarBack[1];
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(true);
                star3.gameObject.SetActive(false);
                star4.gameObject.SetActive(false);
                star5.gameObject.SetActive(false);
                star6.gameObject.SetActive(false);
                break;
            case 3:
                cardBack.sprite = popHero.spriteCardBack[2];
                starBack.sprite = popHero.spriteStarBack[2];
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(true);
                star3.gameObject.SetActive(true);
                star4.gameObject.SetActive(false);
                star5.gameObject.SetActive(false);
                star6.gameObject.SetActive(false);
                break;
            case 4:
                cardBack.sprite = popHero.spriteCardBack[3];
                starBack.sprite = popHero.spriteStarBack[3];
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(true);
                star3.gameObject.SetActive(true);
                star4.gameObject.SetActive(true);
                star5.gameObject.SetActive(false);
                star6.gameObject.SetActive(false);
                break;
            case 5:
                cardBack.sprite = popHero.spriteCardBack[4];
                starBack.sprite = popHero.spriteStarBack[4];
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(true);
                star3.gameObject.SetActive(true);
                star4.gameObject.SetActive(true);
                star5.gameObject.SetActive(true);
                star6.gameObject.SetActive(false);
                break;
            case 6:
                cardBack.sprite = popHero.spriteCardBack[5];
                starBack.sprite = popHero.spriteStarBack[5];
                star1.gameObject.SetActive(true);
                star2.gameObject.SetActive(true);
                star3.gameObject.SetActive(true);
                star4.gameObject.SetActive(true);
                star5.gameObject.SetActive(true);
                star6.gameObject.SetActive(true);
                break;
        }
        // Prop 1 to 4 picks index prop - 1 of spritePropBack for both images.
        switch (dataHero.prop)
        {
            case 1:
                propBack.sprite = popHero.spritePropBack[0];
                imgProp.sprite = popHero.spritePropBack[0];
                break;
            case 2:
                propBack.sprite = popHero.spritePropBack[1];
                imgProp.sprite = popHero.spritePropBack[1];
                break;
            case 3:
                propBack.sprite = popHero.spritePropBack[2];
                imgProp.sprite = popHero.spritePropBack[2];
                break;
            case 4:
                propBack.sprite = popHero.spritePropBack[3];
                imgProp.sprite = popHero.spritePropBack[3];
                break;
        }
        // Loads the hero model prefab by id from Resources, parents it under heroTransform without
        // keeping world position, and centres it.
        GameObject heroObject = Instantiate(Resources.Load<GameObject>("ui/hero/" + dataHero.id));
        heroObject.transform.SetParent(heroTransform,false);
        heroObject.transform.localPosition = Vector3.zero;
    }
    private void DestroyAllChilds()
    {
        int childCount = heroTransform.childCount;
        // Destroy is deferred to the end of the frame, so the children stay in place and
        // GetChild(i) still finds each one during the loop.
        for (int i = 0; i < childCount; i++)
        {
            Destroy(heroTransform.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// Refreshes every value that changes with level: level texts, button visibility, damage now
    /// and at the next level, and the upgrade cost.
    /// </summary>
    private void SetPropertiesDynamic()
    {
        dataHero = GameData.instance.GetDataHeroById(heroPrefs.id);

        levelText1.text = "Lv" + heroPrefs.level;
        levelText2.text = heroPrefs.level.ToString();
        // Below maxLv the next level and cost row are shown; at maxLv the next-level text is
        // emptied and the cost row and upgrade button are hidden.
        if (heroPrefs.level < dataHero.maxLv)
        {
            nextLevelText.text = (heroPrefs.level + 1).ToString();
            costText.transform.parent.gameObject.SetActive(true);

            // The upgrade button is set back to unit scale before it is shown.
            if (btnUp.transform.localScale != Vector3.one)
            {
                btnUp.transform.localScale = Vector3.one;
            }

            btnUp.gameObject.SetActive(true);
        }
        else
        {
            nextLevelText.text = string.Empty;
            costText.transform.parent.gameObject.SetActive(false);
            btnUp.gameObject.SetActive(false);
        }

        if (heroPrefs.level > 1)
        {
            btnReset.gameObject.SetActive(true);
        }
        else
        {
            btnReset.gameObject.SetActive(false);
        }
        // Each line shows the same base damage from GetDmg; only the suffix differs.
        dmgText1.text = "Normal Damage: " + GetDmg;
        dmgText2.text = "Explosive Damage: " + GetDmg + " x3";
        dmgText3.text = "Cross Damage: " + GetDmg + " x4";
        dmgText4.text = "Skill Damage: " + GetDmg + " xALL";

        // Next-level damage is one intelli step higher; for example, with atk 10, intelli 3 and
        // level 4, the current damage is 19 and the next is 22.
        nextDmgText1.text = (GetDmg + dataHero.intelli).ToString();
        nextDmgText2.text = (GetDmg + dataHero.intelli) + " x3";
        nextDmgText3.text = (GetDmg + dataHero.intelli) + " x4";
        nextDmgText4.text = (GetDmg + dataHero.intelli) + " xALL";

        // Each step that reaches a multiple of 5 costs diamonds: level 4 to 5 shows the diamond
        // icon, and 5 to 6 shows the coin icon.
        if ((heroPrefs.level + 1) % 5 == 0)
        {
            spriteCost.sprite = diamondSprite;
        }
        else
        {
            spriteCost.sprite = coinSprite;
        }
        // The cost table is indexed by the current level, so level 1 reads entry 1.
        costText.text = GameData.instance.CoinsUpgradeHero[heroPrefs.level].ToString();
    }
    /// <summary>
    /// The refund is paid by the confirm popup before this runs; this only drops the level to 1 and
    /// refreshes the panel and the head row.
    /// </summary>
    public void RestOptions()
    {
        heroPrefs.level = 1;
        SetPropertiesDynamic();
        popHero.UpdateHeadHorizontal(heroPrefs.id, heroPrefs);
    }

    /// <summary>
    /// Changes no level itself; it redraws from whatever heroPrefs already holds.
    /// </summary>
    public void UpgradeOptions()
    {
        SetPropertiesDynamic();
        popHero.UpdateHeadHorizontal(heroPrefs.id, heroPrefs);
    }
    /// <summary>
    /// Empties the base slot for this prop and removes the hero's head, then locks and clears the
    /// record and closes the panel.
    /// </summary>
    public void TrashOptions()
    {
        if (dataHero.prop == 1)
        {
            popHero.RemoveHeroToBase1();
        }
        else if (dataHero.prop == 2)
        {
            popHero.RemoveHeroToBase2();
        }
        else if (dataHero.prop == 3)
        {
            popHero.RemoveHeroToBase3();
        }
        else if (dataHero.prop == 4)
        {
            popHero.RemoveHeroToBase4();
        }

        popHero.RemoveHeadFromHorizontalView(heroPrefs.id);

        // All three fields go to 0, so the hero comes back locked, unlevelled and benched.
        heroPrefs.unlock = 0;
        heroPrefs.level = 0;
        heroPrefs.selected = 0;

        CloseDialog();
    }
    #endregion
    #region Properties
    /// <summary>
    /// Damage grows by intelli for each level above 1: atk 10 and intelli 3 give 10 at level 1 and
    /// 19 at level 4.
    /// </summary>
    private int GetDmg
    {
        get
        {
            return dataHero.atk + (heroPrefs.level-1) * dataHero.intelli;
        }
    }
    #endregion
}
