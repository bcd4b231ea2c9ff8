// Stand-in for DOTween's shortcuts on Transform and on the UI (DOTweenModuleUI): the DO* methods src uses, DOKill and DORewind.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new ValueTweener<Vector3>(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration, Vector3.LerpUnclamped);
        }

        /// <summary>
        /// snapping is ignored in this stub; DOTween rounds the tweened values to integers when it
        /// is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector3>(target, () => target.position, v => target.position = v, endValue, duration, Vector3.LerpUnclamped);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<float>(target, () => target.localPosition.x,
                x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration, Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<float>(target, () => target.localPosition.y,
                y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration, Lerp);
        }

        /// <summary>Random x,y offsets around the start, fading out; ends where it started.</summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            // In this stub randomness is ignored, and each frame picks a fresh angle from a
            // generator seeded with vibrato, so every shake follows the same path; DOTween instead
            // moves through a set of shake points.
            var rng = new System.Random(vibrato);
            Vector3 origin = default;
            bool captured = false;
            int shakes = System.Math.Max(1, (int)(vibrato * duration));
            return new ValueTweener<float>(target, () => 0f, t =>
            {
                if (!captured)
                {
                    origin = target.localPosition;
                    captured = true;
                }
                float amount = t >= 1 ? 0 : strength * (fadeOut ? 1 - t : 1);
                double angle = rng.NextDouble() * 2 * System.Math.PI;
                target.localPosition = origin + new Vector3((float)System.Math.Cos(angle), (float)System.Math.Sin(angle), 0) * amount;
            }, 1f, duration, Lerp).SetEase(Ease.Linear);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.color.a,
                a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration, Lerp);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.alpha, a => target.alpha = a, endValue, duration, Lerp);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new ValueTweener<Color>(target, () => target.color, c => target.color = c, endValue, duration, Color.LerpUnclamped);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return new ValueTweener<float>(target, () => target.fillAmount, f => target.fillAmount = f, endValue, duration, Lerp);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new ValueTweener<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration,
                (a, b, t) => a + (b - a) * t);
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            var all = DOTween.Of(target);
            foreach (var t in all)
                t.Kill(complete);
            return all.Count;
        }

        /// <summary>
        /// includeDelay is ignored here and the tweens keep playing; DOTween's rewind also pauses
        /// them.
        /// </summary>
        public static int DORewind(this Component target, bool includeDelay = true)
        {
            var all = DOTween.Of(target);
            foreach (var t in all)
                t.Rewind();
            return all.Count;
        }

        private static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
    }
}
