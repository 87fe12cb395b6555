/*
 * Holds the single user_card node key for mission help info.
 */
namespace AW_TableDefines {

	//　引き継ぎ先キャラ
	public static class MISSION_HELP_INFO_DEFINE {
		public const string USER_CARD = "user_card";
	}
}
