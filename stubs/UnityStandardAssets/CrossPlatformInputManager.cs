// Plain stand-in for Standard Assets' CrossPlatformInputManager: virtual axes and buttons set by the host.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    /// <summary>
    /// Keeps axis values and button states set by the host. A press reaches GetButtonDown only once
    /// StartFrame runs, and it stays there until the next StartFrame.
    /// </summary>
    public static class CrossPlatformInputManager
    {
        static Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> held = new HashSet<string>();
        static HashSet<string> pressed = new HashSet<string>();
        static HashSet<string> pressedThisFrame = new HashSet<string>();

        public static void SetAxis(string name, float value) { axes[name] = value; }

        public static float GetAxis(string name)
        {
            float value;
            return axes.TryGetValue(name, out value) ? value : 0f;
        }

        // GetButtonDown is true in the one frame after SetButtonDown.
        public static void SetButtonDown(string name)
        {
            held.Add(name);
            pressed.Add(name);
        }

        public static void SetButtonUp(string name) { held.Remove(name); }

        public static bool GetButton(string name) { return held.Contains(name); }

        public static bool GetButtonDown(string name) { return pressedThisFrame.Contains(name); }

        internal static void StartFrame()
        {
            pressedThisFrame = pressed;
            pressed = new HashSet<string>();
        }

        internal static void Reset()
        {
            axes.Clear();
            held.Clear();
            pressed.Clear();
            pressedThisFrame.Clear();
        }
    }
}
