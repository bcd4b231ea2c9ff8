/*
 * Runs a four-tab shop popup. It sells consumable items and hero chest packages for coins or
 * diamonds, and it passes coin and diamond purchases to InappController by product identifier.
 * Start wires every button once. OnOpen shows the tab named by indexTab, and OnClose hides all
 * tabs and arrows. Prices are checked and deducted directly on GamePlayerPrefs values. When the
 * player is short, the shop switches to tab index 1 (for coin prices) or index 2 (for diamond
 * prices) instead of buying. Chest packages pass a hero list to popChestOpen and open it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;

public class PopStore : PopBase {
	public PopHeroChest popHeroChest;
	[SerializeField] private Button btnClose;
	[SerializeField] private Button btnTab1;
	[SerializeField] private Button btnTab2;
	[SerializeField] private Button btnTab3;
	[SerializeField] private Button btnTab4;
	[SerializeField] private Button btnBuySearch;
	[SerializeField] private Button btnBuyBomb;
	[SerializeField] private Button btnBuyRefresh;
	[SerializeField] private Button btnBuyEnergy;
	[SerializeField] private Button btnBuyCoin1;
	[SerializeField] private Button btnBuyCoin2;
	[SerializeField] private Button btnBuyCoin3;
	[SerializeField] private Button btnBuyCoin4;
	[SerializeField] private Button btnBuyDiamond1;
	[SerializeField] private Button btnBuyDiamond2;
	[SerializeField] private Button btnBuyDiamond3;
	[SerializeField] private Button btnBuyDiamond4;
	[SerializeField] private Button btnBuyPackage1;
	[SerializeField] private Button btnBuyPackage2;
	[SerializeField] private Button btnBuyPackage3;
	[SerializeField] private Button btnBuyPackage4;
	[SerializeField] private TextMeshProUGUI txtSearchNumber;
	[SerializeField] private TextMeshProUGUI txtBombNumber;
	[SerializeField] private TextMeshProUGUI txtRefreshNumber;
	[SerializeField] private TextMeshProUGUI txtEnergyNumber;
	[SerializeField] private GameObject tab1;
	[SerializeField] private GameObject tab2;
	[SerializeField] private GameObject tab3;
	[SerializeField] private GameObject tab4;
	[SerializeField] private GameObject arrow1;
	[SerializeField] private GameObject arrow2;
	[SerializeField] private GameObject arrow3;
	[SerializeField] private GameObject arrow4;
	public PopChestOpen popChestOpen;
	/// <summary>
	/// Callers set this before opening to choose the starting tab, 0 to 3. HideInInspector keeps it
	/// out of the Inspector while it stays public. Any other value matches no case in OnSwitchTab,
	/// so after OnClose has hidden everything, no tab would be shown.
	/// </summary>
	[HideInInspector] public int indexTab;
	public override void OnOpen() {
		OnSwitchTab(indexTab);
	}
	public override void OnClose() {
		tab1.SetActive(false);
		tab2.SetActive(false);
		tab3.SetActive(false);
		tab4.SetActive(false);
		arrow1.SetActive(false);
		arrow2.SetActive(false);
		arrow3.SetActive(false);
		arrow4.SetActive(false);
	}
	/// <summary>
	/// The subscriptions are made in Start, which runs once per component, rather than in OnOpen,
	/// so reopening the popup does not stack duplicate handlers.
	/// </summary>
	private void Start() {
		btnClose.onClick.AsObservable().Subscribe(_ => {
			CloseDialog();
		});
		btnTab1.onClick.AsObservable().Subscribe(_ => {
			OnSwitchTab(0);
		});
		btnTab2.onClick.AsObservable().Subscribe(_ => {
			OnSwitchTab(1);
		});
		btnTab3.onClick.AsObservable().Subscribe(_ => {
			OnSwitchTab(2);
		});
		btnTab4.onClick.AsObservable().Subscribe(_ => {
			OnSwitchTab(3);
		});

		btnBuySearch.onClick.AsObservable().Subscribe(_ => {
			BuySearchItem();
		});
		btnBuyBomb.onClick.AsObservable().Subscribe(_ => {
			BuyBombItem();
		});
		btnBuyRefresh.onClick.AsObservable().Subscribe(_ => {
			BuyRefreshItem();
		});
		btnBuyEnergy.onClick.AsObservable().Subscribe(_ => {
			BuyEnergyItem();
		});


		btnBuyCoin1.onClick.AsObservable().Subscribe(_ => {
			BuyCoin5k();
		});
		btnBuyCoin2.onClick.AsObservable().Subscribe(_ => {
			 BuyCoin30k();
		});
		btnBuyCoin3.onClick.AsObservable().Subscribe(_ => {
			BuyCoin70k();
		});
		btnBuyCoin4.onClick.AsObservable().Subscribe(_ => {
			BuyCoin150k();
		});

		btnBuyDiamond1.onClick.AsObservable().Subscribe(_ => {
			BuyDiamond1();
		});
		btnBuyDiamond2.onClick.AsObservable().Subscribe(_ => {
			BuyDiamond2();
		});
		btnBuyDiamond3.onClick.AsObservable().Subscribe(_ => {
			BuyDiamond3();
		});
		btnBuyDiamond4.onClick.AsObservable().Subscribe(_ => {
			BuyDiamond4();
		});

		btnBuyPackage1.onClick.AsObservable().Subscribe(_ => {
			BuyPackage1();
		});
		btnBuyPackage2.onClick.AsObservable().Subscribe(_ => {
			BuyPackage2();
		});
		btnBuyPackage3.onClick.AsObservable().Subscribe(_ => {
			BuyPackage3();
		});
		btnBuyPackage4.onClick.AsObservable().Subscribe(_ => {
			BuyPackage4();
		});
	}

	/// <summary>
	/// Refreshes the four item counters from GamePlayerPrefs. Only tab 0 and the item purchases
	/// call it, so the counts are current whenever that tab is shown. Concatenating with "" turns
	/// each value into its text.
	/// </summary>
	void UpdateToText() {
		txtSearchNumber.text = GamePlayerPrefs.searchItem.Value + "";
		txtBombNumber.text = GamePlayerPrefs.bombItem.Value + "";
		txtRefreshNumber.text = GamePlayerPrefs.refreshItem.Value + "";
		txtEnergyNumber.text = GamePlayerPrefs.energyItem.Value + "";
	}

	/// <summary>
	/// Plays the click sound, then activates exactly one tab and its matching arrow and deactivates
	/// the other three of each. Failed purchases also route here, so a failed buy plays this sound
	/// after the buy sound.
	/// </summary>
	void OnSwitchTab(int idx) {//switch tab
        SoundManager.PlaySound("effect_button1");
		switch (idx) {
			case 0:
				tab1.SetActive(true);
				tab2.SetActive(false);
				tab3.SetActive(false);
				tab4.SetActive(false);
				arrow1.SetActive(true);
				arrow2.SetActive(false);
				arrow3.SetActive(false);
				arrow4.SetActive(false);
				UpdateToText();
				break;
			case 1:
				tab1.SetActive(false);
				tab2.SetActive(true);
				tab3.SetActive(false);
				tab4.SetActive(false);
				arrow1.SetActive(false);
				arrow2.SetActive(true);
				arrow3.SetActive(false);
				arrow4.SetActive(false);
				break;
			case 2:
				tab1.SetActive(false);
				tab2.SetActive(false);
				tab3.SetActive(true);
				tab4.SetActive(false);
				arrow1.SetActive(false);
				arrow2.SetActive(false);
				arrow3.SetActive(true);
				arrow4.SetActive(false);
				break;
			case 3:
				tab1.SetActive(false);
				tab2.SetActive(false);
				tab3.SetActive(false);
				tab4.SetActive(true);
				arrow1.SetActive(false);
				arrow2.SetActive(false);
				arrow3.SetActive(false);
				arrow4.SetActive(true);
				break;
		}
	}

	//Buy items
	void BuySearchItem() {
		SoundManager.PlaySoundUI("effect_button1");
		// The check and the subtraction use the same amount, so coins cannot go below zero here.
		// Example: with 450 coins the buy leaves 50 coins and adds 5 search items. With 399 coins
		// nothing changes and the shop switches to tab index 1.
		if (GamePlayerPrefs.coin.Value >= 400) {
			GamePlayerPrefs.coin.Value -= 400;
			GamePlayerPrefs.searchItem.Value += 5;
			UpdateToText();
		} else {
			OnSwitchTab(1);
		}
	}
	/// <summary>
	/// Same pattern as BuySearchItem at 2000 coins. Refresh below costs 400 coins and energy costs
	/// 2000, and each grants 5 items.
	/// </summary>
	void BuyBombItem() {
		SoundManager.PlaySoundUI("effect_button1");
		if (GamePlayerPrefs.coin.Value >= 2000) {
			GamePlayerPrefs.coin.Value -= 2000;
			GamePlayerPrefs.bombItem.Value += 5;
			UpdateToText();
		} else {
			OnSwitchTab(1);
		}
	}
	void BuyRefreshItem() {
		SoundManager.PlaySoundUI("effect_button1");
		if (GamePlayerPrefs.coin.Value >= 400) {
			GamePlayerPrefs.coin.Value -= 400;
			GamePlayerPrefs.refreshItem.Value += 5;
			UpdateToText();
		} else {
			OnSwitchTab(1);
		}
	}
	void BuyEnergyItem() {
		SoundManager.PlaySoundUI("effect_button1");
		if (GamePlayerPrefs.coin.Value >= 2000) {
			GamePlayerPrefs.coin.Value -= 2000;
			GamePlayerPrefs.energyItem.Value += 5;
			UpdateToText();
		} else {
			OnSwitchTab(1);
		}
	}

	/// <summary>
	/// Each coin and diamond button only passes a fixed product identifier to InappController.Buy.
	/// Nothing in this class grants the currency or refreshes the counters afterwards.
	/// </summary>
	void BuyCoin5k() {
		SoundManager.PlaySoundUI("effect_button1");
		InappController.Buy("com.mirorex.gem.blitz.match3.rpg.5000coin");
	}
	void BuyCoin30k() {
		SoundManager.PlaySoundUI("effect_button1");
		InappController.Buy("com.mirorex.gem.blitz.match3.rpg.30000coin");
	}
	void BuyCoin70k() {
		SoundManager.PlaySoundUI("effect_button1");
		InappController.Buy("com.mirorex.gem.blitz.match3.rpg.70000coin");
	}
	void BuyCoin150k() {
		SoundManager.PlaySoundUI("effect_button1");
		InappController.Buy("com.mirorex.gem.blitz.match3.rpg.150000coin");
	}
	void BuyDiamond1() {
		SoundManager.PlaySoundUI("effect_button1");
		InappController.Buy("com.mirorex.gem.blitz.match3.rpg.150diamond");
	}
	void BuyDiamond2() {
		SoundManager.PlaySoundUI("effect_button1");
		InappController.Buy("com.mirorex.gem.blitz.match3.rpg.1000diamond");
	}
	void BuyDiamond3() {
		SoundManager.PlaySoundUI("effect_button1");
		InappController.Buy("com.mirorex.gem.blitz.match3.rpg.2500diamond");
	}
	void BuyDiamond4() {
		SoundManager.PlaySoundUI("effect_button1");
		InappController.Buy("com.mirorex.gem.blitz.match3.rpg.6000diamond");
	}
	void BuyPackage1() {
		SoundManager.PlaySoundUI("effect_button1");
		// Of the four packages, only this one writes packageID on popHeroChest, and it does so
		// before the coin check.
		popHeroChest.packageID = 1;
		if (GamePlayerPrefs.coin.Value >= 3000) {
			GamePlayerPrefs.coin.Value -= 3000;
			// The pair passed to GetDataHeroByStar rises with each package: 1 and 3 here, then 2
			// and 4, 3 and 5, and 4 and 6. Init runs before OpenDialog, so the chest dialog opens
			// with this result already set.
			popChestOpen.Init(GameData.instance.GetDataHeroByStar(1, 3));
			popChestOpen.OpenDialog();
		} else {
			OnSwitchTab(1);
		}
	}
	void BuyPackage2() {
		SoundManager.PlaySoundUI("effect_button1");
		if (GamePlayerPrefs.coin.Value >= 10000) {
			GamePlayerPrefs.coin.Value -= 10000;
			popChestOpen.Init(GameData.instance.GetDataHeroByStar(2, 4));
			popChestOpen.OpenDialog();
		} else {
			OnSwitchTab(1);
		}
	}
	void BuyPackage3() {
		SoundManager.PlaySoundUI("effect_button1");
		// Packages 3 and 4 charge diamonds (300 and 1000) rather than coins, so a shortfall
		// switches to tab index 2 instead of 1.
		if (GamePlayerPrefs.diamond.Value >= 300) {
			GamePlayerPrefs.diamond.Value -= 300;
			popChestOpen.Init(GameData.instance.GetDataHeroByStar(3, 5));
			popChestOpen.OpenDialog();
		} else {
			OnSwitchTab(2);
		}
	}
	void BuyPackage4() {
		SoundManager.PlaySoundUI("effect_button1");
		if (GamePlayerPrefs.diamond.Value >= 1000) {
			GamePlayerPrefs.diamond.Value -= 1000;
			popChestOpen.Init(GameData.instance.GetDataHeroByStar(4, 6));
			popChestOpen.OpenDialog();
		} else {
			OnSwitchTab(2);
		}
	}

}
