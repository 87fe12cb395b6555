/*
 * Holds inspector-set BGM assignments for battle: a base boss BGM id plus lists pairing BGM ids
 * with stage ids, event ids and avaterId values. The class only stores these lists and defines no
 * lookup of its own.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelnoZa
{
    public class BattleBGMManager : MonoBehaviour
    {
        [System.Serializable]
        public class StageBgm
        {
            public int bgmId;
            public int stageId;
        }
        [System.Serializable]
        public class EventBgm
        {
            public int bgmId;
            public int eventId;
        }
        [System.Serializable]
        public class BossBgm
        {
            public int bgmId;
            public int avaterId;
        }

        [Header("- ボスBGM設定")]
        public int baseBossBgmId;

        [Header("- ステージBGM設定")]
        public List<StageBgm> stageBgmList = new List<StageBgm>();

        [Header("- イベントBGM設定")]
        public List<EventBgm> eventBgmList = new List<EventBgm>();

        public List<BossBgm> normalBossBgmList = new List<BossBgm>();
    }
}
