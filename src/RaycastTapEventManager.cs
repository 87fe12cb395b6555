/*
 * Polls mouse button 0 each frame and turns each press into tap, hold and swipe callbacks for
 * entries that RaycastTapEvent components add through the SetEvent methods and drop through
 * RemoveEvet. Update tracks one press through None, Began, Moved and Ended and records press,
 * current and release positions, both on screen and, through CreatePoint, in the canvas's own
 * space. It then runs the six Check methods in a fixed order. Each Check picks entries by key and
 * accepts a point only when the EventSystem raycast reaches the entry's object (IsTapTarget) and
 * the point lies in its rectangle (IsHit). Nothing is polled until Activate is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RaycastTapEventManager : MonoBehaviour
{
    private Canvas canvas;
    private RectTransform localRt;
    private bool active;
    private Canvas LoacalCanvas
    {
        get
        {
            if (canvas == null)
                canvas = GetComponent<Canvas>();
            return canvas;
        }
    }
    private RectTransform LoacalRT
    {
        get
        {
            if (localRt == null)
                localRt = GetComponent<RectTransform>();
            return localRt;
        }
    }

    public enum TapEvent
    {
        Began,
        Moved,
        Ended,
        BeganAndEnded,
        LongTap,
        BeganSwipe
    }

    /// <summary>
    /// One registration: key picks the Check method, action gets discrete events, press gets
    /// accumulated hold time, moveValue gets swipe displacement, and tapTime is the long-tap
    /// threshold in seconds. isActive and currentTapTime are per-press state that Init restores at
    /// each new press.
    /// </summary>
    [Serializable]
    public class EventData
    {
        public RaycastTapEvent selfEventBase;
        public RaycastTapEvent.Events oneEvent;
        public RectTransform targetTransform;
        public TapEvent key;
        public Action<EventData, TapEvent> action;
        public Action<EventData, float> press;
        public Action<EventData, Vector3> moveValue;
        public float tapTime;
        public float currentTapTime;
        public bool isActive = true;

        public void Init()
        {
            isActive = true;
            currentTapTime = 0;
        }
    }
    [Header("- Debug")] [SerializeField] private List<EventData> events = new List<EventData>();
    private Vector3 firstScreenPos;
    private Vector3 firstPos;
    private Vector3 movedScreenPos;
    private Vector3 movedPos;
    private Vector3 lastScreenPos;
    private Vector3 lastPos;

    /// <summary>
    /// Update assigns only None, Began, Moved and Ended; Stationary and Canceled are never set
    /// here.
    /// </summary>
    enum Status
    {
        None = -1,
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    private Status status;

    private static RaycastTapEventManager instance = null;
    public static RaycastTapEventManager Instance
    {
        get
        {
            // An empty field makes the getter search the scene, so the first access after
            // OnDisable or OnDestroy looks the manager up again.
            if (instance == null)
                instance = FindObjectOfType<RaycastTapEventManager>();
            return instance;
        }
    }

    // Range of default tapevent param 
    [Range(20.0f, 1000.0f)] public float DefaultSwipeDistance = 100.0f;
    /// <summary>
    /// Seconds, used for long-tap rows without isUse; DefaultSwipeDistance is measured in the space
    /// CreatePoint returns, not in screen pixels.
    /// </summary>
    [Range(0.5f, 10.0f)] public float DefaultLongTapTime = 1.5f;

    void OnDisable()
    {
        instance = null;
    }

    void OnDestroy()
    {
        // Clears delegate and object references in every entry before discarding the list.
        events.RemoveAll(data =>
        {
            data.targetTransform = null;
            data.selfEventBase = null;
            data.action = null;
            data.press = null;
            data.moveValue = null;
            return true;
        });
        events = new List<EventData>();
        instance = null;
    }
    void Awake()
    {
        // A second manager destroys only its own component and leaves the existing instance in
        // place.
        if (instance != null && instance != this)
        {
            Destroy(this);
            return;
        }
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// Converts a screen point into the space IsHit compares against: the canvas's local space for
    /// overlay and camera canvases, world space (via Camera.main) for a world-space canvas, else
    /// the point unchanged.
    /// </summary>
    private Vector3 CreatePoint(Vector3 basePoint)
    {
        if (LoacalCanvas.renderMode == RenderMode.ScreenSpaceOverlay)
        {
            return transform.InverseTransformPoint(basePoint);
        }
        if (LoacalCanvas.renderMode == RenderMode.ScreenSpaceCamera)
        {
            var cam = LoacalCanvas.worldCamera;
            var pos = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(LoacalRT, basePoint, cam, out pos);
            return new Vector3(pos.x, pos.y);
        }
        if (LoacalCanvas.renderMode == RenderMode.WorldSpace)
        {
            var pos = Vector3.zero;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(LoacalRT, basePoint, Camera.main, out pos);
            return pos;
        }
        return basePoint;
    }

    // Update is called once per frame
    void Update()
    {
        if (active == false)
            return;
        // A press starts only from Ended or None, and Init re-enables every entry and zeroes its
        // timer so each press is judged afresh.
        if (Input.GetMouseButtonDown(0) && (status == Status.Ended || status == Status.None))
        {
            foreach (var e in events)
            {
                e.Init();
            }
            firstScreenPos = Input.mousePosition;
            movedScreenPos = firstScreenPos;
            firstPos = CreatePoint(firstScreenPos);
            movedPos = CreatePoint(movedScreenPos);
            status = Status.Began;
        }
        else if (Input.GetMouseButton(0) && (status == Status.Began || status == Status.Moved))
        {
            movedScreenPos = Input.mousePosition;
            movedPos = CreatePoint(movedScreenPos);
            status = Status.Moved;
        }
        else if (Input.GetMouseButtonUp(0) && (status == Status.Began || status == Status.Moved))
        {
            lastScreenPos = Input.mousePosition;
            lastPos = CreatePoint(lastScreenPos);
            status = Status.Ended;
        }
        else
        {
            // Reached on idle frames, on the frame after Ended, and through the rest of a hold
            // after StopCurrentStatus, because holding continues only from Began or Moved.
            status = Status.None;
        }

        if (status == Status.None)
            return;
        // The checks receive status as a parameter, so a callback calling StopCurrentStatus does
        // not stop the remaining checks this frame; it takes effect next frame.
        CheckBegineEvent(status);
        CheckMovedEvent(status);
        CheckEndedEvent(status);
        CheckBeganAndEnded(status);
        CheckLongTap(status);
        CheckBeganSwipe(status);
    }

    /// <summary>
    /// Half-open test of pos against localPosition plus rect bounds; localPosition is relative to
    /// the target's parent, so it matches CreatePoint's space only when that parent's space is the
    /// same. Example: x 100 with xMin -50 and xMax 50 accepts 50 up to but not including 150.
    /// </summary>
    private bool IsHit(RectTransform rect, Vector3 pos)
    {
        if (rect.localPosition.x + rect.rect.xMin <= pos.x)
            if (rect.localPosition.x + rect.rect.xMax > pos.x)
                if (rect.localPosition.y + rect.rect.yMin <= pos.y)
                    if (rect.localPosition.y + rect.rect.yMax > pos.y)
                        return true;
        return false;
    }

    private bool IsTapTarget(Vector3 screenPos, RaycastTapEvent tapEvent)
    {
        if (EventSystem.current == null) // 인스펙터에서는 잘 되는데 실행했을때 꺼져있는거 같아서 다시 켜줌.
            GameObject.Find("EventSystem").GetComponent<EventSystem>().enabled = true;

        var eventData = new PointerEventData(EventSystem.current);
        eventData.position = screenPos;
        // The target's filter admits it only during this raycast; the flag is reset right after.
        tapEvent.raycast = true;
        var resultList = new List<RaycastResult>();

        EventSystem.current.RaycastAll(eventData, resultList);
        tapEvent.raycast = false;
        // Results come in RaycastAll's sorted order: reaching the target gives true, but an
        // earlier object whose ICanvasRaycastFilter accepts the point gives false (UI Image
        // implements that interface); earlier objects without a filter are passed over.
        foreach (var result in resultList)
        {
            if (result.gameObject == tapEvent.gameObject)
            {
                return true;
            }
            
            var raycast = result.gameObject.GetComponent<ICanvasRaycastFilter>();
            if (raycast != null)
            {
                if(raycast.IsRaycastLocationValid(screenPos, Camera.main))
                    return false;
            }
        }
        return false;
    }

    private void CheckBegineEvent(Status status)
    {
        // FindAll returns a copy, so callbacks that add or remove entries do not disturb this
        // loop.
        var datas = events.FindAll(v => v.key == TapEvent.Began);
        foreach (var data in datas)
        {
            if (status == Status.Began && IsTapTarget(firstScreenPos, data.selfEventBase) &&
                IsHit(data.targetTransform, firstPos))
            {
                data.action(data, TapEvent.Began);
            }
        }
    }

    /// <summary>
    /// No status test here, so it fires on Began, Moved and Ended frames; on Ended, movedPos still
    /// holds the last held position, not the release point.
    /// </summary>
    private void CheckMovedEvent(Status status)
    {
        var datas = events.FindAll(v => v.key == TapEvent.Moved);
        foreach (var data in datas)
        {
            if (IsTapTarget(movedScreenPos, data.selfEventBase) && IsHit(data.targetTransform, movedPos))
            {
                data.action(data, TapEvent.Moved);
            }
        }
    }

    private void CheckEndedEvent(Status status)
    {
        var datas = events.FindAll(v => v.key == TapEvent.Ended);
        foreach (var data in datas)
        {
            if (status == Status.Ended && IsTapTarget(lastScreenPos, data.selfEventBase) &&
                IsHit(data.targetTransform, lastPos))
            {
                data.action(data, TapEvent.Ended);
            }
        }
    }

    /// <summary>
    /// An entry whose press point fails the raycast test is off for the whole press. Leaving the
    /// target mid-hold does not cancel it; only the release point decides. While held over the
    /// target, hold time grows, capped at 100 seconds, and goes to press.
    /// </summary>
    private void CheckBeganAndEnded(Status status)
    {
        var datas = events.FindAll(v => v.key == TapEvent.BeganAndEnded);
        foreach (var data in datas)
        {
            if (status == Status.Began)
            {
                if (IsTapTarget(firstScreenPos, data.selfEventBase) == false)
                    data.isActive = false;
            }
            
            if (data.isActive == false)
                continue;
            
            if (IsHit(data.targetTransform, firstPos))
            {
                if (status == Status.Ended)
                {
                    if (IsTapTarget(lastScreenPos, data.selfEventBase) && IsHit(data.targetTransform, lastPos))
                    {
                        data.action(data, TapEvent.BeganAndEnded);
                    }
                }
                else if (IsTapTarget(movedScreenPos, data.selfEventBase) && IsHit(data.targetTransform, movedPos))
                {
                    data.currentTapTime += Time.deltaTime;
                    data.currentTapTime = Mathf.Min(data.currentTapTime, 100);
                    if (data.press != null)
                        data.press(data, data.currentTapTime);
                }
            }
        }
    }

    /// <summary>
    /// Fires once per press when the hold reaches tapTime: leaving the rectangle disables the
    /// entry, while a frame where something in front blocks the raycast neither disables it nor
    /// adds time. Example: tapTime 1.5 at a steady 60 frames per second fires on about the 90th
    /// counted frame.
    /// </summary>
    private void CheckLongTap(Status status)
    {
        var datas = events.FindAll(v => v.key == TapEvent.LongTap);
        foreach (var data in datas)
        {
            if (data.isActive && status != Status.Ended && IsTapTarget(movedScreenPos, data.selfEventBase))
            {
                if (IsHit(data.targetTransform, movedPos) == false)
                    data.isActive = false;
                else
                {
                    data.currentTapTime += Time.deltaTime;
                    data.currentTapTime = Mathf.Min(data.currentTapTime, 100);
                    if (data.press != null)
                        data.press(data, data.currentTapTime);
                }

                if (data.isActive && data.currentTapTime >= data.tapTime)
                {
                    data.action(data, TapEvent.LongTap);
                    data.isActive = false;
                }
            }
        }
    }

    /// <summary>
    /// On the press frame the entry only decides whether it takes part; afterwards it reports hold
    /// time and movedPos minus firstPos every frame, also on the release frame, where movedPos is
    /// still the last held position.
    /// </summary>
    private void CheckBeganSwipe(Status status)
    {
        var datas = events.FindAll(v => v.key == TapEvent.BeganSwipe);
        foreach (var data in datas)
        {
            if (status == Status.Began)
            {
                if (IsHit(data.targetTransform, firstPos) == false)
                    data.isActive = false;
                else if (IsTapTarget(firstScreenPos, data.selfEventBase) == false)
                    data.isActive = false;
                continue;
            }
            
            if (data.isActive == false)
                continue;
            data.currentTapTime += Time.deltaTime;
            data.currentTapTime = Mathf.Min(data.currentTapTime, 100);
            Vector3 dis = movedPos - firstPos;
            
            if (data.press != null)
                data.press(data, data.currentTapTime);
            if (data.moveValue != null)
                data.moveValue(data, dis);
        }
    }

    /// <summary>
    /// Called by RaycastTapEvent.OnEnable; Update returns at once until then and after Deactive.
    /// </summary>
    public void Activate()
    {
        active = true;
    }

    public void Deactive()
    {
        active = false;
    }

    /// <summary>
    /// Empties the list without clearing entry references, unlike the RemoveEvet overloads.
    /// </summary>
    public void Reset()
    {
        events.Clear();
    }

    public void RemoveEvet(TapEvent type)
    {
        events.RemoveAll(data =>
        {
            if (data.key != type)
                return false;
            data.targetTransform = null;
            data.selfEventBase = null;
            data.action = null;
            data.press = null;
            data.moveValue = null;
            return true;
        });
    }

    public void RemoveEvet(RaycastTapEvent rt)
    {
        events.RemoveAll(data =>
        {
            if (data.selfEventBase != rt)
                return false;
            data.targetTransform = null;
            data.selfEventBase = null;
            data.action = null;
            data.press = null;
            data.moveValue = null;
            return true;
        });
    }

    /// <summary>
    /// With status None, Update ignores the rest of the hold until the next button down.
    /// </summary>
    public void StopCurrentStatus()
    {
        status = Status.None;
    }

    /// <summary>
    /// Each SetEvent call adds a new entry without looking for an existing one, so registering the
    /// same row twice makes it fire twice.
    /// </summary>
    public void SetEventBegan(Action<EventData, TapEvent> action, RaycastTapEvent target, RaycastTapEvent.Events oneEvent)
    {
        var data = new EventData();
        data.selfEventBase = target;
        data.oneEvent = oneEvent;
        data.targetTransform = target.GetComponent<RectTransform>();
        data.key = TapEvent.Began;
        data.action = action;
        events.Add(data);
    }

    public void SetEventMoved(Action<EventData, TapEvent> action, RaycastTapEvent target, RaycastTapEvent.Events oneEvent)
    {
        var data = new EventData();
        data.key = TapEvent.Moved;
        data.action = action;
        data.oneEvent = oneEvent;
        data.selfEventBase = target;
        data.targetTransform = target.GetComponent<RectTransform>();
        events.Add(data);
    }

    public void SetEventEnded(Action<EventData, TapEvent> action, RaycastTapEvent target, RaycastTapEvent.Events oneEvent)
    {
        var data = new EventData();
        data.key = TapEvent.Ended;
        data.action = action;
        data.oneEvent = oneEvent;
        data.selfEventBase = target;
        data.targetTransform = target.GetComponent<RectTransform>();
        events.Add(data);
    }

    public void SetEventBeganAndEnded(Action<EventData, TapEvent> action, RaycastTapEvent target, RaycastTapEvent.Events oneEvent,
        Action<EventData, float> pressAction = null)
    {
        var data = new EventData();
        data.key = TapEvent.BeganAndEnded;
        data.action = action;
        data.press = pressAction;
        data.selfEventBase = target;
        data.oneEvent = oneEvent;
        data.targetTransform = target.GetComponent<RectTransform>();
        events.Add(data);
    }

    public void SetEventLongTap(Action<EventData, TapEvent> action, RaycastTapEvent target, RaycastTapEvent.Events oneEvent, float tapTime,
        Action<EventData, float> pressAction = null)
    {
        var data = new EventData();
        data.key = TapEvent.LongTap;
        data.action = action;
        data.tapTime = tapTime;
        data.press = pressAction;
        data.selfEventBase = target;
        data.oneEvent = oneEvent;
        data.targetTransform = target.GetComponent<RectTransform>();
        events.Add(data);
    }

    public void SetEventBeganSwipe(Action<EventData, Vector3> moveAction, RaycastTapEvent target, RaycastTapEvent.Events oneEvent,
        Action<EventData, float> pressAction = null)
    {
        var data = new EventData();
        data.key = TapEvent.BeganSwipe;
        data.moveValue = moveAction;
        data.press = pressAction;
        data.selfEventBase = target;
        data.oneEvent = oneEvent;
        data.targetTransform = target.GetComponent<RectTransform>();
        events.Add(data);
    }
}
