/*
 * Builds the hero screen: a strip of hero heads for each of four props, and four bases showing the
 * selected hero of each prop. OnOpen builds the strips from GamePlayerPrefs.HeroPrefs and
 * GameData, and shows the first tab. Heads are kept in headHorizontalDict by hero id, so later
 * level changes or removals can find them. Those changes are also forwarded to PopHeroAll so its
 * grid stays in step. OnClose destroys every spawned head and base model and clears the
 * dictionary. This lets the next OnOpen rebuild from scratch.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using DG.Tweening;

/// <summary>
/// A serializable name and sprite pair, set in the Inspector. getHeadSprite looks up headAll by
/// name.
/// </summary>
[System.Serializable]
public class HeadSprite
{
    public string name;
    public Sprite sprite;
}

/// <summary>
/// A serializable name and sprite pair with the same shape as HeadSprite.
/// </summary>
[System.Serializable]
public class Spritable
{
    public string name;
    public Sprite sprite;
}

public class PopHero : PopBase
{

    [SerializeField]
    PopHeroAll popHeroAll;

    [SerializeField]
    PopHeroDetail popHeroDetail;
    [SerializeField]
    Button btnClose;

    [SerializeField]
    GameObject headHorizontalPrefab, headHorizontalAddPrefab, headHorizontalEmpty;

    [SerializeField]
    Transform base1, base2, base3, base4;

    [SerializeField]
    GameObject[] viewProps;

    [SerializeField]
    Transform[] contentProps;

    [SerializeField]
    Image[] imgProps;

    [SerializeField]
    Sprite[] spritePropNormal, spritePropPress;

    [SerializeField]
    HeadSprite[] headAll;

    /// <summary>
    /// The five public back-sprite arrays are indexed by hero star minus one. PopHeroAll reads them
    /// through its popHero reference.
    /// </summary>
    [SerializeField]
    public Sprite[] spriteHeadBack;

    [SerializeField]
    public Sprite[] spriteLevelBack;

    [SerializeField]
    public Sprite[] spriteStarBack;

    [SerializeField]
    public Sprite[] spriteCardBack;

    [SerializeField]
    public Sprite[] spritePropBack;

    /// <summary>
    /// Maps hero id to its spawned head in the prop strips. It is filled by SetHorizontalView and
    /// emptied by DestroyAllChilds.
    /// </summary>
    Dictionary<string, GameObject> headHorizontalDict;

    /// <summary>
    /// The index (0–3) of the prop tab whose strip is currently shown.
    /// </summary>
    private int horViewIndex;

    public Sprite getHeadSprite(string spriteName)
    {

        // A linear search that returns the first entry whose name matches, or null when none does.
        for (var i = 0; i < headAll.Length; i++)
        {
            if (headAll[i].name == spriteName)
            {
                return headAll[i].sprite;
            }
        }
        return null;
    }

    void Awake()
    {
        headHorizontalDict = new Dictionary<string, GameObject>();
    }

    public void ShowTutorial14()
    {
        // Tutorial 14 points at the close button, and its callback closes this screen.
        GameData.instance.tutorials.GetTutorial(14).Show(() => { OnClickClose(); }, btnClose.transform.position);
    }


    public override void OnOpen()
    {
        // Each opening starts on the first prop tab.
        horViewIndex = 0;

        SetHorizontalView();

        SwitchHorizontalView();

        // Tutorial 11 runs only when hero "n6" is unlocked, because only unlocked heroes get a
        // head in the dictionary. It points slightly up and to the right of that head. Its
        // callback opens that hero's detail board.
        if (headHorizontalDict.ContainsKey("n6"))
        {
            GameData.instance.tutorials.GetTutorial(11).Show(() => { ShowPopHeroDetail(GameData.instance.GetHeroPrefsById("n6")); }, headHorizontalDict["n6"].transform.position + new Vector3(0.8f, 0.8f, 0f));
        }

    }

    public override void OnClose()
    {
        DestroyAllChilds();

        // After cleanup, tutorial 15 is started on the map when a MapManager instance exists.
        if (MapManager.instance != null)
            MapManager.instance.ShowTutorial15();
    }

    public void OnClickClose()
    {
        CloseDialog();
    }

    public void OnClickAll()
    {
        popHeroAll.OpenDialog();
    }

    public void AddNewHeadHorizontal()
    {
        // The new empty head joins the strip of the current tab.
        var head = Instantiate(headHorizontalEmpty);
        head.transform.SetParent(contentProps[horViewIndex], false);
        // After SetParent the new head is last, so index childCount - 2 places it just before the
        // old last child. That child is the add button from SetHorizontalView. With 3 heads and an
        // add button, the count becomes 5 and the new head takes index 3, so the add button stays
        // last.
        head.transform.SetSiblingIndex(contentProps[horViewIndex].childCount - 2);
    }

    public void ShowPopHeroDetail(HeroPrefs heroPrefs)
    {
        // The board is filled before it opens, and it gets this screen as its owner.
        popHeroDetail.SetDetailBoard(this, heroPrefs);
        popHeroDetail.OpenDialog();
    }

    private void SetHorizontalView()
    {
        // Only unlocked heroes get a head. It goes into the strip of its prop, where prop 1–4 maps
        // to contentProps index 0–3.
        for (int i = 0; i < GamePlayerPrefs.HeroPrefs.Length; i++)
        {
            HeroPrefs heroPrefs = GamePlayerPrefs.HeroPrefs[i];
            DataHeroes data = GameData.instance.GetDataHeroById(heroPrefs.id);

            if (heroPrefs.unlock == 1)
            {
                var head = Instantiate(headHorizontalPrefab);
                head.transform.SetParent(contentProps[data.prop - 1], false);
                SetHeadHorizontal(heroPrefs, data, head);

                // A selected hero is also shown on the base that matches its prop. Prop values
                // outside 1–4 place nothing on a base.
                if (heroPrefs.selected == 1)
                {
                    if (data.prop == 1) SetHeroToBase1(heroPrefs);
                    else if (data.prop == 2) SetHeroToBase2(heroPrefs);
                    else if (data.prop == 3) SetHeroToBase3(heroPrefs);
                    else if (data.prop == 4) SetHeroToBase4(heroPrefs);
                }

                // Dictionary.Add throws on a repeated id. The dictionary must be cleared
                // (DestroyAllChilds) before the view is built again.
                headHorizontalDict.Add(heroPrefs.id, head);
            }
        }

        //instantiate 4 button head add on each prop
        for (var i = 0; i < 4; i++)
        {
            // Each strip gets its add button last, after all hero heads. AddNewHeadHorizontal
            // relies on that position.
            GameObject head = Instantiate(headHorizontalAddPrefab);
            head.transform.SetParent(contentProps[i], false);
            head.GetComponent<HeadHorizontalAdd>().SetupReference(this, rootCanvas);
        }
    }

    private void SetHeadHorizontal(HeroPrefs heroPrefs, DataHeroes dataHero, GameObject head)
    {
        Sprite headSprite = getHeadSprite(dataHero.head_sprite_name);
        Sprite headback = null;
        Sprite levelback = null;
        Sprite starback = null;

        // A star from 1 to 6 picks back sprites at index star - 1. Any other star leaves all three
        // backs null.
        switch (dataHero.star)
        {
            case 1:
                headback = spriteHeadBack[0];
                levelback = spriteLevelBack[0];
                starback = spriteStarBack[0];
                break;
            case 2:
                headback = spriteHeadBack[1];
                levelback = spriteLevelBack[1];
                starback = spriteStarBack[1];
                break;
            case 3:
                headback = spriteHeadBack[2];
                levelback = spriteLevelBack[2];
                starback = spriteStarBack[2];
                break;
            case 4:
                headback = spriteHeadBack[3];
                levelback = spriteLevelBack[3];
                starback = spriteStarBack[3];
                break;
            case 5:
                headback = spriteHeadBack[4];
                levelback = spriteLevelBack[4];
                starback = spriteStarBack[4];
                break;
            case 6:
                headback = spriteHeadBack[5];
                levelback = spriteLevelBack[5];
                starback = spriteStarBack[5];
                break;
        }


        // The head gets this screen as its owner, together with the hero's prefs, sprites and
        // current level.
        head.GetComponent<HeadHorizontal>().SetInfomation(this, heroPrefs, headback, headSprite, starback, levelback, heroPrefs.level);
    }

    private void SwitchHorizontalView()
    {
        // Exactly one tab is active, the one at horViewIndex, and it shows its pressed sprite. The
        // other three use the normal sprite.
        for (var i = 0; i < 4; i++)
        {
            if (i == horViewIndex)
            {
                viewProps[i].SetActive(true);
                imgProps[i].sprite = spritePropPress[i];
            }
            else
            {
                viewProps[i].SetActive(false);
                imgProps[i].sprite = spritePropNormal[i];
            }
        }
    }

    // Called after a hero is upgraded or reset.

    public void UpdateHeadHorizontal(string headID, HeroPrefs heroPrefs)
    {
        // The level text is updated here only if the hero has a head in this screen. The call
        // always goes on to PopHeroAll, which does its own presence check.
        if (headHorizontalDict.ContainsKey(headID))
        {
            headHorizontalDict[headID].GetComponent<HeadHorizontal>().SetLevelToText(heroPrefs.level);
        }
        popHeroAll.UpdateHeadItem(headID, heroPrefs);
    }

    public void RemoveHeadFromHorizontalView(string headID)
    {
        if (headHorizontalDict.ContainsKey(headID))
        {
            // Both the head object and its dictionary entry are removed, so a later lookup by this
            // id finds nothing.
            Destroy(headHorizontalDict[headID]);
            headHorizontalDict.Remove(headID);
        }
        popHeroAll.RemoveHeadItemFromGridView(headID);
    }

    public void SetHeroToBase1(HeroPrefs heroPrefs)
    {
        var data = GameData.instance.GetDataHeroById(heroPrefs.id);
        // The hero model is loaded from Resources at "ui/hero/<id>" and added under the base
        // without clearing it. RemoveHeroToBase1 is the method that empties the base.
        var hero = Instantiate(Resources.Load<GameObject>("ui/hero/" + data.id));
        hero.transform.SetParent(base1, false);

        // The base's parent holds the UIHeroButton, which is given this screen and the hero's
        // prefs.
        base1.transform.parent.GetComponent<UIHeroButton>().SetReference(this, heroPrefs);
    }
    public void SetHeroToBase2(HeroPrefs heroPrefs)
    {
        var data = GameData.instance.GetDataHeroById(heroPrefs.id);
        var hero = Instantiate(Resources.Load<GameObject>("ui/hero/" + data.id));
        hero.transform.SetParent(base2, false);

        base2.transform.parent.GetComponent<UIHeroButton>().SetReference(this, heroPrefs);
    }
    public void SetHeroToBase3(HeroPrefs heroPrefs)
    {
        var data = GameData.instance.GetDataHeroById(heroPrefs.id);
        var hero = Instantiate(Resources.Load<GameObject>("ui/hero/" + data.id));
        hero.transform.SetParent(base3, false);

        base3.transform.parent.GetComponent<UIHeroButton>().SetReference(this, heroPrefs);
    }
    public void SetHeroToBase4(HeroPrefs heroPrefs)
    {
        var data = GameData.instance.GetDataHeroById(heroPrefs.id);
        var hero = Instantiate(Resources.Load<GameObject>("ui/hero/" + data.id));
        hero.transform.SetParent(base4, false);

        base4.transform.parent.GetComponent<UIHeroButton>().SetReference(this, heroPrefs);
    }

    public void RemoveHeroToBase1()
    {
        // Destroy is deferred to the end of the frame, so indexing by i over the count read first
        // still reaches every child.
        int totalChilds = base1.childCount;
        for (var i = 0; i < totalChilds; i++)
        {
            Destroy(base1.GetChild(i).gameObject);
        }
    }

    public void RemoveHeroToBase2()
    {
        int totalChilds = base2.childCount;
        for (var i = 0; i < totalChilds; i++)
        {
            Destroy(base2.GetChild(i).gameObject);
        }
    }

    public void RemoveHeroToBase3()
    {
        int totalChilds = base3.childCount;
        for (var i = 0; i < totalChilds; i++)
        {
            Destroy(base3.GetChild(i).gameObject);
        }
    }

    public void RemoveHeroToBase4()
    {
        int totalChilds = base4.childCount;
        for (var i = 0; i < totalChilds; i++)
        {
            Destroy(base4.GetChild(i).gameObject);
        }
    }

    public void ClearBase1()
    {
        // Delegates to the UIHeroButton on the base's parent. It does not destroy the model
        // children, which RemoveHeroToBase1 does.
        base1.transform.parent.GetComponent<UIHeroButton>().ClearBase();
    }

    public void ClearBase2()
    {
        base2.transform.parent.GetComponent<UIHeroButton>().ClearBase();
    }

    public void ClearBase3()
    {
        base3.transform.parent.GetComponent<UIHeroButton>().ClearBase();
    }

    public void ClearBase4()
    {
        base4.transform.parent.GetComponent<UIHeroButton>().ClearBase();
    }

    public void OnClickSwitchProp(int idxProp)
    {
        // Clicking the tab that is already shown does nothing.
        if (idxProp == horViewIndex)
            return;

        horViewIndex = idxProp;

        SwitchHorizontalView();
    }

    private void DestroyAllChilds()
    {
        // This removes every child of all four strips, including the add buttons, so
        // SetHorizontalView can recreate them.
        for (int prop = 0; prop < 4; prop++)
        {
            int totalChilds = contentProps[prop].childCount;
            for (var i = 0; i < totalChilds; i++)
            {
                Destroy(contentProps[prop].GetChild(i).gameObject);
            }
        }
        // The dictionary is cleared together with the heads so the next SetHorizontalView can Add
        // the same ids again.
        headHorizontalDict.Clear();
        RemoveHeroToBase1();
        RemoveHeroToBase2();
        RemoveHeroToBase3();
        RemoveHeroToBase4();
    }
}
