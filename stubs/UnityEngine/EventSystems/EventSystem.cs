// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: keeps the current system and the selected object,
// and answers raycasts with what the stand-in touchscreen is touching (there is no geometry).
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_EventSystems = new List<EventSystem>();

        private GameObject m_CurrentSelected;
        private bool m_SelectionGuard;

        public static EventSystem current
        {
            get
            {
                s_EventSystems.RemoveAll(e => e == null);
                return s_EventSystems.Count > 0 ? s_EventSystems[0] : null;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return m_CurrentSelected; }
        }

        public bool alreadySelecting
        {
            get { return m_SelectionGuard; }
        }

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + "while already selecting an object.");
                return;
            }
            m_SelectionGuard = true;
            if (selected != m_CurrentSelected)
            {
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            m_SelectionGuard = false;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, new BaseEventData(this));
        }

        // The raycast targets under the touch, topmost first: the touched object's graphic, then those of its
        // parents, each kept only where no raycast filter (CanvasGroup, ICanvasRaycastFilter) turns it away.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var target = StandIn.Touchscreen.PointerTarget;
            int depth = 0;
            for (var t = target != null && target.activeInHierarchy ? target.transform : null; t != null; t = t.parent)
            {
                var graphic = t.GetComponent<Graphic>();
                if (graphic == null || !graphic.isActiveAndEnabled || !graphic.raycastTarget
                    || !graphic.Raycast(eventData.position, null))
                {
                    continue;
                }
                raycastResults.Add(new RaycastResult
                {
                    gameObject = t.gameObject,
                    module = t.GetComponentInParent<BaseRaycaster>(),
                    depth = depth++,
                    screenPosition = eventData.position
                });
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            s_EventSystems.Add(this);
        }

        protected override void OnDisable()
        {
            s_EventSystems.Remove(this);
            base.OnDisable();
        }

        // In Unity the input module runs here; in the stand-in the touchscreen delivers the events itself.
        protected virtual void Update()
        {
        }
    }
}
