/*
 * Shows a floating damage number that pops, rises and fades, and then destroys its own object.
 */
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HitTextScript : MonoBehaviour {

    [SerializeField]
    RectTransform uTransforms;

    [SerializeField]
    TextMeshProUGUI txtHit;
    StringBuilder builtString;
    Color color;
    Vector2 offset;

    void Awake () {
        color = new Color (1, 1, 1, 0);
        offset = new Vector2 (0, 125);

        builtString = new StringBuilder ();
        // The text starts with a minus, so SetHitToText(35) shows -35. Each call appends to this
        // same builder.
        builtString.Append ("-");
    }

    public void SetHitToText (int hp) {
        builtString.Append (hp);
        txtHit.text = builtString.ToString ();

        uTransforms.DOScale (1.25f, .25f).SetLoops (2, LoopType.Yoyo);
        uTransforms.DOAnchorPos (uTransforms.anchoredPosition + offset, .5f).SetDelay (.25f);
        // The text fades toward transparent white from 0.5s to 1.5s, and then the object is
        // removed.
        txtHit.DOColor (color, 1).SetDelay (.5f).OnComplete (() => {
            Destroy (this.gameObject);
        });

    }
}
