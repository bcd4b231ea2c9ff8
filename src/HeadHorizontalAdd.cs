/*
 * Opens a confirmation popup on click and hands it the hero popup reference that SetupReference
 * stored earlier.
 */
using UnityEngine;

public class HeadHorizontalAdd : MonoBehaviour {

    [HideInInspector]
    Transform popCanvas;

    [HideInInspector]
    PopHero popHero;

    [SerializeField]
    GameObject popAdd;

    public void SetupReference (PopHero popHero, Transform canvas) {
        this.popHero = popHero;
        this.popCanvas = canvas;
    }

    public void OnClickAdd () {
        GameObject pa = Instantiate (popAdd);
        // SetupReference must run first. Passing false keeps the prefab's local layout under the
        // canvas.
        pa.transform.SetParent (popCanvas, false);

        PopAddConfirm popAddConfirm = pa.GetComponent<PopAddConfirm> ();
        popAddConfirm.SetReference (popHero);
    }
}
