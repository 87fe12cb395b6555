// Stand-in for Unity's UnityEngine.UI.Dropdown: keeps the options and the chosen value (a change raises
// onValueChanged), shows the chosen option's text in captionText (a "Label" child made on first need, like the one Unity's default control
// has). No list is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public OptionData()
            {
            }

            public OptionData(string text)
            {
                this.text = text;
            }

            public string text { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        private List<OptionData> m_Options = new List<OptionData>();
        private Text m_CaptionText;
        private int m_Value;

        public List<OptionData> options
        {
            get { return m_Options; }
            set
            {
                m_Options = value;
                RefreshShownValue();
            }
        }

        public Text captionText
        {
            get
            {
                // Unlike Unity, whose captionText stays null until assigned, this stub makes a
                // Label child on first read.
                if (m_CaptionText == null)
                {
                    var label = new GameObject("Label", typeof(RectTransform));
                    label.transform.SetParent(transform, false);
                    m_CaptionText = label.AddComponent<Text>();
                }
                return m_CaptionText;
            }
            set { m_CaptionText = value; }
        }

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
                RefreshShownValue();
                onValueChanged.Invoke(m_Value);
            }
        }

        protected override void Start()
        {
            base.Start();
            RefreshShownValue();
        }

        public void RefreshShownValue()
        {
            // Once the list has shrunk below the value, this stub shows an empty caption, where
            // Unity shows the option at the clamped index.
            bool any = m_Options.Count > 0 && m_Value >= 0 && m_Value < m_Options.Count;
            captionText.text = any ? m_Options[m_Value].text ?? "" : "";
        }

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }
    }
}
