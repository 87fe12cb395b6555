/*
 * Keys for the gacha history list, giving each entry's gacha master ID and name, card master ID
 * and name, and the time the card was obtained.
 */
namespace AW_TableDefines {
	public static class GASHA_HISTORY_DEFINE {
		public const string GACHA_HISTORY_LIST = "gacha_history_list";
		public const string GACHA_MASTERS_ID = "gacha_masters_id";
		public const string GACHA_NAME = "gacha_name";
		public const string CARD_MASTERS_ID = "card_masters_id";
		public const string CARD_NAME = "card_name";
		public const string GET_DATETIME = "get_datetime";
	}
}
