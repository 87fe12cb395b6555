/*
 * An empty component whose OnDisable does nothing.
 */
using UnityEngine;

class EmptyCoroutineRunner : MonoBehaviour
{
    void OnDisable() {}
}
