/*
 * Turns the object at speed degrees per second on each local axis, adding to its own copy of the
 * Euler angles taken in Start.
 */
using UnityEngine;

public class Rotator : MonoBehaviour {
    Vector3 rot;
    public Vector3 speed = Vector3.zero;

	void Start () {
        rot = transform.localEulerAngles;
	}

    void Update()
    {
        rot.x += speed.x * Time.deltaTime;
        rot.y += speed.y * Time.deltaTime;
        rot.z += speed.z * Time.deltaTime;
        transform.localEulerAngles = rot;
    }
}
