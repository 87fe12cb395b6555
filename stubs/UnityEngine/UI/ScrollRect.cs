// Stand-in for Unity's UnityEngine.UI.ScrollRect: keeps the normalized scroll position (1 = top, 0 = left);
// a drag moves it by the drag distance over the content's overhang past the viewport (the whole range when
// that overhang is unknown), and raises onValueChanged. No inertia is simulated.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private Vector2 m_NormalizedPosition = new Vector2(0f, 1f);

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        public Vector2 normalizedPosition
        {
            get { return m_NormalizedPosition; }
            set
            {
                var clamped = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (clamped == m_NormalizedPosition)
                {
                    return;
                }
                m_NormalizedPosition = clamped;
                // This stub raises the event at once from the setter, while Unity raises
                // onValueChanged later, in LateUpdate, once the content has moved.
                onValueChanged.Invoke(clamped);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return m_NormalizedPosition.x; }
            set { normalizedPosition = new Vector2(value, m_NormalizedPosition.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return m_NormalizedPosition.y; }
            set { normalizedPosition = new Vector2(m_NormalizedPosition.x, value); }
        }

        public void StopMovement()
        {
            velocity = Vector2.zero;
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive())
            {
                return;
            }
            StopMovement();
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsActive())
            {
                return;
            }
            Vector2 overhang = Overhang();
            Vector2 position = m_NormalizedPosition;
            if (horizontal)
            {
                position.x -= Step(eventData.delta.x, overhang.x);
            }
            if (vertical)
            {
                position.y -= Step(eventData.delta.y, overhang.y);
            }
            float deltaTime = Time.unscaledDeltaTime;
            velocity = deltaTime > 0f ? eventData.delta / deltaTime : Vector2.zero;
            normalizedPosition = position;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            // Unlike Unity, which ignores buttons other than the left one here and keeps the
            // velocity for inertia, this stub zeroes velocity for any button.
            StopMovement();
        }

        private static float Step(float delta, float overhang)
        {
            if (overhang > 0f)
            {
                return delta / overhang;
            }
            return delta > 0f ? 1f : delta < 0f ? -1f : 0f;
        }

        // How far the content reaches past the viewport, in each direction.
        private Vector2 Overhang()
        {
            if (content == null)
            {
                return Vector2.zero;
            }
            RectTransform view = viewport != null ? viewport : transform as RectTransform;
            Vector2 viewSize = view != null ? view.rect.size : Vector2.zero;
            return content.rect.size - viewSize;
        }
    }
}
