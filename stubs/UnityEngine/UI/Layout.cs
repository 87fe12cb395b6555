// Stand-in for Unity's layout components (LayoutGroup, HorizontalOrVerticalLayoutGroup, VerticalLayoutGroup,
// LayoutElement, LayoutUtility): keep their settings; nothing is laid out. A preferred size is read from a
// LayoutElement, else from a Text's estimate, else from the rectangle itself.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class LayoutElement : UIBehaviour
    {
        public virtual float minHeight { get; set; } = -1f;
        public virtual float preferredWidth { get; set; } = -1f;
        public virtual float preferredHeight { get; set; } = -1f;
    }

    public static class LayoutUtility
    {
        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            var element = rect.GetComponent<LayoutElement>();
            if (element != null && element.isActiveAndEnabled)
            {
                float preferred = axis == 0 ? element.preferredWidth : element.preferredHeight;
                if (preferred >= 0f)
                {
                    return preferred;
                }
            }
            var text = rect.GetComponent<Text>();
            if (text != null && text.isActiveAndEnabled)
            {
                return axis == 0 ? text.preferredWidth : text.preferredHeight;
            }
            return axis == 0 ? rect.rect.width : rect.rect.height;
        }
    }
}
