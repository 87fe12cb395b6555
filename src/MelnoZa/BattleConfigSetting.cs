/*
 * Sets the battle auto and 2X toggles from the logged-in user's saved settings, or hides both
 * toggles while a tutorial startup instance exists.
 */
namespace MelnoZa
{
    public class BattleConfigSetting : UnityEngine.MonoBehaviour
    {
        public UnityEngine.UI.Toggle toggle2X;
        public UnityEngine.UI.Toggle toggleAuto;
        void Start()
        {
            if (Tutorial.Battle.TutorialStartup.Instance != null)
            {
                toggle2X.gameObject.SetActive(false);
                toggleAuto.gameObject.SetActive(false);
                return;
            }
            // Only a stored value of 1 turns a toggle on; any other value leaves it off.
            toggleAuto.isOn = UserLoginManager.Instance.setting.ButtleAutoMode == 1;
            toggle2X.isOn = UserLoginManager.Instance.setting.Buttle2XMode == 1;
        }
    }
}
