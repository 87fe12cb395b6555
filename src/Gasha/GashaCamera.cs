/*
 * Copies cameraObject's world position and rotation onto this object in LateUpdate, after
 * animation has moved it.
 */
using UnityEngine;

namespace Gasha
{
	public class GashaCamera : MonoBehaviour
	{
		public Transform cameraObject;

		void Start()
		{
		}

		void LateUpdate()
		{
			this.transform.position = this.cameraObject.position;
			this.transform.rotation = this.cameraObject.rotation;
		}
	}
}
