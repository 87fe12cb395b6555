using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
    /// <summary>The tutorial's footer toggle: the tutorial's scene manager switches its highlight on at start.</summary>
    public class TutorialNavigateTo : MonoBehaviour
    {
        public void ToggleNavigateSwitchToggleFromScript()
        {
            Toggle toggle = GetComponent<Toggle>();
            if (toggle != null)
            {
                toggle.isOn = true;
            }
        }
    }
}
