// Stand-in for UnityEngine.JsonUtility: public fields to and from JSON, through System.Text.Json.
using System;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Public properties are written and read too, unlike Unity, which handles only serializable
    /// fields.
    /// </summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions _options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return obj == null ? string.Empty : JsonSerializer.Serialize(obj, obj.GetType(), _options);
        }

        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            return string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize(json, type, _options);
        }
    }
}
