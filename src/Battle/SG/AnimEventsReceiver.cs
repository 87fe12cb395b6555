/*
 * Receives animation event calls for a battle character: showing or hiding extra objects by index,
 * reporting the moment an attack hits, and starting or stopping particle groups. On enable it
 * hides every extra object and silences every particle group, so effects appear only when an
 * animation event turns them on. The indices refer to the extraObject and particles arrays set on
 * the component.
 */
using UnityEngine;
using Battle.TBC;

namespace Battle.SG
{
    public class AnimEventsReceiver : MonoBehaviour 
    {
        BattleCharacter actor;
        public Transform[] extraObject;
        public Transform[] particles;
	    // Use this for initialization
        void OnEnable()
        {
            // Expects a BattleCharacter on the same object; OnAtkHit relies on it.
            actor = GetComponent<BattleCharacter>();

            foreach (Transform t in extraObject)
            {
                t.gameObject.SetActive(false);
            }

            //disable particles system
            for (int i = 0; i < particles.Length; i++)
            {
                DisableParticles(i);
            }
        }

        #region extra object stuff
        public void ActivateObj(int idx)
        {
            extraObject[idx].gameObject.SetActive(true);
        }

        public void DeactivateObj(int idx)
        {
            extraObject[idx].gameObject.SetActive(false);
        }
        #endregion

        #region hit by attack
        public void OnAtkHit()
        {
            // WaitingHit is cleared before HitTarget is called, so the flag is already false while
            // HitTarget runs.
            actor.WaitingHit = false;
            actor.HitTarget();
        }
        #endregion

        #region items / particles control stuff
        public void EnableParticles(int idx)
        {
            Transform particle = particles[idx];
            
            // A null entry logs its index and is skipped.
            if (particle == null)
            {
                Debug.LogErrorFormat("NULL reference in particle system {0}", idx);
                return;
            }
            ParticleSystem[] pSys = particle.GetComponentsInChildren<ParticleSystem>();

            foreach (ParticleSystem p in pSys)
            {
                // Emission is switched back on along with Play, so a group silenced by
                // DisableParticles emits again; Play(true) also starts child systems.
                ParticleSystem.EmissionModule em = p.emission;
                em.enabled = true;
                p.Play(true);
            }
        }

        public void DisableParticles(int idx)
        {
            Transform particle = particles[idx];
            if (particle == null)
            {
                Debug.LogErrorFormat("NULL reference in particle system {0}", idx);
                return;
            }
            ParticleSystem[] pSys = particle.GetComponentsInChildren<ParticleSystem>();

            foreach (ParticleSystem p in pSys)
            {
                ParticleSystem.EmissionModule em = p.emission;
                em.enabled = false;
                p.Stop(true);
            }
        }
        #endregion
    }
}
