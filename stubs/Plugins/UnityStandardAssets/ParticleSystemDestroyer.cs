// Stand-in for Unity Standard Assets' ParticleSystemDestroyer: destroys its object after a random time
// between minDuration and maxDuration (nothing is emitted here).
using System.Collections;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class ParticleSystemDestroyer : MonoBehaviour
    {
        public float minDuration = 8;
        public float maxDuration = 10;

        IEnumerator Start()
        {
            yield return new WaitForSeconds(Random.Range(minDuration, maxDuration));
            Destroy(gameObject);
        }
    }
}
