// Stand-in for the Unity player loop (stand-in only API): the host steps frames, resets the world, lists the roots.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Invocation
        {
            public double at;
            public MonoBehaviour owner;
            public string methodName;
            public Action action;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<MonoBehaviour> deferred = new List<MonoBehaviour>();
        internal static bool building;

        /// <summary>Per-frame hook (scaled dt, unscaled dt) that drives tweens and Spine tracks.</summary>
        public static event Action<float, float> Ticked;

        /// <summary>Raised by Reset so the tween and Spine stand-ins drop their state.</summary>
        internal static event Action Resetting;

        /// <summary>The live root GameObjects (active scene and DontDestroyOnLoad), in creation order.</summary>
        public static IEnumerable<GameObject> Roots
        {
            get { return objects.Where(g => !g.destroyed && !g.isPrefab && g.transform.parent == null).ToList(); }
        }

        private static IEnumerable<MonoBehaviour> Scripts()
        {
            return components.OfType<MonoBehaviour>().ToList();
        }

        /// <summary>One frame of dt seconds (before timeScale).</summary>
        public static void Step(float dt)
        {
            Time.Advance(dt);
            Input.Latch();

            for (bool any = true; any;)
            {
                any = false;
                foreach (var mb in Scripts())
                    if (!mb.started && mb.onEnabled && !mb.destroyed)
                    {
                        any = mb.started = true;
                        Lifecycle.Send(mb, "Start");
                    }
            }
            foreach (var mb in Scripts())
                if (mb.started && mb.onEnabled && !mb.destroyed)
                    Lifecycle.Send(mb, "Update");
            foreach (var mb in Scripts())
                if (mb.started && mb.onEnabled && !mb.destroyed)
                    Lifecycle.Send(mb, "FixedUpdate");
            Collider2D.CheckTriggers();

            foreach (var co in coroutines.ToArray())
            {
                if (!co.done && (co.owner.destroyed || !co.owner.gameObject.IsLive))
                    co.done = true;
                if (!co.done && co.Ready())
                    co.Advance();
            }
            coroutines.RemoveAll(c => c.done);

            foreach (var inv in invokes.ToArray())
                if (Time.timeAsDouble >= inv.at - 1e-6)
                {
                    invokes.Remove(inv);
                    if (inv.owner is null || !inv.owner.destroyed)
                        inv.action();
                }

            Ticked?.Invoke(Time.deltaTime, Time.unscaledDeltaTime);

            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var obj in list)
                    Lifecycle.DestroyNow(obj);
            }
            objects.RemoveAll(g => g.destroyed);
            components.RemoveAll(c => c.destroyed);
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);

            SceneManagement.SceneManager.ActivatePending();
        }

        /// <summary>The app goes away: OnApplicationPause(true) and OnApplicationQuit on live scripts, then PlayerPrefs are written.</summary>
        public static void Quit()
        {
            foreach (var mb in Scripts())
                if (mb.onEnabled && !mb.destroyed)
                {
                    var pause = Lifecycle.Find(mb.GetType(), "OnApplicationPause", 1);
                    if (pause != null)
                        Lifecycle.Call(mb, pause, true);
                    Lifecycle.Send(mb, "OnApplicationQuit");
                }
            PlayerPrefs.Save();
        }

        /// <summary>Ends everything at once: objects (also DontDestroyOnLoad ones), coroutines, invokes, tweens,
        /// Spine tracks, input, time, scene and prefab registries, PlayerPrefs cache.</summary>
        public static void Reset()
        {
            foreach (var go in objects)
                go.destroyed = true;
            foreach (var c in components)
                c.destroyed = true;
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            deferred.Clear();
            building = false;
            Collider2D.touching.Clear();
            Time.ResetClock();
            Input.ResetState();
            Screen.width = 720;
            Screen.height = 1280;
            Resources.registry.Clear();
            SceneManagement.SceneManager.ResetScenes();
            PlayerPrefs.ResetCache();
            EventSystems.EventSystem.currentSystem = null;
            Resetting?.Invoke();
        }

        /// <summary>Runs a scene builder with Awake/OnEnable deferred, then runs them in creation order.</summary>
        internal static void Build(Action build)
        {
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            var list = deferred.ToArray();
            deferred.Clear();
            foreach (var mb in list)
                Lifecycle.Refresh(mb);
        }
    }
}
