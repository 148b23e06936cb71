// Stand-in for UnityEngine.PlayerPrefs (Unity engine, not available here): real saved settings, kept
// as JSON in a file under the user's data folder (filePath points it elsewhere; tests use their own).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string s_filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin", "playerprefs.json");
        private static Dictionary<string, JsonElement> s_values;

        // Setting: the file that holds the values. Setting it reloads from that file.
        public static string filePath
        {
            get { return s_filePath; }
            set
            {
                s_filePath = value;
                s_values = null;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        /// <summary>
        /// SetInt, SetString and a DeleteKey that removes a key each rewrite the whole file at
        /// once, unlike Unity, which keeps changes in memory until PlayerPrefs.Save or quit. Save
        /// is private here.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void SetString(string key, string value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value ?? "");
            Save();
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
                Save();
        }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = File.Exists(s_filePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(s_filePath)) ?? new Dictionary<string, JsonElement>()
                        : new Dictionary<string, JsonElement>();
                }
                return s_values;
            }
        }

        private static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(s_filePath)));
            File.WriteAllText(s_filePath, JsonSerializer.Serialize(s_values));
        }
    }
}
