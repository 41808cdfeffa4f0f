// Stand-in for Unity's Input (mouse state fed by the stand-in player; no touches, no keys unless set).
using System;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public static class Input
    {
        internal static Vector3 s_MousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        internal static bool s_Held;
        internal static int s_DownFrame = -1, s_UpFrame = -1, s_KeyFrame = -1;
        internal static KeyCode s_Key;

        public static Vector3 mousePosition => s_MousePosition;
        public static Vector2 mouseScrollDelta => Vector2.zero;
        public static bool mousePresent => true;
        public static bool touchSupported => false;
        public static bool multiTouchEnabled { get; set; }
        public static int touchCount => 0;
        public static Touch[] touches => Array.Empty<Touch>();
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds: no touches on this player.");

        /// <summary>True only in the frame the (left) button went down.</summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && s_DownFrame == Time.frameCount;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_UpFrame == Time.frameCount;
        public static bool GetMouseButton(int button) => button == 0 && (s_Held || s_DownFrame == Time.frameCount);

        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && s_Key == key && s_KeyFrame == Time.frameCount;
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetKey(KeyCode key) => GetKeyDown(key);
        public static bool anyKey => s_Held;
        public static bool anyKeyDown => GetMouseButtonDown(0) || s_KeyFrame == Time.frameCount;
        public static float GetAxis(string axisName) => 0f;
        public static float GetAxisRaw(string axisName) => 0f;
        public static bool GetButtonDown(string buttonName) => false;

        internal static void Reset()
        {
            s_MousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            s_Held = false;
            s_DownFrame = s_UpFrame = s_KeyFrame = -1;
        }
    }
}
