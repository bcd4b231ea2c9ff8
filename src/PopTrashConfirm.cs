/*
 * A confirmation popup whose confirm handler calls TrashOptions on the PopHeroDetail given through
 * SetReference, so SetReference must run before confirm is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class PopTrashConfirm : PopConfirmBase {
	HeroPrefs heroPrefs;
	PopHeroDetail popHeroDetail;
	bool isConfirm;
	public void SetReference(PopHeroDetail popHeroDetail, HeroPrefs heroPrefs) {
		this.popHeroDetail = popHeroDetail;
		this.heroPrefs = heroPrefs;
	}
	public override void OnClickConfirm() {
		isConfirm = true;
		popHeroDetail.TrashOptions();
	}
	public override void OnClose() {
	}
}
