// Stand-in for Unity's UnityEngine.UI.Text: keeps the text and its style; nothing is drawn. The preferred size
// is an estimate from the characters and the font size (half an em for ASCII, a full em otherwise).
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public bool resizeTextForBestFit { get; set; }

        public virtual float preferredWidth
        {
            get
            {
                float widest = 0f;
                foreach (var line in m_Text.Split('\n'))
                {
                    float width = 0f;
                    foreach (char c in line)
                    {
                        width += c < 128 ? 0.5f : 1f;
                    }
                    widest = Mathf.Max(widest, width);
                }
                return widest * fontSize;
            }
        }

        public virtual float preferredHeight
        {
            get { return m_Text.Length == 0 ? 0f : m_Text.Split('\n').Length * fontSize * 1.15f; }
        }
    }
}
