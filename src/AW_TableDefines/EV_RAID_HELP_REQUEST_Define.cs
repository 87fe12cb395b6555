/*
 * Keys for event raid help requests: the sent user ID list and a single user master ID.
 */
namespace AW_TableDefines {
	public static class EV_RAID_HELP_REQUEST_DEFINE {
		public const string SENT_USER_MASTERS_IDS = "sent_user_masters_ids";
		public const string USER_MASTERS_ID = "user_masters_id";
	}
}
