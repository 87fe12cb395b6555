/*
 * Splits a number across four rolling digit wheels, and can give the whole counter a random spin
 * through its Rigidbody.
 */
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// number counter controll, t he value must be above 0 amb ellow 9999
    /// </summary>
    public class Counter : MonoBehaviour
    {
        public CounterDigitAnim digit0;
        public CounterDigitAnim digit1;
        public CounterDigitAnim digit2;
        public CounterDigitAnim digit3;

        public float maxHitForce = 200f;

        public void SetTime(float countdown)
        {
            // Values stay fractional: for 1234.5, digit1 gets 34.5 / 10 = 3.45, whose whole part
            // picks the digit while the fraction drives the roll.
            digit0.value = countdown % 10;
            digit1.value = (countdown % 100) / 10;
            digit2.value = (countdown % 1000) / 100;
            digit3.value = (countdown % 10000) / 1000;
        }

        public void HitEffect(float normForce)
        {
            Vector3 torque = new Vector3();
            // Each axis gets a random share, from -1 to 1, of a strength that Lerp clamps to
            // between 0 and maxHitForce.
            torque.x = Mathf.Lerp(0, maxHitForce, normForce) * (Random.value * 2 - 1);
            torque.y = Mathf.Lerp(0, maxHitForce, normForce) * (Random.value * 2 - 1);
            torque.z = Mathf.Lerp(0, maxHitForce, normForce) * (Random.value * 2 - 1);
            GetComponent<Rigidbody>().AddRelativeTorque(torque);
        }
    }
}
