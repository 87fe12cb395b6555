/*
 * Holds a battle's outcome for the result screen and saved game data: money and event points
 * earned, the raid boss master number, dropped items, user data, each character's gained
 * experience and friendship, and a limit-reached flag.
 */
using System.Collections.Generic;
using System;
using MelnoZa;

namespace MelnoZa
{
    /// <summary>
    /// リザルトマネージャの結果から送るデータ
    /// </summary>
    [Serializable] 
    public class BattleExchangeResultData
    {
        /// <summary>
        /// ドロップアイテム情報
        /// </summary>
        [Serializable] 
        public class DropItem
        {
            public int dropItemTypeId;      //ドロップアイテムのタイプ
            public int dropItemId;          //ドロップアイテムID
            public int quantity;            //ドロップアイテム個数
        }
        
        /// <summary>
        /// リザルトに表示する、キャラの結果情報
        /// </summary>
        [Serializable] 
        public class ResultChara
        {
            /// <summary>
            /// Identifies which card the two gains below apply to.
            /// </summary>
            public int characterCardId;     //結果に反映させる、キャラのカードID
            public int fixExp;              //キャラの獲得した経験値
            public int fixFriendShip;       //キャラの獲得したフレンド値
        }

        public int getMoney;                    //ゲームデータに保存する獲得キャッシュ量		
        public int getEventPoint;               //ゲームデータに保存する獲得ポイント量	
        public int raidBossId;                  //ゲームデータに保存するレイドの時のレイドボスのマスター番号            
        /// <summary>
        /// Unlike the lists in BattleExchangeData, dropItems and resultChara have no initializer,
        /// so they stay null until assigned.
        /// </summary>
        public List<DropItem> dropItems;        //リザルト結果に送るアイテムの情報   
        public BattleExchangeData.UserData userData;       //リザルトに表示するユーザー情報
        public List<ResultChara> resultChara;   //リザルト結果に送るキャラの情報
        public bool userFriendMax;              //上限（預かり所/フレンド）に達していた場合True
    }
}
