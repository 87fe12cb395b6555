/*
 * Calls NoDebugLog on the APIManager singleton when this object wakes.
 */
using UnityEngine;
using QuavoVio;


public class NoDebugLog : MonoBehaviour {
    void Awake() {
        QuavoVio.APIManager.Instance.NoDebugLog();
    }
}
