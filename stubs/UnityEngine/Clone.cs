// Stand-in for Unity's Object.Instantiate: clones a GameObject tree with its components and remapped references.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class Clone
    {
        internal static T Instantiate<T>(T original, Transform parent, bool worldPositionStays, bool atOriginalWorld) where T : Object
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            var sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            // Other objects come back as they are, not copied; Unity's Instantiate clones any
            // Object, such as a Material or a ScriptableObject.
            if (sourceGo == null)
                return original;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(sourceGo.transform, map);
            root.gameObject.name = sourceGo.name + "(Clone)";
            root.localPosition = atOriginalWorld || worldPositionStays ? sourceGo.transform.position : sourceGo.transform.localPosition;

            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform))
                {
                    Serializer.CopyFields(c, pair.Value, map);
                    if (c is Behaviour b)
                        ((Behaviour)pair.Value).enabledFlag = b.enabledFlag;
                }

            if (parent != null)
            {
                root.parentTransform = parent;
                parent.children.Add(root);
                if (worldPositionStays)
                    root.position = sourceGo.transform.position;
            }
            Lifecycle.RefreshTree(root.gameObject);
            return (T)map[original];
        }

        private static Transform CloneTree(Transform source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.gameObject.name, source is RectTransform);
            go.activeSelfFlag = source.gameObject.activeSelfFlag;
            go.tag = source.gameObject.tag;
            go.layer = source.gameObject.layer;
            var t = go.transform;
            t.localPosition = source.localPosition;
            t.localScale = source.localScale;
            t.localEulerAngles = source.localEulerAngles;
            map[source.gameObject] = go;
            map[source] = t;
            foreach (var c in source.gameObject.components)
            {
                if (c is Transform)
                    continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                Engine.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.children)
            {
                var ct = CloneTree(child, map);
                ct.parentTransform = t;
                t.children.Add(ct);
            }
            return t;
        }
    }
}
