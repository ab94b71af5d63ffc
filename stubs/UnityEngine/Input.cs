// Stand-in for Unity's Input: keys pressed and touches begun through Engine.PressKey / Engine.PointerDown count for the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, P = 112 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch { public TouchPhase phase; }

    public static class Input
    {
        static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        static bool nextTouch, touch, held;

        // no pointer positions are given: the pointer stays at the middle of the screen
        public static Vector3 mousePosition { get { return new Vector3(Screen.width / 2f, Screen.height / 2f, 0f); } }
        public static bool GetMouseButton(int button) { return button == 0 && (held || touch); }

        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static int touchCount { get { return touch ? 1 : 0; } }
        public static Touch GetTouch(int index)
        {
            if (index >= touchCount) throw new System.ArgumentException("Index out of bounds.");
            return new Touch { phase = TouchPhase.Began };
        }
        // a touch is also seen as the left mouse button, as Unity simulates by default
        public static bool GetMouseButtonDown(int button) { return touch && button == 0; }

        internal static void Press(KeyCode key) { nextKeys.Add(key); }
        internal static void Touch() { nextTouch = true; held = true; }
        internal static void Release() { held = false; }
        internal static void BeginFrame() { keys.UnionWith(nextKeys); nextKeys.Clear(); touch = nextTouch; nextTouch = false; }
        internal static void EndFrame() { keys.Clear(); touch = false; }
        internal static void Clear() { nextKeys.Clear(); nextTouch = held = false; EndFrame(); }
    }
}
