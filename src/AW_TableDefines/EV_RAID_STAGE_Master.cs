/*
 * Column keys for an event raid stage record: ID, group, stage type, name, stage effect type,
 * attribute type, effect value, description text and random flag.
 */
namespace AW_TableDefines {
	public static class EV_RAID_STAGE_MASTER {
		public const string ID = "id";
		public const string GROUP_ID = "group_id";
		public const string STAGE_TYPE_MASTERS_ID = "stage_type_masters_id";
		public const string NAME = "name";
		public const string STAGE_EFFECT_TYPE_MASTERS_ID = "stage_effect_type_masters_id";
		public const string ATTRIBUTE_TYPE_MASTERS_ID = "attribute_type_masters_id";
		public const string EFFECT_VALUE = "effect_value";
		public const string DESCRIPTION_TEXT = "description_text";
		public const string RANDOM_FLAG = "random_flag";
	}
}
