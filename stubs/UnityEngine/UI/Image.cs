// Stand-in for Unity's UnityEngine.UI.Image and RawImage: keep the sprite or texture and the fill; nothing is
// drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private Sprite m_OverrideSprite;
        private float m_FillAmount = 1f;

        public Sprite sprite { get; set; }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
            set { m_OverrideSprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }
}
