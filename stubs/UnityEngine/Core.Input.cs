// Stand-in for the Unity engine, written for this project; not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        S = 115
    }

    /// <summary>
    /// Input state set by the host or a test (the input device's part). A press counts as "down" during the next
    /// frame that runs, a release as "up" likewise.
    /// </summary>
    public static class Input
    {
        class State
        {
            public bool held;
            public int downFrame = -1;
            public int upFrame = -1;
        }

        static readonly Dictionary<string, State> buttons = new Dictionary<string, State>();
        static readonly Dictionary<KeyCode, State> keys = new Dictionary<KeyCode, State>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; private set; }

        public static bool GetButton(string buttonName)
        {
            return buttons.TryGetValue(buttonName, out State s) && s.held;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return buttons.TryGetValue(buttonName, out State s) && s.downFrame == Time.frameCount;
        }

        public static bool GetButtonUp(string buttonName)
        {
            return buttons.TryGetValue(buttonName, out State s) && s.upFrame == Time.frameCount;
        }

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float v) ? v : 0f;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.TryGetValue(key, out State s) && s.downFrame == Time.frameCount;
        }

        static void Set(State s, bool held)
        {
            if (s.held == held)
                return;
            s.held = held;
            if (held)
                s.downFrame = Time.frameCount + 1;
            else
                s.upFrame = Time.frameCount + 1;
        }

        // Stand-in only: press or release a button of the Input Manager.
        public static void SetButton(string buttonName, bool held)
        {
            if (!buttons.TryGetValue(buttonName, out State s))
                buttons[buttonName] = s = new State();
            Set(s, held);
        }

        // Stand-in only: set an axis; a non-zero value also holds the button of the same name.
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
            SetButton(axisName, value != 0);
        }

        // Stand-in only: press or release a key.
        public static void SetKey(KeyCode key, bool held)
        {
            if (!keys.TryGetValue(key, out State s))
                keys[key] = s = new State();
            Set(s, held);
        }

        // Stand-in only: move the mouse pointer (screen pixels).
        public static void SetMousePosition(Vector3 position)
        {
            mousePosition = position;
        }

        internal static void ResetStandIn()
        {
            buttons.Clear();
            keys.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
