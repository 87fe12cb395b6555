using UnityEngine;

namespace Battle
{
    /// <summary>
    /// start battlescene and executes battle
    /// </summary>
    public class BattleLauncher : MonoBehaviour
    {
        public void OnBattleSelected(int idx)
        {
        }
    }
}
