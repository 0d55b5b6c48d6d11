// Stand-in for Unity's UnityEngine.Input: the mouse buttons and keys of the current frame, as the
// engine driver sets them (Click, PressKey).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        /// <summary>
        /// Only Escape here; Unity's KeyCode has every key, Escape also 27.
        /// </summary>
        Escape = 27
    }

    public static class Input
    {
        internal static readonly bool[] held = new bool[3];
        internal static readonly bool[] released = new bool[3];
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static bool GetMouseButton(int button)
        {
            return held[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return released[button];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed.Contains(key);
        }

        // What happened in one frame does not last into the next.
        internal static void EndFrame()
        {
            released[0] = released[1] = released[2] = false;
            pressed.Clear();
        }

        internal static void Reset()
        {
            EndFrame();
            held[0] = held[1] = held[2] = false;
        }
    }
}
