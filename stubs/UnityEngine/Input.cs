// Stand-in for Unity's Input: keys, mouse button 0 and touches are set by the host through the
// methods below. GetKeyDown and GetMouseButtonDown hold for the one frame after the press.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Escape,
        UpArrow,
        DownArrow
    }

    public enum TouchPhase
    {
        Began,
        Ended
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly Dictionary<KeyCode, int> s_Keys = new Dictionary<KeyCode, int>();
        static int s_MouseFrame = -1;
        static Touch[] s_Touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }

        public static Touch[] touches { get { return (Touch[])s_Touches.Clone(); } }

        public static int touchCount { get { return s_Touches.Length; } }

        public static Touch GetTouch(int index) { return s_Touches[index]; }

        public static bool GetKey(KeyCode key) { return s_Keys.ContainsKey(key); }

        public static bool GetKeyDown(KeyCode key)
        {
            int frame;
            return s_Keys.TryGetValue(key, out frame) && frame == Engine.frame;
        }

        public static bool GetMouseButton(int button) { return button == 0 && s_MouseFrame >= 0; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && s_MouseFrame == Engine.frame; }

        // ---------------------------------------------------------------- host API

        /// <summary>
        /// Holds the key from the next frame on, until ReleaseKey.
        /// </summary>
        public static void PressKey(KeyCode key)
        {
            if (!s_Keys.ContainsKey(key))
                s_Keys[key] = Engine.frame + 1;
        }

        public static void ReleaseKey(KeyCode key) { s_Keys.Remove(key); }

        /// <summary>
        /// Holds button 0 at the screen point; a press that was not held counts as down next frame.
        /// </summary>
        public static void HoldMouse(Vector2 screenPoint)
        {
            if (s_MouseFrame < 0)
                s_MouseFrame = Engine.frame + 1;
            mousePosition = new Vector3(screenPoint.x, screenPoint.y, 0f);
        }

        public static void ReleaseMouse() { s_MouseFrame = -1; }

        public static void SetTouches(params Touch[] touches) { s_Touches = touches; }

        internal static void Reset()
        {
            s_Keys.Clear();
            s_MouseFrame = -1;
            s_Touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }
}
