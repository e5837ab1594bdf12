// Stand-in for Unity's JsonUtility, on System.Text.Json (public fields, as Unity serializes them).
using System.Text.Json;

namespace UnityEngine {
    public static class JsonUtility {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json) {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }
}
