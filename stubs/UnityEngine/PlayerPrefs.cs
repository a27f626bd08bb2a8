// Stand-in for the Unity engine, which can't run here: saved preferences in one file beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Values live in memory; Save writes them all to one file, which the next run reads back.
    /// </summary>
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static Store store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();

        public static void SetInt(string key, int value) { store.Ints[key] = value; }
        public static void SetFloat(string key, float value) { store.Floats[key] = value; }
        public static void SetString(string key, string value) { store.Strings[key] = value; }

        public static int GetInt(string key, int defaultValue) { return Get(store.Ints, key, defaultValue); }
        public static float GetFloat(string key, float defaultValue) { return Get(store.Floats, key, defaultValue); }
        public static string GetString(string key, string defaultValue) { return Get(store.Strings, key, defaultValue); }

        static T Get<T>(Dictionary<string, T> values, string key, T defaultValue)
        {
            T value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Only this call writes the file, so values set since the last Save are lost when the
        /// program ends, unlike in Unity, which also saves them on quit.
        /// </summary>
        public static void Save()
        {
            File.WriteAllText(path, JsonSerializer.Serialize(store));
        }

        public static void DeleteAll()
        {
            store = new Store();
        }
    }
}
