// Stand-in for Unity's UI controls (headless): Button, Toggle, Slider, ScrollRect.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>A control that can be pressed while interactable.</summary>
    public class Selectable : MonoBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        /// <summary>The Image on the control's object.</summary>
        public Image image
        {
            get { return GetComponent<Image>(); }
        }
    }

    /// <summary>A button; a press invokes onClick.</summary>
    public class Button : Selectable
    {
        /// <summary>The event of a press.</summary>
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }
    }

    /// <summary>An on/off switch; a change of isOn invokes onValueChanged.</summary>
    public class Toggle : Selectable
    {
        /// <summary>The event of a change, with the new isOn.</summary>
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool m_IsOn = true;
        [SerializeField]
        private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    m_OnValueChanged.Invoke(value);
                }
            }
        }
    }

    /// <summary>A bar showing a value from 0 to 1.</summary>
    public class Slider : Selectable
    {
        [SerializeField]
        private float m_Value;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }
    }

    /// <summary>A scrolled view; 1 is the top, 0 the bottom.</summary>
    public class ScrollRect : MonoBehaviour
    {
        [SerializeField]
        private float m_VerticalNormalizedPosition = 1f;

        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set { m_VerticalNormalizedPosition = Mathf.Clamp01(value); }
        }
    }
}
