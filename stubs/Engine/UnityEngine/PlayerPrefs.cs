// Stand-in for the engine (UnityEngine): PlayerPrefs, kept in PlayerPrefs.json in Application.persistentDataPath and written on every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // key -> [type ("i", "f" or "s"), value as invariant text]
        static Dictionary<string, string[]> prefs;
        static readonly object gate = new object();

        /// <summary>
        /// Unity keeps these values in a platform store, such as the registry on Windows or
        /// SharedPreferences on Android, and not in a file under persistentDataPath.
        /// </summary>
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string[]> Prefs
        {
            get
            {
                if (prefs == null)
                    prefs = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : new Dictionary<string, string[]>();
                return prefs;
            }
        }

        static void Set(string key, string type, string value)
        {
            lock (gate) { Prefs[key] = new[] { type, value }; Write(); }
        }

        static string Get(string key, string type)
        {
            lock (gate) return Prefs.TryGetValue(key, out string[] e) && e[0] == type ? e[1] : null;
        }

        // Written to a temporary file first, so a killed process leaves the previous file whole.
        static void Write()
        {
            string tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(prefs));
            File.Move(tmp, FilePath, true);
        }

        public static void SetInt(string key, int value) => Set(key, "i", value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, "f", value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s", value);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, "i") is string v ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, "f") is string v ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Get(key, "s") ?? defaultValue;

        public static bool HasKey(string key)
        {
            lock (gate) return Prefs.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (gate) if (Prefs.Remove(key)) Write();
        }
    }
}
