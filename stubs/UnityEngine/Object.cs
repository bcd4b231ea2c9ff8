// Stand-in for UnityEngine.Object: named engine object; a destroyed one compares == null and is false.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Uses the short type name, where Unity prints the full one, as in "Cube
        /// (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static T Instantiate<T>(T original) where T : Object { return Clone.Instantiate(original, null, false, true); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Clone.Instantiate(original, parent, false, false); }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return Clone.Instantiate(original, parent, worldPositionStays, false); }

        /// <summary>Deferred to the end of the frame (Engine.Step).</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null && !Engine.pendingDestroy.Contains(obj))
                Engine.pendingDestroy.Add(obj);
        }

        public static void Destroy(Object obj, float t)
        {
            Engine.invokes.Add(new Engine.Invocation { at = Time.timeAsDouble + t, action = () => Destroy(obj) });
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.dontDestroy = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            if (typeof(GameObject) == typeof(T))
                return Engine.objects.Where(g => g.IsLive).Cast<T>().ToArray();
            return Engine.components.Where(c => c.gameObject.IsLive && !c.destroyed).OfType<T>().ToArray();
        }
    }
}
