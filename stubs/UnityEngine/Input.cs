/*
 * Stand-in for Unity's Input. The host program presses a key, touches the screen or sets an axis;
 * keys and touches last one frame.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> _down = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        static bool _touched;

        public static int touchCount { get { return _touched ? 1 : 0; } }

        public static bool GetKeyDown(KeyCode key) { return _down.Contains(key); }

        public static bool GetMouseButton(int button) { return button == 0 && _touched; }

        public static float GetAxisRaw(string axisName) { return _axes.TryGetValue(axisName, out float v) ? v : 0f; }

        /// <summary>Stand-in only: the key is down for the next frame.</summary>
        public static void PressKey(KeyCode key) { _down.Add(key); }

        /// <summary>Stand-in only: one finger touches the screen for the next frame.</summary>
        public static void Touch() { _touched = true; }

        /// <summary>Stand-in only: an axis keeps this value until set again.</summary>
        public static void SetAxis(string axisName, float value) { _axes[axisName] = value; }

        internal static void EndFrame()
        {
            _down.Clear();
            _touched = false;
        }
    }
}
