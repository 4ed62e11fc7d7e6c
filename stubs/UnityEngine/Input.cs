/*
 * Stand-in for Unity's Input. The host program presses a key or touches the screen, for one frame.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        static bool _touched;

        public static int touchCount { get { return _touched ? 1 : 0; } }

        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }

        public static bool GetMouseButton(int button) { return button == 0 && _touched; }

        /// <summary>The game is driven by touch: no axis is ever held.</summary>
        public static float GetAxisRaw(string axisName) { return 0f; }

        /// <summary>Stand-in only: the key is down for the next frame.</summary>
        public static void PressKey(KeyCode key) { _down.Add(key); }

        /// <summary>Stand-in only: one finger touches the screen for the next frame.</summary>
        public static void Touch() { _touched = true; }

        internal static void EndFrame()
        {
            _down.Clear();
            _touched = false;
        }
    }
}
