/*
 * Drives the level-select scene: the coin and diamond labels follow GamePlayerPrefs' values, lands
 * marked 0 in GamePlayerPrefs.Lands are grayed and made non-interactable, and the last unlocked
 * land bobs up and down each frame. Awake sets the static Instance, shows the gift and pack
 * buttons, and starts a coroutine that reads the time online to decide whether the daily login
 * gift button appears. Each map button stores a land index in GameData.instance.currentLand and
 * loads the map scene, where MapManager reads that index to pick the map.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using UniRx;
using System.Collections.Generic;

public class LevelSceneManager : MonoBehaviour
{
	public static LevelSceneManager Instance;
	[SerializeField]
	private TextMeshProUGUI txtCoin;
	[SerializeField]
	private TextMeshProUGUI txtDiamond;

	[SerializeField]
	private Button btnMap1;
	[SerializeField]
	private Button btnMap2;
	[SerializeField]
	private Button btnMap3;
	[SerializeField]
	private Button btnMap4;
	[SerializeField]
	private Button btnMap5;
	[SerializeField]
	private Button btnGift;
	[SerializeField]
	private Button btnGiftLogin;
	[SerializeField]
	private Button[] btnGiftPackage;

	[SerializeField]
	private GameObject popDragon;
	[SerializeField]
	private GameObject popHero;
	[SerializeField]
	private GameObject popStore;
	[SerializeField]
	private GameObject popSetting;
	[SerializeField]
	private GameObject popGift;
	[SerializeField]
	private Material uiGrayMaterial;
	[SerializeField]
	private Image[] imgMapLabel;
	[SerializeField]
	private Image[] imgMapIsland;
    [SerializeField]
    private Image[] imgMapLock;
    [SerializeField]
    private Button[] btnMapIsland;
    [SerializeField]
    private AnimationCurve myCurve;

    private int m_LastUnlock;
    [SerializeField] private string OnlineTimeUrl = "https://onlinetime.example/exec";

    /// <summary>
    /// Returns the index just before the first land whose value is below 1, or the last index when
    /// none is; for Lands {1, 1, 0, 0, 0} that is 1.
    /// </summary>
    private int LastLandUnlock()
	{
		var landCount = GamePlayerPrefs.Lands.Length;
		for(int i = 0; i < landCount; i++)
		{
			if(GamePlayerPrefs.Lands[i] < 1)
				return i - 1;
		}
		return landCount - 1;
    }

    IEnumerator SetRefreshNewDay()
    {
        var today = DateTime.Now;
        var www = new WWW(OnlineTimeUrl);
        // Polls every 0.1 seconds rather than every frame until the request finishes.
        while (!www.isDone)
            yield return new WaitForSeconds(0.1f);

        // The body runs only when there is no error and some text came back, so an error page is
        // never parsed.
        if (string.IsNullOrEmpty(www.error) && !string.IsNullOrEmpty(www.text))
        {
            // A reply that cannot be parsed keeps the device's local date.
            DateTime parsed;
            if (DateTime.TryParse(www.text, out parsed))
                today = parsed;
            var dayOfYear = today.DayOfYear;
            // Only the day of the year is compared with the stored day; on a new day it goes into
            // the static daySaveYear and the login gift button is shown, while
            // GamePlayerPrefs.daySave itself is not written here.
            if (dayOfYear != GamePlayerPrefs.daySave)
            {
                daySaveYear = dayOfYear;
                btnGiftLogin.gameObject.SetActive(true);  
            }
            else btnGiftLogin.gameObject.SetActive(false);
        }
        www.Dispose();
    }

    public static int daySaveYear = 0;

	// Use this for initialization
	void Awake () {
		Instance = this;
		// Hidden until SetRefreshNewDay decides, so it stays hidden if the request fails or
		// returns no text.
		btnGiftLogin.gameObject.SetActive(false);
		// A pack button is shown only while its purchase entry is 0; btnGiftPackage must have at
		// least as many entries as packPurchase.
		for (int i = 0; i < GamePlayerPrefs.packPurchase.Length; i++) {
			if (GamePlayerPrefs.packPurchase[i] == 0) {
				btnGiftPackage[i].gameObject.SetActive(true);
			} else {
				btnGiftPackage[i].gameObject.SetActive(false);
			}
		}
        StartCoroutine(SetRefreshNewDay());

        // The reward gift button appears only when a rewarded ad is ready; otherwise a fetch is
        // started and nothing here shows the button again later.
        if (Heyzap.HZIncentivizedAd.IsAvailable())
        {
            btnGift.gameObject.SetActive(true);
        }
        else
        {
            btnGift.gameObject.SetActive(false);
            Heyzap.HZIncentivizedAd.Fetch();
        }
    }

    public void ShowRate()
    {
        UniRate.Instance.RateIfNetworkAvailable();
        // The flag is set right after the rating request, whether or not the network was
        // available.
        GamePlayerPrefs.isRate = 1;
    }
	// Use this for initialization
	void Start () {
        // AddTo(this) ties each subscription to this component so it is disposed when the object
        // is destroyed.
        GamePlayerPrefs.coin.Subscribe(UIUpdateCoin).AddTo(this);
        GamePlayerPrefs.diamond.Subscribe(UIUpdateDiamond).AddTo(this);

		m_LastUnlock = LastLandUnlock();

		// The last unlocked land's button is the one Update bobs; its start position is captured
		// once as the base of the motion.
		targetLand = btnMapIsland[m_LastUnlock].transform;

		landStartPosition = targetLand.position;

		for (int i = 0; i < GamePlayerPrefs.Lands.Length; i++)
		{
			if(GamePlayerPrefs.Lands[i] == 0)
			{
                imgMapLock[i].gameObject.SetActive(true);
				imgMapLabel[i].material = uiGrayMaterial;
				imgMapIsland[i].material = uiGrayMaterial;
                imgMapLock[i].material = uiGrayMaterial;
                btnMapIsland[i].interactable = false;
			}
			else
			{
                imgMapLock[i].gameObject.SetActive(false);
                // Assigning null restores the default UI material, undoing the gray one.
                imgMapLabel[i].material = null;
				imgMapIsland[i].material = null;
                imgMapLock[i].material = null;
                btnMapIsland[i].interactable = true;
			}
		}

        // Tutorial 0 points at the first map button, and its callback opens land 0 through
        // OnClickMap.
        GameData.instance.tutorials.GetTutorial(0).Show(()=>
        {
	        OnClickMap();
        }, btnMap1.transform.position, null);
		Listener();
	}
	void OnDestroy()
	{
		SoundManager.StopMusic();
	}

	private void Listener()
	{
        // Buttons 1 to 5 map to land indices 0 to 4, which MapManager turns into map1 to map5.
        btnMap1.onClick.AsObservable().Subscribe(_ =>
        {
            GameData.instance.currentLand = 0;
            GameUtils.ShowLoading("map");
        });

        btnMap2.onClick.AsObservable().Subscribe(_ =>
        {
            GameData.instance.currentLand = 1;
            GameUtils.ShowLoading("map");
        });

        btnMap3.onClick.AsObservable().Subscribe(_ =>
        {
            GameData.instance.currentLand = 2;
            GameUtils.ShowLoading("map");
        });

        btnMap4.onClick.AsObservable().Subscribe(_ =>
        {
            GameData.instance.currentLand = 3;
            GameUtils.ShowLoading("map");
        });

        btnMap5.onClick.AsObservable().Subscribe(_ =>
        {
            GameData.instance.currentLand = 4;
            GameUtils.ShowLoading("map");
        });
	}

	void OnClickMap()
	{
        GameData.instance.currentLand = 0;
        GameUtils.ShowLoading("map");
	}

	void UIUpdateCoin(int coin)
	{
		txtCoin.text = coin.ToString();
	}

	void UIUpdateDiamond(int diamond)
	{
		txtDiamond.text = diamond.ToString();
	}
    
	Transform targetLand;
	Vector3 landStartPosition;
    void Update()
    {
        // Time is wrapped by the curve length so the motion loops: with a 2-second curve at
        // Time.time 5.3 the curve is read at 1.3, and its value is added to the start height; z is
        // forced to 0.
        targetLand.position = new Vector3(landStartPosition.x, landStartPosition.y + myCurve.Evaluate(Time.time % myCurve.length), 0);
    }

	public void OnClickGiftCode()
	{
		SoundManager.PlaySound("effect_button2");
		Application.OpenURL("fb://page/100000000000000");
	}

	public void OnClickGift()
	{
        if (popGift != null)
        {
            SoundManager.PlaySound("effect_button2");
            popGift.GetComponent<PopGift>().OpenDialog();
            btnGift.gameObject.SetActive(false);
        }
	}

    /// <summary>
    /// The cast throws InvalidCastException unless Social.Active is the Google Play Games platform.
    /// </summary>
    public void OnClickLeaderBoard()
    {
        ((GooglePlayGames.PlayGamesPlatform)Social.Active).ShowLeaderboardUI("LEADERBOARD_ID");
    }

	public void OnClickButtonDragon()
	{
		if(popDragon != null)
		{
			SoundManager.PlaySound("effect_button2");
			popDragon.GetComponent<PopDragon>().OpenDialog();
		}
	}

	public void OnClickButtonHero()
	{
		if(popHero != null)
		{
			SoundManager.PlaySound("effect_button2");
			popHero.GetComponent<PopHero>().OpenDialog();
		}
	}

	public void OnClickButtonStore()
	{
		if(popStore != null)
		{
			SoundManager.PlaySound("effect_button2");
			// Store, coin and diamond buttons open the same store popup and differ only in
			// indexTab 0, 1 or 2, written before OpenDialog.
			popStore.GetComponent<PopStore>().indexTab = 0;
			popStore.GetComponent<PopStore>().OpenDialog();
		}
	}

	public void OnClickButtonSetting()
	{
		if(popSetting != null)
		{
			SoundManager.PlaySound("effect_button2");
			popSetting.GetComponent<PopSetting>().OpenDialog();
		}	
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
}
