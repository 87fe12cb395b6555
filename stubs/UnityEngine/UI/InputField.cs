// Stand-in for Unity's UnityEngine.UI.InputField: keeps the text, cut to characterLimit and filtered by the
// content type as Unity validates typed characters; a change raises onValueChanged, the end of an edit
// onEndEdit. The label and placeholder show the text as Unity's do.
using System;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public enum ContentType
        {
            Standard,
            Autocorrected,
            IntegerNumber,
            DecimalNumber,
            Alphanumeric,
            Name,
            EmailAddress,
            Password,
            Pin,
            Custom
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        private string m_Text = "";

        public ContentType contentType { get; set; }
        public int characterLimit { get; set; }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                string validated = Validate(value ?? "");
                if (validated == m_Text)
                {
                    return;
                }
                m_Text = validated;
                UpdateLabel();
                onValueChanged.Invoke(m_Text);
            }
        }

        // What the label shows: the text, or stars for a password or pin.
        internal string shownText
        {
            get
            {
                bool hidden = contentType == ContentType.Password || contentType == ContentType.Pin;
                return hidden ? new string('*', m_Text.Length) : m_Text;
            }
        }

        // The end of an edit, as when the user leaves the field: the event system's deselect, which logs what a
        // listener throws.
        internal void EndEdit()
        {
            try
            {
                onEndEdit.Invoke(m_Text);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private void UpdateLabel()
        {
            if (textComponent != null)
            {
                textComponent.text = shownText;
            }
            if (placeholder != null)
            {
                placeholder.enabled = m_Text.Length == 0;
            }
        }

        private string Validate(string value)
        {
            var result = new StringBuilder();
            foreach (char c in value.Replace("\n", "").Replace("\t", ""))
            {
                if (characterLimit > 0 && result.Length >= characterLimit)
                {
                    break;
                }
                if (IsValidChar(result, c))
                {
                    result.Append(c);
                }
            }
            return result.ToString();
        }

        private bool IsValidChar(StringBuilder sofar, char c)
        {
            switch (contentType)
            {
                case ContentType.IntegerNumber:
                    return (c >= '0' && c <= '9') || (c == '-' && sofar.Length == 0);
                case ContentType.DecimalNumber:
                    return (c >= '0' && c <= '9') || (c == '-' && sofar.Length == 0)
                        || (c == '.' && sofar.ToString().IndexOf('.') < 0);
                case ContentType.Pin:
                    return c >= '0' && c <= '9';
                case ContentType.Alphanumeric:
                    return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
                default:
                    return true;
            }
        }
    }
}
