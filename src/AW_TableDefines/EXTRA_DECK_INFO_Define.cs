/*
 * Keys for one extra deck entry: master ID, deck number, slot number and index, card master ID,
 * combat stats, attack wait with its added wait and correction, skill store turns and rate, target
 * type, defense rate and the enemy action pattern list.
 */
namespace AW_TableDefines {
	public static class EXTRA_DECK_INFO_DEFINE {
		public const string EVENT_TEAM_EXTRA_DECK_MASTERS_ID = "event_team_extra_deck_masters_id";
		public const string DECK_NO = "deck_no";
		public const string SLOT_NUMBER = "slot_number";
		public const string SLOT_INDEX = "slot_index";
		public const string CARD_MASTERS_ID = "card_masters_id";
		public const string HP = "hp";
		public const string ATTACK = "attack";
		public const string DEFENSE = "defense";
		public const string AGILITY = "agility";
		public const string ATTACK_WAIT = "attack_wait";
		public const string NORMAL_ATTACK_ADD_WAIT = "normal_attack_add_wait";
		public const string ADD_WAIT_CORRECTION_VALUE = "add_wait_correction_value";
		public const string SKILL_STORE_TURN_NUMBER = "skill_store_turn_number";
		public const string TARGER_TYPE_MASTERS_ID = "target_type_masters_id";
		public const string SKILL_STORE_RATE = "skill_store_rate";
		public const string DEFENSE_RATE = "defense_rate";
		/// <summary>
		/// The key text is event_team_enemy_action_pattern_masters, not the constant's name.
		/// </summary>
		public const string ACTION_PATTERN_LIST = "event_team_enemy_action_pattern_masters";
	}
}
