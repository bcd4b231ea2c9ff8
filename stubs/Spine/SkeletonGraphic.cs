// Stand-in for Spine.Unity.SkeletonGraphic: a UI skeleton whose AnimationState advances on the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        private static readonly List<SkeletonGraphic> playing = new List<SkeletonGraphic>();

        [NonSerialized] private Spine.AnimationState state;

        static SkeletonGraphic()
        {
            Engine.Ticked += (scaled, unscaled) =>
            {
                foreach (var skeleton in playing.ToArray())
                    if (skeleton == null)
                        playing.Remove(skeleton);
                    else if (skeleton.isActiveAndEnabled)
                    {
                        try
                        {
                            // This always advances by scaled time; the real component uses
                            // unscaled time when its unscaledTime field is set.
                            skeleton.state.Update(scaled);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }
                    }
            };
            Engine.Resetting += () => playing.Clear();
        }

        /// <summary>Created on first use; a clone gets its own.</summary>
        public Spine.AnimationState AnimationState
        {
            get
            {
                if (state == null)
                {
                    state = new Spine.AnimationState();
                    playing.Add(this);
                }
                return state;
            }
        }
    }
}
