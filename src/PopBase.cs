using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Base of the scene popups. They stay active and are hidden by their CanvasGroup. All tweens run
/// on unscaled time, because PopPause sets timeScale to 0 while it is open.
/// </summary>
public class PopBase : MonoBehaviour
{
    [SerializeField]
    protected Transform rootCanvas;

    [SerializeField]
    protected Transform root;

    [SerializeField]
    protected Image panel;

    [SerializeField]
    protected CanvasGroup canvasGroup;

    /// <summary>
    /// The root scales in from 0; OnOpen runs once it is in, then the panel fades to half opacity.
    /// </summary>
    public virtual void OpenDialog()
    {
        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;

        OnPreOpen();

        root.DOScale(0, 0.25f).From().SetEase(Ease.OutBack).SetUpdate(true).OnComplete(() =>
        {
            OnOpen();
            panel.DOFade(0.5f, 0.5f).SetUpdate(true);
        });
    }

    /// <summary>
    /// The root scales out, then the panel fades out; OnClose runs before the group is hidden.
    /// The root's scale is restored so the next From() scales in to full size.
    /// </summary>
    public virtual void CloseDialog()
    {
        root.DOScale(0, 0.25f).SetEase(Ease.InBack).SetUpdate(true).OnComplete(() =>
        {
            panel.DOFade(0, 0.5f).SetUpdate(true).OnComplete(() =>
            {
                OnClose();

                canvasGroup.alpha = 0;
                canvasGroup.interactable = false;
                canvasGroup.blocksRaycasts = false;
                root.localScale = Vector3.one;
            });
        });
    }

    public virtual void OnPreOpen()
    {
    }

    public virtual void OnOpen()
    {
    }

    public virtual void OnClose()
    {
    }
}
