using System.Collections.Generic;
using UnityEngine;

namespace MelnoZa
{
    /// <summary>
    /// Counts, during one battle, what the quest's mission tasks are judged on: continues, enhanced
    /// armor uses, special attacks, turns, and whether the last wave fell to a special attack. It
    /// lives in the battle scene, so each battle starts from zero; a resumed battle gets the saved
    /// counts from melnoZaManager.Initialize. It is made on first use when the scene holds none.
    /// </summary>
    public class MissionTaskManager : MonoBehaviour
    {
        private static MissionTaskManager instance;

        public int continueCount;
        public int enhancedArmorCount;
        public int specialAttackCount;
        public int turnCount;
        public bool skillFinish;

        public static MissionTaskManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("MissionTaskManager").AddComponent<MissionTaskManager>();
                }
                return instance;
            }
        }

        void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>
        /// Called when the battle is won, before the result call. A task keeps the clear flag the
        /// host gave it (cleared on an earlier run), else is judged by its type (missionTaskId):
        /// 1 every enemy defeated (the win itself), 2 won within missionTaskValue turns, 3 every
        /// member alive.
        /// </summary>
        public void CheckMission(List<BattleExchangeData.MissionTask> missionTaskList, List<CharaActor> party)
        {
            if (missionTaskList == null)
            {
                return;
            }
            foreach (BattleExchangeData.MissionTask task in missionTaskList)
            {
                task.isMissionClear |= task.missionTaskId == 1 || (task.missionTaskId == 2 && turnCount <= task.missionTaskValue)
                    || (task.missionTaskId == 3 && party.TrueForAll(actor => actor.Chara.HP > 0));
                Debug.Log(string.Format("Mission task {0} (value {1}): {2}", task.missionTaskId, task.missionTaskValue, task.isMissionClear ? "cleared" : "not cleared"));
            }
        }
    }
}
