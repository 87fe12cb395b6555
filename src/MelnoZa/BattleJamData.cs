/*
 * Holds one jam's settings and its elapsed turn count. Templates in BattleJamManager.jamDataList
 * carry effectId and sprites, and AddJamData clones one and fills the hidden fields from a
 * JamBaseData row.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MelnoZa
{
    public class BattleJamData : MonoBehaviour
    {
        [System.Serializable]
        public class SpriteData
        {
            public int resourceId;						//イラストのID
            [HideInInspector]
            public EffectiveIconManager.ResourceData resourceData;
        }

        public BattleJamManager.EffectJamID effectId;	//エフェクトのID
        public List<SpriteData> spriteList = new List<SpriteData>();
        [HideInInspector]
        public int effectTurn;                     //ターン数
        [HideInInspector]
        public int xValue;                         //X値
        [HideInInspector]
        public int yValue;                         //Y値

        [HideInInspector]
        public int currentTurn;
        [HideInInspector]
        public int jamId;                          //要素ID

        public void Init()
        {
            currentTurn = 0;
        }

        public void AddTurn()
        {
            currentTurn += 1;
        }

        /// <summary>
        /// Strictly greater than: with effectTurn 2 and a start at 0, the jam ends only after the
        /// third AddTurn, when currentTurn is 3.
        /// </summary>
        public bool IsEnd()
        {
            return currentTurn > effectTurn;
        }
    }
}
