/*
 * Drives a Transform toward a target position and toward facing a target point, each over its own
 * timed blend that Action advances once per frame. A Set call records where the object starts and
 * what it aims at, which is either a fixed Vector3 or another Transform whose position is read
 * anew every step. Most Set calls also reset a timer, and every Set call raises an active flag.
 * Action then blends from the recorded start toward the target by the timer's ratio until the
 * timer reports its end and clears the flag. The SetFixed calls reset the timer with a zero
 * duration and apply one step at once. Initialize, or the constructor taking a Transform, must run
 * before any Set call, since those calls read user.
 */
using System;
using UnityEngine;
using Utility = ELMERIA.Util.Utility;

namespace ELMERIA.Util
{
	public class ObjectSupporter
	{

		/// <summary>
		/// Chooses whether the target is read from a Transform each step or from a stored Vector3;
		/// position and rotation keep separate modes.
		/// </summary>
		enum Mode{
			ModeTransform,ModeVect,
		};
		public Transform user;

		public Transform lookAtTransformTarget;
		public Transform positionTransformTarget;

		public Vector3 lookAtVectTarget;
		public Vector3 positionVectTarget;

		/// <summary>
		/// Position captured when a move begins, in local or world space to match isSetPosLocal;
		/// every step blends from here, not from the current position.
		/// </summary>
		Vector3 startTempPosition;
		/// <summary>
		/// Rotation captured when a turn begins; every step blends from it toward the look
		/// direction.
		/// </summary>
		Quaternion startTempLookatRotation;

		Mode lookAtmode;
		Mode positionMode;

		private DeltaTimer rotationTimer = new DeltaTimer ();
		private DeltaTimer positionTimer = new DeltaTimer ();

		private bool isRotationActive = false;
		private bool isPositionActive = false;
		private bool isSetPosLocal = false;

		public ObjectSupporter ()
		{
		}

		public ObjectSupporter (Transform user)
		{

			this.Initialize (user);
		}

		public void Initialize (Transform user)
		{

			this.user = user;
		}

		/// <summary>
		/// A negative deltaTime, the default, falls back to the frame's Time.deltaTime; callers can
		/// pass their own step to drive the blends at another rate.
		/// </summary>
		public void Action (float deltaTime = -1)
		{
			if (deltaTime < 0f) {
				deltaTime = Time.deltaTime;
			}

			// Position goes first because the rotation step aims from user.position, so the object
			// turns toward the target from where it now stands.
			this.ApplyPosition (deltaTime);
			this.ApplyRotation (deltaTime);

		}

		/// <summary>
		/// Nothing happens while isPositionActive is false. Example: start (0,0,0), target (10,0,0)
		/// and a timer ratio of 0.5 place the object at (5,0,0).
		/// </summary>
		void ApplyPosition (float deltaTime = 0.016f)
		{
			if (isPositionActive == true) {
				positionTimer.Update (deltaTime);

				if (positionMode == Mode.ModeVect) {
					if (isSetPosLocal == true) {
						user.localPosition = Utility.In3D.CreateMoveAtPositonInLerp (startTempPosition, positionVectTarget, positionTimer.GetCurrentTimeRatio ());
					} else {
						user.position = Utility.In3D.CreateMoveAtPositonInLerp (startTempPosition, positionVectTarget, positionTimer.GetCurrentTimeRatio ());
					}
				}

				if (positionMode == Mode.ModeTransform) {

					if (isSetPosLocal == true) {
						var localTarget = user.parent != null ? user.parent.InverseTransformPoint (positionTransformTarget.position) : positionTransformTarget.position;
						user.localPosition = Utility.In3D.CreateMoveAtPositonInLerp (startTempPosition, localTarget, positionTimer.GetCurrentTimeRatio ());
					} else {
						user.position = Utility.In3D.CreateMoveAtPositonInLerp (startTempPosition, positionTransformTarget.position, positionTimer.GetCurrentTimeRatio ());
					}
				}

				// The flag is cleared only after the final step has been written, so the last
				// frame still applies the blend's end value.
				if (positionTimer.IsEnd () == true) {
					isPositionActive = false;
				}
			}

		}

		void  ApplyRotation (float deltaTime = 0.016f)
		{

			if (isRotationActive == true) {

				rotationTimer.Update (deltaTime);

				if (lookAtmode == Mode.ModeVect) {

					var ratio = rotationTimer.GetCurrentTimeRatio ();
					user.rotation = Utility.In3D.CreateRotationAtPositionInLerp (user.position, lookAtVectTarget, startTempLookatRotation, ratio);
				}

				if (lookAtmode == Mode.ModeTransform) {
					var ratio = rotationTimer.GetCurrentTimeRatio ();
					// A Transform target is read each step, so a moving target is followed while
					// the turn runs.
					user.rotation = Utility.In3D.CreateRotationAtPositionInLerp (user.position, lookAtTransformTarget.transform.position, startTempLookatRotation, ratio);
				}


				if (rotationTimer.IsEnd () == true) {
					isRotationActive = false;
				}
			}
		}

		/// <summary>
		/// Returns the look target only while a turn is running; once it ends, or before any
		/// SetLookAt, it gives Vector3.zero, which cannot be told apart from a real target at the
		/// origin.
		/// </summary>
		public Vector3 GetLookatPosition ()
		{
			if (isRotationActive) {
				if (lookAtmode == Mode.ModeVect) {
					return lookAtVectTarget;
				}

				if (lookAtmode == Mode.ModeTransform) {
					return lookAtTransformTarget.transform.position;

				}
			}


			return Vector3.zero;
		}

		/**
		* @brief 結果に収束させる
		*/
		public void  SetEnd ()
		{

			this.SetFixedLookAt ();
			SetFixedPosition (false);
		}


		public void  SetLookAt (Vector3 vect, float time)
		{

			this.lookAtmode = Mode.ModeVect;
			this.lookAtVectTarget = vect;
			this.startTempLookatRotation = user.rotation;

			this.isRotationActive = true;

			// The timer is given 0, 100 and the duration; its ratio then drives the blend from
			// startTempLookatRotation.
			this.rotationTimer.Set (0, 100, time);

		}

		/// <summary>
		/// Unlike the timed overload, this leaves rotationTimer as it is, so the turn runs on
		/// whatever timing the timer last held.
		/// </summary>
		public void  SetLookAt (Vector3 vect)
		{
			isRotationActive = true;
			startTempLookatRotation = user.rotation;
			lookAtmode = Mode.ModeVect;
			lookAtVectTarget = vect;
		
		}

		/// <summary>
		/// SetLookAt(vect) records the start and target, the timer is reset from its current value
		/// with a zero duration, and the parameterless SetFixedLookAt then re-captures the start
		/// rotation and applies one step.
		/// </summary>
		public void  SetFixedLookAt (Vector3 vect)
		{
			this.SetLookAt (vect);
			this.rotationTimer.Set (rotationTimer.GetCurrentValue (), 100, 0);
			this.SetFixedLookAt ();
		}

		public void SetLookAt (Transform transformData, float time)
		{

			lookAtmode = Mode.ModeTransform;
			lookAtTransformTarget = transformData;

			isRotationActive = true;
			startTempLookatRotation = user.rotation;

			rotationTimer.Set (0, 100, time);

		}

		public void SetLookAt (Transform transformData)
		{

			startTempLookatRotation = user.rotation;
			isRotationActive = true;

			lookAtmode = Mode.ModeTransform;
			lookAtTransformTarget = transformData;

		}

		public void SetFixedLookAt (Transform transformData)
		{

			startTempLookatRotation = user.rotation;

			SetLookAt (transformData);
			rotationTimer.Set (rotationTimer.GetCurrentValue (), 100, 0);
	
			ApplyRotation ();
		}

		/// <summary>
		/// Captures the current rotation as the new start and applies one step with ApplyRotation's
		/// default delta; SetEnd uses this together with SetFixedPosition.
		/// </summary>
		public void SetFixedLookAt ()
		{

			startTempLookatRotation = user.rotation;
			rotationTimer.Set (rotationTimer.GetCurrentValue (), 100, 0);

			ApplyRotation ();
		}


		public void SetPosition (Vector3 vect, float time, bool isLocal = false)
		{

			this.isSetPosLocal = isLocal;

			positionMode = Mode.ModeVect;
			positionVectTarget = vect;
			if (isLocal == true) {
				startTempPosition = user.localPosition;
			} else {
				startTempPosition = user.position;
			}

			isPositionActive = true;


			positionTimer.Set (0, 100, time);
		}

		/// <summary>
		/// Like SetLookAt without a time, this keeps positionTimer's previous timing.
		/// </summary>
		public void SetPosition (Vector3 vect, bool isLocal = false)
		{

			this.isSetPosLocal = isLocal;
			isPositionActive = true;
			positionMode = Mode.ModeVect;

			if (isLocal == true) {
				startTempPosition = user.localPosition;
			} else {
				startTempPosition = user.position;
			}

			positionVectTarget = vect;

		}

		public void SetFixedPosition (Vector3 vect, bool isLocal = false)
		{


			this.SetPosition (vect, isLocal);
			positionTimer.Set (positionTimer.GetCurrentValue (), 100, 0);
			this.SetFixedPosition (false);
		}

		public void SetPosition (Transform transformData, float time, bool isLocal = false)
		{

			this.isSetPosLocal = isLocal;
			positionMode = Mode.ModeTransform;
			positionTransformTarget = transformData;

			isPositionActive = true;

			if (isLocal == true) {
				startTempPosition = user.localPosition;
			} else {
				startTempPosition = user.position;
			}

			positionTimer.Set (0, 100, time);

		}

		public void SetPosition (Transform transformData, bool isLocal = false)
		{
			this.isSetPosLocal = isLocal;
			isPositionActive = true;

			positionMode = Mode.ModeTransform;
			positionTransformTarget = transformData;

			if (isLocal == true) {
				startTempPosition = user.localPosition;
			} else {
				startTempPosition = user.position;
			}
		}

		public void SetFixedPositino (Transform transformData, bool isLocal = false)
		{
			this.SetPosition (transformData, isLocal);
			positionTimer.Set (positionTimer.GetCurrentValue (), 100, 0);
			this.SetFixedPosition (false);
		}

		/// <summary>
		/// isLocal only chooses which position is stored as the new start; it does not change
		/// isSetPosLocal, which still governs how ApplyPosition writes.
		/// </summary>
		public void SetFixedPosition (bool isLocal = false)
		{
			positionTimer.Set (positionTimer.GetCurrentValue (), 100, 0);
			ApplyPosition ();

			if (isLocal == true) {
				startTempPosition = user.localPosition;
			} else {
				startTempPosition = user.position;
			}

		}

		public void SetSync ()
		{
			MelnoZa.SyncStack.Add (this.positionTimer);
			MelnoZa.SyncStack.Add (this.rotationTimer);
		}
	}
}
