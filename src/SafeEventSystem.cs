/*
 * An EventSystem whose per-frame Update is skipped while UpdateBind is true, pausing event
 * processing until the flag is cleared.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class SafeEventSystem : EventSystem
{
    [SerializeField]
    private bool updateBind;

    public bool UpdateBind
    {
        get
        {
            return (this.updateBind);
        }
        set
        {
            this.updateBind = value;
        }
    }

    protected override void Update()
    {
        if (this.UpdateBind)
        {
            return;
        }

        base.Update();
    }
}
