// Stand-in for Unity's PlayerPrefs: kept in memory and written by Save to prefs.json in the folder named by
// the GAME_PREFS_DIR environment variable (default: <user app data>/idle_fishing_game).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints;
        static Dictionary<string, string> strings;

        internal static string Folder
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_PREFS_DIR");
                return string.IsNullOrEmpty(dir)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "idle_fishing_game") : dir;
            }
        }
        static string FilePath { get { return Path.Combine(Folder, "prefs.json"); } }

        class Stored { public Dictionary<string, int> ints { get; set; } public Dictionary<string, string> strings { get; set; } }

        /// <summary>Stand-in only: forgets what is unsaved and reads the file again (after GAME_PREFS_DIR changed).</summary>
        public static void Reload()
        {
            ints = new Dictionary<string, int>();
            strings = new Dictionary<string, string>();
            if (!File.Exists(FilePath)) return;
            var s = JsonSerializer.Deserialize<Stored>(File.ReadAllText(FilePath));
            if (s?.ints != null) ints = s.ints;
            if (s?.strings != null) strings = s.strings;
        }
        static void Loaded() { if (ints == null) Reload(); }

        public static void Save()
        {
            Loaded();
            Directory.CreateDirectory(Folder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(new Stored { ints = ints, strings = strings }));
        }

        public static bool HasKey(string key) { Loaded(); return ints.ContainsKey(key) || strings.ContainsKey(key); }
        public static void DeleteKey(string key) { Loaded(); ints.Remove(key); strings.Remove(key); }
        public static void DeleteAll() { Loaded(); ints.Clear(); strings.Clear(); }

        public static int GetInt(string key) { Loaded(); return ints.TryGetValue(key, out var v) ? v : 0; }
        public static void SetInt(string key, int value) { Loaded(); strings.Remove(key); ints[key] = value; }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { Loaded(); return strings.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetString(string key, string value) { Loaded(); ints.Remove(key); strings[key] = value ?? ""; }
    }
}
