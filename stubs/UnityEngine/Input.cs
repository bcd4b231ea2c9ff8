// Stand-in for UnityEngine.Input and UnityEngine.Screen: mouse state the host sets, screen size.
namespace UnityEngine
{
    public static class Input
    {
        private static readonly bool[] held = new bool[3], pressed = new bool[3], released = new bool[3], down = new bool[3], up = new bool[3];

        /// <summary>
        /// Settable by the host here; Unity's mousePosition is read-only.
        /// </summary>
        public static Vector3 mousePosition { get; set; }

        /// <summary>Stand-in only: presses or releases a mouse button; Down/Up report it during the next Step.</summary>
        public static void SetMouseButton(int button, bool isDown)
        {
            if (held[button] == isDown)
                return;
            held[button] = isDown;
            if (isDown)
                pressed[button] = true;
            else
                released[button] = true;
        }

        public static bool GetMouseButton(int button) { return held[button]; }
        public static bool GetMouseButtonDown(int button) { return down[button]; }
        public static bool GetMouseButtonUp(int button) { return up[button]; }

        internal static void Latch()
        {
            for (int i = 0; i < 3; i++)
            {
                down[i] = pressed[i];
                up[i] = released[i];
                pressed[i] = released[i] = false;
            }
        }

        internal static void ResetState()
        {
            mousePosition = Vector3.zero;
            for (int i = 0; i < 3; i++)
                held[i] = pressed[i] = released[i] = down[i] = up[i] = false;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Both sizes are settable here with a fixed 720 by 1280 default; in Unity they are
        /// read-only.
        /// </summary>
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }
}
