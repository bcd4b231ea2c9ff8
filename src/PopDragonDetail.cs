/*
 * Shows one dragon's level, damage and upgrade cost, and spawns its model under skeletonRoot.
 * SetDetailBoard keeps the player's DragonPrefs (which holds the level) and looks up the static
 * DataDragons (which does not). Both feed SetProperties. An upgrade goes through a
 * PopDragonUpgradeConfirm instance. That instance raises the shared DragonPrefs level and calls
 * UpgradeOptions to redraw. Closing destroys the spawned model.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PopDragonDetail : PopBase
{
    [SerializeField]
    GameObject popUpgradeConfirm;

    [SerializeField]
    Transform skeletonRoot;

    [SerializeField]
    Button btnUp;
    [SerializeField]
    TextMeshProUGUI levelText0, levelText1, levelText2;

    [SerializeField]
    Image iconDragonSkill;

    [SerializeField]
    TextMeshProUGUI text1, text2, text3, textCost;

    [SerializeField]
    Sprite[] spriteDragonSkill;

    DragonPrefs dragonPrefs; //have variable level
    DataDragons dataDragon; // no have variable level



    public override void OnClose()
    {
        DestroyAllChilds();
    }

    public void OnClickClose()
    {
        CloseDialog();
    }

    private void DestroyAllChilds()
    {
        // The count is read once. Destroy only takes effect at the end of the frame, so
        // GetChild(i) still finds every original child during the loop.
        int totalChilds = skeletonRoot.childCount;
        for (int i = 0; i < totalChilds; i++)
        {
            Destroy(skeletonRoot.GetChild(i).gameObject);
        }
    }

    public void SetDetailBoard(DragonPrefs dragonPrefs)
    {
        this.dragonPrefs = dragonPrefs;
        dataDragon = GameData.instance.GetDataDragonById(dragonPrefs.id);
        // spriteDragonSkill is indexed directly by dragon id, so it needs an entry for every id.
        iconDragonSkill.sprite = spriteDragonSkill[dragonPrefs.id];

        SetProperties();

        // The model prefab is loaded from Resources at "ui/dragon/<id>". Each call adds one more
        // child, and OnClose removes them all.
        GameObject dragon = Instantiate(Resources.Load<GameObject>("ui/dragon/" + dragonPrefs.id));
        dragon.transform.SetParent(skeletonRoot, false);
        dragon.transform.localPosition = Vector2.zero;
    }

    private void SetProperties()
    {
        levelText0.text = "Lv." + dragonPrefs.level;
        levelText1.text = (dragonPrefs.level + 1).ToString();

        // The third label shows the level two steps ahead only while that level exists. With maxLv
        // 10, level 8 shows "10", and level 9 leaves it blank.
        if (dragonPrefs.level < dataDragon.maxLv - 1)
            levelText2.text = (dragonPrefs.level + 2).ToString();
        else
            levelText2.text = string.Empty;

        text2.text = "Dmg: " + GetDmg;

        // The cost shown is cost[level], the price of going from the current level to the next
        // one.
        textCost.text = dataDragon.cost[dragonPrefs.level].ToString();
    }

    public void UpgradeOptions()
    {
        SetProperties();
    }

    public void OnClickButtonUp()
    {
        // Upgrading is offered only below maxLv - 1, matching the limit SetProperties uses for the
        // next-level label.
        if (dragonPrefs.level < dataDragon.maxLv - 1)
        {
            var confirm = Instantiate(popUpgradeConfirm);
            confirm.transform.SetParent(rootCanvas, false);
            // The confirm popup gets this board and the same DragonPrefs object, so its level
            // increment and redraw act on what is shown here.
            confirm.GetComponent<PopDragonUpgradeConfirm>().SetReference(this, dragonPrefs);
        }
    }

    private int GetDmg
    {
        get
        {
            // Level 1 gives the base atk, and each extra level adds intelli. With atk 20 and
            // intelli 5, level 3 gives 20 + 2 × 5 = 30.
            return dataDragon.atk + (dragonPrefs.level - 1) * dataDragon.intelli;
        }
    }
}
