/*
 * Keeps its GameObject alive across scene loads once the component is enabled.
 */
using UnityEngine;

namespace Kit.Scene
{
    public class DontDestroyOnLoad : MonoBehaviour
    {
        private void OnEnable()
        {
            DontDestroyOnLoad(this);
        }
    }

}
