// Stand-in for UnityEngine.GameObject: components, active state, tag; prefabs (CreatePrefab) live outside any scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool isPrefab;
        internal bool dontDestroy;
        private Transform transformComponent;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, components != null && components.Contains(typeof(RectTransform)))
        {
            foreach (var type in components)
                if (type != typeof(RectTransform) && type != typeof(Transform))
                    AddComponent(type);
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            transformComponent = rect ? new RectTransform() : new Transform();
            transformComponent.gameObject = this;
            components.Add(transformComponent);
            Engine.objects.Add(this);
            Engine.components.Add(transformComponent);
        }

        /// <summary>Stand-in only: an asset root outside any scene (a prefab); it and its children get no lifecycle calls.</summary>
        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, true) { isPrefab = true };
        }

        public Transform transform { get { return transformComponent; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted as a tag here, while Unity rejects tags not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy { get { return activeSelfFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public bool CompareTag(string tag) { return this.tag == tag; }

        /// <summary>In a scene (not under a prefab root), not destroyed and active in the hierarchy.</summary>
        internal bool InScene { get { return !transform.root.gameObject.isPrefab; } }
        internal bool IsLive { get { return !destroyed && activeInHierarchy && InScene; } }

        public void SetActive(bool value)
        {
            // On a destroyed object this quietly returns, where Unity throws a
            // MissingReferenceException.
            if (activeSelfFlag == value || destroyed)
                return;
            activeSelfFlag = value;
            Lifecycle.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform))
                return transform;
            if (type == typeof(RectTransform))
                return transform as RectTransform ?? ReplaceTransform();
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            Engine.components.Add(component);
            Serializer.ApplyDefaults(component);
            if (component is MonoBehaviour mb)
                Lifecycle.Refresh(mb);
            return component;
        }

        private RectTransform ReplaceTransform()
        {
            var old = transformComponent;
            var rect = new RectTransform { gameObject = this };
            rect.CopyFrom(old);
            components[components.IndexOf(old)] = rect;
            Engine.components.Add(rect);
            old.destroyed = true;
            transformComponent = rect;
            return rect;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.Tree().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.OfType<T>()).ToArray();
        }

        /// <summary>
        /// Matches the whole name only; Unity reads a name containing '/' as a path through the
        /// hierarchy, which this stub does not.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.FirstOrDefault(g => g.name == name && g.IsLive);
        }
    }
}
