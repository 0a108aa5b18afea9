// Stand-in for UnityEngine.PlayerPrefs: real, kept in prefs.json in the data folder, written on Save() and when the program ends.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> prefs = new Dictionary<string, JsonElement>();
        static string File { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

        /// <summary>
        /// Nothing is read until Load runs; Unity's PlayerPrefs hold the saved values without any
        /// such call.
        /// </summary>
        public static void Load()
        {
            prefs = System.IO.File.Exists(File)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(System.IO.File.ReadAllText(File))
                : new Dictionary<string, JsonElement>();
        }
        public static void Save() { System.IO.File.WriteAllText(File, JsonSerializer.Serialize(prefs, new JsonSerializerOptions { WriteIndented = true })); }
        public static IEnumerable<KeyValuePair<string, JsonElement>> All() { return prefs; }

        static void Set(string key, object v) { prefs[key] = JsonSerializer.SerializeToElement(v); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return prefs.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int i) ? i : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return prefs.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetSingle() : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            return prefs.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }
        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static void DeleteKey(string key) { prefs.Remove(key); }
        public static void DeleteAll() { prefs.Clear(); }
    }
}
