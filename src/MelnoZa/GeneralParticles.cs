/*
 * Spawns and controls battle particle effects. Most effects are cloned from a prefab through
 * CreateParticle, then placed at a position or attached to a target. Each clone gets a
 * ParticleSystemDestroyer so it removes itself after a few seconds. The special attack effect is a
 * single scene object that is played and stopped in place. Armor effects are cached one per parent
 * transform, so repeated spawns replay the same instance. WaveChangeOff and WaveChangeOn lift the
 * cached armor effects 1000 units up and back, which hides them between waves without destroying
 * them.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace MelnoZa
{
    /// <summary>
    /// パーティクル制御スクリプト。
    /// </summary>
    public class GeneralParticles : MonoBehaviour
    {
        #region パーティクル種類

        //パーティクル基本種
        public enum ParticleType
        {
            SpecialAttack,
            Entry,
            Death,
            Defence,
            Contiguous,
        }

        //ヒット時エフェクト
        public enum AttributeSet
        {
            Weak,
            Normal,
            Strong,
        }

        //装備アイコンエフェクト
        public enum ArmorTypeSet
        {
            None,
            Attack,
            Defence,
            Speed,
            Special,
        }

        //特殊効果時エフェクト
        public enum AbilityTypeSet
        {
            Buff,
            Debuff,
            Heal,
            Recover,
        }

        #endregion
        #region パーティクル設定

        /// <summary>
        /// Default lifetime bounds handed to ParticleSystemDestroyer. Passing -1 for either bound
        /// skips the destroyer, leaving the clone to the caller.
        /// </summary>
        private const int defaultMinDuration = 3;
        private const int defaultMaxDuration = 5;

        /// <summary>
        /// An object already in the scene that is moved and replayed, never cloned; Awake stops it
        /// so it does not play at scene start.
        /// </summary>
        public Transform specialAttackParticleObj;
        public GameObject entryParticlesPrefab;
        public GameObject deathParticlesPrefab;
        public GameObject defenceParticlesPrefab;
        public GameObject contiguousParticlesPrefab;
        public GameObject chargeParticlePlrefab;
        public GameObject dropItemParticlePrefab;
        // list
        public List<HitParticles> hitParticles;
        public List<ArmorParticles> armorParticles;
        public List<AbilityParticles> abilityParticles;

        /// <summary>
        /// Set by WaveChangeOff and cleared by WaveChangeOn; while it is true, PlayInstanceParent
        /// places armor effects 1000 units higher.
        /// </summary>
        private bool isOff = false;

        /// <summary>
        /// Maps a parent transform's instance ID to the single armor effect cloned under it, so
        /// each parent carries at most one cached armor effect.
        /// </summary>
        private Dictionary<int,Transform> armorParticleInstance = new Dictionary<int,Transform>();

        #endregion



        /// <summary>
        /// Serializable so the type-to-prefab pairs in the lists above can be filled in the
        /// Inspector.
        /// </summary>
        [Serializable]
        public class HitParticles
        {
            public AttributeSet setType;
            public GameObject particlesPrefab;
        }

        [Serializable]
        public class ArmorParticles
        {
            public ArmorTypeSet setType;
            public GameObject particlesPrefab;
        }

        [Serializable]
        public class AbilityParticles
        {
            public AbilityTypeSet setType;
            public GameObject particlesPrefab;
        }

        private void Awake()
        {
            // Stopped here even when GraphicMode is 0, because the stop method skips its work in
            // that mode.
            SimpleStop(specialAttackParticleObj);
        }

        #region 発生系統

        /// <summary>
        /// エフェクト発生
        /// </summary>
        /// <param name="type">エフェクト種類</param>
        /// <param name="minDuration">開放時間(最小)</param>
        /// <param name="maxDuration">開放時間(最大)</param>
        public void SpawnParticle(ParticleType particleType, Transform targetTransform, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            // Routes a type to its spawn method at the target transform. The durations are ignored
            // for SpecialAttack, which replays the shared object instead of cloning one.
            switch (particleType)
            {
                case ParticleType.SpecialAttack:
                    SpawnSpecialAttackParticle(targetTransform, minDuration, maxDuration);
                    break;
                case ParticleType.Entry:
                    SpawnEntryeParticle(targetTransform, minDuration, maxDuration);
                    break;
                case ParticleType.Defence:
                    SpawnDefenceParticle(targetTransform, minDuration, maxDuration);
                    break;
                case ParticleType.Death:
                    SpawnDeathParticle(targetTransform, minDuration, maxDuration);
                    break;
                case ParticleType.Contiguous:
                    SpawnContiguousParticle(targetTransform, minDuration, maxDuration);
                    break;
            }
        }

        /// <summary>
        /// エフェクト出現,位置指定版
        /// </summary>
        public void SpawnParticle(ParticleType particleType, Vector3 targetPosition, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            switch (particleType)
            {
                case ParticleType.SpecialAttack:
                    SpawnSpecialAttackParticle(targetPosition, minDuration, maxDuration);
                    break;
                case ParticleType.Entry:
                    SpawnEntryeParticle(targetPosition, minDuration, maxDuration);
                    break;
                case ParticleType.Defence:
                    SpawnDefenceParticle(targetPosition, minDuration, maxDuration);
                    break;
                case ParticleType.Death:
                    SpawnDeathParticle(targetPosition, minDuration, maxDuration);
                    break;
                case ParticleType.Contiguous:
                    SpawnContiguousParticle(targetPosition, minDuration, maxDuration);
                    break;
            }
        }

        #endregion

        #region パーティクル発生

        /// <summary>
        /// The clone is re-parented to the target and moved to the target's origin, so it follows
        /// the target while it lives.
        /// </summary>
        public void SpawnParticle(GameObject prefab, Transform targetTransform, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            GameObject instance = CreateParticle(prefab, minDuration, maxDuration);
            if (instance == null) return;
            instance.transform.SetParent(targetTransform);
            instance.transform.localPosition = Vector3.zero;
        }

        public void SpawnParticle(GameObject prefab, Vector3 targetPosition, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            GameObject instance = CreateParticle(prefab, minDuration, maxDuration);
            if (instance == null) return;
            // The clone stays under this component's object and is only placed at the world
            // position, so it follows nothing.
            instance.transform.position = targetPosition;
        }

        private GameObject CreateParticle(GameObject prefab, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            // Returns null for a null prefab, and the callers in this class that check the result
            // then spawn nothing.
            if (prefab == null) return null;


            GameObject instance = null;
            // Cloned with this component's transform as its parent; callers then re-parent or
            // reposition it.
            instance = Utils.CloneObject(prefab, transform, false);
            // Setting either bound to -1 turns off automatic destruction.
            if (minDuration != -1 && maxDuration != -1)
            {
                UnityStandardAssets.Utility.ParticleSystemDestroyer particleSystemDestroyer = instance.AddComponent<UnityStandardAssets.Utility.ParticleSystemDestroyer>();
                particleSystemDestroyer.minDuration = minDuration;
                particleSystemDestroyer.maxDuration = maxDuration;
            }


            return instance;
        }

        #endregion



        #region 属性ヒット系

        /// <summary>
        /// Copies the target's position and rotation once. Unlike the Transform overloads of
        /// SpawnParticle, this does not parent the effect, so it stays where the hit landed.
        /// </summary>
        public void SpawnHitParticle(AttributeSet attributeSet, Transform target, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            HitParticles hit = hitParticles.Find(data => attributeSet == data.setType);
            GameObject instance = CreateParticle(hit.particlesPrefab, minDuration, maxDuration);
            if (instance == null) return;
            instance.transform.position = target.position;
            instance.transform.rotation = target.rotation;
        }

        public void SpawnHitParticle(AttributeSet attributeSet, Vector3 target, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            HitParticles hit = hitParticles.Find(data => attributeSet == data.setType);
            // A hit spawned at a position keeps the clone's own rotation.
            SpawnParticle(hit.particlesPrefab, target, minDuration, maxDuration);
        }

        #endregion

        #region 装備アイコン系

        /// <summary>
        /// Repeated calls for the same target reuse its cached effect, updating only its offset and
        /// restarting it; see PlayInstanceParent.
        /// </summary>
        public void SpawnArmorParticle(ArmorTypeSet armorType, Transform target, Vector3 offset = default(Vector3))
        {
            ArmorParticles armor = armorParticles.Find(data => armorType == data.setType);
            PlayInstanceParent(armor.particlesPrefab, target, offset);
        }

        /// <summary>
        /// Only stops emission; the instance stays cached, so the next SpawnArmorParticle for this
        /// target replays it.
        /// </summary>
        public void StopArmorParticle(Transform target)
        {
            StopInstanceParent(target);
        }
        /// <summary>
        /// Destroys the cached instance and drops its entry, so the next spawn for this target
        /// builds a new one.
        /// </summary>
        public void RemoveArmorParticle(Transform target)
        {
            RemoveInstanceParent(target);
        }

        #endregion

        #region 特殊効果系

        /// <summary>
        /// The effect is attached to the target and follows it, because this goes through the
        /// Transform overload of SpawnParticle.
        /// </summary>
        public void SpawnAbilityParticle(AbilityTypeSet abilityType, Transform target, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            AbilityParticles hit = abilityParticles.Find(data => abilityType == data.setType);
            SpawnParticle(hit.particlesPrefab, target, minDuration, maxDuration);
        }

        public void SpawnAbilityParticle(AbilityTypeSet abilityType, Vector3 target, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            AbilityParticles hit = abilityParticles.Find(data => abilityType == data.setType);
            SpawnParticle(hit.particlesPrefab, target, minDuration, maxDuration);
        }

        #endregion


        #region パーティクル発生
        #region 必殺技

        public void SpawnSpecialAttackParticle(Transform target, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            // Skipped entirely when the user's GraphicMode setting is 0. The duration arguments
            // are unused because the shared object is never destroyed.
            if (UserLoginManager.Instance.setting.GraphicMode == 0) return;
            SimplePlay(specialAttackParticleObj, target);
        }

        public void SpawnSpecialAttackParticle(Vector3 target, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            if (UserLoginManager.Instance.setting.GraphicMode == 0) return;
            SimplePlay(specialAttackParticleObj, target);
        }


        /// <summary>
        /// Also skipped when GraphicMode is 0, matching the play methods.
        /// </summary>
        public void StopSpecialAttackParticle()
        {
            if (UserLoginManager.Instance.setting.GraphicMode == 0) return;
            SimpleStop(specialAttackParticleObj);
        }

        #endregion

        #region 登場専用

        public void SpawnEntryeParticle(Transform target, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            SpawnParticle(entryParticlesPrefab, target, minDuration, maxDuration);
        }

        public void SpawnEntryeParticle(Vector3 target, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            SpawnParticle(entryParticlesPrefab, target, minDuration, maxDuration);
        }

        /// <summary>
        /// Drop item effects are only spawned at a world position.
        /// </summary>
        public void SpawnDropItemParticle(Vector3 target, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            SpawnParticle(dropItemParticlePrefab, target, minDuration, maxDuration);
        }

        #endregion

        #region 防御専用

        public void SpawnDefenceParticle(Transform target, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            SpawnParticle(defenceParticlesPrefab, target, minDuration, maxDuration);
        }

        public void SpawnDefenceParticle(Vector3 target, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            SpawnParticle(defenceParticlesPrefab, target, minDuration, maxDuration);
        }

        #endregion

        #region 死亡専用

        public void SpawnDeathParticle(Transform target, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            SpawnParticle(deathParticlesPrefab, target, minDuration, maxDuration);
        }

        public void SpawnDeathParticle(Vector3 target, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            SpawnParticle(deathParticlesPrefab, target, minDuration, maxDuration);
        }

        #endregion

        #region 持続的効果

        public void SpawnContiguousParticle(Transform target, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            SpawnParticle(contiguousParticlesPrefab, target, minDuration, maxDuration);
        }

        public void SpawnContiguousParticle(Vector3 target, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            SpawnParticle(contiguousParticlesPrefab, target, minDuration, maxDuration);
        }

        public void SpawnChargeParticle(Transform target, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            SpawnParticle(chargeParticlePlrefab, target, minDuration, maxDuration);
        }

        public void SpawnChargeParticle(Vector3 target, int minDuration = defaultMinDuration, int maxDuration = defaultMaxDuration)
        {
            SpawnParticle(chargeParticlePlrefab, target, minDuration, maxDuration);
        }

        #endregion

        #endregion


        /// <summary>
        /// GetComponentsInChildren also returns playobj's own ParticleSystem. Emission is
        /// re-enabled before playing because SimpleStop turns it off.
        /// </summary>
        public void SimplePlay(Transform playobj, Vector3 pos)
        {
            var systems = playobj.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in systems)
            {
                ParticleSystem.EmissionModule em = ps.emission;
                em.enabled = true;
                ps.Play(true);
            }
            playobj.position = pos;
        }

        /// <summary>
        /// Same as the position overload but also copies the target's rotation. The object is not
        /// parented, so it stays where it was placed.
        /// </summary>
        public void SimplePlay(Transform playobj, Transform pos)
        {
            var systems = playobj.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in systems)
            {
                ParticleSystem.EmissionModule em = ps.emission;
                em.enabled = true;
                ps.Play(true);
            }
            playobj.rotation = pos.rotation;
            playobj.position = pos.position;
        }

        /// <summary>
        /// Stop followed by Clear removes live particles at once instead of letting them fade out.
        /// </summary>
        public void SimpleStop(Transform playobj)
        {
            var systems = playobj.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in systems)
            {
                ParticleSystem.EmissionModule em = ps.emission;
                em.enabled = false;
                ps.Stop(true);
                ps.Clear(true);
            }
        }

        /// <summary>
        /// The parent's instance ID is the cache key. The first call clones playobj under the
        /// parent with its local pose kept; later calls reuse that clone and ignore playobj. The
        /// offset is reapplied as local position every time: offset (0,2,0) while isOff gives
        /// (0,1002,0), which WaveChangeOn brings back to (0,2,0).
        /// </summary>
        public void PlayInstanceParent(GameObject playobj, Transform parent, Vector3 offset = default(Vector3))
        {
            var value = parent.GetInstanceID();
            Transform instance = null;
            if (armorParticleInstance.ContainsKey(value))
            {
                instance = armorParticleInstance[value];
            }
            else
            {
                GameObject obj = GameObject.Instantiate(playobj);
                obj.transform.SetParent(parent, false);
                instance = obj.transform;

                armorParticleInstance.Add(value, obj.transform);
            }
            instance.transform.localPosition = isOff ? offset + Vector3.up * 1000 : offset;
            var systems = instance.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in systems)
            {
                ParticleSystem.EmissionModule em = ps.emission;
                em.enabled = true;
                ps.Play(true);
            }
        }

        /// <summary>
        /// Shifts every cached armor effect up by 1000 local units so it leaves view during the
        /// wave change. Effects spawned before WaveChangeOn are raised by PlayInstanceParent
        /// instead.
        /// </summary>
        public void WaveChangeOff()
        {
            isOff = true;

            foreach (Transform obj in armorParticleInstance.Values)
            {
                Vector3 offset = obj.transform.localPosition;
                offset.y += 1000;
                obj.transform.localPosition = offset;
            }
        }
        public void WaveChangeOn()
        {
            // Returns unless a WaveChangeOff is pending, so a call on its own never lowers effects
            // below their offsets.
            if (!isOff) return;

            isOff = false;
            foreach (Transform obj in armorParticleInstance.Values)
            {
                Vector3 offset = obj.transform.localPosition;
                offset.y -= 1000;
                obj.transform.localPosition = offset;
            }
        }


        /// <summary>
        /// Stops emission but keeps live particles, which fade out on their own. A parent with no
        /// cached effect is ignored.
        /// </summary>
        public void StopInstanceParent(Transform parent)
        {
            var value = parent.GetInstanceID();
            Debug.Log("value = " + value);
            Transform instance = null;
            if (!armorParticleInstance.ContainsKey(value)) return;
            instance = armorParticleInstance[value];

            var systems = instance.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in systems)
            {
                ParticleSystem.EmissionModule em = ps.emission;
                em.enabled = false;
                ps.Stop(true);
            }
        }

        /// <summary>
        /// Like StopInstanceParent, but it also clears live particles so the effect vanishes at
        /// once; the instance stays cached.
        /// </summary>
        public void StopAndClearInstanceParent(Transform parent)
        {
            var value = parent.GetInstanceID();
            Debug.Log("value = " + value);
            Transform instance = null;
            if (!armorParticleInstance.ContainsKey(value)) return;
            instance = armorParticleInstance[value];

            var systems = instance.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in systems)
            {
                ParticleSystem.EmissionModule em = ps.emission;
                em.enabled = false;
                ps.Clear(true);
                ps.Stop(true);
            }
        }

        /// <summary>
        /// Does nothing for a parent that has no cached effect.
        /// </summary>
        public void RemoveInstanceParent(Transform parent)
        {
            var value = parent.GetInstanceID();
            Transform instance = null;
            if (!armorParticleInstance.ContainsKey(value)) return;
            instance = armorParticleInstance[value];
            GameObject.Destroy(instance.gameObject);
            armorParticleInstance.Remove(value);
        }

    }
}
