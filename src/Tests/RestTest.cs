/*
 * Empty MonoBehaviour in Tests that declares no fields or methods.
 */
using UnityEngine;

namespace Tests
{
    public class RestTest : MonoBehaviour
    {
    }
}
