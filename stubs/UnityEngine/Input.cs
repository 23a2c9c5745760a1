// Stand-in of Unity's Input: answers from the keys the host holds this frame; there are no touches.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, A = 97, D = 100, S = 115, W = 119, Menu = 319 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_Last = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>();

        internal static void NextFrame()
        {
            s_Down.Clear(); s_Down.UnionWith(s_Held); s_Down.ExceptWith(s_Last);
            s_Last.Clear(); s_Last.UnionWith(s_Held);
        }

        public static bool anyKey { get { return s_Last.Count > 0; } }
        public static bool GetKey(KeyCode key) { return s_Last.Contains(key); }
        public static bool GetKey(string name) { return GetKey(ToKey(name)); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }

        /// <summary>
        /// An unknown key name reads as not held here, where Unity's GetKey throws an
        /// ArgumentException for it.
        /// </summary>
        static KeyCode ToKey(string name)
        {
            KeyCode key;
            return Enum.TryParse(name, true, out key) ? key : KeyCode.None;
        }

        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }
    }
}
