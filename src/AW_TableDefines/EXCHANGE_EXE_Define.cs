/*
 * Keys for exchange execution data: the user item, card, status, stone and event point manager
 * nodes, plus the user exchange info list, display master ID and change count keys.
 */
namespace AW_TableDefines {
	public static class EXCHANGE_EXE_DEFINE {
		public const string USER_ITEMS = "user_items";
		public const string USER_CARDS = "user_cards";
		public const string USER_STATUS = "user_status";
		public const string USER_STONE = "user_stone";
		public const string USER_EVENT_POINT_MANAGERS = "user_event_point_managers";
		public const string USER_EXCHANGE_INFO_LIST = "user_exchange_info_list";
		public const string EXCHANGE_ITEM_DISPLAY_MASTERS_ID = "exchange_item_display_masters_id";
		public const string CHANGE_COUNT = "change_count";
	}
}
