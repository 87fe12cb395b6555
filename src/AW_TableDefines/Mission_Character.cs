/*
 * Key strings for character mission data in three classes. MISSION_CHARACTER_START_DEFINE covers
 * the current event key, the mission node and its fields, the mission task list and the wave part
 * with enemies. MISSION_CHARACTER_CHANGE_WAVE_DEFINE repeats only the five wave keys, and
 * MISSION_GET_INTERRUPT_DEFINE names the fields of a mission's interrupt data, including the
 * current wave number and a return information blob.
 */
namespace AW_TableDefines {
	public static class MISSION_CHARACTER_START_DEFINE {
		// ミッション基本データノード
		public const string CURRENT_KEY = "current_key";//現在の階層に発生しているイベントキー
		public const string MISSION = "mission";//ミッション

		/// <summary>
		/// mission_group_masters_id is a different key from main_mission_group_masters_id in
		/// MISSION_LIST_DEFINE.
		/// </summary>
		public const string MISSION_GROUP_MASTERS_ID = "mission_group_masters_id";//ミッショングループマスターのID
		public const string WITHIN_NUMBER = "within_number";	//ミッション番号
		public const string NAME = "name";	//ミッション名
		public const string DIFFICULTY = "difficulty";//ミッション難易度　1～8
		public const string STAGE_MASTERS_ID = "stage_masters_id";//ステージマスターのID
		public const string WAVE_TOTAL_NUMBER = "wave_total_number";//ミッションセットの総数
		/// <summary>
		/// time_limit_seconds and limit_turn_number are two separate keys: one holds a time limit
		/// in seconds and the other a turn count.
		/// </summary>
		public const string TIME_LIMIT_SECONDS = "time_limit_seconds";//制限時間
		public const string LIMIT_TURN_NUMBER = "limit_turn_number";//制限ターン数
		public const string SPEND_STAMINA = "spend_stamina";//消費スタミナ
		public const string FIRST_CLEAR_REWARD_MASTERS_GROUP_ID = "first_clear_reward_masters_group_id";//初回クリア報酬マスターグループID
		public const string TASK_MASTERS_GROUP_ID = "task_masters_group_id";//タスクグループID
		public const string GRANT_EXP = "grant_exp";//付与経験値
		public const string GRANT_FRIENDSHIP_POINT = "grant_friendship_point";//付与友情点
		public const string OPENING_SCENARIO_MASTERS_ID = "opening_scenario_masters_id";	//開始シナリオID
		public const string ENDING_SCENARIO_MASTERS_ID = "ending_scenario_masters_id";	//終了シナリオID
		public const string ENEMY_APPEARANCE_MASTERS_GROUP_ID = "enemy_appearance_masters_group_id";	//敵出現マスターグループのID
		public const string ATTRIBUTE_MASTERS_ID = "attribute_masters_id";//属性マスターのID
		// 挑戦可能ミッションノード
		public const string OPEN_DATETIME = "open_datetime";//オープン期間
		// ミッションタスクノード
		public const string MISSION_TASK_LIST = "mission_task_list";// ミッションタスクリスト

		public const string ID = "id";//ミッションタスクマスターの「ID」
		public const string GROUP_ID = "group_id";	//ミッションタスクマスターグループID
		public const string MISSION_TASK_TYPE_MASTERS_ID = "mission_task_type_masters_id";	//ミッションタスク種別マスターのID
		public const string DESIGNATED_VALUE = "designated_value";	//指定値
		public const string DISPLAY_NUMBER = "display_number";		//表示順
		public const string MISSION_TASK_REWARD_MASTERS_GROUP_ID = "mission_task_reward_masters_group_id";	//ミッションタスク報酬マスターグループのID
		// ウェイブ内容ノード
		public const string WAVE_PART = "wave_part";	// ウェイブデータ
		public const string WAVE_NO = "wave_no";	// ウェイブ番号
		public const string ENEMIES = "enemies";
		public const string ENEMY_MASTERS_ID = "enemy_masters_id";	// 敵マスター
		public const string ITEM_DROP_FLAG = "item_drop_flag";	// アイコンドロップフラグ
	}


	/*　再戦ウェイブ変化 */
	public static class MISSION_CHARACTER_CHANGE_WAVE_DEFINE {

		// ウェイブ内容ノード
		public const string WAVE_PART = "wave_part";	// ウェイブデータ
		/// <summary>
		/// These are the same wave strings as in MISSION_CHARACTER_START_DEFINE and
		/// MISSION_MAIN_CHANGE_WAVE_DEFINE, but each class holds its own const, so changing one
		/// class's value leaves the others unchanged.
		/// </summary>
		public const string WAVE_NO = "wave_no";	// ウェイブ番号
		public const string ENEMIES = "enemies";
		public const string ENEMY_MASTERS_ID = "enemy_masters_id";	// 敵マスター

		public const string ITEM_DROP_FLAG = "item_drop_flag";
	}

	/// <summary>
	/// Keys for a mission's interrupt data: mission type and master IDs, the current wave number, a
	/// return information blob, and the mission group and term master IDs.
	/// </summary>
	public static class MISSION_GET_INTERRUPT_DEFINE {
		public const string MISSION_TYPE_MASTERS_ID = "mission_type_masters_id";            //ミッション種別マスターのID
		public const string MISSION_MASTERS_ID = "mission_masters_id";						//ミッションマスターのID
		public const string CURRENT_WAVE_NO = "current_wave_no";								//現在のウェイブ番号
		public const string RETURN_INFORMATION_BLOB = "return_information_blob";
		/// <summary>
		/// mission_group_masters_id matches the key of the same name in
		/// MISSION_CHARACTER_START_DEFINE.
		/// </summary>
		public const string MISSION_GROUP_MASTERS_ID = "mission_group_masters_id"; //ミッショングループマスターのID
		public const string MISSION_TERM_MASTERS_ID = "mission_term_masters_id";            //期間限定ミッション期間マスターのID
	}
}
