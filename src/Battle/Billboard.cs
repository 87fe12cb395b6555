/*
 * Turns this object to face a given camera and scales it with distance so it keeps about the same
 * size on screen.
 */
using UnityEngine;

namespace Battle 
{
    public class Billboard : MonoBehaviour 
    {
        public bool useMatchScale = false;
        [Range(0f, 100f)]
	    public float baseScale = 1;
        public void UpdateCamera(Camera camera)
        {
            //when called from an event
            if (!camera.enabled)
                return;

            Vector3 camPos = camera.transform.position;
            float distanceToCamera = Vector3.Distance(camPos, transform.position);
            // Scale is distance over baseScale: at 10 units with baseScale 5, x and y scale are 2,
            // while z stays 1.
            Vector3 newScale = new Vector3(distanceToCamera / baseScale, distanceToCamera / baseScale, 1);

            transform.localScale = newScale;
            //rotate to face camera
            transform.LookAt(transform.position + camera.transform.rotation * Vector3.forward,
            camera.transform.rotation * Vector3.up);
        }
    }
}
