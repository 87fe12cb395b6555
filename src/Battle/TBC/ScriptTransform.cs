/*
 * Exposes named transforms for hits, status display and camera targeting, and in Awake stores
 * CameraBaseTarget's starting local position in CameraBaseTargetPosition.
 */
namespace Battle.TBC {
	using UnityEngine;

	public class ScriptTransform : MonoBehaviour {
		public Transform HitTarget;
		public Transform Status;
		public Transform CameraBaseTarget;
		public Transform CameraLookAt;
		[HideInInspector] public Transform CameraExtension;

		[HideInInspector]
		public Vector3 CameraBaseTargetPosition;

		private void Awake() {
			CameraBaseTargetPosition = CameraBaseTarget.localPosition;
		}
	}
}
