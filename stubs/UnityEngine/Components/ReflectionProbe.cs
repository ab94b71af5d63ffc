// Stands in for Unity's ReflectionProbe: counts the bakes asked of it; nothing is rendered.
namespace UnityEngine
{
    public class ReflectionProbe : Behaviour
    {
        // Stand-in only: how many times RenderProbe was called (Unity returns a render id).
        public int renderCount { get; private set; }

        public int RenderProbe() { return ++renderCount; }
    }
}
