using UnityEngine;
using UnityEngine.UI;
using UniRx;

/// <summary>
/// Confirms adding an empty head slot to the current tab of PopHero. Either button destroys it.
/// </summary>
public class PopAddConfirm : MonoBehaviour
{
    [SerializeField] Button btnConfirm;
    [SerializeField] Button btnClose;

    PopHero popHero;

    private void Start()
    {
        btnConfirm.onClick.AsObservable().Subscribe(_ =>
        {
            SoundManager.PlaySoundUI("effect_button1");
            popHero.AddNewHeadHorizontal();
            Destroy(gameObject);
        });
        btnClose.onClick.AsObservable().Subscribe(_ =>
        {
            SoundManager.PlaySoundUI("effect_button1");
            Destroy(gameObject);
        });
    }

    public void SetReference(PopHero popHero)
    {
        this.popHero = popHero;
    }
}
