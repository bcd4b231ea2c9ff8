/*
 * Opens the hero detail popup for the hero this button was bound to through SetReference.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class UIHeroButton : MonoBehaviour {

    [HideInInspector]
    public PopHero popHero;

    [HideInInspector]
    public HeroPrefs heroPrefs;

    Button button;

    void Awake () {
        this.button = GetComponent<Button> ();
    }

    void Start () {
        button.onClick.AsObservable ().Subscribe (_ => {

            // Clicks before SetReference, or after ClearBase, are ignored.
            if (popHero != null && heroPrefs != null) {
                popHero.ShowPopHeroDetail (heroPrefs);
            }
        });
    }

    public void SetReference (PopHero popHero, HeroPrefs heroPrefs) {
        this.popHero = popHero;
        this.heroPrefs = heroPrefs;
    }

    /// <summary>
    /// Unbinds the button so that later clicks do nothing.
    /// </summary>
    public void ClearBase () {
        // The hero's selected flag is cleared before the reference is dropped.
        if (this.heroPrefs != null) {
            this.heroPrefs.selected = 0;
            this.heroPrefs = null;
        }

        if (this.popHero != null) {
            this.popHero = null;
        }
    }

}
