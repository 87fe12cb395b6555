/*
 * Holds the user status node key read for item use.
 */
namespace AW_TableDefines {
	public static class ITEM_USE_DEFINE {

		public const string USER_STATUS = "user_status";				// ユーザーステータス情報ノード
	}

}
