/*
 * Switches extra scene objects and particle effects on and off by index, and can hold a camera
 * transform still. OnEnable hides every extra object, stops every generic and branch particle set,
 * and records the camera's pose. The public methods then act on the serialized arrays by index.
 * Branch particles pick one entry per slot from the direction given to SetDirection, so
 * SetDirection must run before EnableBranchParticles. While the latch is on, LateUpdate writes the
 * recorded pose back every frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Gasha
{
	public class GashaAnimEventsReceiver : MonoBehaviour
	{
		[System.Serializable]
		public class ExtraObjects
		{
			public List<Transform> extraObject;
		}

		[System.Serializable]
		public class ParticleData
		{
			/// <summary>
			/// EnableBranchParticles compares this with a value from the current direction's
			/// branchValue list and uses the first entry that is equal.
			/// </summary>
			public int raityType;
			public Transform particle;
		}

		[System.Serializable]
		public class BranchParticles
		{
			public List<ParticleData> particles;
		}

		[Header("補間無効用領域")]
		public Transform latchCameraObj = null;
		[Header("特殊モデル")]
		public ExtraObjects[] extraObject = null;
		[Header("汎用パーティクル")]
		public Transform[] particles = null;
		[Header("分岐パーティクル")]
		public BranchParticles[] branchParticles = null;

		//補間無効用カメラ固定
		private bool latchEnable = false;
		//固定方向
		private Quaternion latchRotation;
		private Vector3 latchPosition;

		private GashaAnimSetting.DirectionData currentDirection;
		/// <summary>
		/// Index into currentDirection.branchValue. It is only ever set to 0, so branch lookups
		/// read element 0, which BranchFormat fills with the rise value.
		/// </summary>
		private int currentBranchIndex = 0;

		void Start()
		{
			OnEnable();
		}

		void OnEnable()
		{
			foreach (var extra in extraObject)
			{
				foreach (var extraObject in extra.extraObject)
				{
					if (extraObject != null)
					{
						extraObject.gameObject.SetActive(false);
					}
				}
			}

			for (var i = 0; i < branchParticles.Length; i++)
			{
				this.DisableBranchParticles(i);
			}

			for (var i = 0; i < particles.Length; i++)
			{
				this.DisableParticles(i);
			}
			latchRotation = latchCameraObj.localRotation;
			latchPosition = latchCameraObj.position;
			latchEnable = false;
		}

		void LateUpdate()
		{
			if (!latchEnable)
				return;
			// LateUpdate runs after animation has posed the camera this frame, so writing the
			// recorded pose here undoes any animated movement. Rotation is held in local space but
			// position in world space, so a turning parent still turns the camera without moving
			// it.
			latchCameraObj.localRotation = latchRotation;
			latchCameraObj.position = latchPosition;
		}

		public void SetDirection(GashaAnimSetting.DirectionData playDirection)
		{
			this.currentDirection = playDirection;
			this.currentBranchIndex = 0;
		}

		// 補間無効化するカメラを掌握
		public void EnableLatch()
		{
			Debug.Log("EnableLatch");
			latchRotation = latchCameraObj.localRotation;
			latchPosition = latchCameraObj.position;
			latchEnable = true;
		}

		// 補間無効化するカメラを解放
		public void DeactivateLatch()
		{
			Debug.Log("DeactivateLatch");
			// This only clears the flag, so the camera stays at its last pose until something else
			// moves it.
			latchEnable = false;
		}

		// 特殊モデルをオンにする
		public void ActivateObj(int idx)
		{
			var extra = extraObject[idx];
			foreach (var extraObject in extra.extraObject)
			{
				if (extraObject != null)
				{
					extraObject.gameObject.SetActive(true);
					Debug.Log(string.Format("ActivateObj : {0}", extraObject.gameObject.name));
				}
			}
		}

		// 特殊モデルをオフにする
		public void DeactivateObj(int idx)
		{
			var extra = extraObject[idx];
			foreach (var extraObject in extra.extraObject)
			{
				if (extraObject != null)
				{
					extraObject.gameObject.SetActive(false);
					Debug.Log(string.Format("DeactivateObj : {0}", extraObject.gameObject.name));
				}
			}
		}

		// アニメーション終了通知
		public void OnEnd()
		{
			Debug.Log("OnEnd");
		}

		public void EnableParticles(int idx)
		{
			Transform p = particles[idx];
			if (p == null)
			{
				Debug.LogErrorFormat("NULL reference in particle system {0}", idx);
				return;
			}

			Debug.Log(string.Format("EnableParticles : {0}", p.gameObject.name));
			// GetComponentsInChildren returns the root's own ParticleSystem and those of active
			// descendants. Each one has emission switched on and is played with its children.
			var ps = p.GetComponentsInChildren<ParticleSystem>();
			foreach (var v in ps)
			{
				var m = v.emission;
				m.enabled = true;
				v.Play(true);
			}
		}

		public void DisableParticles(int idx)
		{
			Transform p = particles[idx];
			if (p == null)
			{
				Debug.LogErrorFormat("NULL reference in particle system {0}", idx);
				return;
			}
			Debug.Log(string.Format("DisableParticles : {0}", p.gameObject.name));
			var ps = p.GetComponentsInChildren<ParticleSystem>();
			foreach (var v in ps)
			{
				var m = v.emission;
				m.enabled = false;
				v.Stop(true);
			}
		}

		public void EnableBranchParticles(int idx)
		{
			BranchParticles branchParticle = branchParticles[idx];
			if (branchParticle == null)
			{
				Debug.LogErrorFormat("NULL reference in particle system {0}", idx);
				return;
			}

			// SetDirection must have run, and branchValue must have been built by BranchFormat.
			// With rise = 2, this reads 2, and the Find below selects the ParticleData whose
			// raityType is 2.
			var branchValue = currentDirection.branchValue[currentBranchIndex];
			Debug.Log(string.Format("BranchValue : {0}", branchValue));
			var targetParticle = branchParticle.particles.Find(data => { return data.raityType == branchValue; });
			Transform p = targetParticle.particle;

			if (p == null)
			{
				Debug.LogErrorFormat("NULL reference in particle system {0}", idx);
				return;
			}

			Debug.Log(string.Format("EnableBranchParticles : {0}", p.gameObject.name));
			var ps = p.GetComponentsInChildren<ParticleSystem>();
			foreach (var v in ps)
			{
				var m = v.emission;
				m.enabled = true;
				v.Play(true);
			}
		}

		public void DisableBranchParticles(int idx)
		{
			BranchParticles branchParticle = branchParticles[idx];
			if (branchParticle == null)
			{
				Debug.LogErrorFormat("NULL reference in particle system {0}", idx);
				return;
			}

			// Every entry of the slot is stopped, not just the one the current direction selects.
			// This does not read currentDirection, which is why OnEnable can call it before any
			// SetDirection.
			foreach (var branch in branchParticle.particles)
			{
				Transform p = branch.particle;

				if (p == null)
				{
					Debug.LogErrorFormat("NULL reference in particle system {0}", idx);
					return;
				}
				Debug.Log(string.Format("DisableBranchParticles : {0}", p.gameObject.name));
				var ps = p.GetComponentsInChildren<ParticleSystem>();
				foreach (var v in ps)
				{
					var m = v.emission;
					m.enabled = false;
					v.Stop(true);
				}
			}

		}
	}
}
