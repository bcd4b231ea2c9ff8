// Stand-in for UnityEngine.Application, RuntimePlatform and SystemLanguage.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

    public enum SystemLanguage { English = 10, Vietnamese = 39, Unknown = 42 }

    public static class Application
    {
        private static string dataPath;

        /// <summary>Settable in the stand-in; default from UNITY_PERSISTENT_DATA_PATH, else a folder under the temp dir.</summary>
        public static string persistentDataPath
        {
            get
            {
                return dataPath ?? Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                    ?? Path.Combine(Path.GetTempPath(), "unity-standin");
            }
            set { dataPath = value; }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>
        /// Fixed here; Unity reports the running platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static string identifier { get { return "com.example.game"; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "vi": return SystemLanguage.Vietnamese;
                    case "en": return SystemLanguage.English;
                    // Other languages give Unknown; Unity has values for many more.
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>
        /// Only prints; Unity opens the address.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
    }
}
