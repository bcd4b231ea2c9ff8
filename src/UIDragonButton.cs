/*
 * Fills a dragon button as progress is added. Once it is full, a click spawns that dragon and
 * starts the fill over.
 */
using UnityEngine;
using UniRx;
using UnityEngine.UI;

public class UIDragonButton : MonoBehaviour {

    [SerializeField]
    int id;

    [SerializeField]
    Button button;

    [SerializeField]
    Image filled;

    [SerializeField]
    Image imgDragon;

    [SerializeField]
    Sprite spriteDragon0;

    [SerializeField]
    Sprite spriteDragon1;

    public ReactiveProperty<float> progressValue;

    void Awake () {
        progressValue = new ReactiveProperty<float> ();
    }

    void Start () {

        imgDragon.sprite = spriteDragon0;

        // Every change of progressValue updates the fill and may swap in the ready sprite.
        progressValue.Subscribe ((value) => {
            OnPregress (value);
        });

        button.onClick.AsObservable ().Subscribe (_ => {
            // Clicks below full do nothing. A full click resets the value to zero and spawns the
            // dragon with this button's id.
            if (progressValue.Value >= 1.0f) {
                progressValue.Value = 0;
                imgDragon.sprite = spriteDragon0;

                GameManager.instance.SpawnDragon (id);
            }
        });
    }

    void OnPregress (float value) {
        filled.fillAmount = value;
        if (filled.fillAmount >= 1.0f) {
            // Overshoot is held at full, so 0.8 plus 0.5 becomes 1.
            progressValue.Value = 1;
            imgDragon.sprite = spriteDragon1;
        }

    }

    public void SetValue (float value) {
        progressValue.Value += value;
    }

}
