// Stand-in for InControl's binding sources (Key, Mouse, InputControlType): keys and mouse read the engine's Input,
// InputControlType the controls of the one Gamepad.
using UnityEngine;

namespace InControl
{
    public enum Key
    {
        None,
        W,
        A,
        S,
        D,
        Key1,
        Key2,
        Key3,
        Key4,
        LeftControl,
        Escape
    }

    public enum Mouse
    {
        None,
        LeftButton,
        RightButton,
        NegativeX,
        PositiveX,
        NegativeY,
        PositiveY,
        PositiveScrollWheel,
        NegativeScrollWheel
    }

    public enum InputControlType
    {
        None,
        LeftStickUp,
        LeftStickDown,
        LeftStickLeft,
        LeftStickRight,
        RightStickUp,
        RightStickDown,
        RightStickLeft,
        RightStickRight,
        DPadUp,
        DPadDown,
        DPadLeft,
        DPadRight,
        LeftTrigger,
        RightTrigger,
        LeftBumper,
        Action1,
        Action3,
        Start,
        Options
    }

    static class Bindings
    {
        public static KeyCode KeyCodeOf(Key key)
        {
            switch (key)
            {
                case Key.W: return KeyCode.W;
                case Key.A: return KeyCode.A;
                case Key.S: return KeyCode.S;
                case Key.D: return KeyCode.D;
                case Key.Key1: return KeyCode.Alpha1;
                case Key.Key2: return KeyCode.Alpha2;
                case Key.Key3: return KeyCode.Alpha3;
                case Key.Key4: return KeyCode.Alpha4;
                case Key.LeftControl: return KeyCode.LeftControl;
                case Key.Escape: return KeyCode.Escape;
                default: return KeyCode.None;
            }
        }

        /// <summary>The button a mouse binding stands for, or None for the movement and wheel directions.</summary>
        public static KeyCode ButtonOf(Mouse mouse)
        {
            switch (mouse)
            {
                case Mouse.LeftButton: return KeyCode.Mouse0;
                case Mouse.RightButton: return KeyCode.Mouse1;
                default: return KeyCode.None;
            }
        }

        /// <summary>How far the mouse moved or the wheel turned this frame in the binding's direction (0 if not).</summary>
        public static float AxisValue(Mouse mouse)
        {
            switch (mouse)
            {
                case Mouse.PositiveX: return Mathf.Max(0f, Input.GetAxis("Mouse X"));
                case Mouse.NegativeX: return Mathf.Max(0f, -Input.GetAxis("Mouse X"));
                case Mouse.PositiveY: return Mathf.Max(0f, Input.GetAxis("Mouse Y"));
                case Mouse.NegativeY: return Mathf.Max(0f, -Input.GetAxis("Mouse Y"));
                case Mouse.PositiveScrollWheel: return Mathf.Max(0f, Input.GetAxis("Mouse ScrollWheel"));
                case Mouse.NegativeScrollWheel: return Mathf.Max(0f, -Input.GetAxis("Mouse ScrollWheel"));
                default: return 0f;
            }
        }
    }
}
