// Stand-in for Unity's coroutine types: YieldInstruction, Coroutine, WaitForSeconds, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    /// <summary>A running coroutine: a stack of IEnumerators (nested ones on top) and what it waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        private object waitFor;
        private int yieldFrame;
        private double resumeAt;

        internal bool Ready()
        {
            switch (waitFor)
            {
                case WaitForSeconds _: return Time.timeAsDouble >= resumeAt - 1e-6;
                case Coroutine c: return c.done;
                case AsyncOperation a: return a.isDone;
                default: return Time.frameCount > yieldFrame;
            }
        }

        /// <summary>Runs to the next yield.</summary>
        internal void Advance()
        {
            while (!done)
            {
                var top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (done || owner.destroyed)
                {
                    done = true;
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    done = stack.Count == 0;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitFor = top.Current;
                yieldFrame = Time.frameCount;
                if (waitFor is WaitForSeconds w)
                    resumeAt = Time.timeAsDouble + w.seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    /// <summary>A scene load; progress holds at 0.9 while allowSceneActivation is false.</summary>
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Unlike Unity's, there is no completed event or priority here.
        /// </summary>
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}
