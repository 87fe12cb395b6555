/*
 * Times a press on unscaled time, so a time scale of zero does not stop it: pointer down starts
 * the clock, and release, dragging off the object or disabling it cancels the press before
 * Duration has passed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

// Reports a press held on this object for Duration seconds (once per press).
public class LongTap : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
{
    public UnityEvent OnLongTap = new UnityEvent();
    public float Duration = 0.5f;

    private bool pressed;
    private bool fired;
    private float pressedAt;

    public void OnPointerDown(PointerEventData eventData)
    {
        pressed = true;
        fired = false;
        pressedAt = Time.unscaledTime;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        pressed = false;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        pressed = false;
    }

    private void Update()
    {
        // fired stays set until the next pointer down, so a press held at 10.0 with Duration 0.5
        // invokes once, on the first frame at 10.5 or later.
        if (pressed && !fired && Time.unscaledTime - pressedAt >= Duration)
        {
            fired = true;
            OnLongTap.Invoke();
        }
    }

    private void OnDisable()
    {
        pressed = false;
    }
}
