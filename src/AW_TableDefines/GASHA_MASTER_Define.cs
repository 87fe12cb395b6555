/*
 * Column keys for a gacha master record and its step-up group rows. They cover resource, event
 * point, first-time and item costs, limit and free counts, the matching continuity costs, lottery
 * and change counts, the step-up group link and after-final-step type, and the group ID, gacha
 * count and description text.
 */
namespace AW_TableDefines {
	public static class GASHA_MASTER_DEFINE {
		public const string ID = "id";
		public const string NAME = "name";
		/// <summary>
		/// Keys such as resource_spend__item_type_masters_id contain a double underscore, which is
		/// part of the key string and has to be kept exactly for a lookup to match.
		/// </summary>
		public const string RESOURCE_SPEND__ITEM_TYPE_MASTERS_ID = "resource_spend__item_type_masters_id";
		public const string EVENT_POINT_MASTERS_ID = "event_point_masters_id";
		public const string SPEND_VALUE = "spend_value";
		public const string FIRST_TIME_SPEND_VALUE = "first_time_spend_value";
		public const string ITEM_SPEND__ITEM_TYPE_MASTERS_ID = "item_spend__item_type_masters_id";
		public const string ITEM_SPEND__ITEM_MASTERS_ID = "item_spend__item_masters_id";
		public const string ITEM_SPEND_VALUE = "item_spend_value";
		public const string LIMIT_COUNT = "limit_count";
		/// <summary>
		/// The CONTINUITY_ keys are counterparts of the single keys above, namely spend value,
		/// first-time spend, item spend type, master and value, limit count and free count, each
		/// with its own string.
		/// </summary>
		public const string CONTINUITY_SPEND_VALUE = "continuity_spend_value";
		public const string FIRST_TIME_CONTINUITY_SPEND_VALUE = "first_time_continuity_spend_value";
		public const string CONTINUITY_ITEM_SPEND__ITEM_TYPE_MASTERS_ID = "continuity_item_spend__item_type_masters_id";
		public const string CONTINUITY_ITEM_SPEND__ITEM_MASTERS_ID = "continuity_item_spend__item_masters_id";
		public const string CONTINUITY_ITEM_SPEND_VALUE = "continuity_item_spend_value";
		public const string CONTINUITY_LOTTERY_COUNT = "continuity_lottery_count";
		public const string CONTINUITY_LIMIT_COUNT = "continuity_limit_count";
		public const string CONTINUITY_CHANGE_COUNT = "continuity_change_count";
		public const string CONTINUITY_CHANGE__GACHA_GROUP_PRIORITY_MASTERS_GROUP_ID = "continuity_change__gacha_group_priority_masters_group_id";
		public const string FREE_COUNT = "free_count";
		public const string CONTINUITY_FREE_COUNT = "continuity_free_count";
		public const string STEP_UP_GACHA_GROUP_MASTERS_GROUP_ID = "step_up_gacha_group_masters_group_id";
		public const string AFTER_FINAL_STEP_TYPE = "after_final_step_type";
		/// <summary>
		/// Same string as STEP_UP_GACHA_GROUP_MASTERS in GASHA_LIST_DEFINE; the _GROUP_ID key above
		/// is a separate field.
		/// </summary>
		public const string STEP_UP_GACHA_GROUP_MASTERS = "step_up_gacha_group_masters";


		public const string GROUP_ID = "group_id";
		public const string GACHA_COUNT = "gacha_count";
		public const string DESCRIPTION_TEXT = "description_text";
	}
}
