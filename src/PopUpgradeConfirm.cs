/*
 * A hero upgrade confirmation that animates itself in on Start, shows the price after
 * SetReference, and destroys its own GameObject once it closes. The price is CoinsUpgradeHero at
 * the hero's current level. It is paid in diamonds when the next level is a multiple of 5, and in
 * coins otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using UniRx;

public class PopUpgradeConfirm : MonoBehaviour {
	[SerializeField] Image panel;
	[SerializeField] Transform root;
	[SerializeField] TextMeshProUGUI txtMessage;
	[SerializeField] Button btnConfirm;
	[SerializeField] Button btnCancel;
	HeroPrefs heroPrefs;
	PopHeroDetail popHeroDetail;
	bool m_IsConfirm;
	private void OpenDialog() {
		m_IsConfirm = false;
		// From() makes the scale tween run from 0 up to the current scale. The panel fades to half
		// opacity only after that finishes.
		root.DOScale(0f, .25f).From().SetEase(Ease.OutBack).OnComplete(() => {
			panel.DOFade(.5f, .5f);
		});
	}
	private void CloseDialog() {
		root.DOScale(0f, .25f).SetEase(Ease.InBack).OnComplete(() => {
			panel.DOFade(0f, .5f).OnComplete(() => {
				Destroy(gameObject);
			});
		});
	}

	private void Start() {
		OpenDialog();

		btnConfirm.onClick.AsObservable().Subscribe(_ => {
			// Only the first confirm click acts, so a second click during the close animation
			// cannot charge twice. Example: at level 4, (4 + 1) % 5 == 0, so diamonds are charged.
			// At level 3, coins are charged.
			if (!m_IsConfirm) {//confirm click
				m_IsConfirm = true;
				if ((heroPrefs.level + 1) % 5 == 0) {
					if (GamePlayerPrefs.diamond.Value >= GameData.instance.CoinsUpgradeHero[heroPrefs.level]) {
						GamePlayerPrefs.diamond.Value -= GameData.instance.CoinsUpgradeHero[heroPrefs.level];
						SoundManager.PlaySound("effect_upgrade");
						heroPrefs.level += 1;
						popHeroDetail.UpgradeOptions();
					} else if (MapManager.instance != null) {
						MapManager.instance.OnClickAddDiamond();
					} else {
						LevelSceneManager.Instance.OnClickAddDiamond();
					}
				} else {
					if (GamePlayerPrefs.coin.Value >= GameData.instance.CoinsUpgradeHero[heroPrefs.level]) {
						GamePlayerPrefs.coin.Value -= GameData.instance.CoinsUpgradeHero[heroPrefs.level];
						SoundManager.PlaySound("effect_upgrade");
						heroPrefs.level += 1;
						popHeroDetail.UpgradeOptions();
					} else if (MapManager.instance != null) {
						MapManager.instance.OnClickAddCoin();
					} else {
						LevelSceneManager.Instance.OnClickAddCoin();
					}
				}
				CloseDialog();
			} 
		});
		btnCancel.onClick.AsObservable().Subscribe(_ => {
			SoundManager.PlaySoundUI("effect_button1");
			CloseDialog();
		});

		
	}

	private void SetMessage() {
		if (txtMessage != null) {
			if ((heroPrefs.level + 1) % 5 == 0) {
				txtMessage.text = string.Format("Are you sure you want to use {0} diamonds to upgrade this hero?",
					GameData.instance.CoinsUpgradeHero[heroPrefs.level]);
			} else {
				txtMessage.text = string.Format("Are you sure you want to use {0} coins to upgrade this hero?",
					GameData.instance.CoinsUpgradeHero[heroPrefs.level]);
			}
		}
	}
	public void SetReference(PopHeroDetail popHeroDetail, HeroPrefs heroPrefs) {
		this.popHeroDetail = popHeroDetail;
		this.heroPrefs = heroPrefs;
		SetMessage();
	}
}
