// Stand-in for DOTween's core (DG.Tweening): Tween, Tweener, Ease, LoopType, TweenCallback, DOTween, driven by Engine.Ticked.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// DOTween's Ease has many more curves; a tween here only ever evaluates these.
    /// </summary>
    public enum Ease { Unset, Linear, InQuad, OutQuad, InQuart, InBack, OutBack }

    public enum LoopType { Restart, Yoyo }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal float delay;
        internal bool unscaled;
        internal TweenCallback onComplete;
        internal bool killed;
        internal UnityEngine.Object target;
        internal float duration;
        private float elapsed;
        private bool started;

        internal Tween() { DOTween.Add(this); }

        /// <summary>Captures the start value when the tween starts (after its delay).</summary>
        internal abstract void Begin();

        /// <summary>Applies the eased position 0..1 of the current cycle.</summary>
        internal abstract void Apply(float t);

        internal void Update(float dt)
        {
            if (target is null ? false : target == null)
            {
                killed = true;
                return;
            }
            if (delay > 0)
            {
                delay -= dt;
                if (delay > 0)
                    return;
                dt = -delay;
                delay = 0;
            }
            if (!started)
            {
                started = true;
                Begin();
            }
            elapsed += dt;
            int cycle = duration <= 0 ? int.MaxValue : (int)(elapsed / duration);
            if (loops >= 0 && cycle >= loops)
            {
                Complete();
                return;
            }
            float t = (elapsed - cycle * duration) / duration;
            Apply(Evaluate(loopType == LoopType.Yoyo && cycle % 2 == 1 ? 1 - t : t));
        }

        internal void Complete()
        {
            if (!started)
            {
                started = true;
                Begin();
            }
            Apply(Evaluate(loopType == LoopType.Yoyo && loops > 0 && loops % 2 == 0 ? 0 : 1));
            killed = true;
            onComplete?.Invoke();
        }

        /// <summary>Back to the start value (every ease starts at 0) and the first cycle.</summary>
        internal void Rewind()
        {
            // Unlike DOTween's Rewind, this leaves the tween playing and does not restore a delay
            // that has already run out.
            if (started)
                Apply(0);
            elapsed = 0;
        }

        private float Evaluate(float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InQuart: return t * t * t * t;
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                default: return -t * (t - 2);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void SetFrom();
    }

    /// <summary>A tween of one value through a getter and setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private T start, end;
        private bool fromSet;

        internal ValueTweener(UnityEngine.Object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Begin()
        {
            if (!fromSet)
                start = getter();
        }

        internal override void SetFrom()
        {
            start = end;
            end = getter();
            fromSet = true;
            setter(start);
        }

        internal override void Apply(float t) { setter(lerp(start, end, t)); }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.Ticked += Tick;
            Engine.Resetting += () => tweens.Clear();
        }

        internal static void Add(Tween t) { tweens.Add(t); }

        private static void Tick(float scaled, float unscaled)
        {
            foreach (var t in tweens.ToArray())
                if (!t.killed)
                {
                    try
                    {
                        t.Update(t.unscaled ? unscaled : scaled);
                    }
                    catch (Exception e)
                    {
                        t.killed = true;
                        Debug.LogException(e);
                    }
                }
            tweens.RemoveAll(t => t.killed);
        }

        /// <summary>The live tweens of that target, for the target-based shortcuts.</summary>
        internal static List<Tween> Of(UnityEngine.Object target)
        {
            return tweens.FindAll(t => !t.killed && ReferenceEquals(t.target, target));
        }

        public static int KillAll(bool complete = false)
        {
            var all = tweens.ToArray();
            tweens.Clear();
            foreach (var t in all)
                t.Kill(complete);
            return all.Length;
        }
    }
}
