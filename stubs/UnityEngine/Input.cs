// Stand-in for Unity's Input (mouse state fed by the stand-in player; no touches, no keys unless set).
namespace UnityEngine
{
    public static class Input
    {
        internal static Vector3 s_MousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        internal static bool s_Held;
        internal static int s_DownFrame = -1, s_UpFrame = -1, s_KeyFrame = -1;
        internal static KeyCode s_Key;

        public static Vector3 mousePosition => s_MousePosition;

        /// <summary>True only in the frame the (left) button went down.</summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && s_DownFrame == Time.frameCount;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_UpFrame == Time.frameCount;
        public static bool GetMouseButton(int button) => button == 0 && (s_Held || s_DownFrame == Time.frameCount);

        public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && s_Key == key && s_KeyFrame == Time.frameCount;

        internal static void Reset()
        {
            s_MousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            s_Held = false;
            s_DownFrame = s_UpFrame = s_KeyFrame = -1;
        }
    }
}
