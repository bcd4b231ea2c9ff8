/*
 * Shows every hero in one grid: unlocked heroes as heads and locked ones as empty placeholders. It
 * sits on top of PopHero and borrows that screen's head and back sprites. Opening and closing are
 * animated slides with a fading backdrop. The grid is built only after the slide-in finishes and
 * is destroyed after the slide-out. PopHero forwards level updates and removals here. headAllDict
 * is keyed by hero id, so those calls find their heads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;
using DG.Tweening;


public class PopHeroAll : PopBase
{

    [SerializeField]
    Button btnAllClose;

    [SerializeField]
    Transform gridContent;

    [SerializeField]
    GameObject headPrefab, headNullPrefab;

    [SerializeField]
    PopHero popHero;

    Dictionary<string, HeadHorizontal> headAllDict;

    public override void OpenDialog()
    {
        // The canvas group is made visible and clickable before the slide, so the panel is seen as
        // it moves in.
        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;

        // With From(), the root tweens from y -660 back to its current position over 0.5 s. The
        // grid is built and the backdrop fades to half alpha only when it arrives.
        root.GetComponent<RectTransform>().DOLocalMoveY(-660, 0.5f).From().SetEase(Ease.Linear).
        OnComplete(() =>
        {
            OnOpen();
            panel.DOFade(0.5f, 0.5f);
        });
    }

    public override void CloseDialog()
    {
        // The root slides down to y -660 first, and the cleanup steps run only after that.
        root.GetComponent<RectTransform>().DOLocalMoveY(-660, 0.5f).SetEase(Ease.Linear).
        OnComplete(() =>
        {

            root.gameObject.SetActive(false);
            // The root is hidden and moved back to zero. The next OpenDialog's From() tween then
            // ends at zero.
            root.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            panel.DOFade(0, 0.5f).OnComplete(() =>
            {

                // OnClose destroys the grid only after the backdrop fade ends. The canvas group is
                // then made invisible and stops blocking clicks.
                OnClose();

                canvasGroup.alpha = 0;
                canvasGroup.interactable = false;
                canvasGroup.blocksRaycasts = false;
                panel.color = new Color(0, 0, 0, 0);

                // The root is turned active again but stays invisible through the canvas group's
                // zero alpha. This leaves it ready for the next opening.
                root.gameObject.SetActive(true);

            });
        });
    }

    public override void OnOpen()
    {
        SetGridView();
    }

    public override void OnClose()
    {
        DestroyAllChilds();
    }


    void Start()
    {
        // The dictionary is created in Start, so SetGridView and the update methods need Start to
        // have run.
        headAllDict = new Dictionary<string, HeadHorizontal>();

        // The close button uses a UniRx subscription instead of an Inspector click handler.
        btnAllClose.onClick.AsObservable().Subscribe(_ => { CloseDialog(); });
    }

    public void SetGridView()
    {
        for (int i = 0; i < GamePlayerPrefs.HeroPrefs.Length; i++)
        {
            var hero = GamePlayerPrefs.HeroPrefs[i];
            DataHeroes data = GameData.instance.GetDataHeroById(hero.id);

            if (hero.unlock == 1)
            {
                var head = Instantiate(headPrefab);
                head.transform.SetParent(gridContent, false);
                // Unlocked heads move to the front and locked placeholders stay at the end. Prefs
                // [A unlocked, B locked, C unlocked] give the order C, A, placeholder.
                head.transform.SetAsFirstSibling();
                SetItemView(hero, data, head);
                // The HeadHorizontal component is stored, not the GameObject, so updates can call
                // it directly. A repeated id throws, as with any Dictionary.Add.
                headAllDict.Add(hero.id, head.GetComponent<HeadHorizontal>());
            }
            else
            {
                //empty
                var head = Instantiate(headNullPrefab);
                head.transform.SetParent(gridContent, false);
            }
        }

    }

    private void SetItemView(HeroPrefs heroPrefs, DataHeroes dataHero, GameObject head)
    {
        // This has the same star-to-sprite choice as PopHero.SetHeadHorizontal, using PopHero's
        // arrays. A star outside 1–6 leaves the backs null.
        Sprite headSprite = popHero.getHeadSprite(dataHero.head_sprite_name);
        Sprite headback = null;
        Sprite levelback = null;
        Sprite starback = null;

        switch (dataHero.star)
        {
            case 1:
                headback = popHero.spriteHeadBack[0];
                levelback = popHero.spriteLevelBack[0];
                starback = popHero.spriteStarBack[0];
                break;
            case 2:
                headback = popHero.spriteHeadBack[1];
                levelback = popHero.spriteLevelBack[1];
                starback = popHero.spriteStarBack[1];
                break;
            case 3:
                headback = popHero.spriteHeadBack[2];
                levelback = popHero.spriteLevelBack[2];
                starback = popHero.spriteStarBack[2];
                break;
            case 4:
                headback = popHero.spriteHeadBack[3];
                levelback = popHero.spriteLevelBack[3];
                starback = popHero.spriteStarBack[3];
                break;
            case 5:
                headback = popHero.spriteHeadBack[4];
                levelback = popHero.spriteLevelBack[4];
                starback = popHero.spriteStarBack[4];
                break;
            case 6:
                headback = popHero.spriteHeadBack[5];
                levelback = popHero.spriteLevelBack[5];
                starback = popHero.spriteStarBack[5];
                break;
        }

        // popHero is passed as the owner, so actions on a grid head act on the hero screen.
        head.GetComponent<HeadHorizontal>().SetInfomation(popHero, heroPrefs, headback, headSprite, starback, levelback, heroPrefs.level);
    }


    public void UpdateHeadItem(string headID, HeroPrefs heroPrefs)
    {
        // Heads exist only while this grid is open, so ids without a head are ignored.
        if (headAllDict.ContainsKey(headID))
        {
            headAllDict[headID].SetLevelToText(heroPrefs.level);
        }
    }

    public void RemoveHeadItemFromGridView(string headID)
    {
        if (headAllDict.ContainsKey(headID))
        {
            Destroy(headAllDict[headID].gameObject);
            headAllDict.Remove(headID);
        }
    }


    private void DestroyAllChilds()
    {
        // The count is read once and Destroy is deferred, so every original child is removed. The
        // dictionary is cleared so the next SetGridView can add the same ids.
        int totalChilds = gridContent.childCount;
        for (var i = 0; i < totalChilds; i++)
        {
            Destroy(gridContent.GetChild(i).gameObject);
        }
        headAllDict.Clear();
    }
}
