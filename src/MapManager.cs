/*
 * Runs the map scene for one land: Start loads the Tiled map prefab chosen by
 * GameData.instance.currentLand, plays that land's music, and computes horizontal camera limits
 * from the map's edges. Update turns a held pointer into either a horizontal camera drag or, when
 * a ray hits a collider tagged UIMapButton, a battle-confirm popup for that level.
 * GameData.instance carries state both ways: currentLand and the next-button and up-button flags
 * come in, currentLevel and currentMode go out. Mode buttons switch between easy and hard, and the
 * remaining buttons open shared popups.
 */
using UnityEngine;
using UnityEngine.UI;
using TiledSharp;
using Tiled2Unity;
using UniRx;
using System;
using TMPro;

public class MapManager : MonoBehaviour
{
	public static MapManager instance { get; private set; }

	[SerializeField]
	private TextMeshProUGUI txtCoin;
	[SerializeField]
	private TextMeshProUGUI txtDiamond;

    [SerializeField]
    private Sprite easyModeNormal;
    [SerializeField]
    private Sprite easyModeLight;
    [SerializeField]
    private Sprite hardModeNormal;
    [SerializeField]
    private Sprite hardModeLight;

    [SerializeField]
	private Button btnBack;
    [SerializeField]
    private Button btnAddCoin;
    [SerializeField]
    private Button btnAddDiamond;
    [SerializeField]
	private Button btnEasyMode;
	[SerializeField]
	private Button btnHardMode;
	[SerializeField]
	private Button btnSetting;
	[SerializeField]
	private Button btnStore;
	[SerializeField]
	private Button btnHero;
	[SerializeField]
	private Button btnDragon;
	[SerializeField]
    private Button btnGift;
    [SerializeField]
	private GameObject popDragon;
	[SerializeField]
	private GameObject popHero;
	[SerializeField]
	private GameObject popStore;
	[SerializeField]
	private GameObject popSetting;
	[SerializeField]
	private GameObject popBattleConfirm;
	[SerializeField]
	private GameObject popCloud;
	[SerializeField]
	private GameObject popGift;

    void Awake()
    {
        instance = this;
	}

	// Use this for initialization
    void Start()
    {
        // Resets the time scale to normal in case it was changed before this scene loaded.
        Time.timeScale = 1;
        if (Heyzap.HZIncentivizedAd.IsAvailable())
        {
            btnGift.gameObject.SetActive(true);
        }
        else
        {
            btnGift.gameObject.SetActive(false);
            Heyzap.HZIncentivizedAd.Fetch();
        }
		GamePlayerPrefs.coin.Subscribe(UIUpdateCoin).AddTo(this);
		GamePlayerPrefs.diamond.Subscribe(UIUpdateDiamond).AddTo(this);
        Listener();
		// Computed before the tutorial checks below, which read it.
		lastIndexMapPassed = LastIndexThreeStarModeEasy();

		var file = string.Empty;
        if (GameData.instance.currentLand == 0)
        {
            file = "map1";
            SoundManager.PlayMusic("bg_map_1");
        }
        else if (GameData.instance.currentLand == 1)
        {
            file = "map2";
            SoundManager.PlayMusic("bg_map_2");
        }
        else if (GameData.instance.currentLand == 2)
        {
            file = "map3";
            SoundManager.PlayMusic("bg_map_3");
        }
        else if (GameData.instance.currentLand == 3)
        {
            file = "map4";
            SoundManager.PlayMusic("bg_map_4");
        }
        else if (GameData.instance.currentLand == 4)
        {
            file = "map5";
            SoundManager.PlayMusic("bg_map_5");
        }
		// With a currentLand of 2 the prefab loaded is map_scene/map3; the instance is placed 0.75
		// units above the top-left anchor.
		mapObject = Instantiate( Resources.Load<GameObject>("map_scene/" + file) );
        mapObject.transform.position = anchorTopLeft.position + new Vector3(0, 0.75f, 0);

		// An orthographic size is half the view height, so a size of 5 at a 16:9 aspect gives a
		// view 10 high and about 17.78 wide.
		mainCameraHeight = 2f * mainCamera.orthographicSize;
		mainCameraWidth = mainCameraHeight * mainCamera.aspect;

		// Half the view width is kept off each map edge so the camera never shows past it: a left
		// edge at -20 with that 17.78 width gives minX about -11.11.
		minX = mapObject.GetComponent<TiledMap>().GetAnchorTiledMap(TiledMap.Anchor_TiledMap.MiddleLeft).x + mainCameraWidth / 2f;
		maxX = mapObject.GetComponent<TiledMap>().GetAnchorTiledMap(TiledMap.Anchor_TiledMap.MiddleRight).x - mainCameraWidth / 2f;

		mainCamera.transform.position = new Vector3(Mathf.Clamp(mainCamera.transform.position.x, minX, maxX), 0, -10);

		if(GameData.instance.IsFlagNextButton)
		{
			// Opens the following level's confirm popup; OpenPopBattleConfirm clears the flag.
			OpenPopBattleConfirm(GameData.instance.currentLevel + 1);
		}

        if (GameData.instance.IsFlagUpButton && popHero != null)
        {
            popHero.GetComponent<PopHero>().OpenDialog();
            GameData.instance.IsFlagUpButton = false;
        }

        // lastIndexMapPassed is -1 when the first map has fewer than three stars, so this tutorial
        // shows only on land 0 before that.
        if(GameData.instance.currentLand == 0 && lastIndexMapPassed == -1)
        {
	        GameData.instance.tutorials.GetTutorial(1).Show(()=>
	        {
		        OpenPopBattleConfirm(0);
	        }, mapObject.GetComponent<TiledMap>().UIMapButtons[0].transform.position, null);
        }

        if (lastIndexMapPassed == 1 && GameData.instance.GetHeroPrefsById("n6").unlock == 1)
        {
	        GameData.instance.tutorials.GetTutorial(10).Show(()=>
	        {
		        if(popHero != null)
		        {
			        SoundManager.PlaySound("effect_button2");
			        popHero.GetComponent<PopHero>().OpenDialog();
		        }
	        }, btnHero.transform.position, null);
        }

        UpdateUIMode();
    }

    public void ShowRate()
    {
        UniRate.Instance.RateIfNetworkAvailable();
        GamePlayerPrefs.isRate = 1;
    }

	void UpdateUIMode()
	{
		// Only the selected mode gets the light sprite; SetNativeSize resizes each image to its
		// new sprite, and a mode other than Easy or Hard changes nothing.
		if(GameData.instance.currentMode.Value == GameMode.Easy)
		{
            btnEasyMode.GetComponent<Image>().sprite = easyModeLight;
			btnEasyMode.GetComponent<Image>().SetNativeSize();

			btnHardMode.GetComponent<Image>().sprite = hardModeNormal;
            btnHardMode.GetComponent<Image>().SetNativeSize();
        }
		else if(GameData.instance.currentMode.Value == GameMode.Hard)
		{
            btnEasyMode.GetComponent<Image>().sprite = easyModeNormal;
            btnEasyMode.GetComponent<Image>().SetNativeSize();

			btnHardMode.GetComponent<Image>().sprite = hardModeLight;
            btnHardMode.GetComponent<Image>().SetNativeSize();
        }
	}
	
	public void ShowTutorial15()
	{
		GameData.instance.tutorials.GetTutorial(15).Show(()=>
		{
			OpenPopBattleConfirm(2);
		}, mapObject.GetComponent<TiledMap>().UIMapButtons[2].transform.position, null);
	}
	void OnDestroy()
	{
		SoundManager.StopMusic();
	}
	private void Listener()
	{
		btnBack.onClick.AsObservable().Subscribe(_ =>
        {
            SoundManager.PlaySound("effect_button1");
            GameUtils.ShowLoading("level");
        });

        btnEasyMode.onClick.AsObservable().Subscribe(_ =>
        {
            // A click on the mode already selected does nothing; otherwise the cloud popup opens,
            // the mode value is set, and the sprites are refreshed.
            if(GameData.instance.currentMode.Value != GameMode.Easy)
			{
				SoundManager.PlaySound("effect_button1");
				popCloud.GetComponent<PopCloud>().Open();
				GameData.instance.currentMode.Value = GameMode.Easy;
                UpdateUIMode();
			}
        });

        btnHardMode.onClick.AsObservable().Subscribe(_ =>
        {
			if(GameData.instance.currentMode.Value != GameMode.Hard)
			{
				SoundManager.PlaySound("effect_button1");
				popCloud.GetComponent<PopCloud>().Open();
				GameData.instance.currentMode.Value = GameMode.Hard;
                UpdateUIMode();
            }
		});

		btnDragon.onClick.AsObservable().Subscribe(_ =>
		{
			if(popDragon != null)
			{
				SoundManager.PlaySound("effect_button2");
				popDragon.GetComponent<PopDragon>().OpenDialog();
			}
		});

		btnHero.onClick.AsObservable().Subscribe(_ =>
		{
			if(popHero != null)
			{
				SoundManager.PlaySound("effect_button2");
				popHero.GetComponent<PopHero>().OpenDialog();
			}
		});

		btnStore.onClick.AsObservable().Subscribe(_ =>
		{
			if(popStore != null)
			{
				SoundManager.PlaySound("effect_button2");
				popStore.GetComponent<PopStore>().indexTab = 0;
				popStore.GetComponent<PopStore>().OpenDialog();
			}	
		});

        btnSetting.onClick.AsObservable().Subscribe(_ =>
        {
            if(popSetting != null)
			{
				popSetting.GetComponent<PopSetting>().OpenDialog();
			}
        });

		// The coin and diamond buttons reuse the public handlers, which pick store tabs 1 and 2.
		btnAddCoin.onClick.AsObservable().Subscribe(_ =>
		{
			OnClickAddCoin();
		});

		btnAddDiamond.onClick.AsObservable().Subscribe(_ =>
		{
			OnClickAddDiamond();
		});
	}

	public void OnClickAddCoin()
	{
		if(popStore != null)
		{
			SoundManager.PlaySound("effect_button2");
			popStore.GetComponent<PopStore>().indexTab = 1;
			popStore.GetComponent<PopStore>().OpenDialog();
		}	
	}

	public void OnClickAddDiamond()
	{
		if(popStore != null)
		{
			SoundManager.PlaySound("effect_button2");
			popStore.GetComponent<PopStore>().indexTab = 2;
			popStore.GetComponent<PopStore>().OpenDialog();
		}	
	}

	void UIUpdateCoin(int coin)
	{
		txtCoin.text = coin.ToString();
	}

	void UIUpdateDiamond(int diamond)
	{
		txtDiamond.text = diamond.ToString();
	}

	
	[HideInInspector]
	public GameObject mapObject;
	[HideInInspector]
	public int lastIndexMapPassed;

	[SerializeField]
	private Camera mainCamera;
    [SerializeField]
    private Transform anchorTopLeft;

    /// <summary>
    /// Serialized so they show in the Inspector, but Start overwrites all four.
    /// </summary>
    [SerializeField]float mainCameraWidth;
	[SerializeField]float mainCameraHeight;
	[SerializeField]float minX;
	[SerializeField]float maxX;

    UIMapButton uiMapButton;
	private bool isDrag = false;
	private Vector3 origin;
	private Vector3 diference;

	void Update()
	{
		if (Input.GetMouseButton(0))
		{
			if(PointerUtils.IsPointerOverGameObject()) return;
			RaycastHit raycast;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if(!Physics.Raycast(ray, out raycast))
			{
				// The finger's world point is stored relative to the camera, which itself moves,
				// so origin minus this offset keeps the start point under the finger: with
				// origin.x 3 and the finger 2 units right of camera centre, the camera goes to x
				// 1, putting world x 3 under it.
				diference = (Camera.main.ScreenToWorldPoint(Input.mousePosition)) - mainCamera.transform.position;
				if (!isDrag)
				{
					// origin is recorded only on the first frame of a drag and kept until release.
					isDrag = true;
					origin = Camera.main.ScreenToWorldPoint(Input.mousePosition);
				}				
			}
			else
			{
				// uiMapButton latches the first button hit in a press, so holding over it opens
				// the popup once; it is cleared on release below.
				if(raycast.collider.CompareTag("UIMapButton") && uiMapButton == null)
				{
                    uiMapButton = raycast.collider.gameObject.GetComponent<UIMapButton>();
                    // A locked level's button is still latched but opens nothing.
                    if (uiMapButton.IsMapUnlocked)
                    {
                        OpenPopBattleConfirm(uiMapButton.idxMap);
                    }
				}
			}
		}
		else
		{
			isDrag = false;
		}
		if (isDrag)
		{
			// Only x moves, clamped to the limits from Start; y is pinned to 0 and z to -10.
			mainCamera.transform.position = new Vector3(Mathf.Clamp(origin.x - diference.x, minX, maxX), 0, -10);
		}

        if (Input.GetMouseButtonUp(0))
		{
            uiMapButton = null;
		}
	}
    public void OnClickGift()
    {
        if (popGift != null)
        {
            SoundManager.PlaySound("effect_button2");
            popGift.GetComponent<PopGift>().OpenDialog();
            // The gift button is hidden once its popup opens.
            btnGift.gameObject.SetActive(false);
        }
    }
	private void OpenPopBattleConfirm(int indexMap)
	{
		if(popBattleConfirm != null)
		{
			// currentLevel is written before the dialog opens; with no popup assigned neither the
			// level nor the flag changes.
			GameData.instance.currentLevel = indexMap;
			popBattleConfirm.GetComponent<PopBattleConfirm>().OpenDialog();
			GameData.instance.IsFlagNextButton = false;
		}
	}

	/// <summary>
	/// Returns the index before the first map with fewer than three stars: stars {3, 3, 2, ...}
	/// give 1, and a first map under three gives -1; if every map has three stars the loop ends and
	/// 0 is returned.
	/// </summary>
	public int LastIndexThreeStarModeEasy()
	{
		var length = GamePlayerPrefs.MapPrefs.Length;
		for(int i = 0; i < length; i++)
		{
			if(GamePlayerPrefs.MapPrefs[i].star < 3) return i - 1;
		}
		return 0;
	}
}
