/*
 * Plain data containers that group what a battle loads: quest and chapter for the stage, the
 * enemies of a wave, the player's battle card and character, and the friend's card and character.
 * Each character entry bundles a 3D model object with the face icon and background sprites shown
 * on the timeline. There is no logic here, and every field is public and stays null until
 * something assigns it, so readers must expect nulls.
 */
using UnityEngine;

namespace MelnoZa
{
    public class melnoZaLoadData
    {
        /// <summary>
        /// ステージ情報を元に読み込むデータ
        /// </summary>
        public class StageData
        {
            /// <summary>
            /// クエスト情報
            /// </summary>
            public QuestModel  quest;
            /// <summary>
            /// チャプター情報
            /// </summary>
            public ChapterModel chapter;
        }
        /// <summary>
        /// ウェーブ情報を元に読み込むデータ
        /// </summary>
        public class WaveData
        {
            /// <summary>
            /// 敵情報
            /// </summary>
            public CharaData[] enemies;
        }
        /// <summary>
        /// プレイヤーデータを元に読み込むデータ
        /// </summary>
        public class PlayerData
        {
            /// <summary>
            /// 戦闘カード
            /// </summary>
            public BattleCardModel battleCard;
            /// <summary>
            /// キャラ情報
            /// </summary>
            public CharaData player;
        }
        /// <summary>
        /// フレンドデータを元に読み込むデータ
        /// </summary>
        public class FriendData
        {
            /// <summary>
            /// 戦闘カード
            /// </summary>
            public UserCardModel battleCard;
            /// <summary>
            /// キャラ情報
            /// </summary>
            public CharaData friend;
        }
        /// <summary>
        /// 誰もが必要とするデータ。
        /// </summary>
        public class CharaData
        {
            /// <summary>
            /// キャラの3Dモデル
            /// </summary>
            public GameObject model;
            /// <summary>
            /// タイムラインに表示する顔アイコン
            /// </summary>
            public Sprite timelineIcon;
            /// <summary>
            /// Background sprite paired with timelineIcon for the timeline; null until assigned.
            /// </summary>
            public Sprite timelineBackground;
        }
        /// <summary>
        /// ステージデータ
        /// </summary>
        public StageData    stageData;
        /// <summary>
        /// ウェーブデータ
        /// </summary>
        public WaveData     waveData;
        /// <summary>
        /// パーティデータ
        /// </summary>
        public PlayerData   partyData;
        /// <summary>
        /// フレンドデータ
        /// </summary>
        public FriendData   friendData;
    }
}
