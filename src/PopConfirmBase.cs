using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;

/// <summary>
/// Base of the confirm prefabs. Callers only instantiate it and call SetReference, so it opens
/// itself, and it destroys its own GameObject once the close animation ends.
/// </summary>
public class PopConfirmBase : PopBase
{
    [SerializeField]
    Button btnConfirm;

    [SerializeField]
    Button btnClose;

    private void Start()
    {
        OpenDialog();

        btnConfirm.onClick.AsObservable().Subscribe(_ =>
        {
            SoundManager.PlaySoundUI("effect_button1");
            OnClickConfirm();
            CloseDialog();
        });
        btnClose.onClick.AsObservable().Subscribe(_ =>
        {
            SoundManager.PlaySoundUI("effect_button1");
            CloseDialog();
        });
    }

    public virtual void OnClickConfirm()
    {
    }

    public override void CloseDialog()
    {
        root.DOScale(0, 0.25f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
        {
            panel.DOFade(0, 0.5f).SetUpdate(true).OnComplete(() =>
            {
                OnClose();
                Destroy(gameObject);
            });
        });
    }
}
