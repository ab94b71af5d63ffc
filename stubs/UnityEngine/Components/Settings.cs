// Stands in for Unity's RenderSettings, SystemInfo and Handheld: values kept for the code to read; vibrations are counted.
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Color ambientSkyColor;
        public static Color fogColor;
    }

    public static class SystemInfo
    {
        public static string deviceModel = System.Environment.MachineName;
        public static GraphicsDeviceType graphicsDeviceType = GraphicsDeviceType.Null;
    }

    public static class Handheld
    {
        // Stand-in only: how many times Vibrate was called.
        public static int vibrateCount;

        public static void Vibrate() { vibrateCount++; }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { Null, OpenGLES2 }
}

namespace UnityEngine.Serialization
{
    [System.AttributeUsage(System.AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : System.Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; private set; }
    }
}
