/*
 * Holds a list of per-special-attack settings from the inspector: whether to scale the target, and
 * the distance to it, from 0 to 100.
 */
namespace MelnoZa {
	using System.Collections.Generic;
	using UnityEngine;

	public class SpecialAttackHandler : MonoBehaviour {

		[System.Serializable]
		public class Data {
			[Header("対象をスケールする？")]
			public bool isScaleTarget;

			[Header("対象までの距離")]
			[Range(0f, 100f)]
			public float attackDistance = 1f;
		}

		public List<Data> specialAttackData = new List<Data>();
	}
}
