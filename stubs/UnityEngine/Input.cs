// Stand-in for UnityEngine.Input and UnityEngine.KeyCode (Unity engine): no keyboard; the mouse state is set by the host.
namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Escape = 27, Space = 32, A = 97, D = 100, S = 115, W = 119,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
    }

    public static class Input
    {
        static bool mouseDown, downFrameSet, upFrameSet;
        static int downFrame = -1, upFrame = -1;
        static Vector3 mousePos;

        public static bool GetKey(KeyCode key) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static int touchCount { get { return 0; } }
        public static Vector3 mousePosition { get { return mousePos; } }
        public static bool GetMouseButton(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && downFrameSet && downFrame == Time.frameCount; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && upFrameSet && upFrame == Time.frameCount; }

        /// <summary>Stand-in only: presses or releases the left mouse button; Down/Up report it during the next frame.</summary>
        public static void SetMouseButton(bool down)
        {
            if (down == mouseDown) return;
            mouseDown = down;
            if (down) { downFrameSet = true; downFrame = Time.frameCount + 1; }
            else { upFrameSet = true; upFrame = Time.frameCount + 1; }
        }
        /// <summary>Stand-in only: moves the mouse (screen pixels).</summary>
        public static void SetMousePosition(Vector3 position) { mousePos = position; }

        internal static void Reset()
        {
            mouseDown = downFrameSet = upFrameSet = false;
            downFrame = upFrame = -1;
            mousePos = Vector3.zero;
        }
    }
}
