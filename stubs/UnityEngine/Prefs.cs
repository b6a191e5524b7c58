// Part of the stand-in for the Unity engine: PlayerPrefs (a JSON file under Application.persistentDataPath) and Application.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Saved ints, floats and strings; kept in PlayerPrefs.json, read at launch, written by Save and at quit.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// Values are kept in a JSON file as pairs of type name and text, unlike Unity, which keeps
        /// PlayerPrefs in a per-platform store such as the registry on Windows.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FilePath)) return;
            var stored = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath));
            foreach (KeyValuePair<string, string[]> p in stored)
            {
                string v = p.Value[1];
                values[p.Key] = p.Value[0] switch
                {
                    "int" => int.Parse(v, CultureInfo.InvariantCulture),
                    "float" => float.Parse(v, CultureInfo.InvariantCulture),
                    _ => v,
                };
            }
        }

        /// <summary>Writes the values to the file.</summary>
        public static void Save()
        {
            var stored = new Dictionary<string, string[]>();
            foreach (KeyValuePair<string, object> p in values)
            {
                string type = p.Value is int ? "int" : p.Value is float ? "float" : "string";
                stored[p.Key] = new[] { type, Convert.ToString(p.Value, CultureInfo.InvariantCulture) };
            }
            File.WriteAllText(FilePath, JsonSerializer.Serialize(stored, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }

        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value ?? ""; }
    }

    /// <summary>The player's settings and paths.</summary>
    public static class Application
    {
        /// <summary>PERSISTENT_DATA_PATH if set, else a folder under the local application data; created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    // This fixed folder name is used in place of Unity's path, which is built from
                    // the company and product names, and the folder is created on every read.
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static int targetFrameRate { get; set; } = -1;
        public static bool isPlaying => true;

        /// <summary>Prints "OpenURL url".</summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
    }
}
