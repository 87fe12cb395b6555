/*
 * The armor counterpart of the ability data. It holds an id and two flags: IsOn, reported through
 * IsEnhancedCurrentPlay, and isPlay, exposed through the trigger methods. It has no condition
 * logic of its own, because BattleEnhancedCharaData sets IsOn from the character's
 * battleArmorEnabled flag, and Awake tags it as an Armor type.
 */
using UnityEngine;
using Battle;
using Battle.TBC;
using NewUILayout.Battle;

namespace MelnoZa
{
    public class BattleEnhancedArmorData : BattleEnhancedEffectiveBase
    {
        /* データ */
        [Header("--- BattleEnhancedArmorData --- ")]
        public int id;

        /* 状態 */
        bool isOn = false;
        bool isPlay = false;

        public override bool IsEnhancedCurrentPlay()
        {
            return this.isOn;
        }

        public override void UsePlayTrigger(bool isPlay)
        {
            this.isPlay = isPlay;
        }
        public override bool IsPlayTrigger()
        {
            return this.isPlay;
        }

        public bool IsOn
        {
            get { return isOn; }
            set { this.isOn = value; }
        }

        void Awake()
        {
            thisEnhancedType = EnhancedType.Armor;
        }
    }
}
