/*
 * Holds keys for main mission data: a change-wave class with the same five wave keys as the
 * character mission classes, and a result class covering user status, cards, earned money, event
 * points, obtained items and a raid boss summary ID.
 */
namespace AW_TableDefines {
	public static class MISSION_MAIN_CHANGE_WAVE_DEFINE {

		// ウェイブ内容ノード
		public const string WAVE_PART = "wave_part";	// ウェイブデータ
		public const string WAVE_NO = "wave_no";	// ウェイブ番号
		public const string ENEMIES = "enemies";
		public const string ENEMY_MASTERS_ID = "enemy_masters_id";	// 敵マスター

		public const string ITEM_DROP_FLAG = "item_drop_flag";
	}
	/*　メインメニュー リザルト */


	public static class MISSION_MAIN_RESULT_DEFINE {
		public const string USER_STATUS = "user_status";				// ユーザーステータス情報ノード
		public const string USER_CARDS = "user_cards";				// ユーザーカード情報ノード
		public const string GET_MONEY = "get_money";				// 取得絆石
		public const string GET_EVENT_POINT = "get_event_point";				// イベントポイント付与情報
		public const string GET_ITEMS = "get_items";		// 取得アイテム情報ノード
		public const string ITEM_TYPE_MASTERS_ID = "item_type_masters_id";
		public const string MASTERS_ID = "masters_id";
		public const string QUANTITY = "quantity";
		/// <summary>
		/// event_raid_boss_summaries_id is a plural ID key, distinct from the
		/// event_raid_boss_summary node key in the raid classes.
		/// </summary>
		public const string EVENT_RAID_BOSS_SUMMARIES_ID = "event_raid_boss_summaries_id";
	}
}
