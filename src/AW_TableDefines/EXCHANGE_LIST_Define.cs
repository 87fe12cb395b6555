/*
 * Keys for exchange list data: the exchange info list with group ID, name, item type and master
 * IDs and open and close times, and the display master node with ID, quantity, spend value, limit
 * count and description.
 */
namespace AW_TableDefines {
	public static class EXCHANGE_LIST_DEFINE {
		public const string EXCHANGE_INFO_LIST = "exchange_info_list";
		public const string EXCHANGE_GROUP_MASTERS_ID = "exchange_group_masters_id";
		public const string NAME = "name";
		public const string ITEM_TYPE_MASTERS_ID = "item_type_masters_id";
		public const string MASTERS_ID = "masters_id";
		public const string OPEN_DATETIME = "open_datetime";
		public const string CLOSE_DATETIME = "close_datetime";
		/// <summary>
		/// Names the display master node itself; EXCHANGE_ITEM_DISPLAY_MASTERS_ID below is a
		/// separate key ending in _id.
		/// </summary>
		public const string EXCHANGE_ITEM_DISPLAY_MASTERS = "exchange_item_display_masters";
		public const string ID = "id";
		public const string QUANTITY = "quantity";
		public const string SPEND_VALUE = "spend_value";
		public const string LIMIT_COUNT = "limit_count";
		public const string DESCRIPTION_TEXT = "description_text";
		/// <summary>
		/// The eight keys from USER_ITEMS through CHANGE_COUNT repeat EXCHANGE_EXE_DEFINE with
		/// identical strings. Const values are compiled into each caller, so keeping the two
		/// classes in step takes an edit in both and a rebuild of the code that uses them.
		/// </summary>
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
