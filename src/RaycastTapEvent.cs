/*
 * Lets a UI object list, in the inspector, tap, hold and swipe reactions that a
 * RaycastTapEventManager detects for it. On enable each row is registered with the manager as its
 * own EventData, and on disable every entry of this component is removed again. The manager calls
 * NormalAction for discrete taps and SwipeMove on each frame of a swipe. Any callback that fires
 * also ends the manager's current press.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class RaycastTapEvent : MonoBehaviour, ICanvasRaycastFilter
{
    /// <summary>
    /// Stays false except inside the manager's IsTapTarget, so outside that test the UI raycasters
    /// skip this object.
    /// </summary>
    [HideInInspector] public bool raycast;
    /// <summary>
    /// One inspector row: type selects the manager registration, dir and dis matter only for
    /// swipes, time only for long taps, and isUse switches from the manager's defaults to this
    /// row's own dis or time.
    /// </summary>
    [Serializable]
    public class Events
    {
        [Header("- Main param")] public RaycastTapEventManager.TapEvent type;
        public UnityEvent callback;
        [Header("- Sub param")] public Dir dir;
        public bool isUse;
        public float dis;
        public float time;
    }
    /// <summary>
    /// When left empty it is filled from the singleton at enable, disable or callback time; with no
    /// manager at all, nothing is registered.
    /// </summary>
    public RaycastTapEventManager fixedTarget;
    public List<Events> eventAction = new List<Events>();

    /// <summary>
    /// Right is the fallback branch in SwipeMove and takes angles above 315 or up to 45 degrees.
    /// </summary>
    public enum Dir
    {
        Left,
        Up,
        Right,
        Down
    }

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        return raycast;
    }

    /// <summary>
    /// Activates the manager so its Update starts polling; each row becomes one entry, so three
    /// rows add three entries.
    /// </summary>
    void OnEnable()
    {
        if (fixedTarget == null)
            fixedTarget = RaycastTapEventManager.Instance;
        if(fixedTarget == null)
            return;
        
        fixedTarget.Activate();
        var rt = GetComponent<RectTransform>();
        foreach (var e in eventAction)
        {
            switch (e.type)
            {
                case RaycastTapEventManager.TapEvent.Began:
                    fixedTarget.SetEventBegan(NormalAction, this, e);
                    break;
                case RaycastTapEventManager.TapEvent.Moved:
                    fixedTarget.SetEventMoved(NormalAction, this, e);
                    break;
                case RaycastTapEventManager.TapEvent.Ended:
                    fixedTarget.SetEventEnded(NormalAction, this, e);
                    break;
                case RaycastTapEventManager.TapEvent.BeganAndEnded:
                    fixedTarget.SetEventBeganAndEnded(NormalAction, this, e);
                    break;
                case RaycastTapEventManager.TapEvent.LongTap:
                    // Without isUse the default time is read from the singleton, not from
                    // fixedTarget.
                    if(e.isUse)
                        fixedTarget.SetEventLongTap(NormalAction, this, e, e.time);
                    else
                        fixedTarget.SetEventLongTap(NormalAction, this, e, RaycastTapEventManager.Instance.DefaultLongTapTime);
                    break;
                case RaycastTapEventManager.TapEvent.BeganSwipe:
                    fixedTarget.SetEventBeganSwipe(SwipeMove, this, e);
                    break;
            }
        }
    }

    void OnDisable()
    {
        if(fixedTarget == null)
            fixedTarget = RaycastTapEventManager.Instance;
        if(fixedTarget == null)
            return;
        fixedTarget.RemoveEvet(this);
    }

    public void Test()
    {
        Debug.Log("On");
    }

    /// <summary>
    /// Rows are chosen by type alone and eventData is not consulted, so every row of that type runs
    /// its callback.
    /// </summary>
    public void NormalAction(RaycastTapEventManager.EventData eventData, RaycastTapEventManager.TapEvent tapEvent)
    {
        if(fixedTarget == null)
            fixedTarget = RaycastTapEventManager.Instance;
        if(fixedTarget == null)
            return;
        var actions = eventAction.FindAll(data => data.type == tapEvent);
        if (actions == null) return;
        foreach (var action in actions)
        {
            if (action.callback != null)
            {
                action.callback.Invoke();
                // Setting the manager's status to None ends the press, so the rest of the same
                // hold delivers nothing until the button is pressed again.
                fixedTarget.StopCurrentStatus();
            }
        }
    }

    /// <summary>
    /// Called every frame of a swipe with dis, the pointer's displacement from the press point in
    /// the manager's canvas space.
    /// </summary>
    public void SwipeMove(RaycastTapEventManager.EventData eventData, Vector3 dis)
    {
        if (fixedTarget == null)
            fixedTarget = RaycastTapEventManager.Instance;
        // Unlike NormalAction, only the row that owns this EventData is considered.
        var actions = eventAction.FindAll(data => data.type == RaycastTapEventManager.TapEvent.BeganSwipe && data == eventData.oneEvent);
        if (actions == null) return;
        var d = dis.magnitude;
        foreach (var action in actions)
        {
            // The threshold is the row's dis when isUse is set, otherwise DefaultSwipeDistance; a
            // shorter drag just waits for a later frame.
            if (action.isUse)
            {
                if (d < action.dis)
                    continue;
            }
            else if (d < fixedTarget.DefaultSwipeDistance)
                continue;
            
            // Angle is folded into 0 to 360 degrees counterclockwise from the right. Example: dis
            // (-120, -10) gives about -175.2, plus 360 is 184.8, inside the Left band (135, 225].
            var angle = Mathf.Atan2(dis.y, dis.x) * Mathf.Rad2Deg;
            if (angle < 0)
                angle += 360;
            if (action.dir == Dir.Up)
            {
                if (angle > 45 && angle <= 135)
                {
                    if (action.callback != null)
                    {
                        action.callback.Invoke();
                        fixedTarget.StopCurrentStatus();
                    }
                }
            }
            else if (action.dir == Dir.Left)
            {
                if (angle > 135 && angle <= 225)
                {
                    if (action.callback != null)
                    {
                        action.callback.Invoke();
                        fixedTarget.StopCurrentStatus();
                    }
                }
            }
            else if (action.dir == Dir.Down)
            {
                if (angle > 225 && angle <= 315)
                {
                    if (action.callback != null)
                    {
                        action.callback.Invoke();
                        fixedTarget.StopCurrentStatus();
                    }
                }
            }
            else
            {
                if (angle > 315 || angle <= 45)
                {
                    if (action.callback != null)
                    {
                        action.callback.Invoke();
                        fixedTarget.StopCurrentStatus();
                    }
                }
            }
        }
    }
}
