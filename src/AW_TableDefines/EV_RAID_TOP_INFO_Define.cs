/*
 * Keys for event raid top info data: the event term master, the boss info list with boss summary,
 * master and group master nodes, the attack count, the discovering user's name and the relief
 * request list.
 */
using UnityEngine;

namespace AW_TableDefines {
	public static class EV_RAID_TOP_INFO_DEFINE {
		public const string EVENT_TERM_MASTER = "event_term_master";
		public const string BOSS_INFO_LIST = "boss_info_list";
		public const string EVENT_RAID_BOSS_SUMMARY = "event_raid_boss_summary";
		public const string EVENT_RAID_BOSS_MASTER = "event_raid_boss_master";
		public const string EVENT_RAID_BOSS_GROUP_MASTER = "event_raid_boss_group_master";
		public const string ATTACK_COUNT = "attack_count";
		public const string DISCOVER_USER_NAME = "discover_user_name";
		public const string RELIEF_REQUEST_LIST = "relief_request_list";
	}
}
