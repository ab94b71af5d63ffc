// Stand-in for Unity's Time: fixed frames of 1/30 s, scaled by timeScale; the Engine advances it.
namespace UnityEngine
{
    public static class Time
    {
        internal static double now;     // kept in double so that long runs don't drift
        public static float time { get { return (float)now; } }
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        internal static int frameCount;
    }
}
