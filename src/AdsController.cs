/*
 * Sets up the ad, Facebook and Play Games services when the object wakes, keeps one instance alive
 * across scenes, and offers static calls that fetch and show interstitial and rewarded video ads.
 * A rewarded video grants a prize chosen by PopGift.rd1 and PopGift.rd2, but only when the display
 * listener reports a completed view. Every outcome shows a popup in Vietnamese or English, chosen
 * by the device language. Callers should fetch an ad before showing it, and each show call starts
 * fetching the next one.
 */
using System;
using Facebook.Unity;
using Firebase.Analytics;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using Heyzap;
using UnityEngine;

public class AdsController : MonoBehaviour
{
	private void Awake()
	{
		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", 0);
		// If the Facebook SDK is already set up, the app activation is logged at once; otherwise
		// InitCallback logs it when init finishes.
		if (!FB.IsInitialized)
		{
			FB.Init(InitCallback, OnHideUnity, null);
		}
		else
		{
			FB.ActivateApp();
		}
		PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().Build());
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
	}

	/// <summary>
	/// The app going away keeps the progress made since the last scene change.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			SaveManager.Instance.Save();
		}
	}

	private void Start()
	{
		// A later copy, such as one placed in a reloaded scene, destroys itself so only the first
		// instance persists.
		if (singleton != null)
		{
			Destroy(gameObject);
			return;
		}
		singleton = this;
		DontDestroyOnLoad(gameObject);
		// The sign-in result is ignored.
		Social.localUser.Authenticate(delegate(bool success)
		{
		});
	}

	private void OnHideUnity(bool isGameShown)
	{
	}

	private void InitCallback()
	{
		if (FB.IsInitialized)
		{
			FB.ActivateApp();
		}
		else
		{
			Debug.Log("Failed to Initialize the Facebook SDK");
		}
	}

	public static void LoadUnityAds()
	{
		HZIncentivizedAd.Fetch();
	}

	public static void RequestInterstitial()
	{
		HZInterstitialAd.Fetch();
	}

	public static void ShowAdFull()
	{
		HZInterstitialAd.Show();
		// Fetches the next interstitial straight after showing one, so a later call can find one
		// ready.
		HZInterstitialAd.Fetch();
	}

	public static void ShowAds()
	{
		if (HZIncentivizedAd.IsAvailable())
		{
			// The listener is set again on every call and replaces the previous one; states other
			// than the two result states are ignored.
			HZIncentivizedAd.AdDisplayListener adDisplayListener = delegate(string adState, string adTag)
			{
				if (adState.Equals("incentivized_result_complete"))
				{
					if (Application.systemLanguage == SystemLanguage.Vietnamese)
					{
						MNPopup popup = new MNPopup("Chúc mừng", "Chúc mừng bạn đã nhận quà thành công!");
						popup.AddAction("Ok", delegate()
						{
						});
						popup.AddDismissListener(delegate()
						{
						});
						popup.Show();
					}
					else
					{
						MNPopup popup = new MNPopup("Congratulations", "The Gift has been received successfully!");
						popup.AddAction("Ok", delegate()
						{
						});
						popup.AddDismissListener(delegate()
						{
						});
						popup.Show();
					}
					// Prize trace: an rd1 of 0 gives 100 coins and any other value gives 5
					// diamonds; an rd2 from 0 to 3 adds one item, and any other rd2 adds none.
					if (PopGift.rd1 == 0)
					{
						GamePlayerPrefs.coin.Value += 100;
					}
					else
					{
						GamePlayerPrefs.diamond.Value += 5;
					}
					switch (PopGift.rd2)
					{
					case 0:
						GamePlayerPrefs.searchItem.Value++;
						break;
					case 1:
						GamePlayerPrefs.bombItem.Value++;
						break;
					case 2:
						GamePlayerPrefs.refreshItem.Value++;
						break;
					case 3:
						GamePlayerPrefs.energyItem.Value++;
						break;
					}
					FirebaseAnalytics.LogEvent("GiftVideoSuccess", "Successful", 1);
				}
				if (adState.Equals("incentivized_result_incomplete"))
				{
					if (Application.systemLanguage == SystemLanguage.Vietnamese)
					{
						MNPopup popup = new MNPopup("Lỗi", "Không hoàn thành Video! Xin thử lại!");
						popup.AddAction("Ok", delegate()
						{
						});
						popup.AddDismissListener(delegate()
						{
						});
						popup.Show();
					}
					else
					{
						MNPopup popup = new MNPopup("Opps", "Not completed Ads! Please try again!");
						popup.AddAction("Ok", delegate()
						{
						});
						popup.AddDismissListener(delegate()
						{
						});
						popup.Show();
					}
				}
			};
			HZIncentivizedAd.SetDisplayListener(adDisplayListener);
			HZIncentivizedAd.Show();
			// Starts fetching the next rewarded video right after this one is shown.
			LoadUnityAds();
		}
		else
		{
			// With no video ready, the failure is logged, a popup is shown and a new fetch begins.
			FirebaseAnalytics.LogEvent("GiftVideoFail", "Failed", 1);
			if (Application.systemLanguage == SystemLanguage.Vietnamese)
			{
				MNPopup popup = new MNPopup("Lỗi", "Không thể nhận video. Xin quay lại sau!");
				popup.AddAction("Ok", delegate()
				{
				});
				popup.AddDismissListener(delegate()
				{
				});
				popup.Show();
			}
			else
			{
				MNPopup popup = new MNPopup("Opps", "Faild to load ads! Please try again later!");
				popup.AddAction("Ok", delegate()
				{
				});
				popup.AddDismissListener(delegate()
				{
				});
				popup.Show();
			}
			LoadUnityAds();
		}
	}

	/// <summary>
	/// Set by the first instance to run Start; the static ad methods do not read it.
	/// </summary>
	private static AdsController singleton;
}
