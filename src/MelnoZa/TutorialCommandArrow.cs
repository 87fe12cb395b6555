using UnityEngine;

namespace MelnoZa
{
    /// <summary>
    /// The tutorial's arrows that point at the battle commands, one per TutorialScript.ActionId,
    /// in the enum's order (attack, defence, special, armor, target).
    /// </summary>
    public class TutorialCommandArrow : MonoBehaviour
    {
        public GameObject[] arrows = new GameObject[0];

        public void SetActiveAll(bool isActive)
        {
            foreach (GameObject arrow in arrows)
            {
                if (arrow != null)
                {
                    arrow.SetActive(isActive);
                }
            }
        }

        public void SetArrowEnable(Tutorial.Battle.TutorialScript.ActionId actionId, bool isEnable)
        {
            int index = (int)actionId;
            if (index < arrows.Length && arrows[index] != null)
            {
                arrows[index].SetActive(isEnable);
            }
        }
    }
}
