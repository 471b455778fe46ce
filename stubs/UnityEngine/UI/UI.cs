// Stand-in for UnityEngine.UI: nothing is drawn; the widgets hold their values (text, colour, sprite, slider and
// dropdown values, toggle, input text, interactable), and a Button's Press (what a click does) invokes onClick when
// it is active and interactable and, as in Unity, the current EventSystem has an input module to deliver the click.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : EventSystems.UIBehaviour
    {
        public Color color = Color.white;
        // Whether a pointer's raycast can hit it (off for what only shows, such as a cursor)
        public bool raycastTarget = true;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
    }

    public class Selectable : EventSystems.UIBehaviour
    {
        public bool interactable = true;

        public bool IsInteractable()
        {
            // CanvasGroups are not consulted here; Unity also requires its groups to allow
            // interaction.
            return interactable;
        }

        public void Select()
        {
            // Recorded even with no current EventSystem; Unity selects nothing then.
            EventSystems.EventSystem.selected = gameObject;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>Stand-in only: a click on the button, as the event system delivers it.</summary>
        public bool Press()
        {
            EventSystems.EventSystem eventSystem = EventSystems.EventSystem.current;
            if (!IsActive() || !IsInteractable() || eventSystem == null || !eventSystem.isActiveAndEnabled || eventSystem.currentInputModule == null)
            {
                return false;
            }
            onClick.Invoke();
            return true;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;
        public SliderEvent onValueChanged = new SliderEvent();
        [SerializeField] float m_Value;

        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers)
                {
                    v = Mathf.Round(v);
                }
                if (v != m_Value)
                {
                    m_Value = v;
                    onValueChanged.Invoke(v);
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] int m_Value;
        public DropdownEvent onValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; }
        }

        /// <summary>As in Unity: ignored while there are no options, clamped to them, and a change is announced.</summary>
        public int value
        {
            get { return m_Value; }
            set
            {
                if (value == m_Value || m_Options.Count == 0)
                {
                    return;
                }
                m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
                onValueChanged.Invoke(m_Value);
            }
        }

        public void AddOptions(List<OptionData> options)
        {
            m_Options.AddRange(options);
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
        }

        /// <summary>Nothing is shown: the caption has nothing to update.</summary>
        public void RefreshShownValue()
        {
        }
    }

    public class Toggle : Selectable
    {
        /// <summary>
        /// A plain field: setting it fires no event, unlike Unity's isOn.
        /// </summary>
        public bool isOn;
    }

    public class InputField : Selectable
    {
        public string text = "";
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        internal static GameObject selected;

        public static EventSystem current { get; set; }

        /// <summary>The active input module on its object, which turns the mouse and keys into pointer and submit
        /// events; with none, no click reaches a button.</summary>
        public BaseInputModule currentInputModule
        {
            get
            {
                BaseInputModule module = GetComponent<BaseInputModule>();
                return module != null && module.isActiveAndEnabled ? module : null;
            }
        }

        void OnEnable()
        {
            // Never cleared on disable here; Unity drops a disabled system from current.
            current = this;
        }
    }

    public abstract class BaseInputModule : UIBehaviour
    {
    }

    /// <summary>The input module of mouse, keyboard and touch, beside the scene's EventSystem.</summary>
    public class StandaloneInputModule : BaseInputModule
    {
    }
}
