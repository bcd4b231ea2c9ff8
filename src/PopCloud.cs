using UnityEngine;
using DG.Tweening;

/// <summary>
/// Cloud transition played when the map switches between Easy and Hard.
/// </summary>
public class PopCloud : MonoBehaviour
{
    [SerializeField] RectTransform cloud;

    /// <summary>
    /// The cloud crosses from left to right over one second, then hides again.
    /// </summary>
    public void Open()
    {
        cloud.gameObject.SetActive(true);
        cloud.anchoredPosition = new Vector2(-1500, 0);
        cloud.DOAnchorPos(new Vector2(1500, 0), 1f).SetEase(Ease.Linear).OnComplete(() =>
        {
            cloud.gameObject.SetActive(false);
        });
    }
}
