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
            [SerializeField] private Sprite m_Image;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public OptionData(Sprite image)
            {
                m_Image = image;
            }

            public OptionData(string text, Sprite image)
            {
                m_Text = text;
                m_Image = image;
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }

            public Sprite image
            {
                get { return m_Image; }
                set { m_Image = value; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private Text m_CaptionText;
        [SerializeField] private Image m_CaptionImage;
        [SerializeField] private int m_Value;
        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        /// <summary>
        /// Shows the selected option's text (RefreshShownValue), when set.
        /// </summary>
        public Text captionText
        {
            get { return m_CaptionText; }
            set { m_CaptionText = value; RefreshShownValue(); }
        }

        /// <summary>
        /// Shows the selected option's image (RefreshShownValue), when set.
        /// </summary>
        public Image captionImage
        {
            get { return m_CaptionImage; }
            set { m_CaptionImage = value; RefreshShownValue(); }
        }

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
            set { m_Options = value; RefreshShownValue(); }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public int value
        {
            get { return m_Value; }
            set { Set(value, true); }
        }

        public void SetValueWithoutNotify(int input)
        {
            Set(input, false);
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
            RefreshShownValue();
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            OptionData data = null;
            if (m_Options != null && m_Value >= 0 && m_Value < m_Options.Count)
            {
                data = m_Options[m_Value];
            }
            if (m_CaptionText != null)
            {
                m_CaptionText.text = data != null && data.text != null ? data.text : "";
            }
            if (m_CaptionImage != null)
            {
                m_CaptionImage.sprite = data != null ? data.image : null;
                m_CaptionImage.enabled = m_CaptionImage.sprite != null;
            }
        }

        public void AddOptions(List<OptionData> options)
        {
            this.options.AddRange(options);
            RefreshShownValue();
        }

        public void AddOptions(List<string> options)
        {
            foreach (string option in options)
            {
                this.options.Add(new OptionData(option));
            }
            RefreshShownValue();
        }

        public void AddOptions(List<Sprite> options)
        {
            foreach (Sprite option in options)
            {
                this.options.Add(new OptionData(option));
            }
            RefreshShownValue();
        }

        /// <summary>
        /// Removes every option and resets the value to 0 without notifying.
        /// </summary>
        public void ClearOptions()
        {
            options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }
    }
}
