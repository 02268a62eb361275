// Stand-in for the Unity engine, written for this project; not the engine.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// A text field with no keyboard handling: setting text stands for typing. Setting it fires
    /// onValueChanged when the value changes.
    /// </summary>
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = "";
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public string text
        {
            get { return m_Text; }
            set { SetText(value, true); }
        }

        private void SetText(string value, bool sendCallback)
        {
            value = value ?? "";
            if (m_Text == value)
            {
                return;
            }
            m_Text = value;
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Text);
            }
        }
    }
}
