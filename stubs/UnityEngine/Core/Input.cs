// Stand-in for UnityEngine.Input. Unity reads the devices; here the host (or a test) sets keys, buttons, axes and
// mouse movement through the members marked "host side", and the game reads them through Unity's own members.
// The axes and buttons follow Unity's default Input Manager (Horizontal/Vertical from WASD and the arrows,
// Mouse X/Y from the mouse movement, Fire1 = left mouse or left ctrl, Fire2 = right mouse or left alt, Jump = space).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressedThisFrame = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> releasedThisFrame = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> downNow = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> upNow = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axisOverride = new Dictionary<string, float>();
        static Vector2 mouseDeltaPending, mouseDelta;
        static float scrollPending, scroll;

        #region Host side
        /// <summary>Host side: presses or releases a key (or mouse button, KeyCode.Mouse0..2) from the next frame on.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && held.Add(key))
            {
                pressedThisFrame.Add(key);
            }
            else if (!down && held.Remove(key))
            {
                releasedThisFrame.Add(key);
            }
        }

        /// <summary>Host side: moves the mouse by this much during the next frame.</summary>
        public static void MoveMouse(float dx, float dy)
        {
            mouseDeltaPending += new Vector2(dx, dy);
        }

        internal static void BeginUpdate()
        {
            downNow.Clear();
            upNow.Clear();
            downNow.UnionWith(pressedThisFrame);
            upNow.UnionWith(releasedThisFrame);
            pressedThisFrame.Clear();
            releasedThisFrame.Clear();
            mouseDelta = mouseDeltaPending;
            mouseDeltaPending = Vector2.zero;
            scroll = scrollPending;
            scrollPending = 0f;
        }

        internal static void EndFrame()
        {
            downNow.Clear();
            upNow.Clear();
            mouseDelta = Vector2.zero;
            scroll = 0f;
        }

        internal static void Reset()
        {
            held.Clear();
            pressedThisFrame.Clear();
            releasedThisFrame.Clear();
            axisOverride.Clear();
            mouseDeltaPending = Vector2.zero;
            scrollPending = 0f;
            EndFrame();
        }
        #endregion

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key) || upNow.Contains(key) && downNow.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return downNow.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return upNow.Contains(key);
        }

        public static bool anyKey
        {
            get { return held.Count > 0 || downNow.Count > 0; }
        }

        public static bool anyKeyDown
        {
            get { return downNow.Count > 0; }
        }

        static KeyCode[] ButtonKeys(string buttonName)
        {
            switch (buttonName)
            {
                case "Fire1": return new[] { KeyCode.Mouse0, KeyCode.LeftControl };
                case "Fire2": return new[] { KeyCode.Mouse1, KeyCode.LeftAlt };
                case "Fire3": return new[] { KeyCode.Mouse2, KeyCode.LeftShift };
                case "Jump": return new[] { KeyCode.Space };
                case "Submit": return new[] { KeyCode.Return, KeyCode.Space };
                case "Cancel": return new[] { KeyCode.Escape };
                case "Sprint": return new[] { KeyCode.LeftShift };
                case "Crawl": return new[] { KeyCode.C };
                default:
                    // An unknown button is logged and reads as not pressed, while Unity throws an
                    // ArgumentException for it.
                    Debug.LogError("Input Button " + buttonName + " is not setup.");
                    return new KeyCode[0];
            }
        }

        public static bool GetButton(string buttonName)
        {
            foreach (KeyCode k in ButtonKeys(buttonName))
            {
                if (GetKey(k))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool GetButtonDown(string buttonName)
        {
            foreach (KeyCode k in ButtonKeys(buttonName))
            {
                if (GetKeyDown(k))
                {
                    return true;
                }
            }
            return false;
        }

        static float KeyAxis(KeyCode neg, KeyCode pos, KeyCode neg2, KeyCode pos2)
        {
            float v = 0f;
            if (GetKey(pos) || GetKey(pos2))
            {
                v += 1f;
            }
            if (GetKey(neg) || GetKey(neg2))
            {
                v -= 1f;
            }
            return v;
        }

        public static float GetAxis(string axisName)
        {
            if (axisOverride.TryGetValue(axisName, out float v))
            {
                return v;
            }
            switch (axisName)
            {
                // The key axes jump straight to -1, 0 or 1, as Unity's GetAxisRaw does. Unity's
                // GetAxis instead eases toward these values using the Input Manager's gravity and
                // sensitivity.
                case "Horizontal": return KeyAxis(KeyCode.A, KeyCode.D, KeyCode.LeftArrow, KeyCode.RightArrow);
                case "Vertical": return KeyAxis(KeyCode.S, KeyCode.W, KeyCode.DownArrow, KeyCode.UpArrow);
                // The raw mouse movement is returned here, while Unity's default Input Manager
                // scales it by a sensitivity of 0.1.
                case "Mouse X": return mouseDelta.x;
                case "Mouse Y": return mouseDelta.y;
                case "Mouse ScrollWheel": return scroll;
                default:
                    // An unknown axis is logged and reads 0, while Unity throws an
                    // ArgumentException for it.
                    Debug.LogError("Input Axis " + axisName + " is not setup.");
                    return 0f;
            }
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0 = 323, Mouse1, Mouse2
    }
}
