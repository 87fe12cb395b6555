/*
 * Keys for the raid history list plus the boss summary and boss master nodes, which use the same
 * strings as the other raid classes.
 */
namespace AW_TableDefines {
	public static class EV_RAID_HISTORY_DEFINE {
		public const string RAID_HISTORY_LIST = "raid_history_list";
		public const string EVENT_RAID_BOSS_SUMMARY = "event_raid_boss_summary";
		public const string EVENT_RAID_BOSS_MASTER = "event_raid_boss_master";
	}
}
