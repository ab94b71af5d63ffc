// Stands in for CodeStage Anti-Cheat Toolkit's ObscuredPrefs: stores values plain through UnityEngine.PlayerPrefs.
using UnityEngine;

namespace CodeStage.AntiCheat.Storage
{
    public static class ObscuredPrefs
    {
        /// <summary>Kept as set; values are stored plain in this stand-in.</summary>
        public static string CryptoKey { get; set; }

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
        }

        public static string GetString(string key)
        {
            return PlayerPrefs.GetString(key, string.Empty);
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(key);
        }

        public static void Save()
        {
            PlayerPrefs.Save();
        }
    }
}
