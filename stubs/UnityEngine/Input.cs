// Stand-in for UnityEngine.Input (Unity engine): keyboard and mouse state fed by PlayerHost.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        static Vector3 s_mousePosition;
        static Vector3 s_mouseDelta;

        public static Vector3 mousePosition => s_mousePosition;
        public static Vector2 mouseScrollDelta { get; internal set; }
        public static bool anyKeyDown => s_down.Count > 0;
        public static string inputString { get; internal set; } = "";

        public static bool GetKey(KeyCode key) => s_held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_up.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        /// <summary>
        /// An axis name not in this switch gives 0 here, whereas Unity throws an ArgumentException
        /// for an axis not set up in its input settings. The key axes also jump straight between
        /// -1, 0 and 1, with none of Unity's smoothing.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal":
                    return Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical":
                    return Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);
                case "Mouse X":
                    return s_mouseDelta.x * 0.1f;
                case "Mouse Y":
                    return s_mouseDelta.y * 0.1f;
                case "Mouse ScrollWheel":
                    return mouseScrollDelta.y * 0.1f;
                default:
                    return 0f;
            }
        }

        static float Axis(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1f : 0f;

        internal static void SetKey(KeyCode key, bool down)
        {
            if (down && s_held.Add(key))
            {
                s_down.Add(key);
            }
            else if (!down && s_held.Remove(key))
            {
                s_up.Add(key);
            }
        }

        internal static void SetMousePosition(Vector3 position)
        {
            s_mouseDelta += position - s_mousePosition;
            s_mousePosition = position;
        }

        internal static void EndFrame()
        {
            s_down.Clear();
            s_up.Clear();
            s_mouseDelta = Vector3.zero;
            mouseScrollDelta = Vector2.zero;
            inputString = "";
        }

        internal static void Reset()
        {
            EndFrame();
            s_held.Clear();
            s_mousePosition = Vector3.zero;
        }
    }
}
