using System.Collections.Generic;
using System;
using MelnoZa;

namespace MelnoZa
{
    /// <summary>
    /// バトル情報に渡すデータクラス
    /// </summary>
    [Serializable]
    public class BattleExchangeData
    {
        public BattleExchangeData()
        {
            
        }
        
        /// <summary>
        /// The occasions a battle is fought on, as the quest types that stand for them.
        /// FriendSelect (a battle that only leads to the friend request) has no quest type of its
        /// own in QuestType and no host sets it, so it is a value outside QuestType's names.
        /// </summary>
        public static class Occasion
        {
            public const QuestData.QuestType FriendSelect = (QuestData.QuestType)(-1);
        }

        /// <summary>
        /// ミッションデータ
        /// </summary>
        [Serializable]
        public class MissionTask
        {
            public int missionTaskId;                // ミッションタスクID
            public int missionTaskValue;             // ミッションタスクの値
            public bool isMissionClear;              // ミッションクリア済みかどうか
        }
        
        /// <summary>
        /// クエストデータ
        /// </summary>
        [Serializable] 
        public class QuestData
        {
            public enum QuestType
            {
                Tutorial= 0,                        // チュートリアル
                Main,                               // メインストーリー
                Chara,                              // 育成クエスト
                Event,                              // イベント（コラボクエスト含む）
            }
            
            /// <summary>
            /// バトルタイプ
            /// </summary>
            public enum BattleType
            {
                Normal= 1,                          // 通常バトル
                Raid,                               // レイドイバトル
                Legion,                             // 軍団バトル
            }

            public QuestType questType;             // クエストタイプ
            
            public BattleType battleType;           // バトルタイプ            
            public int missionMasterId;             // ミッションデータマスターID            
            public string questName;                // クエスト名
            public string chapterName;              // チャプター名                     
            public int limitTurnCount;              // ターン制限

            public int raidBossHp;                  // レイドボスのHP
            public int maxWave;                     // レイドボスのWAVE数
            
            public List<MissionTask> missionTaskList = new List<MissionTask>();             // ミッション
        }
        
        /// <summary>
        /// ステージ情報
        /// </summary>
        [Serializable]
        public class StageData
        {
            public int stageId;                       // ステージマスターID
            public int effectTypeId;                  // 天候タイプ
            public List<StageParam> stageEnhancedParam;         // 補正情報 
            public string description;                          // 説明文
            
            /// <summary>
            /// 補正情報
            /// </summary>
            [Serializable] 
            public class StageParam
            {
                public BattleEnhancedEffectiveBase.ConstEffectiveParam enhancedType;       // 適応先
                public int paramATKrate;                                                        // ATKの増減値	
                public int paramDEFrate;                                                        // DEFの増減値	
                public int paramVELrate;                                                        // VELの増減値	
            }
        }
        
        /// <summary>
        /// バトルマネージャーに渡すユーザーデータ
        /// </summary>
        [Serializable] 
        public class UserData
        {
            public int userExp;                 //ユーザー経験値
            public int userLevel;               //ユーザーレベル
            public int userDeckNumber;          //ユーザーデッキ番号 引数の番号を意味する
        }
        
        /// <summary>
        /// バトルマネージャーのアビリティに渡すデータ
        /// </summary>
        [Serializable]
        public class SkillData
        {
            public int skillId;                         // スキルID（エフェクトタイプID）
            public string skillName;                    // スキル名
            public int skillIndex;                      // スキル強化テーブル[Index]
            public int skillLevel;                      // スキルレベル
            public int skillSPGauge;                    // SPゲージ
            public int skillRangeId;                    // スキルの範囲
            public int skillEffectiveId;                // スキルの補正先ID（バトルダメージ補正Type）
            public int skillEffectiveValueX;            // スキルに対するX補正
            public int skillEffectiveValueY;            // スキルに対するY補正
            public int skillEffectiveJamId;             // スキルに対するパラメータ型
            public int skillEffectiveAddWP = 100;       // スキルに対するWP加算値
			public string skillEffectiveDescription = string.Empty;  // スキルの説明文章
        }
        
        /// <summary>
        /// バトルマネージャーのアビリティに渡すデータ
        /// </summary>
        [Serializable]
        public class AbilityData
        {
            public string enhancedAbilityName ;			// スキル名
			public int enhancedAbilityPlayId ;			// 特性発動ID
			public int enhancedAbilityPlayValue ;		// 特性発動条件値
			public int enhancedAbilityType = 0;			// 特性補正先ID
			public int enhancedAbilityValueX;			// X補正値
			public int enhancedAbilityValueY;			// Y補正値
			public int enhancedAbilityJamId;			// 特性タイプID
			
			public int enhancedAbilityMasterId = -1;   // マスタデータID
            public int enhancedAbilityId = -1;          // 特性ID
			public string enhancedAbilityDescription = string.Empty;
        }
        
        /// <summary>
        /// バトルマネージャーの装備効果に渡すデータ
        /// </summary>
        [Serializable]
        public class ArmorData
        {
            public string enhancedArmorName;      // アーマー名
            public int enhancedArmorLevel;          // アーマーレベル
            public int enhancedArmorSPGauge;        // SPゲージ
            public int enhancedArmorType;           // アーマーの補正タイプ
            public int enhancedArmorValueX;         // X補正値
            public int enhancedArmorValueY;         // Y補正値
            public int enhancedArmorJamId;          // 補正先ID
            
            public int enhancedArmorMasterId = -1; // マスタデータID
            public int enhancedArmorId = -1;        // アーマーID
            public int enhancedArmorKindId = -1;    // アーマー種別
            public string enhancedArmorDescription = string.Empty;  // アーマー説明

            [Serializable]
            public class SubArmor
            {
                public int subArmorId;          // ID
                public int subArmorValue;       // 値
            }
            
			public List<SubArmor> subArmorList = new List<SubArmor>();
        }
        
        /// <summary>
        /// バトルマネージャーに渡すキャラデータ
        /// </summary>
        [Serializable] 
        public class CharaData
        {
            public int avaterId;        // キャラID		
            public int attributeId;     // 属性ID
            public int exp;             // 経験値
            public int level;           // レベル
            public int calcHp;          // 計算込みHP
            public int calcAtk;         // 計算込みAtk
            public int calcDef;         // 計算込みDef
            public int calcVel;         // 計算込みVel
            public int calcSp = 100;    // 計算込みSp
            public int normalAttackAddWP;   // 通常攻撃のWP加算値
        
            public SkillData skillData;
            public AbilityData abilityData;
            
            public ArmorData armorData;
        }
        
        /// <summary>
        /// バトルマネージャーに渡すキャラデータ
        /// </summary>
        [Serializable] 
        public class PlayerData
        {
            public int characterCardId;     // キャラカードマスタ番号
            public int userCardId;          // プレイヤーキャラID
            public int friendShip;          // フレンドシップ値
            
            public CharaData charaData;
        }
        
        /// <summary>
        /// バトルマネージャーに渡す、フレンド情報
        /// </summary>
        [Serializable] 
        public class FriendData
        {
            public int characterCardId;                                 // キャラカードマスタ番号
            public int userCardId;                                      // プレイヤーキャラID
            public int friendUserId;                                    // フレンドのユーザー番号
            public int friendUserLevel;                                 // フレンドのユーザーレベル
            public string friendUserName;                               // フレンドのユーザーネーム
            public string characterCardName;                            // フレンドさんの使うキャラカードの名前
            public bool friendFlag;                                     // フレンドフラグ　trueの場合、フレンド用のキャラデータ
            public CharaData charaData;                                 // キャラカードの情報
            public List<BattleJamManager.JamBaseData> FriendjamMasterData;     //フレンドが装備している特性情報が入っている
        }

        /// <summary>
        /// バトルマネージャーに渡す敵情報
        /// </summary>
        [Serializable]
        public class EnemyData
        {
            public int normalAttackWP;          // 通常攻撃WP
            public int skillAttackChargeTurn;   // スキルを使うまでのターン
            public int chargeRate;              // 必殺発動確率
            public int defenceRate;             // 防御率
            public int actionTypeId;            // AI行動パターンID
            public bool bossFlag;               // ボスフラグ
            public bool dropFlag;               // ドロップフラグ
            public int dropItemTypeId;          // ドロップアイテムタイプ（カード or ライセンスorライセンスチケット）
            public int dropItemId;              // ドロップアイテムID
            public int dropItemCount;           // 所持アイテム数
            public int resNockbackWP = 1000;    // ダメージ時ノックバック抵抗率

            public CharaData charaData; // 敵情報
        }
        
        /// <summary>
        /// バトルマネージャーに送るデータ敵情報情報
        /// </summary>
        [Serializable]
        public class BattleWaveData
        {
            public List<EnemyData> enemies = new List<EnemyData>();  // 敵情報
        }
        
        public string currentKey;   // ダメージ判定に使用するキー

        public List<BattleJamManager.JamBaseData> jamMasterData;    // 特性が入っている

        public UserData userData = new UserData();                  // バトルマネージャーに渡すユーザー情報
        
        public QuestData questData = new QuestData();               // バトルマネージャーに渡すクエスト情報   
        
        public StageData stageData = new StageData();               // ステージ情報
        
        public List<PlayerData> playerDeckChara = new List<PlayerData>();      // プレイヤーのキャラ情報
        
        public FriendData friendChara = new FriendData();                       // フレンドのプレイヤー情報

        public BattleWaveData battleWave = new BattleWaveData();                            // 戦場情報(Wave1)

        /// <summary>
        /// 次のWaveに移行
        /// </summary>
        public void SetNextWave()
        {


        }
    }
}
