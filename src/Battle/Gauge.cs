/*
 * Animates a cylinder gauge: each frame normValue eases toward desiredNormValue, then sets the
 * cylinder's length, its end cap's height and a color between colorLow and colorHi.
 */
using UnityEngine;

namespace Battle
{
    public class Gauge : MonoBehaviour
    {
        public float sizeMin = 1;
        public float sizeMax = 10;

        [Header("config")]
        public Transform cylinder;
        public Transform cylinderEnd;
        public float startPos = 0;
        public float endPos = 1;

        [Range(0, 1)]
        public float normValue = 0.5f;
        public float desiredNormValue = 0.5f;
        public float animSpeed = 2;

        [Header("debug")]
        public Vector3 cylScale;
        float normValueVel = 0;
        public Color colorHi;
        public Color colorLow;

        void OnEnable()
        {
            // Keeps the cylinder's starting scale so Update only rewrites z and leaves x and y as
            // authored.
            cylScale = cylinder.localScale;
        }
       
        void Update()
        {
            // animSpeed is SmoothDamp's smoothing time in seconds, so a larger value moves more
            // slowly.
            normValue = Mathf.SmoothDamp(normValue, desiredNormValue, ref normValueVel, animSpeed);

            cylScale.z = Mathf.Lerp(sizeMin, sizeMax, normValue);
            cylinder.localScale = cylScale;
            cylinderEnd.localPosition = new Vector3(0, Mathf.Lerp(startPos, endPos, normValue), 0);

            Material m = cylinder.GetComponent<Renderer>().material;
            m.color = Color.Lerp(colorLow, colorHi, normValue);
        }
    }
}
