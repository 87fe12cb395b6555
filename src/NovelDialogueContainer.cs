/*
 * Disables its DontMove while a shake targets the target transform and re-enables it when that
 * shake ends. Shakes on other transforms are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class NovelDialogueContainer : MonoBehaviour
{
    public DontMove dm;
    public Transform target;

    void Start()
    {
        // Method-group delegates for the same method on the same instance compare equal, so the
        // removals in OnDestroy match these additions.
        ShakeEvent.ShakeStart.AddListener(EnableMovement);
        ShakeEvent.ShakeEnd.AddListener(DisableMovement);
    }

    void OnDestroy()
    {
        ShakeEvent.ShakeStart.RemoveListener(EnableMovement);
        ShakeEvent.ShakeEnd.RemoveListener(DisableMovement);
    }

    private void EnableMovement(Transform t)
    {
        if (t == target)
        {
            dm.enabled = false;
        }
    }
    private void DisableMovement(Transform t)
    {
        if (t == target)
        {
            dm.enabled = true;
        }
    }
}
