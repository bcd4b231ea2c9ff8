using UnityEngine;
using DG.Tweening;

/// <summary>
/// On each fence's parent object: shakes the fence when a monster hits it.
/// </summary>
public class EfxFence : MonoBehaviour
{
    public void DoShake(RectTransform fence)
    {
        fence.DOShakePosition(0.5f, 10f, 30);
    }
}
