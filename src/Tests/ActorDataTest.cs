/*
 * Empty MonoBehaviour in Tests; it holds no data and does nothing.
 */
using UnityEngine;

namespace Tests
{
    class ActorDataTest : MonoBehaviour
    {
    }
}
