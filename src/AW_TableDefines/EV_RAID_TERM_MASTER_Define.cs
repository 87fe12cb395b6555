/*
 * Keys for an event raid term master record: its ID, event type and master IDs, and the announce
 * and event open and close times.
 */
namespace AW_TableDefines {
	public static class EV_RAID_TERM_MASTER_DEFINE {
		public const string ID = "id";
		public const string EVENT_TYPE_MASTERS_ID = "event_type_masters_id";
		public const string MASTERS_ID = "masters_id";
		/// <summary>
		/// These four key strings end in _datetime, while the constant names end in DATE.
		/// </summary>
		public const string ANNOUNCE_OPEN_DATE = "announce_open_datetime";
		public const string ANNOUNCE_CLOSE_DATE = "announce_close_datetime";
		public const string EVENT_OPEN_DATE = "event_open_datetime";
		public const string EVENT_CLOSE_DATE = "event_close_datetime";
	}
}
