using UnityEngine;
using Battle.TBC;

namespace Battle
{
    /// <summary>
    /// deactivates the local event system when a game object is already present
    /// </summary>
    public class BattleUI : MonoBehaviour
    {
        public GameObject eventSystem;
        // Use this for initialization
        void Start()
        {
            if (!FindObjectOfType<Game>())
                return;
            Debug.Log("deactivating local eventsystem");
            eventSystem.gameObject.SetActive(false);
        }
    }
}
