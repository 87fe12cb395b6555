/*
 * Passes its own object and order to the callback that CameraSequence assigns.
 */
using UnityEngine;
using System;

public class CameraSequenceEvent : MonoBehaviour {
    public Action<GameObject, int> callback;
    public int order;

    public void CallCallback() {
        callback(this.gameObject,order);
    }
}
