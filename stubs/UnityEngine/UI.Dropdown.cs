// Stand-in for the Unity engine, written for this project; not the engine.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// A list of options and the selected index; no pop-up list. Setting value (clamped to the
    /// options) fires onValueChanged when it changes.
    /// </summary>
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text
            {
                get { return m_Text; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get
            {
                if (m_Options == null)
                {
                    m_Options = new List<OptionData>();
                }
                return m_Options;
            }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
        }

        public int value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        private void Set(int input, bool sendCallback)
        {
            int count = options.Count;
            int clamped = count == 0 ? 0 : Mathf.Clamp(input, 0, count - 1);
            if (m_Value == clamped)
            {
                return;
            }
            m_Value = clamped;
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void AddOptions(List<OptionData> options)
        {
            this.options.AddRange(options);
        }

        /// <summary>
        /// Removes every option and resets the value to 0 without notifying.
        /// </summary>
        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
        }
    }
}
