/*
 * Turns a digit wheel to show value, with the ten digits placed 36 degrees apart.
 */
using System;
using UnityEngine;

namespace Battle
{
    public class CounterDigitAnim : MonoBehaviour
    {
        public AnimationCurve curve;
        [Range(0, 360)]
        public float angleOffset = 0;

        [Range(0f, 11f)]
        public float value = 0;

        public float speedUp = 1f;
        // Update is called once per frame
        void Update()
        {
            float floatV = value % 10;
            float normValue = floatV - (int)floatV;
            float anim = curve.Evaluate(normValue * speedUp) - 1;

            // For value 3.45, anim is curve(0.45 × speedUp) − 1, so a curve that ends at 1 settles
            // the wheel at 3 × 36 degrees.
            float eulerAngle = angleOffset + ((int)floatV + anim) * 36f;

            Vector3 euler = new Vector3(eulerAngle, 0, 0);
            transform.localEulerAngles = euler;
        }
    }
}
