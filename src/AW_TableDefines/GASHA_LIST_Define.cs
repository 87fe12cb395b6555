/*
 * Keys for gacha list data: each gacha's info with type, master ID, display number, recommended
 * card group, open and close times and first-use flags; the four gacha master node keys by gacha
 * type; the user nodes; event point fields; date and timezone fields; per-gacha restriction
 * counts; and the step-up group node.
 */
namespace AW_TableDefines {
	public static class GASHA_LIST_DEFINE {
		public const string GACHA_INFO_LIST = "gacha_info_list";		
		public const string ID = "id";
		public const string GACHA_TYPE_MASTERS_ID = "gacha_type_masters_id";
		public const string MASTERS_ID = "masters_id";
		public const string DISPLAY_NUMBER = "display_number";
		public const string GACHA_RECOMMENDED_CARD_MASTERS_GROUP_ID = "gacha_recommended_card_masters_group_id";
		public const string OPEN_DATETIME = "open_datetime";
		public const string CLOSE_DATETIME = "close_datetime";
		public const string FIRST_FLAG = "first_flag";
		public const string CONTINUITY_FIRST_FLAG = "continuity_first_flag";
		/// <summary>
		/// Its key differs from the four type-specific keys below, each of which ends in
		/// _gacha_master.
		/// </summary>
		public const string GACHA_MASTER = "xxx_gacha_master";	//ガシャマスターノード

		public const string NORMAL_GACHA_MASTER = "normal_gacha_master";		
		public const string STEP_UP_GACHA_MASTER = "step_up_gacha_master";
		public const string BOX_GACHA_MASTER = "box_gacha_master";
		public const string MIX_GACHA_MASTER = "mix_gacha_master";

		
		//ユーザー情報ノード
		public const string USER_ITEMS = "user_items";	//ユーザーアイテム
		public const string USER_CARDS = "user_cards";	//ユーザー所持カードリスト
		public const string USER_STATUS = "user_status";	//ユーザーステータス
		public const string SELECT_DECK_NO = "select_deck_no";	//選択デッキ番号

		public const string USER_STONE = "user_stone";						//所持暗晶石数
		public const string USER_EVENT_POINT_MANAGERS = "user_event_point_managers";		//ユーザーイベントポイント管理

		/// <summary>
		/// Event point fields: owner user ID, event point master ID, current and accumulated
		/// points, and the time of the last accumulation.
		/// </summary>
		public const string USER_MASTERS_ID = "user_masters_id";
		public const string EVENT_POINT_MASTERS_ID = "event_point_masters_id";
		public const string NOW_POINT = "now_point";
		public const string ACCUMULATION_POINT = "accumulation_point";
		public const string LAST_ACCUMULATION_DATETIME = "last_accumulation_datetime";


		/// <summary>
		/// Three separate keys that hold a date value together with its timezone type and timezone.
		/// </summary>
		public const string DATE = "date";
		public const string TIMEZONE_TYPE = "timezone_type";
		public const string TIMEZONE = "timezone";

		public const string USER_GACHA_RESTRICTION_MANAGERS = "user_gacha_restriction_managers";

		/// <summary>
		/// Restriction counters keyed by gacha master ID: total and continuity use counts, each
		/// with a today-only variant.
		/// </summary>
		public const string GACHA_MASTERS_ID = "gacha_masters_id";
		public const string USE_COUNT = "use_count";
		public const string CONTINUITY_USE_COUNT = "continuity_use_count";
		public const string TODAYS_USE_COUNT = "todays_use_count";
		public const string TODAYS_CONTINUITY_USE_COUNT = "todays_continuity_use_count";

		// ガシャマスター、ステップガシャグループ共通

		public const string STEP_UP_GACHA_GROUP_MASTERS = "step_up_gacha_group_masters";		//ステップアップガシャグループマスターノード
	}
}
