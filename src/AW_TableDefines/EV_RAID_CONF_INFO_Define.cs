/*
 * Key strings for event raid configuration data: boss summary and boss master nodes, deck info
 * with deck number, name and total HP, and slot info with card and armament master IDs.
 */
namespace AW_TableDefines {
	public static class EV_RAID_CONF_INFO_DEFINE {
		public const string EVENT_RAID_BOSS_SUMMARY = "event_raid_boss_summary";
		public const string EVENT_RAID_BOSS_MASTER = "event_raid_boss_master";
		public const string DECK_INFO = "deck_info";
		public const string DECK_NO = "deck_no";
		public const string DECK_NAME = "deck_name";
		public const string TOTAL_HP = "total_hp";
		public const string SLOT_INFO = "slot_info";
		public const string CARD_MASTERS_ID = "card_masters_id";
		/// <summary>
		/// This key is spelled differently from enhanced_armament_masters_id in
		/// MISSION_HELP_LIST_DEFINE, so the two strings never match.
		/// </summary>
		public const string ENHANCED_ARMARMENT_MASTERS_ID = "enhanced_armarment_masters_id";

	}
}
