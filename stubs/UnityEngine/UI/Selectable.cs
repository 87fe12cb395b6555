// Stand-in for Unity's UnityEngine.UI.Selectable and ColorBlock: keeps interactable and the colours, selects
// itself on a press, and honours CanvasGroup.interactable up its parents as Unity does.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unity's ColorBlock also has selectedColor, colorMultiplier and fadeDuration, but this stub
    /// has none of them.
    /// </summary>
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = new Color(1f, 1f, 1f, 1f),
                    highlightedColor = new Color(0.9608f, 0.9608f, 0.9608f, 1f),
                    pressedColor = new Color(0.7843f, 0.7843f, 0.7843f, 1f),
                    disabledColor = new Color(0.7843f, 0.7843f, 0.7843f, 0.502f)
                };
            }
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        private bool m_Interactable = true;

        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

        private Image m_Image;

        /// <summary>The graphic that shows the selectable: the Image set here, else the one on its own object.</summary>
        public Image image
        {
            get { return m_Image != null ? m_Image : GetComponent<Image>(); }
            set { m_Image = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public virtual bool IsInteractable()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                    if (group.ignoreParentGroups)
                    {
                        return m_Interactable;
                    }
                }
            }
            return m_Interactable;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            // This stub has no navigation, so it selects on any interactable left press. Unity
            // skips that when navigation is None.
            if (IsInteractable() && EventSystem.current != null)
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            }
        }
    }
}
