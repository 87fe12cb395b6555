// Stand-in for Unity Standard Assets' ParticleSystemDestroyer (with the extinguishedCallback the game's copy
// adds): after a random time between minDuration and maxDuration the effect is over (nothing is emitted
// here); it calls extinguishedCallback and destroys its object.
using System;
using System.Collections;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class ParticleSystemDestroyer : MonoBehaviour
    {
        public float minDuration = 8;
        public float maxDuration = 10;
        public Action extinguishedCallback;

        IEnumerator Start()
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(minDuration, maxDuration));
            if (extinguishedCallback != null)
            {
                extinguishedCallback();
            }
            Destroy(gameObject);
        }
    }
}
