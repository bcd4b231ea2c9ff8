// Stand-in for UnityEngine.JsonUtility (System.Text.Json over public fields).
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            AllowTrailingCommas = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
        };

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
        /// <summary>
        /// Public properties are written too, which Unity's JsonUtility skips.
        /// </summary>
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
    }
}
