/*
 * Clones each non-null prefab in scenes under this object's transform, once only. OnAwake lets
 * callers run this early.
 */
using UnityEngine;

internal class UIScenePreloader : MonoBehaviour {
    public GameObject[] scenes;
    private Transform parent;
    private bool is_awake = false;

    private void Awake()
    {
        // This flag stops Unity's own Awake from cloning a second time after OnAwake.
        if (is_awake)
        {
            return;
        }

        parent = transform.parent;
        foreach (GameObject scene in scenes)
        {
            if (scene == null)
            {
                continue;
            }
            Utils.CloneObject(scene, transform, false, true);
        }
        is_awake = true;
    }

    public void OnAwake()
    {
        Awake();
    }
}
