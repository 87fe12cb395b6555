/*
 * Key strings for mission list data, sectioned by mission kind: main mission groups with their
 * mission entries, character missions, weekday missions, time-limited missions, event drop and
 * event point missions, and the mission mode type ID. Each kind has its own group list key and
 * group master ID key, while per-mission fields such as id, name, difficulty and stage master ID
 * are shared strings.
 */
namespace AW_TableDefines {
	public static class MISSION_LIST_DEFINE {
		// ミッション情報ノード 
		public const string MAIN_MISSION_GROUP_LIST = "main_mission_group_list";//メインミッショングループリスト
		public const string GROUP_NAME = "group_name";//グループ名
		public const string MISSION_LIST = "mission_list";//ミッションリスト
		/// <summary>
		/// Mission entry fields run from id to DESCRIPTION_DETAIL, and many of these strings also
		/// appear in MISSION_CHARACTER_START_DEFINE.
		/// </summary>
		public const string ID = "id";//ミッションマスターの「ID」
		public const string MAIN_MISSION_GROUP_MASTERS_ID = "main_mission_group_masters_id";//メインミッショングループマスターのID
		public const string WITHIN_NUMBER = "within_number";	//ミッション番号
		public const string NAME = "name";	//ミッション名
		public const string DIFFICULTY = "difficulty";//ミッション難易度　1～8
		public const string STAGE_MASTERS_ID = "stage_masters_id";//ステージマスターのID
		public const string WAVE_TOTAL_NUMBER = "wave_total_number";//ミッションセットの総数
		public const string TIME_LIMIT_SECONDS = "limit_turn_number";//制限時間
		public const string SPEND_STAMINA = "spend_stamina";//消費スタミナ
		public const string FIRST_CLEAR_REWARD_MASTERS_GROUP_ID = "first_clear_reward_masters_group_id";//初回クリア報酬マスターグループID
		public const string TASK_MASTERS_GROUP_ID = "task_masters_group_id";//タスクグループID
		public const string GRANT_EXP = "grant_exp";//付与経験値
		public const string GRANT_FRIENDSHIP_POINT = "grant_friendship_point";//付与友情点
		public const string OPENING_SCENARIO_MASTERS_ID = "opening_scenario_masters_id";	//開始シナリオID
		public const string ENDING_SCENARIO_MASTERS_ID = "ending_scenario_masters_id";	//終了シナリオID
		public const string ENEMY_APPEARANCE_MASTERS_GROUP_ID = "enemy_appearance_masters_group_id";	//敵出現マスターグループのID
		public const string ATTRIBUTE_MASTERS_ID = "attribute_masters_id";//属性マスターのID
		public const string OPEN_DATETIME = "open_datetime";//オープン日時
		public const string DESCRIPTION_DETAIL = "description_detail";//ミッション解説テキスト

		// キャラミッション
		public const string CHARACTER_MISSION_GROUP_LIST = "character_mission_group_list";//キャラミッショングループリスト
		/// <summary>
		/// Character mission entries add a character name, a card master ID and a release
		/// friendship point.
		/// </summary>
		public const string CHARACTER_NAME = "character_name";
		public const string CARD_MASTERS_ID = "card_masters_id";//キャラマスター「ID」
		public const string RELEASE_FRIENDSHIP_POINT = "release_friendship_point";//解放友情値

		// 曜日ミッションノード
		public const string WEEKDAY_MISSION_GROUP_LIST = "weekday_mission_group_list";//曜日ミッショングループリスト
		/// <summary>
		/// close_datetime is the counterpart of the open_datetime key above.
		/// </summary>
		public const string CLOSE_DATETIME = "close_datetime";//クローズ日時
		public const string WEEKDAY_MISSION_GROUP_MASTERS_ID = "weekday_mission_group_masters_id";//曜日ミッショングループマスターのID

		// 期間限定ミッションノード
		public const string TERM_MISSION_GROUP_LIST = "time_limited_mission_group_list";//期間限定ミッショングループリスト
		public const string PROVIDE_DATETIME = "provide_datetime";
		public const string TERM_MISSION_GROUP_MASTERS_ID = "term_mission_group_masters_id";//期間限定ショングループマスター
		/// <summary>
		/// start_datetime and end_datetime are separate keys from open_datetime, close_datetime and
		/// provide_datetime.
		/// </summary>
		public const string START_DATETIME = "start_datetime";//開始日時
		public const string END_DATETIME = "end_datetime";//終了日時
		public const string TIME_LIMITED_MISSION_GROUP_MASTERS_ID = "time_limited_mission_group_masters_id";
		public const string TIME_LIMITED_MISSION_TERM_MASTERS_ID = "time_limited_mission_term_masters_id";
		public const string TIME_LIMITED_MISSION_MASTERS_GROUP_ID = "time_limited_mission_masters_group_id";	//限定ミッションマスターグループのID
		
		// イベントドロップミッションノード
		public const string EVENT_DROP_MISSION_GROUP_LIST = "event_drop_mission_group_list";//イベントドロップミッショングループリスト
		public const string EVENT_DROP_MISSION_GROUP_MASTERS_ID = "event_drop_mission_group_masters_id";//イベントドロップミッショングループマスターのID

		//ポイントミッションノード
		public const string EVENT_POINT_MISSION_GROUP_LIST = "event_point_mission_group_list";//ポイントミッショングループリスト
		public const string EVENT_POINT_MISSION_GROUP_MASTERS_ID = "event_point_mission_group_masters_id";//ポイントミッショングループマスターのID

		// ミッションモードタイプマスターノード
		public const string MISSION_MODE_TYPE_MASTERS_ID = "mission_mode_type_masters_id";//ミッションモードタイプマスターのID

	}

}
