// Stand-in for InControl's player actions (PlayerActionSet, PlayerAction, PlayerOneAxisAction): each action reads
// its key and mouse bindings live from the engine's Input, and its gamepad bindings from the one Gamepad.
using System.Collections.Generic;
using UnityEngine;

namespace InControl
{
    public abstract class OneAxisInputControl
    {
        public abstract float Value { get; }

        public bool IsPressed
        {
            get { return Value != 0f; }
        }

        public static implicit operator float(OneAxisInputControl control)
        {
            return control.Value;
        }
    }

    public class PlayerAction : OneAxisInputControl
    {
        readonly List<KeyCode> buttons = new List<KeyCode>();
        readonly List<Mouse> axes = new List<Mouse>();
        readonly List<InputControlType> controls = new List<InputControlType>();
        // Mouse movement and gamepad controls have no down/up edge: it is sampled once a frame to see it start or stop
        int sampledFrame = -1;
        bool axisNow, axisBefore;

        internal PlayerAction()
        {
        }

        public void AddDefaultBinding(Key key)
        {
            buttons.Add(Bindings.KeyCodeOf(key));
        }

        public void AddDefaultBinding(Mouse mouse)
        {
            KeyCode button = Bindings.ButtonOf(mouse);
            if (button != KeyCode.None)
            {
                buttons.Add(button);
            }
            else
            {
                axes.Add(mouse);
            }
        }

        public void AddDefaultBinding(InputControlType control)
        {
            controls.Add(control);
        }

        public override float Value
        {
            get
            {
                float value = AxisValue();
                foreach (KeyCode button in buttons)
                {
                    if (Input.GetKey(button))
                    {
                        value = Mathf.Max(value, 1f);
                    }
                }
                return value;
            }
        }

        public bool WasPressed
        {
            get
            {
                SampleAxes();
                return ButtonEdge(true) || axisNow && !axisBefore;
            }
        }

        public bool WasReleased
        {
            get
            {
                SampleAxes();
                return ButtonEdge(false) || axisBefore && !axisNow;
            }
        }

        float AxisValue()
        {
            float value = 0f;
            foreach (Mouse mouse in axes)
            {
                value = Mathf.Max(value, Bindings.AxisValue(mouse));
            }
            foreach (InputControlType control in controls)
            {
                value = Mathf.Max(value, Gamepad.Value(control));
            }
            return value;
        }

        bool ButtonEdge(bool down)
        {
            foreach (KeyCode button in buttons)
            {
                if (down ? Input.GetKeyDown(button) : Input.GetKeyUp(button))
                {
                    return true;
                }
            }
            return false;
        }

        void SampleAxes()
        {
            int frame = Time.frameCount;
            if (frame != sampledFrame)
            {
                // The axis counts as held before only when it was also sampled on the previous
                // frame, so a stick or mouse movement held through frames where nobody asked
                // WasPressed reports a fresh press; InControl instead updates its actions every
                // tick.
                axisBefore = sampledFrame == frame - 1 && axisNow;
                axisNow = AxisValue() > 0f;
                sampledFrame = frame;
            }
        }
    }

    public class PlayerOneAxisAction : OneAxisInputControl
    {
        readonly PlayerAction negativeAction;
        readonly PlayerAction positiveAction;

        internal PlayerOneAxisAction(PlayerAction negativeAction, PlayerAction positiveAction)
        {
            this.negativeAction = negativeAction;
            this.positiveAction = positiveAction;
        }

        public override float Value
        {
            get { return positiveAction.Value - negativeAction.Value; }
        }
    }

    public abstract class PlayerActionSet
    {
        /// <summary>
        /// The name is dropped and the action is not kept by the set here, whereas InControl adds
        /// the new action to the set's actions under that name.
        /// </summary>
        protected PlayerAction CreatePlayerAction(string name)
        {
            return new PlayerAction();
        }

        protected PlayerOneAxisAction CreateOneAxisPlayerAction(PlayerAction negativeAction, PlayerAction positiveAction)
        {
            return new PlayerOneAxisAction(negativeAction, positiveAction);
        }
    }
}
