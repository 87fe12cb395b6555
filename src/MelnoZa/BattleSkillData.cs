/*
 * Holds one skill effect's values, the actors it targets and its elapsed turn count. It has the
 * same turn methods as BattleJamData, plus SetTurn to jump straight to a given turn.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelnoZa
{
    public class BattleSkillData : MonoBehaviour
    {
        public BattleSkillManager.EffectSkillID effectId;		//エフェクトのID
        [HideInInspector]
        public int xValue;                                      //X値
        [HideInInspector]
        public int yValue;                                      //Y値
        [HideInInspector]
        public int effectTurn;                                  //ターン数
        [HideInInspector]
        public int skillEffectiveJamId;		//スキル発動時のエフェクトID

        public List<SpriteData> spriteList = new List<SpriteData>();

        //その他
        [HideInInspector]
        public int currentTurn;                                 //経過ターン数
        [HideInInspector]
        public int skillEffectiveId;                            //スキルのエフェクトID
        [HideInInspector]
        public List<CharaActor> targes = new List<CharaActor>();   //適応対象

        [System.Serializable]
        public class SpriteData
        {
            public int resourceId;						//イラストのID
            [HideInInspector]
            public EffectiveIconManager.ResourceData resourceData;
        }

        public void Init()
        {
            currentTurn = 0;
        }

        public void AddTurn()
        {
            currentTurn++;
        }

        public void SetTurn(int turn)
        {
            currentTurn = turn;
        }

        /// <summary>
        /// Greater than or equal, unlike BattleJamData.IsEnd: with effectTurn 2 and a start at 0,
        /// the effect ends after the second AddTurn, and with effectTurn 0 it counts as ended
        /// before any turn passes.
        /// </summary>
        public bool IsEnd()
        {
            return currentTurn >= effectTurn;
        }
    }
    
} // namespace MelnoZa
