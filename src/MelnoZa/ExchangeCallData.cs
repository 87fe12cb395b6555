using System.Collections.Generic;
using System;
using MelnoZa;

namespace MelnoZa
{
    [Serializable] 
    public class ExchangeCallData
    {
        /// <summary>
        /// バトルから呼ばれたイベント情報
        /// </summary>
        public enum CallType
        {
            WaveEnd,     // バトル終了時ウェーブでのイベント
            ResultWin,      // バトルに勝利
            ResultLose,     // バトルに負けた
            Continue,      // バトルをコンティニュー
            None,          // No event: the connect managers do nothing for it
            Exchange,      // An exchange with no server round trip: the connect managers do nothing for it
        }

        public CallType calltype; // 命令動作切り替え番号

		public BattleExchangeData.QuestData.QuestType questType;    // クエストタイプ

        public string returnInfomationBlob;                             // 戦闘情報を全て圧縮してから渡す。


        public int clearFlag;                           // クリアしたか判断する。    0:クリア 1:失敗
        public string taskResultSsv;                    // タスク１の結果

        public int skillFinishFlag;                     // スキル演出をスキップ起因を起こしたか    0:スキル演出　１:スキップ

        public int continueCount;                       // コンティニューする回数
        public List<BattleExchangeData.MissionTask> missionTaskList = new List<BattleExchangeData.MissionTask>();    // クエストで受けた、ミッションの結果
        public int damageAll;                           // 戦場に与えたダメージ総量を送る
    }
}
