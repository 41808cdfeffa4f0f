// Stand-in for Unity's PlayerPrefs: typed values kept in memory and written to a JSON file the host names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private sealed class Store
        {
            [JsonPropertyName("int")] public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            [JsonPropertyName("float")] public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
            [JsonPropertyName("string")] public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        private static readonly object s_Lock = new object();
        private static Store s_Store = new Store();
        private static string s_File;
        private static readonly JsonSerializerOptions s_Json = new JsonSerializerOptions
        {
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        /// <summary>The JSON file Save() writes (null = memory only); setting it reads the file back when it exists.</summary>
        internal static string File
        {
            get => s_File;
            set
            {
                lock (s_Lock)
                {
                    s_File = value;
                    if (value != null && System.IO.File.Exists(value))
                        s_Store = JsonSerializer.Deserialize<Store>(System.IO.File.ReadAllText(value), s_Json) ?? new Store();
                }
            }
        }

        private static void Set(string key, Action<Store> put)
        {
            lock (s_Lock)
            {
                s_Store.Ints.Remove(key); s_Store.Floats.Remove(key); s_Store.Strings.Remove(key);
                put(s_Store);
            }
        }

        public static void SetInt(string key, int value) => Set(key, s => s.Ints[key] = value);
        public static void SetString(string key, string value) => Set(key, s => s.Strings[key] = value ?? "");

        /// <summary>The value stored under key as an int, else defaultValue (also when the key holds another type).</summary>
        public static int GetInt(string key, int defaultValue = 0) { lock (s_Lock) return s_Store.Ints.TryGetValue(key, out var v) ? v : defaultValue; }
        /// <summary>
        /// Unity's PlayerPrefs has SetFloat, but this stub has none, so floats only come from a
        /// file read through File.
        /// </summary>
        public static float GetFloat(string key, float defaultValue = 0f) { lock (s_Lock) return s_Store.Floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { lock (s_Lock) return s_Store.Strings.TryGetValue(key, out var v) ? v : defaultValue; }

        public static bool HasKey(string key)
        {
            lock (s_Lock) return s_Store.Ints.ContainsKey(key) || s_Store.Floats.ContainsKey(key) || s_Store.Strings.ContainsKey(key);
        }
        public static void DeleteAll() { lock (s_Lock) s_Store = new Store(); }

        /// <summary>Writes every pref to the file (when one is set).</summary>
        public static void Save()
        {
            lock (s_Lock)
            {
                if (s_File == null) return;
                var dir = Path.GetDirectoryName(Path.GetFullPath(s_File));
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                var tmp = s_File + ".tmp";
                System.IO.File.WriteAllText(tmp, JsonSerializer.Serialize(s_Store, s_Json));
                System.IO.File.Move(tmp, s_File, true);
            }
        }
    }
}
