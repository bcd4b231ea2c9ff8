// Stand-in for UnityEngine.Resources and TextAsset: assets the host registers, text files under <app>/Resources.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        /// <summary>Stand-in only: what a file under a Resources folder would hold at this path.</summary>
        public static void Register(string path, Object asset) { registry[path] = asset; }

        public static T Load<T>(string path) where T : Object
        {
            if (registry.TryGetValue(path, out var asset) && asset is T found && found != null)
                return found;
            if (!typeof(T).IsAssignableFrom(typeof(TextAsset)))
                return null;
            foreach (var ext in new[] { ".json", ".txt" })
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file))
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
            }
            return null;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }
}
