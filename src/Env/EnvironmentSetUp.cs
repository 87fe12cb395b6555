using UnityEngine;

namespace Env
{
    /// <summary>
    /// The battle stage's environment. While a special attack is shot from close up the stage
    /// background is out of view, so CharaActor switches the stage to its special-attack ambience
    /// (SetAmbient(true)) and back at the motion's end (SetAmbient(false)). The ambience is the
    /// object that the stage holds for it; it is shown only while the special attack plays.
    /// </summary>
    public class EnvironmentSetUp : MonoBehaviour
    {
        public static EnvironmentSetUp instance;

        public GameObject specialAmbient;

        void Awake()
        {
            instance = this;
            SetAmbient(false);
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        public void SetAmbient(bool isSpecial)
        {
            if (specialAmbient != null)
            {
                specialAmbient.SetActive(isSpecial);
            }
        }
    }
}
