/*
 * Keys for gacha card priority data: a card-level list with master ID, level, priority, name and
 * rarity, and a group-level list with two name parts, a group ID and the priority master group ID.
 */
namespace AW_TableDefines {
	public static class GASHA_GET_CARS_LIST_DEFINE {
		public const string CARD_PRIORITY_INFO_LIST = "card_priority_info_list";
		public const string CARD_MASTERS_ID = "card_masters_id";
		public const string LEVEL = "level";
		public const string PRIORITY = "priority";
		public const string NAME = "name";
		public const string RARITY_TYPE_MASTERS_ID = "rarity_type_masters_id";
		public const string GROUP_PRIORITY_INFO_LIST = "group_priority_info_list";
		public const string NAME_01 = "name_01";
		public const string NAME_02 = "name_02";
		public const string GROUP_ID = "group_id";
		public const string GACHA_CARD_PRIORITY_MASTERS_GROUP_ID = "gacha_card_priority_masters_group_id";
	}
}
