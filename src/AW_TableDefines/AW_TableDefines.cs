/*
 * Collects string constants into static classes, one class per group of names, so callers use a
 * shared name instead of repeating a literal. Each member is a const string, which C# makes
 * implicitly static and copies into the calling code at compile time. Editing a value therefore
 * reaches only code that is recompiled against it. Many classes repeat the same values, such as
 * "card_info", "masters_id" or "wave_no", but each constant is separate. Changing one leaves the
 * copies in other classes as they were. The classes hold no state and no methods.
 */
namespace AW_TableDefines
{
    /// <summary>
    /// A static class that holds only constants cannot be instantiated or inherited. Callers read
    /// the value as BATTLE_CONTINUE_DEFINE.CONTINUE_COUNT.
    /// </summary>
    public static class BATTLE_CONTINUE_DEFINE
    {
        public const string CONTINUE_COUNT = "continue_count";
    }

    public static class CARD_OVERLAP_DEFINE
    {
        /// <summary>
        /// The same "equip_info" value is declared again, separately, in EA_COMBINE_DEFINE,
        /// EA_OVERLAP_DEFINE and EA_CREATE_DEFINE, each of which holds nothing else.
        /// </summary>
        public const string EQUIP_INFO = "equip_info";
        public const string NAME = "name";
        public const string EXP = "exp";
        public const string LEVEL = "level";
        /// <summary>
        /// The member is named PROTECTION_FLG but its value is "protection_flag". That is the same
        /// string the evolution and combine classes expose as PROTECTION_FLAG, so either constant
        /// yields the same text.
        /// </summary>
        public const string PROTECTION_FLG = "protection_flag";
        public const string BASE_USER_CARD_ID = "base_user_card_id";
        public const string MATERIAL_USER_CARD_ID = "material_user_card_id";
    }

    public static class CARD_LOCK_DEFINE
    {
        public const string USER_CARD = "user_card";
    }

    public static class CARD_EVOLUTION_DEFINE
    {
        /// <summary>
        /// "card_info" is a prefix of "card_info_list". An exact comparison tells CARD_INFO and
        /// CARD_INFO_LIST apart, but a StartsWith test on "card_info" would match both.
        /// </summary>
        public const string CARD_INFO_LIST = "card_info_list";
        public const string CARD_INFO = "card_info";
        public const string USER_CARDS_ID = "user_cards_id";
        public const string CARD_MASTERS_ID = "card_masters_id";
        public const string NAME = "name";
        public const string EXP = "exp"; // キャラ経験値
        public const string LEVEL = "level"; // キャラレベル
        public const string PROTECTION_FLAG = "protection_flag";
    }

    /// <summary>
    /// Shares CARD_INFO, USER_CARDS_ID, CARD_MASTERS_ID, EXP, LEVEL and PROTECTION_FLAG with
    /// CARD_EVOLUTION_DEFINE. It adds SUCCESS_TYPE, SKILL_EXP and SKILL_LEVEL, and it uses NAME01
    /// and NAME02 where the evolution class has a single NAME.
    /// </summary>
    public static class CARD_COMBINE_DEFINE
    {
        public const string SUCCESS_TYPE = "success_type";
        public const string CARD_INFO = "card_info";
        public const string USER_CARDS_ID = "user_cards_id";
        public const string CARD_MASTERS_ID = "card_masters_id";
        public const string NAME01 = "name_01";
        public const string NAME02 = "name_02";
        public const string EXP = "exp"; // キャラ経験値
        public const string LEVEL = "level"; // キャラレベル
        public const string PROTECTION_FLAG = "protection_flag";
        public const string SKILL_EXP = "skill_exp"; // スキル経験値
        public const string SKILL_LEVEL = "skill_level"; // スキルレベル
    }

    /// <summary>
    /// Matches CARD_COMBINE_DEFINE member for member, with identical values, except that
    /// SUCCESS_TYPE, SKILL_EXP and SKILL_LEVEL are absent.
    /// </summary>
    public static class CARD_COMBINE_ITEM_DEFINE
    {
        public const string CARD_INFO = "card_info";
        public const string USER_CARDS_ID = "user_cards_id";
        public const string CARD_MASTERS_ID = "card_masters_id";
        public const string NAME01 = "name_01";
        public const string NAME02 = "name_02";
        public const string EXP = "exp"; // キャラ経験値
        public const string LEVEL = "level"; // キャラレベル
        public const string PROTECTION_FLAG = "protection_flag";
    }

    /// <summary>
    /// CARD_SELL_DEFINE and EA_SELL_DEFINE hold the same two values, "before_money" and
    /// "after_money", as independent constants.
    /// </summary>
    public static class CARD_SELL_DEFINE
    {
        public const string BEFORE_MONEY = "before_money";
        public const string AFTER_MONEY = "after_money";
    }

    public static class DECK_SET_MAIN_DEFINE
    {
        /// <summary>
        /// DECK_NUM is "deck_num" here and also in DECK_SET_DEFINE; the two constants are separate
        /// copies.
        /// </summary>
        public const string DECK_NUM = "deck_num";
    }

    public static class DECK_SET_DEFINE
    {
        public const string DECK_NUM = "deck_num";
        public const string SLOT_NUM = "slot_num";
        public const string USER_CARDS_ID_CSV = "user_cards_id_csv";
        public const string USER_ENHANCED_ARMAMENTS_ID = "user_enhanced_armaments_id";
    }

    /// <summary>
    /// Unlike the other classes, this one's name carries no feature prefix. None of its seven
    /// values appears in any other class here.
    /// </summary>
    public static class DEFAULT_DEFINE
    {
        public const string RES = "res";
        public const string MSG = "msg";
        public const string DEBUG_MSG = "debug_msg";
        public const string DATA_UPDATE = "data_update";
        public const string SERVER_TIME = "server_time";
        public const string PREVIOUS_RECOVERY_TIME = "previous_recovery_time";
        /// <summary>
        /// "previous_recovery_time" is a prefix of this value, so only an exact comparison keeps
        /// PREVIOUS_RECOVERY_TIME and this constant apart.
        /// </summary>
        public const string PREVIOUS_RECOVERY_TIME_BATTLE_STAMINA = "previous_recovery_time_battle_stamina";
    }

    public static class EA_SELL_DEFINE
    {
        public const string BEFORE_MONEY = "before_money";
        public const string AFTER_MONEY = "after_money";
    }

    public static class EA_COMBINE_DEFINE
    {
        public const string EQUIP_INFO = "equip_info";
    }

    public static class EA_OVERLAP_DEFINE
    {
        public const string EQUIP_INFO = "equip_info";
    }

    public static class EA_CREATE_DEFINE
    {

        public const string EQUIP_INFO = "equip_info";
    }

    public static class EVENT_RAID_MASTERS_DEFINE
    {
        /// <summary>
        /// ID is the bare "id" string, also used by EVENT_TEAM_MASTERS_DEFINE and several classes
        /// below. On its own it does not show which record it belongs to.
        /// </summary>
        public const string ID = "id";
    }

    public static class EVENT_TEAM_MASTERS_DEFINE
    {
        public const string ID = "id";
        public const string EVENT_TEAM_STAGE_MASTERS_GROUP_ID = "event_team_stage_masters_group_id";
    }

    public static class ACTION_PATTERN_LIST
    {
        public const string SELECT_PRIORITY = "select_priority"; // 選択優先度
        public const string ENEMY_ACTION_PATTERN_CONDITION_TYPE_MASTERS_ID = "enemy_action_pattern_condition_type_masters_id"; // 行動パターン条件種別ID
        public const string SKILL_STORE_TURN_NUMBER = "skill_store_turn_number"; // スキルため可能ターン数
        public const string TARGER_TYPE_MASTERS_ID = "targer_type_masters_id"; // 狙われやすさ
        public const string SKILL_STORE_RATE = "skill_store_rate"; // スキルため率
        public const string DEFENSE_RATE = "defense_rate"; // 防御率
        /// <summary>
        /// The three UP_RATE members share the "up_rate_" prefix. Their suffixes attack, defense
        /// and agility equal the values of ATTACK, DEFENSE and AGILITY in
        /// EV_RAID_BOSS_MASTER_DEFINE.
        /// </summary>
        public const string UP_RATE_ATTACK  = "up_rate_attack";
        public const string UP_RATE_DEFENSE = "up_rate_defense";
        public const string UP_RATE_AGILITY = "up_rate_agility";
    }

    /// <summary>
    /// NAME, DESCRIPTION_TEXT and the two scenario members recur with the same values in
    /// EV_LEGION_DESCRIPTION_DEFINE and EV_POINT_DESCRIPTION_DEFINE, each declared as its own
    /// constant.
    /// </summary>
    public static class EV_DROP_DESCRIPTION_DEFINE
    {
        public const string NAME = "name"; // 名称
        public const string DESCRIPTION_TEXT = "description_text"; // 備考
        public const string OPENING_SCENARIO_MASTERS_ID = "opening_scenario_masters_id"; // 戦闘前シナリオID
        public const string ENDING_SCENARIO_MASTERS_ID = "ending_scenario_masters_id"; // 戦闘後シナリオID
    }

    /// <summary>
    /// These five values reappear unchanged at the end of EV_DROP_MISSION_START_DEFINE, in
    /// EV_POINT_MISSION_CHANGE_WAVE_DEFINE and in EV_POINT_MISSION_START_DEFINE.
    /// </summary>
    public static class EV_DROP_MISSION_CHANGE_WAVE_DEFINE
    {
        public const string WAVE_PART = "wave_part"; // ウェーブ情報
        public const string WAVE_NO = "wave_no";
        public const string ENEMIES = "enemies";
        public const string ENEMY_MASTERS_ID = "enemy_masters_id";
        public const string ITEM_DROP_FLAG = "item_drop_flag";
    }

    /// <summary>
    /// Has the same members with the same values as EV_POINT_MISSION_RESULT_DEFINE, so a value
    /// edited in one class must be edited in the other to keep them equal.
    /// </summary>
    public static class EV_DROP_MISSION_RESULT_DEFINE
    {
        public const string USER_STATUS = "user_status"; // ユーザー情報
        public const string USER_CARDS = "user_cards"; // ユーザーカード情報
        public const string GET_MONEY = "get_money";// 獲得金額
        public const string GET_EVENT_POINT = "get_event_point"; // 獲得イベントポイント
        public const string GET_ITEMS = "get_items"; // アイテム情報 許容量の影響を受けます
        /// <summary>
        /// The trio "item_type_masters_id", "masters_id" and "quantity" recurs in the reward and
        /// raid result classes below. Those classes add "card_level" and "card_skill_level" after
        /// it.
        /// </summary>
        public const string ITEM_TYPE_MASTERS_ID = "item_type_masters_id";
        public const string MASTERS_ID = "masters_id";
        public const string QUANTITY = "quantity";
    }

    /// <summary>
    /// Declares the same members with the same values as EV_POINT_MISSION_START_DEFINE. The two are
    /// independent, so a renamed value has to be changed in both to stay matched.
    /// </summary>
    public static class EV_DROP_MISSION_START_DEFINE
    {
        public const string CURRENT_KEY = "current_key"; // 挑戦可能ステージキー
        public const string MISSION = "mission"; // ミッション情報
        public const string MISSION_GROUP_MASTERS_ID = "mission_group_masters_id"; // ミッショングループマスターID
        public const string WITHIN_NUMBER = "within_number"; // 挑戦可能数
        public const string NAME = "name"; // 名称
        public const string DIFFICULTY = "difficulty"; // 難易度
        public const string STAGE_SET_ID = "stage_set_id"; // ステージセットID＜マスタデータ参照用＞
        public const string WAVE_TOTAL_NUMBER = "wave_total_number"; // ウェーブ数
        public const string TIME_LIMIT_SECONDS = "time_limit_seconds"; // 制限時間
        public const string SPEND_STAMINA = "spend_stamina"; // スタミナ消費量
        public const string FIRST_CLEAR_REWARD_MASTERS_GROUP_ID = "first_clear_reward_masters_group_id"; // 初回クリア報酬マスターグループID
        public const string TASK_MASTERS_GROUP_ID = "task_masters_group_id"; // タスクマスターグループID
        public const string GRANT_EXP = "grant_exp"; // 付与経験値
        public const string GRANT_FRIENDSHIP_POINT = "grant_friendship_point"; // 付与パートナーポイント
        public const string OPENING_SCENARIO_MASTERS_ID = "opening_scenario_masters_id"; // 戦闘前シナリオマスターID
        public const string ENDING_SCENARIO_MASTERS_ID = "ending_scenario_masters_id"; // 戦闘後シナリオマスターID
        public const string ENEMY_APPEARANCE_MASTERS_GROUP_ID = "enemy_appearance_masters_group_id"; // 敵出現マスターグループID
        public const string ATTRIBUTE_MASTERS_ID = "attribute_masters_id"; // 属性マスターID
        public const string OPEN_DATETIME = "open_datetime"; // 開催日時
        public const string MISSION_TASK_LIST = "mission_task_list"; // ミッションタスク情報
        public const string ID = "id"; // ID
        public const string GROUP_ID = "group_id";
        public const string MISSION_TASK_TYPE_MASTERS_ID = "mission_task_type_masters_id";
        public const string DESIGNATED_VALUE = "designated_value"; // 指定値
        /// <summary>
        /// Same text as the display_number field on BannerData and NewsData in AW_GameInfoManager.
        /// </summary>
        public const string DISPLAY_NUMBER = "display_number"; // 表示順
        public const string MISSION_TASK_REWARD_MASTERS_GROUP_ID = "mission_task_reward_masters_group_id"; // ミッションタスク報酬マスターグループID
        public const string WAVE_PART = "wave_part"; // ウェーブ情報
        public const string WAVE_NO = "wave_no";
        public const string ENEMIES = "enemies";
        public const string ENEMY_MASTERS_ID = "enemy_masters_id";
        public const string ITEM_DROP_FLAG = "item_drop_flag";
    }

    /// <summary>
    /// NAME, USER_LEVEL, CARD_MASTERS_ID, CARD_EXP and SKILL_EXP equal the members of the same
    /// names in EV_LEGION_BATTLE_USER_LIST_DEFINE.
    /// </summary>
    public static class EV_LEGION_BATTLE_CONF_INFO_DEFINE
    {
        public const string USER_INFO = "user_info";
        public const string NAME = "name";
        public const string USER_LEVEL = "user_level";
        public const string CARD_MASTERS_ID = "card_masters_id";
        public const string CARD_EXP = "card_exp";
        public const string SKILL_EXP = "skill_exp"; // スキル経験値
        public const string EHHANCED_ARMAMENT_MASTERS_ID = "enhanced_armament_masters_id";
        public const string ENHANCED_ARMAMENT_EXP = "enhanced_armament_exp";
        /// <summary>
        /// DECK_INFO_LIST appears again in EV_LEGION_BATTLE_EX_CONF_INFO_DEFINE. TARGET_DECK_INFO
        /// and SLOT_INFO_LIST appear again in EV_LEGION_BATTLE_START_DEFINE. All carry the same
        /// values.
        /// </summary>
        public const string DECK_INFO_LIST = "deck_info_list";
        public const string TARGET_DECK_INFO = "target_deck_info";
        public const string SLOT_INFO_LIST = "slot_info_list";
        public const string ENHANCED_ARMAMENT_MASTERS_ID = "enhanced_armament_masters_id";
        public const string DECK_NO = "deck_no";
        public const string DECK_NAME = "deck_name"; // デッキ名
    }

    public static class EV_LEGION_BATTLE_EX_CONF_INFO_DEFINE
    {
        /// <summary>
        /// EXTRA_DECK_INFO_LIST is also declared, with the same value, in
        /// EV_LEGION_BATTLE_EX_START_DEFINE.
        /// </summary>
        public const string EXTRA_DECK_INFO_LIST = "extra_deck_info_list"; // 追加デッキ情報
        public const string DECK_INFO_LIST = "deck_info_list"; // デッキ情報
    }

    public static class EV_LEGION_BATTLE_EX_DECK_INFO_DEFINE
    {
        /// <summary>
        /// LEGION_POINT, USER_POINT and LEGION_INFO match the members of the same names in
        /// EV_LEGION_TOP_INFO_DEFINE and EV_LEGION_BATTLE_USER_LIST_DEFINE.
        /// </summary>
        public const string LEGION_POINT = "legion_point"; // 軍ポイント 
        public const string USER_POINT = "user_point"; // ユーザーポイント 
        public const string LEGION_INFO = "legion_info"; // 軍情報 
        public const string EXTRA_DECK_GROUP_LIST = "extra_deck_group_list"; // 追加デッキグループ情報 
    }

    public static class EV_LEGION_BATTLE_EX_START_DEFINE
    {
        public const string EXTRA_DECK_INFO_LIST = "extra_deck_info_list"; // 追加デッキ情報
        public const string DECK_INFO = "deck_info"; // デッキ情報
        public const string EVENT_TEAM_EXTRA_DECK_MASTERS_ID = "event_team_extra_deck_masters_id"; // イベントチーム追加デッキマスターID
        /// <summary>
        /// Differs from EVENT_TEAM_EXTRA_DECK_MASTERS_ID only by "_group".
        /// EV_LEGION_TEMPORARY_DEFINE repeats this group form, not the plain one.
        /// </summary>
        public const string EVENT_TEAM_EXTRA_DECK_MASTERS_GROUP_ID = "event_team_extra_deck_masters_group_id"; // イベントチーム追加デッキマスターグループID
    }

    public static class EV_LEGION_BATTLE_LEGION_LIST_DEFINE
    {
        // 軍編成情報を返却する
        // モジュール
        public const string LEGION_POINT = "legion_point"; // 軍ポイント
        public const string USER_POINT = "user_point"; // ユーザーポイント
        /// <summary>
        /// "legion_info_list" is distinct from the "legion_info" used by the top-info and user-list
        /// classes, and from "legion_list" in EV_LEGION_SEL_LEGION_LIST_DEFINE.
        /// </summary>
        public const string LEGION_INFO_LIST = "legion_info_list"; // 軍情報リスト
        public const string EXTRA_LEGION_LIST = "extra_legion_list"; // 追加軍リスト
        /// <summary>
        /// Also declared, with the same value, in EV_LEGION_TEMPORARY_DEFINE.
        /// </summary>
        public const string EVENT_TEAM_EXTRA_LEGION_MASTERS_ID = "event_team_extra_legion_masters_id";
        public const string NAME = "name"; // 名称
        public const string DISTRIBUTE_OPEN_DATETIME = "distribute_open_datetime"; // ユーザーポイント配給開始時間
        public const string DISTRIBUTE_CLOSE_DATETIME = "distribute_close_datetime"; // ユーザーポイント配給終了時間
    }

    public static class EV_LEGION_BATTLE_RESULT_DEFINE
    {
        public const string RANKING_NO = "ranking_no"; // ランキング順位
        public const string USER_POINT = "user_point"; // ユーザーポイント
        public const string REWARD_LIST = "reward_list";
        public const string EVENT_TEAM_PERSONAL_REWARD_MASTERS_ID = "event_team_personal_reward_masters_id";
        /// <summary>
        /// ACHIEVED_FLAG and ACHIEVEMENT_FLAG are two different strings, and each matches only its
        /// own spelling. "achieved_flag" is also the value used by the reward list classes.
        /// </summary>
        public const string ACHIEVED_FLAG = "achieved_flag";
        public const string ACHIEVEMENT_FLAG = "achievement_flag";
        public const string GET_POINT = "get_point"; // 獲得ポイント
    }

    public static class EV_LEGION_BATTLE_START_DEFINE
    {
        public const string DECK_INFO = "deck_info";
        public const string SLOT_INFO_LIST = "slot_info_list";
        public const string TARGET_DECK_INFO = "target_deck_info";
        public const string TARGET_USER_MASTERS_ID = "target_user_masters_id";
        public const string STAGE_MASTERS = "stage_masters";
    }

    public static class EV_LEGION_BATTLE_USER_LIST_DEFINE
    {
        // 対戦可能ユーザーリスト
        // モジュール
        public const string LEGION_POINT = "legion_point"; // 軍ポイント
        public const string USER_POINT = "user_point"; // ユーザーポイント
        public const string LEGION_INFO = "legion_info"; // 軍情報
        public const string USER_LIST = "user_list"; // ユーザーリスト
        /// <summary>
        /// Shares "user_masters_id" with EV_RAID_BOSS_SUMMARY_DEFINE.USER_MASTERS_ID.
        /// </summary>
        public const string USER_MASTERS_ID = "user_masters_id";
        public const string NAME = "name";
        public const string USER_LEVEL = "user_level";
        public const string CARD_MASTERS_ID = "card_masters_id";
        public const string CARD_EXP = "card_exp";
        public const string SKILL_EXP = "skill_exp";
        /// <summary>
        /// The constant is named TOTAL_LEVEL but its value is "total_card_level". Callers should
        /// use the constant rather than rebuild the string from its name.
        /// </summary>
        public const string TOTAL_LEVEL = "total_card_level";
    }

    public static class EV_LEGION_DESCRIPTION_DEFINE
    {
        public const string NAME = "name"; // 名称
        public const string DESCRIPTION_TEXT = "description_text"; // 備考
        public const string BANNER_FILE_NAME = "banner_file_name"; // バナー画像ファイル名
        public const string ILLUST_FILE_NAME = "illust_file_name"; // イラスト画像ファイル名
        public const string OPENING_SCENARIO_MASTERS_ID = "opening_scenario_masters_id"; // 戦闘前シナリオID
        public const string ENDING_SCENARIO_MASTERS_ID = "ending_scenario_masters_id"; // 戦闘後シナリオID
    }

    public static class EV_LEGION_REWARD_LIST_DEFINE
    {
        public const string NOW_POINT = "now_point"; // ポイント
        public const string RANKING_REWARD_LIST = "ranking_reward_list";
        /// <summary>
        /// Here the rank range uses "lower" and "upper", while EV_POINT_RANKING_REWARD_LIST_DEFINE
        /// uses "rank_num_lower" and "rank_num_upper". The two ranking lists do not share these
        /// names.
        /// </summary>
        public const string LOWER = "lower"; // 順位下限
        public const string UPPER = "upper"; // 順位上限
        public const string REWARD_LIST = "reward_list";
        public const string ITEM_TYPE_MASTERS_ID = "item_type_masters_id";
        public const string MASTERS_ID = "masters_id";
        public const string QUANTITY = "quantity";
        public const string CARD_LEVEL = "card_level";
        public const string CARD_SKILL_LEVEL = "card_skill_level";
        public const string PERSONAL_REWARD_LIST = "personal_reward_list";
        public const string NEED_POINT = "need_point"; // 必要ポイント
        public const string ACHIEVED_FLAG = "achieved_flag"; // 獲得フラグ
    }

    public static class EV_LEGION_SEL_LEGION_LIST_DEFINE
    {
        public const string LEGION_LIST = "legion_list";
        public const string EVENT_TEAM_LEGION_MASTERS_ID = "event_team_legion_masters_id";
        /// <summary>
        /// Holds "event_team_legion_master_id", which differs by one letter from the
        /// "event_team_legion_masters_id" above. An exact comparison matches only one of them.
        /// </summary>
        public const string EVENT_TEAM_LEGION_MASTER_ID = "event_team_legion_master_id";
        public const string AVERAGE_LEVEL = "average_level";
        public const string CORRECTION_VALUE = "correction_value";
        public const string NAME = "name";
        public const string FLAME_FILE_NAME = "flame_file_name";
        public const string TOTAL_POINT = "total_point";
    }

    /// <summary>
    /// Several of these strings differ from the field names of StageMaster in AW_MasterManager, for
    /// example "random_flag" against random_flg. The two cannot be matched by name alone.
    /// </summary>
    public static class EV_LEGION_STAGE_DEFINE
    {
        public const string ID = "id";
        public const string GROUP_ID = "group_id";
        public const string STAGE_TYPE_MASTERS_ID = "stage_type_masters_id";
        public const string NAME = "name";
        public const string STAGE_EFFECT_TYPE_MASTERS_ID = "stage_effect_type_masters_id";
        public const string ATTRIBUTE_TYPE_MASTERS_ID = "attribute_type_masters_id";
        public const string EFFECT_VALUE = "effect_value";
        public const string DESCRIPTION_TEXT = "description_text";
        public const string RANDOM_FLAG = "random_flag";
    }

    public static class EV_LEGION_TEMPORARY_DEFINE
    {
        /// <summary>
        /// TARGET_USER_MASTERS_ID, EVENT_TEAM_EXTRA_DECK_MASTERS_GROUP_ID and
        /// EVENT_TEAM_EXTRA_LEGION_MASTERS_ID repeat values from the battle start, extra start and
        /// legion list classes. RETURN_INFORMATION_BLOB appears nowhere else.
        /// </summary>
        public const string EVENT_TEAM_MASTERS_ID = "event_team_masters_id";
        public const string TARGET_USER_MASTERS_ID = "target_user_masters_id";
        public const string RETURN_INFORMATION_BLOB = "return_information_blob";
        public const string EVENT_TEAM_EXTRA_DECK_MASTERS_GROUP_ID = "event_team_extra_deck_masters_group_id";
        public const string EVENT_TEAM_EXTRA_LEGION_MASTERS_ID = "event_team_extra_legion_masters_id";
    }

    public static class EV_LEGION_TOP_INFO_DEFINE
    {
        public const string RANKING_NO = "ranking_no"; // ランキング順位
        public const string LEGION_POINT = "legion_point"; // 軍ポイント
        public const string USER_POINT = "user_point"; // ユーザーポイント
        public const string LEGION_INFO = "legion_info"; // 軍情報
    }

    public static class EV_LIST_DEFINE
    {
        /// <summary>
        /// These five values end in "_masters" with no "_id". EVENT_RAID_MASTERS therefore differs
        /// from "event_raid_masters_id" in EV_RAID_BOSS_SUMMARY_DEFINE, and EVENT_TEAM_MASTERS
        /// differs from "event_team_masters_id" in EV_LEGION_TEMPORARY_DEFINE.
        /// </summary>
        public const string EVENT_DROP_MISSION_MASTERS = "event_drop_mission_masters";
        public const string EVENT_POINT_MISSION_MASTERS = "event_point_mission_masters";
        public const string EVENT_TEAM_MASTERS = "event_team_masters";
        public const string EVENT_RAID_MASTERS = "event_raid_masters";
        public const string EVENT_TERM_MASTERS = "event_term_masters";
    }

    public static class EV_POINT_ARRIVE_REWARD_LIST_DEFINE
    {
        /// <summary>
        /// EVENT_POINT is also in EV_POINT_DESCRIPTION_DEFINE. The members from REWARD on match
        /// EV_POINT_RANKING_REWARD_LIST_DEFINE and EV_RAID_BATTLE_RESULT_DEFINE.
        /// </summary>
        public const string EVENT_POINT = "event_point"; // 保持しているイベントポイント
        public const string POINT_REWARDS = "point_rewards";
        public const string NEED_POINT = "need_point"; // 必要ポイント
        public const string ACHIEVED_FLAG = "achieved_flag"; // 獲得フラグ
        public const string REWARD = "reward";
        public const string ITEM_TYPE_MASTERS_ID = "item_type_masters_id";
        public const string MASTERS_ID = "masters_id";
        public const string QUANTITY = "quantity";
        public const string CARD_LEVEL = "card_level";
        public const string CARD_SKILL_LEVEL = "card_skill_level";

    }

    public static class EV_POINT_DESCRIPTION_DEFINE
    {
        public const string NAME = "name"; // 名称
        public const string DESCRIPTION_TEXT = "description_text"; // 備考
        public const string EVENT_POINT = "event_point"; // 保持しているイベントポイント
        public const string RANK_NUM = "rank_num"; // 現在のユーザー報酬ランク
        public const string OPENING_SCENARIO_MASTERS_ID = "opening_scenario_masters_id"; // 戦闘前シナリオID
        public const string ENDING_SCENARIO_MASTERS_ID = "ending_scenario_masters_id"; // 戦闘後シナリオID
    }

    /// <summary>
    /// Holds the same five values as EV_DROP_MISSION_CHANGE_WAVE_DEFINE, declared separately.
    /// </summary>
    public static class EV_POINT_MISSION_CHANGE_WAVE_DEFINE
    {
        public const string WAVE_PART = "wave_part";
        public const string WAVE_NO = "wave_no";
        public const string ENEMIES = "enemies";
        public const string ENEMY_MASTERS_ID = "enemy_masters_id";
        public const string ITEM_DROP_FLAG = "item_drop_flag";
    }

    public static class EV_POINT_MISSION_RESULT_DEFINE
    {
        public const string USER_STATUS = "user_status"; // ユーザー情報
        public const string USER_CARDS = "user_cards"; // ユーザーカード情報
        public const string GET_MONEY = "get_money"; // 獲得金額
        public const string GET_EVENT_POINT = "get_event_point"; // 獲得イベントポイント
        public const string GET_ITEMS = "get_items"; // アイテム情報 許容量の影響を受けます
        public const string ITEM_TYPE_MASTERS_ID = "item_type_masters_id";
        public const string MASTERS_ID = "masters_id";
        public const string QUANTITY = "quantity";
    }

    public static class EV_POINT_MISSION_START_DEFINE
    {
        public const string CURRENT_KEY = "current_key"; // 挑戦可能ステージキー
        public const string MISSION = "mission"; // ミッション情報
        public const string MISSION_GROUP_MASTERS_ID = "mission_group_masters_id"; // ドロップミッターグループマスターID
        public const string WITHIN_NUMBER = "within_number"; // 挑戦可能数
        public const string NAME = "name"; // 名称
        public const string DIFFICULTY = "difficulty"; // 難易度
        public const string STAGE_SET_ID = "stage_set_id"; // ステージセットID＜マスタデータ参照用＞
        public const string WAVE_TOTAL_NUMBER = "wave_total_number"; // ウェーブ数
        public const string TIME_LIMIT_SECONDS = "time_limit_seconds"; // 制限時間
        public const string SPEND_STAMINA = "spend_stamina"; // スタミナ消費量
        public const string FIRST_CLEAR_REWARD_MASTERS_GROUP_ID = "first_clear_reward_masters_group_id"; // 初回クリア報酬マスターグループID
        public const string TASK_MASTERS_GROUP_ID = "task_masters_group_id"; // タスクマスターグループID
        public const string GRANT_EXP = "grant_exp"; // 付与経験値
        public const string GRANT_FRIENDSHIP_POINT = "grant_friendship_point"; // 付与パートナーポイント
        public const string OPENING_SCENARIO_MASTERS_ID = "opening_scenario_masters_id"; // 戦闘前シナリオマスターID
        public const string ENDING_SCENARIO_MASTERS_ID = "ending_scenario_masters_id"; // 戦闘後シナリオマスターID
        public const string ENEMY_APPEARANCE_MASTERS_GROUP_ID = "enemy_appearance_masters_group_id"; // 敵出現マスターグループID
        public const string ATTRIBUTE_MASTERS_ID = "attribute_masters_id"; // 属性マスターID
        public const string OPEN_DATETIME = "open_datetime"; // 開催日時
        public const string MISSION_TASK_LIST = "mission_task_list"; // ミッションタスク情報
        public const string ID = "id";
        public const string GROUP_ID = "group_id";
        public const string MISSION_TASK_TYPE_MASTERS_ID = "mission_task_type_masters_id";
        public const string DESIGNATED_VALUE = "designated_value";
        public const string DISPLAY_NUMBER = "display_number";
        public const string MISSION_TASK_REWARD_MASTERS_GROUP_ID = "mission_task_reward_masters_group_id";
        public const string WAVE_PART = "wave_part";
        public const string WAVE_NO = "wave_no";
        public const string ENEMIES = "enemies";
        public const string ENEMY_MASTERS_ID = "enemy_masters_id";
        public const string ITEM_DROP_FLAG = "item_drop_flag";
    }

    public static class EV_POINT_RANKING_REWARD_LIST_DEFINE
    {
        /// <summary>
        /// RANK_NUM has the same value as EV_POINT_DESCRIPTION_DEFINE.RANK_NUM, and RANK_NUM_UPPER
        /// and RANK_NUM_LOWER extend the same "rank_num" prefix.
        /// </summary>
        public const string RANK_NUM = "rank_num"; // 現在のユーザー報酬ランク 
        public const string RANKING_REWARDS = "ranking_rewards";
        public const string RANK_NUM_UPPER = "rank_num_upper"; // 順位上限
        public const string RANK_NUM_LOWER = "rank_num_lower"; // 順位下限
        public const string ACHIEVED_FLAG = "achieved_flag"; // 獲得フラグ
        public const string REWARD = "reward";
        public const string ITEM_TYPE_MASTERS_ID = "item_type_masters_id";
        public const string MASTERS_ID = "masters_id";
        public const string QUANTITY = "quantity";
        public const string CARD_LEVEL = "card_level";
        public const string CARD_SKILL_LEVEL = "card_skill_level";
    }

    public static class EV_RAID_BATTLE_RESULT_DEFINE
    {
        public const string RESULT_FLAG = "result_flag";
        public const string EVENT_RAID_BOSS_GROUP_MASTER = "event_raid_boss_group_master";
        public const string EVENT_RAID_BOSS_MASTER = "event_raid_boss_master";
        public const string EVENT_RAID_BOSS_SUMMARY = "event_raid_boss_summary";
        public const string REWARD = "reward";
        public const string ITEM_TYPE_MASTERS_ID = "item_type_masters_id";
        public const string MASTERS_ID = "masters_id";
        public const string QUANTITY = "quantity";
        public const string CARD_LEVEL = "card_level";
        public const string CARD_SKILL_LEVEL = "card_skill_level";
        /// <summary>
        /// REWARD, REWARD_MVP and REWARD_DISCOVERY share the "reward" stem. Only REWARD is the bare
        /// word, so an exact comparison keeps all three apart.
        /// </summary>
        public const string REWARD_MVP = "reward_mvp";
        public const string REWARD_DISCOVERY = "reward_discovery";
    }

    public static class EV_RAID_BATTLE_START_DEFINE
    {
        /// <summary>
        /// These values, together with EVENT_RAID_BOSS_SUMMARY, equal the like-named members of
        /// EV_RAID_BATTLE_RESULT_DEFINE.
        /// </summary>
        public const string EVENT_RAID_BOSS_GROUP_MASTER = "event_raid_boss_group_master";
        public const string EVENT_RAID_BOSS_MASTER = "event_raid_boss_master";
        public const string EVENT_RAID_STAGE_MASTERS = "event_raid_stage_masters";
        public const string EVENT_RAID_BOSS_SUMMARY = "event_raid_boss_summary";
    }

    public static class EV_RAID_BOSS_GROUP_MASTER
    {
        public const string ID = "id"; // ID
        public const string GROUP_ID = "group_id"; // グループID
        public const string NAME = "name"; // 名称
        public const string AVATAR_TYPE_MASTERS_ID = "avatar_type_masters_id"; // アバター種別マスターID
        /// <summary>
        /// Matches ATTRIBUTE_TYPE_MASTERS_ID in EV_LEGION_STAGE_DEFINE. The mission start classes
        /// instead use "attribute_masters_id", without "type", for their attribute.
        /// </summary>
        public const string ATTRIBUTE_TYPE_MASTERS_ID = "attribute_type_masters_id"; // 属性種別マスターID
        public const string EVENT_RAID_STAGE_MASTERS_GROUP_ID = "event_raid_stage_masters_group_id"; // レイドステージマスターグループID
        public const string TIME_LIMIT_SECONDS = "time_limit_seconds"; // 制限時間(秒)
        public const string EFFECTIVE_SECONDS = "effective_seconds"; // 有効時間(秒)
        public const string PRIORITY = "priority"; // 優先度
    }

    /// <summary>
    /// SKILL_STORE_TURN_NUMBER, SKILL_STORE_RATE and DEFENSE_RATE repeat the values declared in
    /// ACTION_PATTERN_LIST.
    /// </summary>
    public static class EV_RAID_BOSS_MASTER_DEFINE
    {
        public const string ID = "id"; // ID
        public const string GROUP_ID = "group_id"; // グループID
        public const string LEVEL = "level"; // レベル
        public const string HP = "hp"; // HP
        public const string ATTACK = "attack"; // 攻撃力
        public const string DEFENSE = "defense"; // 防御力
        public const string AGILITY = "agility"; // 素早さ
        public const string ATTACK_WAIT = "attack_wait"; // 攻撃ウェイト
        public const string NORMAL_ATTACK_ADD_WAIT = "normal_attack_add_wait"; // 通常攻撃加算ウェイト
        public const string ADD_WAIT_CORRECTION_VALUE = "add_wait_correction_value"; // 追加ウェイト補正値
        public const string SKILL_STORE_TURN_NUMBER = "skill_store_turn_number"; // スキルため可能ターン数
        public const string TARGET_TYPE_MASTERS_ID = "target_type_masters_id"; // ターゲット種別マスターID
        public const string SKILL_STORE_RATE = "skill_store_rate"; // スキルため率
        public const string DEFENSE_RATE = "defense_rate"; // 防御率
        public const string CARD_SKILL_MASTERS_ID = "card_skill_masters_id"; // カードスキルマスターID
        public const string CARD_ABILITY_MASTERS_ID = "card_ability_masters_id"; // カード能力マスターID
        /// <summary>
        /// The join, discover and MVP reward group values differ only in that one word, so each
        /// lookup must use its own constant.
        /// </summary>
        public const string EVENT_RAID_JOIN_REWARD_MASTERS_GROUP_ID = "event_raid_join_reward_masters_group_id"; // イベントレイド参加報酬マスターグループID
        public const string EVENT_RAID_DISCOVER_REWARD_MASTERS_GROUP_ID = "event_raid_discover_reward_masters_group_id"; // イベントレイド討伐報酬マスターグループID
        public const string EVENT_RAID_MVP_REWARD_MASTERS_GROUP_ID = "event_raid_mvp_reward_masters_group_id"; // イベントレイドMVP報酬マスターグループID
    }

    public static class EV_RAID_BOSS_SUMMARY_DEFINE
    {
        public const string ID = "id"; // ID
        public const string EVENT_RAID_MASTERS_ID = "event_raid_masters_id"; // イベントレイドマスターID
        public const string EVENT_RAID_BOSS_MASTERS_ID = "event_raid_boss_masters_id"; // イベントレイドボスマスターID
        public const string USER_MASTERS_ID = "user_masters_id"; // ユーザーマスターID
        public const string DISCOVER_DATETIME = "discover_datetime"; // 発見日時
        public const string LIMIT_DATETIME = "limit_datetime"; // 期限日時
        /// <summary>
        /// "now_hp" is a separate string from the "hp" in EV_RAID_BOSS_MASTER_DEFINE.HP.
        /// </summary>
        public const string NOW_HP = "now_hp"; // 現在のHP
        public const string WITHDRAWAL_FLAG = "withdrawal_flag"; // 撤退フラグ
    }
}
