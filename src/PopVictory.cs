/*
 * A victory popup that shows the defeated monster playing its victory animation and lets the
 * player capture or release it before UIManager shows the win popup. Init must set dataHero before
 * OnOpen, which loads the prefab named by that id from the monster_ingame resources folder.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;

public class PopVictory : PopBase {
	[SerializeField] Transform skeletonRoot;
	[SerializeField] Button btnCapture;
	[SerializeField] Button btnRelease;
	[SerializeField] TextMeshProUGUI txtName;
	DataHeroes dataHero;
	private void Start() {
		btnCapture.onClick.AsObservable().Subscribe(_ => {//show popWin
			SoundManager.PlaySoundUI("effect_capture");
			HeroPrefs boss = GameData.instance.GetHeroPrefsById(dataHero.id);
			// Capturing only unlocks a hero that is still locked, and starts it at level 1. An
			// already unlocked hero keeps its level.
			if (boss.unlock == 0) { boss.unlock = 1; boss.level = 1; }
			UIManager.instance.ShowPopWin();
			CloseDialog();
		});

		btnRelease.onClick.AsObservable().Subscribe(_ => {//show popWin without capture
			SoundManager.PlaySoundUI("effect_discard");
			UIManager.instance.ShowPopWin();
			CloseDialog();
		});
	}

	public void Init(DataHeroes dataHero)
	{
		this.dataHero = dataHero;
	}
	public override void OnOpen()
	{
		GameObject monster = Instantiate(Resources.Load<GameObject>("monster_ingame/" + dataHero.id));
		monster.transform.SetParent(skeletonRoot, false);
		monster.transform.localPosition = Vector2.zero;
		monster.GetComponent<MonsterBase>().SetAnimation("victory", true);
		// Once the looping victory animation is started, the MonsterBase component is removed, and
		// the spawned object stays under skeletonRoot.
		if (monster.GetComponent<MonsterBase>())
			Destroy(monster.GetComponent<MonsterBase>());
		txtName.text = dataHero.namae;
	}

	public override void OnClose()
	{
		int childSize = skeletonRoot.childCount;
		for (int i = 0; i < childSize; i++) {
			if(skeletonRoot.GetChild(i).GetComponent<MonsterBase>())
				Destroy(skeletonRoot.GetChild(i).GetComponent<MonsterBase>());
		}
	}
}
