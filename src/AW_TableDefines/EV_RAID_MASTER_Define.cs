/*
 * Column keys for one event raid master record: ID, name, description text, and opening and ending
 * scenario master IDs.
 */
namespace AW_TableDefines {
	public static class EV_RAID_MASTER_DEFINE {
		public const string ID = "id";
		public const string NAME = "name";
		public const string DESCRIPTION_TEXT = "description_text";
		public const string OPENING_SCENARIO_MASTERS_ID = "opening_scenario_masters_id";
		public const string ENDING_SCENARIO_MASTERS_ID = "ending_scenario_masters_id";
	}
}
