/*
 * Keys for the event term master and event raid master nodes of a raid description.
 */
namespace AW_TableDefines {
	public static class EV_RAID_DESCRIPTION_DEFINE {
		public const string EVENT_TERM_MASTER = "event_term_master";
		public const string EVENT_RAID_MASTER = "event_raid_master";
	}
}
