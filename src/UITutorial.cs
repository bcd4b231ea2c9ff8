/*
 * Points a finger at a world position for a tutorial step and runs that step's callbacks when
 * tapped. SetTutorial places the finger on the canvas and picks its style. Clicked later runs the
 * action, then hides the tutorial and runs the completion callback.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UITutorial : MonoBehaviour {

    [SerializeField]
    Canvas canvas;

    [SerializeField]
    RectTransform finger;

    [SerializeField]
    GameObject fingerImage;

    [SerializeField]
    GameObject fingerAnimate;

    [SerializeField]
    Button btnFinger;

    BaseTutorial _baseTutorial;
    System.Action _action;
    System.Action _complete;

    void Start () {

    }

    public void Clicked () {
        // The action runs even when no tutorial is set, but hiding and completion need one.
        if (_action != null) {
            _action ();
        }

        if (_baseTutorial != null) {
            _baseTutorial.Hide ();
            if (_complete != null) {
                _complete ();
            }
        }
    }

    public void SetTutorial (BaseTutorial baseTutorial, System.Action action, Vector3 position, System.Action complete = null, int type = 0) {
        _baseTutorial = baseTutorial;
        _action = action;
        _complete = complete;
        finger.anchoredPosition = canvas.WorldToCanvas (position);
        // An earlier bob is stopped back at its start, so tweens never stack.
        fingerImage.transform.DORewind ();
        fingerImage.transform.DOKill ();

        // Type 0 shows the animated finger. Type 1 bobs it down one tile and type 2 slides it
        // right one tile.
        if (type == 0) {
            fingerImage.SetActive (false);
            fingerAnimate.SetActive (true);
        } else {
            fingerImage.SetActive (true);
            fingerAnimate.SetActive (false);
            var fingerTrans = fingerImage.GetComponent<RectTransform> ();
            if (type == 1) {
                // A loop count of -1 repeats forever, jumping back to the start every 0.75s.
                fingerTrans.DOLocalMoveY (fingerTrans.anchoredPosition.y - Board.TILE_HEIGHT, .75f).SetEase (Ease.Linear).SetLoops (-1, LoopType.Restart);
            } else if (type == 2) {
                fingerTrans.DOLocalMoveX (fingerTrans.anchoredPosition.x + Board.TILE_WIDTH, .75f).SetEase (Ease.Linear).SetLoops (-1, LoopType.Restart);
            }
        }
    }
}
