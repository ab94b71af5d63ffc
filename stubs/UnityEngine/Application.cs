// Stand-in for Unity's Application (a desktop player): Quit sets Engine.QuitRequested; OpenURL is logged and kept in Engine.OpenedURLs; internetReachability is Wi-Fi until the host sets it; language from the process's culture.
using System;
using System.Globalization;

namespace UnityEngine
{
    public enum SystemLanguage { Chinese, English, Japanese, Korean, ChineseSimplified, ChineseTraditional, Unknown }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
        }
        public static string identifier { get { return "com.example.fishing"; } }
        // the app's writable folder: the PlayerPrefs folder (GAME_PREFS_DIR)
        public static string persistentDataPath { get { return PlayerPrefs.Folder; } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;   // the host's `network` command sets it

        public static SystemLanguage systemLanguage
        {
            get
            {
                var c = CultureInfo.CurrentUICulture;
                switch (c.TwoLetterISOLanguageName)
                {
                    case "ko": return SystemLanguage.Korean;
                    case "ja": return SystemLanguage.Japanese;
                    case "en": return SystemLanguage.English;
                    case "zh": return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); Engine.OpenedURLs.Add(url); }
        public static void Quit() { Engine.QuitRequested = true; }
    }
}
