// Stand-in for Unity's orthographic Camera, Ray, RaycastHit, Physics.Raycast and the box colliders (3D and 2D triggers).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>The first enabled camera tagged "MainCamera" on an active scene object.</summary>
        public static Camera main
        {
            get { return Engine.components.OfType<Camera>().FirstOrDefault(c => !c.destroyed && c.isActiveAndEnabled && c.CompareTag("MainCamera")); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var pos = transform.position;
            return new Vector3(pos.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                pos.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, pos.z + p.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
        }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform { get { return collider?.transform; } }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public static class Physics
    {
        /// <summary>Hits the first enabled BoxCollider on an active scene object whose world box holds the ray origin's x,y.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default;
            foreach (var box in Engine.components.OfType<BoxCollider>().ToList())
            {
                if (box.destroyed || !box.enabled || !box.gameObject.IsLive)
                    continue;
                var scale = box.transform.lossyScale;
                var c = box.transform.position + Vector3.Scale(scale, box.center);
                var half = Vector3.Scale(scale, box.size) / 2;
                if (Mathf.Abs(ray.origin.x - c.x) <= Mathf.Abs(half.x) && Mathf.Abs(ray.origin.y - c.y) <= Mathf.Abs(half.y))
                {
                    hitInfo.collider = box;
                    return true;
                }
            }
            return false;
        }
    }

    public class Collider2D : Behaviour
    {
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal virtual bool Overlaps(Collider2D other) { return false; }

        /// <summary>Each newly overlapping pair of active enabled colliders calls OnTriggerEnter2D once on both objects.</summary>
        internal static void CheckTriggers()
        {
            var live = Engine.components.OfType<Collider2D>().Where(c => !c.destroyed && c.isActiveAndEnabled).ToList();
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                    if (live[i].Overlaps(live[j]))
                        now.Add((live[i], live[j]));
            foreach (var pair in now)
                if (!touching.Contains(pair))
                {
                    Enter(pair.Item1, pair.Item2);
                    Enter(pair.Item2, pair.Item1);
                }
            touching.Clear();
            touching.UnionWith(now);
        }

        private static void Enter(Collider2D self, Collider2D other)
        {
            if (self.destroyed)
                return;
            foreach (var mb in self.gameObject.components.OfType<MonoBehaviour>().ToArray())
            {
                var method = Lifecycle.Find(mb.GetType(), "OnTriggerEnter2D", 1);
                if (method != null && !mb.destroyed)
                    Lifecycle.Call(mb, method, other);
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset { get; set; }
        public Vector2 size { get; set; } = Vector2.one;

        internal override bool Overlaps(Collider2D other)
        {
            if (!(other is BoxCollider2D b))
                return false;
            GetBox(out var c1, out var h1);
            b.GetBox(out var c2, out var h2);
            return Mathf.Abs(c1.x - c2.x) < h1.x + h2.x && Mathf.Abs(c1.y - c2.y) < h1.y + h2.y;
        }

        private void GetBox(out Vector3 center, out Vector3 half)
        {
            var scale = transform.lossyScale;
            center = transform.position + Vector3.Scale(scale, offset);
            half = Vector3.Scale(scale, size) / 2;
            half = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), 0);
        }
    }
}
