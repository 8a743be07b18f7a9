// Stand-in for Unity UI's Selectable, Button, InputField and Slider, written for this project's scripts.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>A UI control that can be made non-interactable.</summary>
    public class Selectable : MonoBehaviour
    {
        [field: SerializeField]
        public bool interactable { get; set; } = true;
    }

    /// <summary>A button: the host clicks it with onClick.Invoke().</summary>
    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [field: SerializeField]
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = string.Empty;

        /// <summary>What was typed; null reads back as "".</summary>
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] private float m_Value;

        /// <summary>Kept within the default range 0..1.</summary>
        public float value
        {
            get { return m_Value; }
            set { m_Value = Math.Clamp(value, 0f, 1f); }
        }
    }
}
