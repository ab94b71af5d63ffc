// Stand-in for Unity's Screen: a portrait phone screen whose size SetResolution changes.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static float dpi { get { return 420f; } }
        public static int sleepTimeout { get; set; } = -2;
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
        internal static void Reset() { width = 1080; height = 1920; sleepTimeout = -2; }
    }
}
