/*
 * Holds a manager and two card objects; Play does nothing.
 */
using UnityEngine;

namespace Rebirth {
    public class TestRebirth : MonoBehaviour {

        public RebirthManager manager;
        public GameObject cardA, cardB;

        public void Play()
        {
        }
    }
}
