/*
 * Spawns particle effects under the character's transform for entry, death, hit and defence
 * moments, and toggles a lasting battle-armor effect. Each timed effect goes through
 * SpawnParticle, which clones the prefab, places it at the character or at a given transform,
 * activates it, and attaches a ParticleSystemDestroyer holding the caller's callback, to be run
 * when the effect ends. If the prefab is unset, the callback runs at once, so a caller waiting on
 * it still continues.
 */
using UnityEngine;
using UnityStandardAssets.Utility;

namespace Battle.TBC
{
	// キャラにアタッチするパーティクル生成クラス。
	// パーティクル生成のフェーズごとにメソッドとして定義。
	class CharacterParticleDispatcher : MonoBehaviour
	{

		public GameObject entryParticlesPrefab;

		public GameObject deathParticlesPrefab;

		public GameObject defenceParticlesPrefab;
		public Transform defenceParticlePosition;

		public GameObject hitParticlesPrefab;
		public GameObject battleArmorParticlesPrefab;

		private GameObject instEntry;
		public GameObject battleArmorInstance;

		public void OnEnable()
		{
			
		}

		public void StartEntryParticles(System.Action callback)
		{
			// エントリー
			SpawnParticle(callback, entryParticlesPrefab);
		}

		private void SpawnParticle(System.Action callback, GameObject prefab, int minDuration = 3, int maxDuration = 5, Transform destination = null, GameObject destInstance = null)
		{
			GameObject instance = null;

			if (!prefab) {
				if (callback != null) {					
					callback();
				}
				return;
			}

			// パーティクルのインスタンスを起動
			instance = Utils.CloneObject(prefab, this.transform, false, false);
	
			// A -1 for either duration attaches no destroyer, so the instance stays in the scene
			// and the callback is never called.
			if (minDuration != -1 && maxDuration != -1) {
				// 再生が終わったら削除するための機能を追加
				ParticleSystemDestroyer pd = instance.AddComponent<ParticleSystemDestroyer>();
				pd.minDuration = minDuration;
				pd.maxDuration = maxDuration;
				pd.extinguishedCallback = callback;
			}

			// パーティクルの位置づけ。
			if (destination == null) {
				instance.transform.position = this.transform.position;
			} else {
				instance.transform.position = destination.position;
			}

			instance.SetActive(true);

			if (destInstance == null) {
				instEntry = instance;
			} else {
				destInstance = instance;
			}
		}

		public void StartDeathParticles (System.Action callback)
		{
			// デス
			SpawnParticle(callback, deathParticlesPrefab, 1, 3);
		}

		public void SpawnHitParticles (System.Action callback)
		{
			SpawnParticle(callback, hitParticlesPrefab, 1, 2);
		}

		public void SpawnHitParticles (System.Action callback, Transform destination)
		{
			SpawnParticle(callback, hitParticlesPrefab, 1, 2, destination);
		}

		/// <summary>
		/// This is a toggle. When no instance exists, it creates and shows the armor effect. The
		/// next call hides it, destroys it and clears the field, so a later call creates it again.
		/// </summary>
		public void SpawnBattleArmorPrefab ()
		{
			// 機甲備装時エフェクト
			if (battleArmorInstance == null) {
				battleArmorInstance = Utils.CloneObject(battleArmorParticlesPrefab, this.transform, false, false);
				battleArmorInstance.SetActive(true);
			} else {
				battleArmorInstance.SetActive(false);
				Destroy(battleArmorInstance);
				battleArmorInstance = null;
			}
		}

		public void SpawnDefenceParticles(System.Action callback)
		{
			SpawnParticle(callback, defenceParticlesPrefab, 1, 2, defenceParticlePosition);
		}
	}
}
