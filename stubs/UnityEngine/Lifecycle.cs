// Stand-in for the engine's message calls (Awake, OnEnable, Start, Update, OnDisable, OnDestroy...), found by reflection.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private static readonly ConcurrentDictionary<(Type, string, int), MethodInfo> cache = new ConcurrentDictionary<(Type, string, int), MethodInfo>();

        /// <summary>The most derived instance method of that name and parameter count, private or public.</summary>
        internal static MethodInfo Find(Type type, string name, int parameters)
        {
            return cache.GetOrAdd((type, name, parameters), key =>
            {
                for (var t = key.Item1; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == key.Item2 && x.GetParameters().Length == key.Item3);
                    if (m != null)
                        return m;
                }
                return null;
            });
        }

        /// <summary>Calls the method; like Unity, an exception is logged and play goes on.</summary>
        internal static object Call(object target, MethodInfo method, params object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void Send(MonoBehaviour mb, string message)
        {
            var method = Find(mb.GetType(), message, 0);
            if (method == null)
                return;
            // Any message method that returns IEnumerator is run as a coroutine here; Unity does
            // this for Start but not for Awake or Update.
            if (Call(mb, method) is System.Collections.IEnumerator routine)
                mb.StartCoroutine(routine);
        }

        /// <summary>Brings Awake/OnEnable/OnDisable up to date with the object's state (deferred while a scene is built).</summary>
        internal static void Refresh(MonoBehaviour mb)
        {
            if (Engine.building)
            {
                if (!Engine.deferred.Contains(mb))
                    Engine.deferred.Add(mb);
                return;
            }
            if (mb.destroyed)
                return;
            if (mb.gameObject.IsLive && !mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            bool live = mb.gameObject.IsLive && !mb.destroyed;
            if (live && mb.enabledFlag && !mb.onEnabled)
            {
                mb.onEnabled = true;
                Send(mb, "OnEnable");
            }
            else if (!(live && mb.enabledFlag) && mb.onEnabled)
            {
                mb.onEnabled = false;
                Send(mb, "OnDisable");
            }
            if (!live)
                mb.StopAllCoroutines();
        }

        internal static void RefreshTree(GameObject go)
        {
            foreach (var t in go.transform.Tree())
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    Refresh(mb);
        }

        /// <summary>Destroys now: OnDisable, then OnDestroy on the object and everything under it.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                var tree = go.transform.Tree().ToList();
                var scripts = tree.SelectMany(t => t.gameObject.components.OfType<MonoBehaviour>()).ToList();
                foreach (var mb in scripts)
                    if (mb.onEnabled)
                    {
                        mb.onEnabled = false;
                        Send(mb, "OnDisable");
                    }
                foreach (var mb in scripts)
                    if (mb.awoken)
                        Send(mb, "OnDestroy");
                go.transform.parentTransform?.children.Remove(go.transform);
                go.transform.parentTransform = null;
                foreach (var t in tree)
                {
                    t.gameObject.destroyed = true;
                    foreach (var c in t.gameObject.components)
                        c.destroyed = true;
                }
            }
            else if (obj is Component c)
            {
                // Destroying a Transform is ignored without a word here; Unity refuses it too but
                // logs an error.
                if (c is Transform)
                    return;
                if (c is MonoBehaviour mb)
                {
                    if (mb.onEnabled)
                    {
                        mb.onEnabled = false;
                        Send(mb, "OnDisable");
                    }
                    if (mb.awoken)
                        Send(mb, "OnDestroy");
                }
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
                obj.destroyed = true;
        }
    }
}
