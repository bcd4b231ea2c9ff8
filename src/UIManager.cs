/*
 * Drives the in-game HUD: it mirrors reactive counters from the game manager, the board and saved
 * player data into text, sliders and badges, and turns button presses into item and trap use.
 * Start subscribes each display method to its ReactiveProperty, and since those properties push
 * their current value on subscribe, every label is filled as soon as Start runs. Item buttons
 * check the stock, the board's input flag and a per-item cooldown flag, spend one item, call the
 * board, then start an eight-second mask tween that clears the flag. The win and lose pop-ups also
 * step GamePlayerPrefs.countAds to decide when to show an ad or a rating prompt.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Source of the wave, combo, shield and trap ReactiveProperties bound in Start.
    /// </summary>
    [SerializeField]
    private GameManager gm;

    /// <summary>
    /// May be left unassigned; Start and every item handler check it for null before use.
    /// </summary>
    [SerializeField]
    private Board board;

    [SerializeField]
    private BloodBarScript bloodScript;

    [SerializeField]
    private Transform rootCanvas;

    [SerializeField]
    private GameObject popPause;

    [SerializeField]
    private GameObject popLose;

    [SerializeField]
    private GameObject popWin;

    [SerializeField]
    private GameObject popVictory;

    [SerializeField]
    public Sprite bloodBarBoss1;

    [SerializeField]
    public Sprite bloodBarBoss2;

    [SerializeField]
    private Image imgEgg;

    [SerializeField]
    private Image imgBomb;

    /// <summary>
    /// Cooldown masks for the four item buttons; CooldownButton drains each fill from full to empty
    /// and then hides it.
    /// </summary>
    [SerializeField]
    private Image imgMaskEnergy;

    [SerializeField]
    private Image imgMaskRefresh;

    [SerializeField]
    private Image imgMaskBomb;

    [SerializeField]
    private Image imgMaskSearch;

    [SerializeField]
    private Slider sliderWave;

    [SerializeField]
    private TMPro.TextMeshProUGUI txtCoin;

    [SerializeField]
    private TMPro.TextMeshProUGUI txtDiamond;

    [SerializeField]
    private TMPro.TextMeshProUGUI txtShield;

    [SerializeField]
    private TMPro.TextMeshProUGUI txtCombo;

    [SerializeField]
    private TMPro.TextMeshProUGUI txtWave;

    [SerializeField]
    private TMPro.TextMeshProUGUI txtSearchNumber;

    [SerializeField]
    private TMPro.TextMeshProUGUI txtBombNumber;

    [SerializeField]
    private TMPro.TextMeshProUGUI txtRefreshNumber;

    [SerializeField]
    private TMPro.TextMeshProUGUI txtEnergyNumber;

    [SerializeField]
    private Image nextWave;

    [SerializeField]
    private RectTransform uiTimerNextWave;

    [SerializeField]
    private Image imgFillTimerNextWave;

    [SerializeField]
    private GameObject dragonButton1;

    [SerializeField]
    private GameObject dragonButton2;

    [SerializeField]
    private GameObject dragonButton3;

    [SerializeField]
    private GameObject dragonButton4;

    [SerializeField]
    private GameObject dragonButton5;

    [SerializeField]
    private GameObject trapButton1;

    [SerializeField]
    private GameObject trapButton2;

    [SerializeField]
    private GameObject trapButton3;

    /// <summary>
    /// Indexed by land number, 0 to 4, in UIEgg.
    /// </summary>
    [SerializeField]
    private Sprite[] spriteEggs;

    /// <summary>
    /// Points to the most recently awakened UIManager.
    /// </summary>
    public static UIManager instance { get; private set; }

    //active cooldown
    private bool[] m_CooldownProcessing;

    private void Awake()
    {
        instance = this;
        // One flag per item slot: 0 energy, 1 refresh, 2 bomb, 3 search, matching the indices the
        // click handlers pass to CooldownButton.
        m_CooldownProcessing = new bool[4];
    }

    void Start()
    {
        // The bomb flag tints the bomb icon; this is skipped when no board is assigned.
        if (board != null)
            board.m_IsBombed.Subscribe(UIUpdateBomb);
        gm.shieldNumber.Subscribe(UIUpdateShield);
        gm.comboNumber.Subscribe(UIUpdateCombo);
        gm.curWave.Subscribe(UIUpdateWave);

        gm.trapClamp.Subscribe(UIUpdateTrapClamp);
        gm.trapMushroom.Subscribe(UIUpdateTrapMushroom);
        gm.trapThorn.Subscribe(UIUpdateTrapThorn);

        // These subscriptions are disposed with this component through AddTo(this); the gm and
        // board subscriptions above carry no such binding.
        GamePlayerPrefs.coin.Subscribe(UIUpdateCoin).AddTo(this);
        GamePlayerPrefs.diamond.Subscribe(UIUpdateDiamond).AddTo(this);
        GamePlayerPrefs.searchItem.Subscribe(UIUpdateSearchItem).AddTo(this);
        GamePlayerPrefs.bombItem.Subscribe(UIUpdateBombItem).AddTo(this);
        GamePlayerPrefs.refreshItem.Subscribe(UIUpdateRefreshItem).AddTo(this);
        GamePlayerPrefs.energyItem.Subscribe(UIUpdateEnergyItem).AddTo(this);

        // Dragon buttons and the egg read saved unlock state only here, once; they are not
        // subscribed and do not change later in the scene.
        UIUpdateDragonButton();
        UIEgg();
        Listener();
    }

    void Listener()
    {
        // Each trap button spends one charge before spawning, and the decrement fires the matching
        // UIUpdateTrap handler, which refreshes or hides the badge. With zero charges a click does
        // nothing.
        trapButton1.GetComponent<Button>().onClick.AsObservable().Subscribe(_ =>
        {
            if (gm.trapClamp.Value > 0)
            {
                gm.trapClamp.Value -= 1;
                gm.SpawnTrapClamp();
            }
        });

        trapButton2.GetComponent<Button>().onClick.AsObservable().Subscribe(_ =>
        {
            if (gm.trapMushroom.Value > 0)
            {
                gm.trapMushroom.Value -= 1;
                gm.SpawnTrapMushroom();
            }
        });

        trapButton3.GetComponent<Button>().onClick.AsObservable().Subscribe(_ =>
        {
            if (gm.trapThorn.Value > 0)
            {
                gm.trapThorn.Value -= 1;
                gm.SpawnTrapThorn();
            }
        });

    }

    /// <summary>
    /// All three trap buttons share one visibility rule taken from gm.HasTrap().
    /// </summary>
    public void UIInitTrap()
    {
        if (gm.HasTrap())
        {
            trapButton1.SetActive(true);
            trapButton2.SetActive(true);
            trapButton3.SetActive(true);
        }
        else
        {
            trapButton1.SetActive(false);
            trapButton2.SetActive(false);
            trapButton3.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the world position of trap button 0, 1 or 2 with z dropped; any other index gives
    /// Vector2.zero.
    /// </summary>
    public Vector2 GetTrapButtonPosition(int index)
    {
        if (index == 0)
            return trapButton1.transform.position;
        if (index == 1)
            return trapButton2.transform.position;
        if (index == 2)
            return trapButton3.transform.position;
        return Vector2.zero;
    }

    /// <summary>
    /// Shows the egg sprite for the current land while that land's dragon is still locked (unlock
    /// 0), and hides the egg otherwise. For example, land 2 with DragonPrefs[2].unlock 0 shows
    /// spriteEggs[2]. A land outside 0 to 4 leaves the image untouched.
    /// </summary>
    private void UIEgg()
    {
        //mo khoa dragon thi khong hien eg nua
        if (GameData.instance.currentLand == 0)
        {
            if (GamePlayerPrefs.DragonPrefs[0].unlock == 0)
            {
                imgEgg.sprite = spriteEggs[0];
            }
            else
            {
                imgEgg.gameObject.SetActive(false);
            }
        }
        else if (GameData.instance.currentLand == 1)
        {
            if (GamePlayerPrefs.DragonPrefs[1].unlock == 0)
            {
                imgEgg.sprite = spriteEggs[1];
            }
            else
            {
                imgEgg.gameObject.SetActive(false);
            }
        }
        else if (GameData.instance.currentLand == 2)
        {
            if (GamePlayerPrefs.DragonPrefs[2].unlock == 0)
            {
                imgEgg.sprite = spriteEggs[2];
            }
            else
            {
                imgEgg.gameObject.SetActive(false);
            }
        }
        else if (GameData.instance.currentLand == 3)
        {
            if (GamePlayerPrefs.DragonPrefs[3].unlock == 0)
            {
                imgEgg.sprite = spriteEggs[3];
            }
            else
            {
                imgEgg.gameObject.SetActive(false);
            }
        }
        else if (GameData.instance.currentLand == 4)
        {
            if (GamePlayerPrefs.DragonPrefs[4].unlock == 0)
            {
                imgEgg.sprite = spriteEggs[4];
            }
            else
            {
                imgEgg.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The button's first child is the count badge, and the badge's first child holds the text, so
    /// a value of 3 shows "x3"; zero or less hides the badge.
    /// </summary>
    private void UIUpdateTrapClamp(int value)
    {
        Transform tran = trapButton1.transform.GetChild(0);
        if (value > 0)
        {
            tran.gameObject.SetActive(true);
            tran.GetChild(0).gameObject.GetComponent<TMPro.TextMeshProUGUI>().text = "x" + value;
        }
        else
        {
            tran.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same badge layout as the clamp handler, on the second trap button.
    /// </summary>
    private void UIUpdateTrapMushroom(int value)
    {
        Transform tran = trapButton2.transform.GetChild(0);
        if (value > 0)
        {
            tran.gameObject.SetActive(true);
            tran.GetChild(0).gameObject.GetComponent<TMPro.TextMeshProUGUI>().text = "x" + value;
        }
        else
        {
            tran.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same badge layout again, on the third trap button.
    /// </summary>
    private void UIUpdateTrapThorn(int value)
    {
        Transform tran = trapButton3.transform.GetChild(0);
        if (value > 0)
        {
            tran.gameObject.SetActive(true);
            tran.GetChild(0).gameObject.GetComponent<TMPro.TextMeshProUGUI>().text = "x" + value;
        }
        else
        {
            tran.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only activates buttons whose dragon has unlock 1; the other buttons keep whatever active
    /// state the scene gave them.
    /// </summary>
    private void UIUpdateDragonButton()
    {
        if (GamePlayerPrefs.DragonPrefs[0].unlock == 1)
        {
            dragonButton1.SetActive(true);
        }
        if (GamePlayerPrefs.DragonPrefs[1].unlock == 1)
        {
            dragonButton2.SetActive(true);
        }
        if (GamePlayerPrefs.DragonPrefs[2].unlock == 1)
        {
            dragonButton3.SetActive(true);
        }
        if (GamePlayerPrefs.DragonPrefs[3].unlock == 1)
        {
            dragonButton4.SetActive(true);
        }
        if (GamePlayerPrefs.DragonPrefs[4].unlock == 1)
        {
            dragonButton5.SetActive(true);
        }

    }
    private void UIUpdateCoin(int coin)
    {
        txtCoin.text = coin.ToString();
    }

    private void UIUpdateDiamond(int diamond)
    {
        txtDiamond.text = diamond.ToString();
    }

    private void UIUpdateSearchItem(int searchItem)
    {
        txtSearchNumber.text = searchItem.ToString();
    }
    private void UIUpdateBombItem(int bombItem)
    {
        txtBombNumber.text = bombItem.ToString();
    }
    private void UIUpdateRefreshItem(int refreshItem)
    {
        txtRefreshNumber.text = refreshItem.ToString();
    }
    private void UIUpdateEnergyItem(int energyItem)
    {
        txtEnergyNumber.text = energyItem.ToString();
    }

    private void UIUpdateWave(int wave)
    {
        // The float cast avoids integer division: wave 3 of TotalWave 10 gives a slider value of
        // 0.3 and the text "3/10".
        sliderWave.value = wave / (float)gm.TotalWave;
        txtWave.text = wave.ToString() + "/" + gm.TotalWave;
    }

    /// <summary>
    /// Red while the bomb is selected on the board, white otherwise.
    /// </summary>
    private void UIUpdateBomb(bool isSlected)
    {
        if (isSlected)
            imgBomb.color = Color.red;
        else
            imgBomb.color = Color.white;
    }

    /// <summary>
    /// Holds the running combo pop tween so that a new combo can cancel it.
    /// </summary>
    private Tweener tweenCombo;
    private void UIUpdateCombo(int combo)
    {
        if (combo > 0)
        {
            // Killing a running tween leaves the label part-way through its scale, so the scale is
            // reset to one before the next From tween reads it as its end value.
            if (tweenCombo != null)
            {
                tweenCombo.Kill();
                txtCombo.transform.localScale = Vector3.one;
                tweenCombo = null;
            }
            if (!txtCombo.gameObject.activeSelf)
                txtCombo.gameObject.SetActive(true);

            txtCombo.text = combo.ToString();

            // From() animates from scale 3 back to the current scale of one over 0.1 s, which
            // gives a shrinking pop.
            tweenCombo = txtCombo.transform.DOScale(3f, 0.1f).From().SetEase(Ease.InQuart).OnComplete(() =>
            {
                tweenCombo = null;
            });

            // Every positive combo moves the hide to 0.5 s later. Zero hides the label at once.
            CancelInvoke("DisableUICombo");
            Invoke("DisableUICombo", 0.5f);
        }
        else
        {
            txtCombo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Called by name through Invoke from UIUpdateCombo.
    /// </summary>
    private void DisableUICombo()
    {
        if (txtCombo.gameObject != null)
        {
            txtCombo.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The shield count sits inside a parent object, which is shown for positive values and hidden
    /// at zero or below.
    /// </summary>
    public void UIUpdateShield(int shield)
    {
        if (shield > 0)
        {
            if (!txtShield.transform.parent.gameObject.activeSelf)
            {
                txtShield.transform.parent.gameObject.SetActive(true);
            }
            txtShield.text = shield.ToString();
        }
        else
        {
            txtShield.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hands the starting hit points to the blood bar.
    /// </summary>
    public void SetBloodBar(int hp)
    {
        bloodScript.InitValue(hp);
    }

    /// <summary>
    /// For example, curHp 100 and damage 15 leave 85, which is also pushed to the bar.
    /// </summary>
    public void UpdateBloodBar(int damage)
    {
        GameManager.instance.curHp -= damage;
        bloodScript.CurrentValue = GameManager.instance.curHp;
    }


    public void ShowNextWave()
    {
        nextWave.gameObject.SetActive(true);
    }

    public void HideNextWave()
    {
        // Fades alpha to 0 over 1 s. Restoring white after deactivating makes the next
        // ShowNextWave appear fully opaque.
        nextWave.DOFade(0, 1f).OnComplete(() =>
        {
            nextWave.gameObject.SetActive(false);
            nextWave.color = Color.white;
        });
    }

    /// <summary>
    /// Set on the first boss victory, so any later win call falls through to the ordinary win
    /// pop-up.
    /// </summary>
    bool isVictoryShown = false;
    public void ShowWarning()
    {
        // Loads the warning prefab from Resources and creates a new copy on each call. Passing
        // false keeps the prefab's local layout under rootCanvas instead of its world position.
        GameObject wariningPref = Resources.Load<GameObject>("ui/Pop-Warning");
        GameObject warining = Instantiate(wariningPref);
        warining.transform.SetParent(rootCanvas, false);
    }

    public void ShowPopWin()
    {
        // A map with a boss id opens the victory pop-up for that boss once; maps without one, and
        // later wins, open popWin. If the chosen pop-up is unassigned, nothing opens and the ad
        // counter is not touched.
        if (gm.DataMap.boss_id != string.Empty && !isVictoryShown)
        {
            if (popVictory != null)
            {
                isVictoryShown = true;
                DataHeroes dataHeroes = GameData.instance.GetDataHeroById(gm.DataMap.boss_id);
                popVictory.GetComponent<PopVictory>().Init(dataHeroes);
                popVictory.GetComponent<PopVictory>().OpenDialog();
                CheckShowAdsWin();
            }
        }
        else
        {
            if (popWin != null)
            {
                popWin.GetComponent<PopWin>().OpenDialog();
                CheckShowAdsWin();
            }
        }

    }

    void CheckShowAdsWin()
    {
        // Ads and prompts start only once lastIndexMapPassed reaches 4. After that, with no rating
        // given, counts divisible by 5 prompt for a rating and other even counts show a
        // full-screen ad, so count 4 shows an ad and count 10 prompts instead.
        if (MapManager.instance.lastIndexMapPassed >= 4)
        {
            if (GamePlayerPrefs.isRate == 0 && GamePlayerPrefs.countAds % 5 == 0)
            {
                UniRate.Instance.PromptIfNetworkAvailable();
            }
            else if (GamePlayerPrefs.countAds % 2 == 0)
            {
                AdsController.ShowAdFull();
            }
        }
        // The counter advances on every win that reaches here, including before map 4, so the
        // cadence carries on from wherever it stands.
        GamePlayerPrefs.countAds += 1;
    }
    /// <summary>
    /// Uses the same gating as wins but without the rating prompt: past map 4, even counts show a
    /// full-screen ad. The counter advances only when popLose is assigned.
    /// </summary>
    public void ShowPopLose()
    {
        if (popLose != null)
        {
            popLose.GetComponent<PopLose>().OpenDialog();
            if (MapManager.instance.lastIndexMapPassed >= 4)
            {
                if (GamePlayerPrefs.countAds % 2 == 0)
                {
                    AdsController.ShowAdFull();
                }
            }
            GamePlayerPrefs.countAds += 1;
        }
    }

    public void OnClickPause()
    {
        if (popPause != null)
        {
            SoundManager.PlaySoundUI("effect_button1");
            popPause.GetComponent<PopPause>().OpenDialog();
        }
    }

    public void OnClickEnergy()
    {
        // Four guards: stock left, a board, board input enabled and no running cooldown for slot
        // 0.
        if (GamePlayerPrefs.energyItem.Value > 0 && board != null && board.m_InputEnable.Value && !m_CooldownProcessing[0])
        {
            GamePlayerPrefs.energyItem.Value--;
            board.ReplaceToColorPiece();
            CooldownButton(imgMaskEnergy, 0);
        }
    }
    public void OnClickRefreshBoard()
    {
        if (GamePlayerPrefs.refreshItem.Value > 0 && board != null && board.m_InputEnable.Value && !m_CooldownProcessing[1])
        {
            GamePlayerPrefs.refreshItem.Value--;
            board.RefreshBoard();
            CooldownButton(imgMaskRefresh, 1);
        }
    }
    public void OnClickBomb()
    {
        // Unlike the other items, this only starts the bomb action; the item is spent and the
        // cooldown started in CooldownBomb.
        if (GamePlayerPrefs.bombItem.Value > 0 && board != null && board.m_InputEnable.Value && !m_CooldownProcessing[2])
        {
            board.BombBoard();
        }
    }
    public void OnClickSearch()
    {

        if (GamePlayerPrefs.searchItem.Value > 0 && board != null && board.m_InputEnable.Value && !m_CooldownProcessing[3])
        {
            GamePlayerPrefs.searchItem.Value--;
            board.SearchBoard();
            CooldownButton(imgMaskSearch, 3);
        }
    }

    public void OnClickTrapButton()
    {

    }

    /// <summary>
    /// Sets the slot flag, shows the mask and drains its fill linearly to 0 over 8 s. On completion
    /// the mask is hidden, refilled to 1 for next use, and the flag cleared so the button works
    /// again. The tween starts from the mask's current fill, which the reset keeps at 1.
    /// </summary>
    private void CooldownButton(Image source, int idx)
    {
        m_CooldownProcessing[idx] = true;
        source.gameObject.SetActive(true);

        source.DOFillAmount(0, 8).SetEase(Ease.Linear).OnComplete(() =>
        {
            source.gameObject.SetActive(false);
            source.fillAmount = 1;
            m_CooldownProcessing[idx] = false;
        });
    }

    /// <summary>
    /// Spends one bomb item and locks slot 2 for the cooldown, which OnClickBomb does not do
    /// itself.
    /// </summary>
    public void CooldownBomb()
    {
        GamePlayerPrefs.bombItem.Value--;
        CooldownButton(imgMaskBomb, 2);
    }
}
