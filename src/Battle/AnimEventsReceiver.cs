/*
 * Receives animation events and turns them into scene effects: toggling extra objects, starting
 * and stopping particle groups, freezing a camera's local pose, and forwarding hit and fade
 * requests to assigned callbacks. Each particle entry is a parent Transform whose ParticleSystems
 * switch together by index. ResetMainAnim replays the base motion and restores the state recorded
 * in Start.
 */
using UnityEngine;
using System.Collections;

namespace Battle{
	public class AnimEventsReceiver : MonoBehaviour {
	    public Transform latchCameraObj;
		public Transform[] extraObject;
		public Transform[] particles;
		public Transform[] globalParticles;

		/// <summary>
		/// Camera latch state: EnableLatch captures the camera's local pose, LateUpdate reapplies
		/// it every frame while latchEnable is true, and DeactivateLatch, OnEnable or ResetMainAnim
		/// release it.
		/// </summary>
		bool latchEnable = false;
		Quaternion latchRotation;
		Vector3 latchPosition;

		public HitCallback hitCallback;
		public FadeOutCallback fadeOutCallback;

		/// <summary>
		/// Initial active state of each extraObject entry, indexed like that array; null entries
		/// stay false and are skipped on restore.
		/// </summary>
		bool[] tempExtraObject;


		// Use this for initialization
		void Start () {
			// Repeats the OnEnable reset, then takes the snapshot; ResetMainAnim reads this array,
			// so it must not run before Start.
			OnEnable();
			tempExtraObject = new bool[extraObject.Length];
			for( int i = 0; i < tempExtraObject.Length; i++ ) {
				if( extraObject[i] != null ) {
					tempExtraObject[i] = extraObject[i].gameObject.activeInHierarchy;
				}
			}
		}

		/// <summary>
		/// Returns the character to its starting condition: replays the base motion, drops the
		/// camera latch, restores extra objects to the Start snapshot, and stops and clears all
		/// particles.
		/// </summary>
		public void ResetMainAnim() {
			GetComponent<Animator>().Play("Base Layer.Motion.Motion");
			latchEnable = false;
			for( int i = 0; i < tempExtraObject.Length; i++ ) {
				if( extraObject[i] != null ) {
					extraObject[i].gameObject.SetActive(tempExtraObject[i]);
				}
			}

			for( int i = 0; i < particles.Length; i++ ) {
				DisableParticlesClear(i);
			}
			for( int i = 0; i < globalParticles.Length; i++ ) {
				DisableGlobalParticlesClear(i);
			}

			// Clears all particle groups again one frame later, so effects enabled during that
			// frame are stopped and removed too.
			StartCoroutine(ResetAnimSet());
		}

		IEnumerator ResetAnimSet()
		{
		    yield return null;
			for( int i = 0; i < particles.Length; i++ ) {
				DisableParticlesClear(i);
			}
			for( int i = 0; i < globalParticles.Length; i++ ) {
				DisableGlobalParticlesClear(i);
			}
		}

		void OnEnable () {
			for( int i = 0; i < particles.Length; i++ ) {
				DisableParticlesClear(i);
			}
			for( int i = 0; i < globalParticles.Length; i++ ) {
				DisableGlobalParticlesClear(i);
			}
			// Takes the camera's current local pose as the latch baseline, unlatched; skipped when
			// no camera is assigned.
			if( latchCameraObj != null ) {
				latchRotation = latchCameraObj.localRotation;
				latchPosition = latchCameraObj.localPosition;
				latchEnable = false;
			}
		}

		/// <summary>
		/// Runs after the frame's animation update, so restoring the saved local pose here
		/// overrides whatever the animation wrote to the camera.
		/// </summary>
		void LateUpdate () {
			if( latchEnable == false ) {
				return;
			}
			latchCameraObj.localRotation = latchRotation;
			latchCameraObj.localPosition = latchPosition;
		}

		public void EnableLatch() {
			latchRotation = latchCameraObj.localRotation;
			latchPosition = latchCameraObj.localPosition;
			latchEnable = true;
		}

		public void DeactivateLatch() {
			latchEnable = false;
		}
		
		public void ActivateObj(int idx) {
			if( extraObject[idx] != null ) {
				extraObject[idx].gameObject.SetActive(true);
			}
		}

		public void DeactivateObj(int idx) {
			if( extraObject[idx] != null ) {
				extraObject[idx].gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// A non-positive duration becomes 1.5, e.g. PlayFadeOut(0) passes 1.5; the second callback
		/// argument is true here and false in PlayFadeIn.
		/// </summary>
		public void PlayFadeOut(float time) {
			if( time <= 0.0f ) {
				time = 1.5f;
			}
			if( fadeOutCallback != null ) {
				fadeOutCallback(time, true);
			}
		}

		public void PlayFadeIn(float time) {
			if( time <= 0.0f ) {
				time = 1.5f;
			}
			if( fadeOutCallback != null ) {
				fadeOutCallback(time, false);
			}
		}


	    public void OnAtkHit(int index)
	    {
			if( hitCallback != null ) {
				hitCallback(index);
			}
	    }

		public void EnableParticles(int idx) {
			// Only an index at or past the end is caught: with three entries, idx 3 logs an error
			// and returns.
			if( particles.Length <= idx ) {
				Debug.LogError(string.Format("out of range : idx = {0}", idx));
				return;
			}
			Transform parent = particles[idx];
			if( parent == null ) {
				Debug.LogWarning(string.Format("NULL reference in particle system {0}", idx));
				return;
			}

			// Includes the parent itself and its active descendants; each gets emission turned
			// back on and is played together with its children.
			ParticleSystem[] ps = parent.GetComponentsInChildren<ParticleSystem>();
			foreach( var p in ps ) {
				ParticleSystem.EmissionModule em = p.emission;
				em.enabled = true;
				p.Play(true);
			}
		}

		/// <summary>
		/// Stops emission and wipes particles already alive, unlike DisableParticles, which lets
		/// them finish their lifetime.
		/// </summary>
		public void DisableParticlesClear(int idx) {
			if( particles.Length <= idx ) {
				Debug.LogWarning(string.Format("DisableParticlesClear index out of range {0}", idx));
				return;
			}
			Transform parent = particles[idx];
			if( parent == null ) {
				Debug.LogWarning(string.Format("NULL reference in particle system {0}", idx));
				return;
			}

			ParticleSystem[] ps = parent.GetComponentsInChildren<ParticleSystem>();
			foreach( var p in ps ) {
				ParticleSystem.EmissionModule em = p.emission;
				em.enabled = false;
				p.Stop(true);
				p.Clear(true);
			}
		}

		public void DisableParticles(int idx) {
			if( particles.Length <= idx ) {
				Debug.LogWarning(string.Format("DisableParticles index out of range {0}", idx));
				return;
			}
			Transform parent = particles[idx];
			if( parent == null ) {
				Debug.LogWarning(string.Format("NULL reference in particle system {0}", idx));
				return;
			}

			ParticleSystem[] ps = parent.GetComponentsInChildren<ParticleSystem>();
			foreach( var p in ps ) {
				ParticleSystem.EmissionModule em = p.emission;
				em.enabled = false;
				p.Stop(true);
			}
		}

		public void EnableGlobalParticles(int idx) {
			if( globalParticles.Length <= idx ) {
				Debug.LogError(string.Format("EnableGlobalParticles out of range : idx = {0}", idx));
				return;
			}
			Transform parent = globalParticles[idx];
			if( parent == null ) {
				Debug.LogWarning(string.Format("NULL reference in particle system {0}", idx));
				return;
			}

			ParticleSystem[] ps = parent.GetComponentsInChildren<ParticleSystem>();
			foreach( var p in ps ) {
				ParticleSystem.EmissionModule em = p.emission;
				em.enabled = true;
				p.Play(true);
			}
		}

		public void DisableGlobalParticlesClear(int idx) {
			if( globalParticles.Length <= idx ) {
				Debug.LogWarning(string.Format("DisableGlobalParticlesClear index out of range {0}", idx));
				return;
			}
			Transform parent = globalParticles[idx];
			if( parent == null ) {
				Debug.LogWarning(string.Format("NULL reference in particle system {0}", idx));
				return;
			}

			ParticleSystem[] ps = parent.GetComponentsInChildren<ParticleSystem>();
			foreach( var p in ps ) {
				ParticleSystem.EmissionModule em = p.emission;
				em.enabled = false;
				p.Stop(true);
				p.Clear(true);
			}
		}

		public void DisableGlobalParticles(int idx) {
			if( globalParticles.Length <= idx ) {
				Debug.LogWarning(string.Format("DisableGlobalParticles index out of range {0}", idx));
				return;
			}
			Transform parent = globalParticles[idx];
			if( parent == null ) {
				Debug.LogWarning(string.Format("NULL reference in particle system {0}", idx));
				return;
			}

			ParticleSystem[] ps = parent.GetComponentsInChildren<ParticleSystem>();
			foreach( var p in ps ) {
				ParticleSystem.EmissionModule em = p.emission;
				em.enabled = false;
				p.Stop(true);
			}
		}
	}
}
