// Stand-in for Unity's engine: Time, Input, KeyCode, Screen (set by Engine and the host).
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public static partial class Input
    {
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), nextKeys = new HashSet<KeyCode>();
        static bool mouse, nextMouse;
        public static Vector3 mousePosition { get; private set; }
        static Vector3 nextMousePosition;

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        /// <summary>
        /// GetKeyDown gives the same answer as GetKey, and GetMouseButtonDown the same as
        /// GetMouseButton. EndFrame clears every key and the mouse, so a key or click reads as held
        /// for one frame only, while Unity keeps GetKey true as long as a key is held. Only mouse
        /// button 0 is ever pressed.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButton(int button) => button == 0 && mouse;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouse;

        internal static void Click(float x, float y) { nextMouse = true; nextMousePosition = new Vector3(x, y, 0); }
        internal static void Press(KeyCode key) => nextKeys.Add(key);
        internal static void BeginFrame()
        {
            keys.UnionWith(nextKeys); nextKeys.Clear();
            if (nextMouse) { mouse = true; mousePosition = nextMousePosition; nextMouse = false; }
        }
        internal static void EndFrame() { keys.Clear(); mouse = false; }
        internal static void Clear() { EndFrame(); nextKeys.Clear(); nextMouse = false; mousePosition = Vector3.zero; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static partial class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static partial class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
