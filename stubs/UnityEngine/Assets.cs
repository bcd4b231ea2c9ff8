// Stand-in for Unity's asset and rendering types: Sprite, Material, SpriteRenderer, Canvas, CanvasGroup, AnimationCurve.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>Public in the stand-in: placeholder art.</summary>
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        /// <summary>Public in the stand-in: a placeholder material.</summary>
        public Material(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Keys evaluated linearly, clamped outside; length is the number of keys, as in Unity.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

        public int length { get { return keys.Length; } }

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
                return 0;
            var k = keys.OrderBy(x => x.time).ToArray();
            if (time <= k[0].time)
                return k[0].value;
            for (int i = 1; i < k.Length; i++)
                if (time <= k[i].time)
                    return k[i - 1].value + (k[i].value - k[i - 1].value) * (time - k[i - 1].time) / (k[i].time - k[i - 1].time);
            return k[k.Length - 1].value;
        }
    }
}
