/*
 * Holds one ability enhancement's id and its on/off state. SetCondition sets IsOn by checking the
 * condition code playId and its threshold playValue against the trigger actor's HP or SP
 * percentage, or against the turn number. Awake tags the instance as an Ability type for the base
 * class.
 */
using UnityEngine;
using Battle;
using Battle.TBC;
using NewUILayout.Battle;

namespace MelnoZa
{
    public class BattleEnhancedAbilityData : BattleEnhancedEffectiveBase
    {
        /* データ */
        [Header("--- BattleEnhancedAbilityData --- ")]
        public int id; 
        [HideInInspector] public int playId;      //発動条件
        [HideInInspector] public int playValue;   //発動条件の値
        /* 状態 */
        bool isPlay = false;
        bool isOn = false;

        public override void UsePlayTrigger(bool isPlay)
        {
            this.isPlay = isPlay;
        }

        public override bool IsPlayTrigger()
        {
            return this.isPlay;
        }

        public override bool IsEnhancedCurrentPlay()
        {
            return this.isOn;
        }

        public void SetCondition(int currentTurn, CharaActor trigger)
        {
            // An ability-blocked character turns the ability off whatever playId says.
            if (trigger.Chara.AbilityBlock == true)
            {
                this.IsOn = false;
                return;
            }

            // A playId outside 1 to 7 leaves IsOn as it was.
            switch (playId)
            {
                case 1: // 無条件
                    IsOn = true;
                    break;
                case 2:
                    // The percentage uses integer division, so MaxHP must be non-zero. Example: HP
                    // 45 of MaxHP 200 gives 4500/200 = 22, so a playValue of 25 passes case 3 but
                    // not case 2.
                    IsOn = ((100 * trigger.Chara.HP) / trigger.Chara.MaxHP) >= playValue;
                    break;
                case 3:
                    IsOn = ((100 * trigger.Chara.HP) / trigger.Chara.MaxHP) <= playValue;
                    break;
                case 4:
                    IsOn = ((100 * trigger.Chara.SP) / trigger.Chara.MaxSP) >= playValue;
                    break;
                case 5:
                    IsOn = ((100 * trigger.Chara.SP) / trigger.Chara.MaxSP) <= playValue;
                    break;
                case 6:
                    // Turn cases compare the turn directly: with playValue 3, case 6 is on for
                    // turns 1 to 3 and case 7 from turn 3 on.
                    IsOn = currentTurn <= playValue;
                    break;
                case 7:
                    IsOn = currentTurn >= playValue;
                    break;
            }
        }

        public bool IsOn
        {
            get { return isOn; }
            set { this.isOn = value; }
        }

        void Awake()
        {
            thisEnhancedType = EnhancedType.Ability;
        }
    }
}
