using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// A flying shot or gem: hero bullets fly in anchored space and remove themselves, boss bullets
/// fly in world space and are removed by the caller's callback.
/// </summary>
public class BulletBase : MonoBehaviour
{
    /// <summary>
    /// Flies straight to target (anchored position) at speed units a second, calls back on
    /// arrival and then destroys itself.
    /// </summary>
    public void MoveLinearAnchorPos(Vector2 target, Action callback, float speed)
    {
        RectTransform rt = GetComponent<RectTransform>();
        float time = Vector2.Distance(rt.anchoredPosition, target) / speed;
        rt.DOAnchorPos(target, time).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (callback != null)
            {
                callback();
            }
            Destroy(gameObject);
        });
    }

    /// <summary>
    /// Flies straight to target (world position) in time seconds and calls back; the caller
    /// destroys the bullet.
    /// </summary>
    public void ShootLinear(Vector2 target, float time, Action callback)
    {
        transform.DOMove(target, time).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// The z angle in degrees of the direction from one point to the other.
    /// </summary>
    public float AngleRotate(Vector2 from, Vector2 to)
    {
        return (float)(System.Math.Atan2(to.y - from.y, to.x - from.x) * 180.0 / System.Math.PI);
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
}
