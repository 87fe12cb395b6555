/*
 * Keys read for item selling: the user status node and the user item info list.
 */
namespace AW_TableDefines {
	public static class ITEM_SELL_DEFINE {

		public const string USER_STATUS = "user_status";				// ユーザーステータス情報ノード
		public const string USER_ITEM_INFO_LIST = "user_item_info_list";			// ユーザーアイコン情報リスト
	}

}
