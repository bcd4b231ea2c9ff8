// Stand-in for UnityEngine.SceneManagement: scenes are builders the host registers by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static string activeName = "";
        private static AsyncOperation pending;
        private static string pendingName;

        /// <summary>Stand-in only: build creates the objects the scene file would hold.</summary>
        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static Scene GetActiveScene() { return new Scene { name = activeName }; }

        /// <summary>Destroys the current scene's objects (not DontDestroyOnLoad ones) and builds the named scene now.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!scenes.TryGetValue(sceneName, out var build))
                throw new ArgumentException("Scene '" + sceneName + "' is not registered.");
            foreach (var root in Engine.Roots.Where(g => !g.dontDestroy))
                Lifecycle.DestroyNow(root);
            activeName = sceneName;
            Engine.Build(build);
        }

        /// <summary>Loads at the end of the frame; progress holds at 0.9 while allowSceneActivation is false.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            pending = new AsyncOperation();
            pendingName = sceneName;
            return pending;
        }

        internal static void ActivatePending()
        {
            if (pending == null)
                return;
            pending.progress = 0.9f;
            if (!pending.allowSceneActivation)
                return;
            var op = pending;
            pending = null;
            LoadScene(pendingName);
            op.progress = 1f;
            op.isDone = true;
        }

        internal static void ResetScenes()
        {
            scenes.Clear();
            activeName = "";
            pending = null;
        }
    }
}
