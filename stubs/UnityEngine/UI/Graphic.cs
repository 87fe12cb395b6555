// Stand-in for Unity's UnityEngine.UI.Graphic and MaskableGraphic: keeps colour, material and raycast settings;
// nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        private static Material s_DefaultGraphicMaterial;

        protected Material m_Material;
        private Color m_Color = Color.white;
        private bool m_RaycastTarget = true;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultGraphicMaterial == null)
                {
                    s_DefaultGraphicMaterial = new Material(Shader.Find("UI/Default"));
                }
                return s_DefaultGraphicMaterial;
            }
        }

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual bool raycastTarget
        {
            get { return m_RaycastTarget; }
            set { m_RaycastTarget = value; }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultGraphicMaterial; }
            set { m_Material = value; }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void SetNativeSize()
        {
        }

        // Unity's rule: the graphic is hit unless a raycast filter on it or up its parents (a CanvasGroup that
        // does not block raycasts, an ICanvasRaycastFilter that says no) turns the point away.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled)
            {
                return false;
            }
            // Unity goes on climbing past a CanvasGroup that ignores parent groups, only skipping
            // the CanvasGroups above it, and stops at a Canvas with overrideSorting instead; this
            // stub stops at that group and never at a Canvas.
            bool continueTraversal = true;
            for (var t = transform; t != null && continueTraversal; t = t.parent)
            {
                foreach (var component in t.GetComponents<Component>())
                {
                    var filter = component as ICanvasRaycastFilter;
                    if (filter == null)
                    {
                        continue;
                    }
                    var behaviour = component as Behaviour;
                    if (behaviour != null && !behaviour.isActiveAndEnabled)
                    {
                        continue;
                    }
                    var group = component as CanvasGroup;
                    if (group != null && group.ignoreParentGroups)
                    {
                        continueTraversal = false;
                    }
                    if (!filter.IsRaycastLocationValid(sp, eventCamera))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
