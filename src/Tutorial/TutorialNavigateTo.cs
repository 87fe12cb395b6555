using UnityEngine;
using UnityEngine.UI;

namespace Tutorial
{
    /// <summary>
    /// The tutorial's footer toggle (or a button): moves the tutorial's UI to its screen when the player switches
    /// it on; the tutorial's scene manager switches its highlight on at start.
    /// </summary>
    public class TutorialNavigateTo : MonoBehaviour
    {
        public TutorialUIScene.Id scene;

        public void Navigate()
        {
            TutorialUISceneManager.Instance.Transition(scene);
        }

        /// <summary>Navigates when this footer toggle has just been switched on by the player.</summary>
        public void ToggleNavigate()
        {
            Toggle toggle = GetComponent<Toggle>();
            if (toggle == null || toggle.isOn)
            {
                Navigate();
            }
        }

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
