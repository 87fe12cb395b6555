/*
 * Turns this object every frame so its forward axis points at target.
 */
using UnityEngine;

namespace Battle { 
public class LookAtTarget : MonoBehaviour 
{
    public Transform target;

    void Update() 
    {
        transform.LookAt(target);    
    }
}
}
