/*
 * Keys for one event raid reward: item type, master ID, quantity, and card and card skill levels.
 */
namespace AW_TableDefines {
	public static class EV_RAID_REWARD_DEFINE {
		public const string ITEM_TYPE_MASTERS_ID = "item_type_masters_id";
		public const string MASTERS_ID = "masters_id";
		public const string QUANTITY = "quantity";
		public const string CARD_LEVEL = "card_level";
		public const string CARD_SKILL_LEVEL = "card_skill_level";
	}
}
