// Stand-in for UnityEngine.PlayerPrefs: kept in <persistentDataPath>/playerprefs.json, written by
// Save and, like Unity on quit, when the engine is reset.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        private static Store cache;
        private static bool dirty;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Store Data
        {
            get
            {
                if (cache == null)
                    cache = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return cache;
            }
        }

        internal static void ResetCache()
        {
            if (dirty)
                Save();
            cache = null;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Data.floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || Data.floats.ContainsKey(key) || Data.strings.ContainsKey(key); }

        public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; dirty = true; }
        public static void SetFloat(string key, float value) { Remove(key); Data.floats[key] = value; dirty = true; }
        public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value; dirty = true; }

        public static void DeleteKey(string key)
        {
            Remove(key);
            dirty = true;
        }

        private static void Remove(string key)
        {
            Data.ints.Remove(key);
            Data.floats.Remove(key);
            Data.strings.Remove(key);
        }

        public static void DeleteAll()
        {
            cache = new Store();
            dirty = true;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
            dirty = false;
        }
    }
}
