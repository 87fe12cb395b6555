using UnityEngine;
using UnityEngine.UI;

namespace MelnoZa
{
    /// <summary>
    /// The HUD's turn-limit display: shown only for a quest with a turn limit, it holds the number
    /// of turns left.
    /// </summary>
    public class TurnConnect : MonoBehaviour
    {
        public GameObject limitRoot;
        public Text limitText;

        public void SetLimitActive(bool isActive)
        {
            if (limitRoot != null)
            {
                limitRoot.SetActive(isActive);
            }
        }

        public void SetLimitTurn(int limitTurn)
        {
            if (limitText != null)
            {
                limitText.text = Mathf.Max(0, limitTurn).ToString();
            }
        }
    }
}
