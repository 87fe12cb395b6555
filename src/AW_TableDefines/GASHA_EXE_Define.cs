/*
 * Keys for gacha execution data: the obtained card list with master ID, name and new flag, a card
 * unique ID key, and the user item, card, status, stone and event point manager nodes. These user
 * node strings match those in GASHA_LIST_DEFINE and EXCHANGE_EXE_DEFINE.
 */
namespace AW_TableDefines {
	public static class GASHA_EXE_DEFINE {
		public const string GET_CARD_INFO_LIST = "get_card_info_list";
		public const string CARD_MASTERS_ID = "card_masters_id";
		public const string CARD_NAME = "card_name";
		public const string NEW_FLAG = "new_flag";
	
		//取得したカード情報リスト（カードマスターＩＤ、カード名、新規取得フラグ） 
		// ユーザー情報ノード
		public const string USER_CARDS_ID = "user_cards_id";//カードユニークID
		public const string USER_ITEMS = "user_items";//ユーザーアイテム
		public const string USER_CARDS = "user_cards";//ユーザーカードリスト
		public const string USER_STATUS = "user_status";//ユーザーステータス
		public const string USER_STONE = "user_stone";//所持暗晶石数
		public const string USER_EVENT_POINT_MANAGERS = "user_event_point_managers";//ユーザーイベントポイント管理
	}
}
