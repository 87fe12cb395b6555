/*
 * Drifts toward the main camera, closing 0.5 × deltaTime of the gap each frame so it eases in
 * rather than snapping.
 */
using UnityEngine;


namespace Battle
{
    public class FollowCamera : MonoBehaviour 
    {
	
        void Update()
        {
            Vector3 camPos = Camera.main.transform.position;
            transform.position = Vector3.Lerp(transform.position, camPos, 0.5f * Time.deltaTime);
        }
    }
}
