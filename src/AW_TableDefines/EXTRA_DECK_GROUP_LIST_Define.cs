/*
 * Keys for an extra deck group entry: its group master ID, the event point it grants, the
 * distribution open and close times, and the extra deck info list.
 */
namespace AW_TableDefines {
	public static class EXTRA_DECK_GROUP_LIST_DEFINE {
		public const string EVENT_TEAM_EXTRA_DECK_GROUP_MASTERS_ID = "event_team_extra_deck_group_masters_id";
		public const string GRANT_EVENT_POINT = "grant_event_point";
		public const string DISTRIBUTE_OPEN_DATETIME = "distribute_open_datetime";
		public const string DISTRIBUTE_CLOSE_DATETIME = "distribute_close_datetime";
		public const string EXTRA_DECK_INFO_LIST = "extra_deck_info_list";
	}
}
