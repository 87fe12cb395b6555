/*
 * Holds per-attack settings from the inspector (type, distance to the target, hit count) and turns
 * an index into either its data entry or the point attackDistance ahead of this object along its
 * forward axis. An index at or past the end of the list is logged, and a fallback is returned
 * instead.
 */
namespace MelnoZa {
	using System.Collections.Generic;
	using UnityEngine;

	public class NormalAttackHandler : MonoBehaviour {
		public enum AttackType {
			Normal,
			LongRange
		}


		[System.Serializable]
		public class Data {
			[Header("攻撃タイプ")]
			public AttackType attacType;

			[Header("対象のまでの距離")]
			[Range(0.5f, 5f)]
			public float attackDistance = 1f;

			[Header("ヒット回数")]
			[Range(1, 1000)]
			public int hitCount = 1;
		}

		public List<Data> attackData = new List<Data>();


		public Data GetAttackData(int idx) {
			if(attackData.Count <= idx) {
				Debug.LogError(string.Format("idx out of range : {0}", idx));
				return attackData[0];
			}
			return attackData[idx];
		}

		public Vector3 GetAttackPoint(int idx, bool isWorld) {
			if(attackData.Count <= idx) {
				Debug.LogError(string.Format("idx out of range : {0}", idx));
				Vector3 posRB = transform.position;
				posRB += transform.forward * 1f;
				// This fallback is in world space and one unit ahead, even when isWorld is false.
				return posRB;
			}

			if(isWorld) {
				Vector3 posW = transform.position;
				// Example: position (1,0,0), forward (0,0,1) and distance 2 give (1,0,2).
				posW += (transform.forward * attackData[idx].attackDistance);
				return posW;
			} else {
				Vector3 posL = transform.localPosition;
				// The world offset is converted into the parent's space so it can be added to
				// localPosition; a parent scaled by 2 halves it. Without a parent, local and world
				// space coincide.
				posL += transform.parent != null ? transform.parent.InverseTransformVector(transform.forward * attackData[idx].attackDistance) : transform.forward * attackData[idx].attackDistance;
				return posL;
			}
		}
	}

}
