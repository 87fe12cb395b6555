/*
 * Holds the tutorial player level and experience and a private party list that starts empty; the
 * character parameter class is empty.
 */
using System.Collections.Generic;

namespace Tutorial
{
    public class TutorialCharaParam
    {
    }


    public class TutorialParam
    {
        public int userLevel;	// プレイヤーレベル
		public int userExp;		// プレイヤーエクスプラスチェック用

        private List<MelnoZa.BattleExchangeData.PlayerData> partyList = new List<MelnoZa.BattleExchangeData.PlayerData>();
    }
}
