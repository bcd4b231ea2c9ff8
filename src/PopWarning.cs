/*
 * Fades the warning image toward 0.5 alpha and back three times, using six 0.25 s yoyo loops, then
 * destroys its own GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PopWarning : MonoBehaviour {
	[SerializeField] private Image warning;
	private void Start() {
		warning.DOFade(.5f, .25f).SetEase(Ease.Linear).SetLoops(6, LoopType.Yoyo).OnComplete(() => {
			Destroy(gameObject);
		});
	}
}
