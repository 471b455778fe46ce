// Stand-in for the gamepad InControl finds attached: one plain gamepad whose controls (sticks, d-pad, triggers,
// bumpers, face buttons, Start) the host or a test sets, as the Input stand-in's keys are set; the gamepad bindings
// of the player actions read them.
using System.Collections.Generic;

namespace InControl
{
    public static class Gamepad
    {
        static readonly Dictionary<InputControlType, float> values = new Dictionary<InputControlType, float>();

        /// <summary>Host side: sets a control's value (0 released, 1 pressed or stick fully that way), held until set again.</summary>
        public static void Set(InputControlType control, float value)
        {
            values[control] = value;
        }

        /// <summary>Host side: every control released (the reset of a new test).</summary>
        public static void Reset()
        {
            values.Clear();
        }

        internal static float Value(InputControlType control)
        {
            return values.TryGetValue(control, out float value) ? value : 0f;
        }
    }
}
