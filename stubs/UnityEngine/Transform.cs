// Stand-in for UnityEngine.Transform and RectTransform: hierarchy, sibling order, translation and scale (rotation is only recorded).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        /// <summary>Only the z angle Rotate adds up; it does not affect positions.</summary>
        public Vector3 localEulerAngles { get; set; }

        public Transform parent { get { return parentTransform; } set { SetParent(value, true); } }
        public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 lossyScale { get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
            set { localPosition = parentTransform == null ? value : Divide(value - parentTransform.position, parentTransform.lossyScale, localPosition); }
        }

        private static Vector3 Divide(Vector3 v, Vector3 s, Vector3 fallback)
        {
            return new Vector3(s.x == 0 ? fallback.x : v.x / s.x, s.y == 0 ? fallback.y : v.y / s.y, s.z == 0 ? fallback.z : v.z / s.z);
        }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            bool wasLive = gameObject.IsLive;
            Vector3 worldPos = position, worldScale = lossyScale;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                localScale = p == null ? worldScale : Divide(worldScale, p.lossyScale, localScale);
                position = worldPos;
            }
            if (wasLive != gameObject.IsLive)
                Lifecycle.RefreshTree(gameObject);
        }

        public void Rotate(float x, float y, float z) { localEulerAngles += new Vector3(x, y, z); }
        public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null)
                return;
            var list = parentTransform.children;
            list.Remove(this);
            list.Insert(System.Math.Clamp(index, 0, list.Count), this);
        }

        /// <summary>The child at a name path ("a/b"), or null.</summary>
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
                if ((t = t?.children.Find(c => c.name == part)) == null)
                    return null;
            return t;
        }

        /// <summary>This transform and everything under it, parent first.</summary>
        internal IEnumerable<Transform> Tree()
        {
            yield return this;
            foreach (var child in children.ToArray())
                foreach (var t in child.Tree())
                    yield return t;
        }

        internal void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            localEulerAngles = other.localEulerAngles;
            parentTransform = other.parentTransform;
            children.AddRange(other.children);
            foreach (var child in children)
                child.parentTransform = this;
            if (parentTransform != null)
                parentTransform.children[parentTransform.children.IndexOf(other)] = this;
        }
    }

    /// <summary>anchoredPosition is the local position's x and y.</summary>
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
