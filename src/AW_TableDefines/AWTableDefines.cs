/*
 * Holds the string keys for reading fields out of server responses: album, card, deck, equipment,
 * friend, item, login, mission, payment, present, profile, status and takeover data. Each static
 * class gathers the keys of one response, so common key text such as "id" or "name" appears in
 * many classes as separate constants. The classes hold no state, and nothing here must be called
 * in any order; other code passes a constant wherever a field name is needed. Because every key is
 * a const, its text is copied into each place that uses it at compile time, so an edited key only
 * takes effect once that code is rebuilt.
 */
namespace AW_TableDefines
{
	/// <summary>
	/// The scenario album keys, the main mission group keys and the character mission group keys
	/// sit together in one flat class. C# allows each member name only once per class, so field
	/// keys such as ID or NAME are defined a single time and shared by every list here.
	/// </summary>
	public static class USER_ALBUM_ADV_LIST_DEFINE
	{
		public const string USER_SCENARIO_ALBUM_INFO_LIST  = "user_scenario_album_info_list";

		public const string SCENARIO_TYPE_MASTERS_ID     = "scenario_type_masters_id";
		public const string OPENING_SCENARIO_MASTERS_ID  = "opening_scenario_masters_id";
		public const string ENDING_SCENARIO_MASTERS_ID   = "ending_scenario_masters_id";
		public const string OPENING_SCENARIO_NEW_FLAG    = "opening_scenario_new_flag";
		public const string ENDING_SCENARIO_NEW_FLAG     = "ending_scenario_new_flag";

		/// <summary>
		/// Starts the main mission group keys: the list key, then GROUP_NAME and MISSION_LIST, then
		/// the per-mission field keys from ID through OPEN_DATETIME.
		/// </summary>
		public const string MAIN_MISSION_GROUP_LIST = "main_mission_group_list";
		public const string GROUP_NAME              = "group_name";
		public const string MISSION_LIST            = "mission_list";
		/// <summary>
		/// ID, NAME and the other field keys in this class have the same text as constants in other
		/// classes, but each is its own constant, so editing one leaves the others unchanged.
		/// </summary>
		public const string ID 															= "id";
		public const string MAIN_MISSION_GROUP_MASTERS_ID           = "main_mission_group_masters_id";
		public const string WITHIN_NUMBER 													= "within_number";
		public const string NAME																		= "name";
		public const string DIFFICULTY 															= "difficulty";
		public const string STAGE_MASTERS_ID												= "stage_masters_id";
		public const string WAVE_TOTAL_NUMBER 											= "wave_total_number";
		public const string TIME_LIMIT_SECONDS 											= "time_limit_seconds";
		public const string SPEND_STAMINA 													= "spend_stamina";
		public const string FIRST_CLEAR_REWARD_MASTERS_GROUP_ID = "first_clear_reward_masters_group_id";
		public const string TASK_MASTERS_GROUP_ID 							= "task_masters_group_id";
		public const string GRANT_EXP 															= "grant_exp";
		public const string GRANT_FRIENDSHIP_POINT 									= "grant_friendship_point";
		public const string ENEMY_APPEARANCE_MASTERS_GROUP_ID 			= "enemy_appearance_masters_group_id";
		public const string ATTRIBUTE_MASTERS_ID												= "attribute_masters_id";
		public const string OPEN_DATETIME 															= "open_datetime";

		/// <summary>
		/// No second set of mission field keys follows for character mission groups, since the
		/// class can't hold two members with one name; only the list key and CHARACTER_NAME are
		/// added.
		/// </summary>
		public const string CHARACTER_MISSION_GROUP_LIST = "character_mission_group_list";
		public const string CHARACTER_NAME               = "character_name";

		/// <summary>
		/// CARD_MASTERS_ID and RELEASE_FRIENDSHIP_POINT have the same text as the constants of the
		/// same names in USER_ALBUM_CARD_DETAIL_DEFINE, but the two are not linked.
		/// </summary>
		public const string CARD_MASTERS_ID        = "card_masters_id";
		public const string RELEASE_FRIENDSHIP_POINT = "release_friendship_point";

	}

	/// <summary>
	/// Holds a single key whose text appears in no other class in this namespace.
	/// </summary>
	public static class USER_ALBUM_ADV_NAME_DEFINE
	{
		public const string SCENARIO_FILE_NAME = "scenario_file_name";
	}

	/// <summary>
	/// Keys for the album card detail response, all in one flat class: card fields, then mission
	/// fields, then the character mission manager fields.
	/// </summary>
	public static class USER_ALBUM_CARD_DETAIL_DEFINE
	{
		public const string CARD_INFO   = "card_info";
		/// <summary>
		/// Has the same text as MISSION_LIST, so both constants name the same response field and
		/// either can be used for it.
		/// </summary>
		public const string MISSION_INFO = "mission_list";

		public const string CARD_MASTERS_ID = "card_masters_id";
		public const string CARD_GROUP_ID   = "card_group_id";
		public const string NAME_01         = "name_01";
		public const string NAME_PHONETIC_01 = "name_phonetic_01";
		public const string NAME_02         = "name_02";
		public const string NAME_PHONETIC_02 = "name_phonetic_02";
		public const string DESCRIPTION_TEXT = "description_text";

		/// <summary>
		/// ID, WITHIN_NUMBER and RELEASE_FRIENDSHIP_POINT are grouped with the mission list key;
		/// NAME through ATTRIBUTE_MASTERS_ID follow as a separate group of mission fields.
		/// </summary>
		public const string MISSION_LIST = "mission_list";
		public const string ID          = "id";
		public const string WITHIN_NUMBER  = "within_number";
		public const string RELEASE_FRIENDSHIP_POINT = "release_friendship_point";

		public const string NAME                                  = "name";
		public const string DIFFICULTY                            = "difficulty";
		public const string STAGE_MASTERS_ID                      = "stage_masters_id";
		public const string WAVE_TOTAL_NUMBER                     = "wave_total_number";
		public const string TIME_LIMIT_SECONDS                    = "time_limit_seconds";
		public const string SPEND_STAMINA                         = "spend_stamina";
		public const string FIRST_CLEAR_REWARD_MASTERS_GROUP_ID   = "first_clear_reward_masters_group_id";
		public const string TAKE_MASTERS_GROUP_ID                 = "take_masters_group_id";
		public const string GRANT_EXP                             = "grant_exp";
		public const string GRANT_FRIENDSHIP_POINT                = "grant_friendship_point";
		public const string OPENING_SCENARIO_MASTERS_ID           = "opening_scenario_masters_id";
		public const string ENDING_SCENARIO_MASTERS_ID            = "ending_scenario_masters_id";
		public const string ENEMY_APPEARANCE_MASTERS_GROUP_ID     = "enemy_appearance_masters_group_id";
		public const string ATTRIBUTE_MASTERS_ID                  = "attribute_masters_id";

		/// <summary>
		/// The last group names the character mission managers key and two fields next to it;
		/// MAX_FRIENDSHIP_POINT shares its text with the card master keys in
		/// USER_CARD_DETAIL_DEFINE.
		/// </summary>
		public const string USER_CHARACTER_MISSION_MANAGERS = "user_character_mission_managers";
		public const string CHARACTER_MISSION_GROUP_MASTERS_GROUP_ID = "character_mission_group_masters_group_id";
		public const string MAX_FRIENDSHIP_POINT = "max_friendship_point";
	}

	/// <summary>
	/// Only the album list key and two per-card fields are defined here, so anything beyond the
	/// master id and the new flag needs another class.
	/// </summary>
	public static class USER_ALBUM_CARD_LIST_DEFINE
	{
		public const string USER_ALBUM_CARD_INFO_LIST  = "user_album_card_info_list";

		public const string CARD_MASTERS_ID = "card_masters_id";
		public const string NEW_FLAG        = "new_flag";
	}

	/// <summary>
	/// Keys for the card detail response. After the two level keys come three blocks, each opened
	/// by the key of an object: USER_CARD with its fields, CARD_MASTER with its fields, then the
	/// skill and ability master keys.
	/// </summary>
	public static class USER_CARD_DETAIL_DEFINE
	{
		/// <summary>
		/// CARD_LEVEL and SKILL_LEVEL stand apart from the blocks below; USER_PROFILE_DEFINE
		/// defines both again with the same text.
		/// </summary>
		public const string CARD_LEVEL = "card_level";
		public const string SKILL_LEVEL = "skill_level";

		public const string USER_CARD                        = "user_card";
		public const string ID                               = "id";
		public const string USER_MASTERS_ID                  = "user_masters_id";
		public const string CARD_MASTERS_ID                  = "card_masters_id";
		public const string FRIENDSHIP_POINT                 = "friendship_point";
		public const string EXP                              = "exp";
		public const string OVERLAP_COUNT                    = "overlap_count";
		public const string CARD_SKILL_EXP                   = "card_skill_exp";
		public const string LOCK_FLAG                        = "lock_flag";
		public const string DEL_FLAG                         = "del_flag";
		public const string CREATED                          = "created";

		/// <summary>
		/// The card master keys from here to DESCRIPTION_TEXT are also defined, with the same text,
		/// in the CARD_MASTER part of USER_PROFILE_DEFINE, so a key change has to be made in both
		/// classes to keep them equal.
		/// </summary>
		public const string CARD_MASTER                      = "card_master";
		public const string AVATAR_TYPE_MASTERS_ID           = "avatar_type_masters_id";
		public const string CHARACTER_TYPE_MASTERS_ID        = "character_type_masters_id";
		public const string CARD_GROUP_ID                    = "card_group_id";
		public const string NAME_01                          = "name_01";
		public const string NAME_PHONETIC_01                 = "name_phonetic_01";
		public const string NAME_02                          = "name_02";
		public const string NAME_PHONETIC_02                 = "name_phonetic_02";
		public const string RARITY_TYPE_MASTERS_ID           = "rarity_type_masters_id";
		public const string ATTRIBUTE_TYPE_MASTERS_ID        = "attribute_type_masters_id";
		public const string MAX_CARD_LEVEL                   = "max_card_level";
		public const string MAX_FRIENDSHIP_POINT             = "max_friendship_point";
		public const string INITIAL_HP                       = "initial_hp";
		public const string INITIAL_ATTACK                   = "initial_attack";
		public const string INITIAL_DEFENSE                  = "initial_defense";
		public const string INITIAL_AGILITY                  = "initial_agility";
		public const string MAX_HP                           = "max_hp";
		public const string MAX_ATTACK                       = "max_attack";
		public const string MAX_DEFENSE                      = "max_defense";
		public const string MAX_AGILITY                      = "max_agility";
		public const string MAX_OVERLAP_COUNT                = "max_overlap_count";
		public const string CARD_SKILL_MASTERS_ID            = "card_skill_masters_id";
		public const string CARD_ABILITY_MASTERS_ID          = "card_ability_masters_id";
		public const string DISPOSAL_VALUE                   = "disposal_value";
		public const string COMBINE_GRANT_CARD_EXP           = "combine_grant_card_exp";
		public const string COMBINE_GRANT_CARD_SKILL_EXP     = "combine_grant_card_skill_exp";
		public const string EVOLUTION_MASTERS_GROUP_ID       = "evolution_masters_group_id";
		public const string CHARACTER_MISSION_GROUP_MASTERS_GROUP_ID = "character_mission_group_masters_group_id";
		public const string DESCRIPTION_TEXT                 = "description_text";

		/// <summary>
		/// The skill master and ability master keys share one block. NAME is the only member of
		/// that name in the class, so every object here with a name field uses it.
		/// </summary>
		public const string CARD_SKILL_MASTER                       = "card_skill_master";
		public const string NAME                                    = "name";
		public const string CARD_SKILL_EFFECT_TYPE_MASTERS_ID       = "card_skill_effect_type_masters_id";
		public const string EFFECT_X_VALUE                          = "effect_x_value";
		public const string EFFECT_Y_VALUE                          = "effect_y_value";
		public const string STATE_ABNORMAL_TYPE_MASTERS_ID          = "state_abnormal_type_masters_id";
		public const string CARD_SKILL_RANGE_TYPE_MASTERS_ID        = "card_skill_range_type_masters_id";
		public const string SPEND_GAUGE_VALUE                       = "spend_gauge_value";
		public const string MAX_LEVEL                               = "max_level";
		public const string EFFECT_UP_X_VALUE                       = "effect_up_x_value";
		public const string EFFECT_UP_Y_VALUE                       = "effect_up_y_value";
		public const string CARD_SKILL_WAIT_TIME                    = "card_skill_wait_time";
		/// <summary>
		/// From CARD_ABILITY_MASTER on, the keys belong to the ability master, although they sit in
		/// the same block as the skill keys.
		/// </summary>
		public const string CARD_ABILITY_MASTER                     = "card_ability_master";
		public const string CARD_ABILITY_TRIGGER_TYPE_MASTERS_ID    = "card_ability_trigger_type_masters_id";
		public const string TRIGGER_VALUE                           = "trigger_value";
		public const string CARD_ABILITY_EFFECT_TYPE_MASTERS_ID     = "card_ability_effect_type_masters_id";
		public const string EFFECT_TARGET_TYPE_MASTERS_ID           = "effect_target_type_masters_id";
		public const string STATE_ABNORMAL_MASTERS_ID               = "state_abnormal_masters_id";
	}

	/// <summary>
	/// Keys for the card list response. Several of these field names (USER_CARDS_ID, LEVEL,
	/// PROTECTION_FLAG, GET_DATETIME) differ from the card detail keys, so the list and detail
	/// responses can't share one set of constants.
	/// </summary>
	public static class USER_CARD_LIST_DEFINE
	{
		public const string CARD_INFO_LIST = "card_info_list";
		public const string USER_CARDS_ID = "user_cards_id";
		public const string CARD_MASTERS_ID = "card_masters_id";
		/// <summary>
		/// The constant name splits the word, but its key text is "friendship_point", the same as
		/// FRIENDSHIP_POINT in USER_CARD_DETAIL_DEFINE.
		/// </summary>
		public const string FRIEND_SHIP_POINT = "friendship_point";
		public const string NAME_01 = "name_01";
		public const string NAME_02 = "name_02";
		public const string EXP = "exp";
		public const string LEVEL = "level";
		public const string SKILL_EXP = "skill_exp";
		public const string SKILL_LEVEL = "skill_level";
		public const string PROTECTION_FLAG = "protection_flag";
		public const string OVERLAP_COUNT = "overlap_count";
		public const string GET_DATETIME = "get_datetime";
	}

	/// <summary>
	/// Keys for the deck response: the deck list, the cards placed in each deck, and the enhanced
	/// armaments attached to a deck.
	/// </summary>
	public static class USER_DECK_DEFINE
	{
		/// <summary>
		/// The constant name is singular, but the key text is the plural "user_decks"; only the key
		/// text has to match the response.
		/// </summary>
		public const string USER_DECK     = "user_decks";
		public const string DECK_NO = "deck_no";
		public const string NAME              = "name";

		public const string USER_DECK_CARDS      = "user_deck_cards";

		/// <summary>
		/// SLOT_NUMBER and SLOT_INDEX have different text, so they are two distinct keys, not
		/// aliases.
		/// </summary>
		public const string SLOT_NUMBER    = "slot_number";
		public const string SLOT_INDEX = "slot_index";
		public const string USER_CARDS_ID = "user_cards_id";

		public const string USER_DECK_ENHANCED_ARMAMENTS = "user_deck_enhanced_armaments";

		public const string USER_ENHANCED_ARMAMENTS_ID = "user_enhanced_armaments_id";
	}

	/// <summary>
	/// Keys for the equipment list: an id, master id, name, exp and level per entry, then five
	/// numbered pairs of sub-effect type key and value key, then the overlap count.
	/// </summary>
	public static class USER_EA_LIST_DEFINE
	{
		public const string EQUIP_LIST = "equip_list";
		public const string USER_EQUIP_ID = "user_equip_id";
		public const string EQUIP_MASTERS_ID = "equip_masters_id";
		public const string NAME = "name";
		public const string EXP = "exp";
		public const string LEVEL = "level";
		/// <summary>
		/// The text of the sub-effect type keys contains a double underscore, while the value keys
		/// use a single one. A key must match the field's text exactly, so neither form can be
		/// changed to match the other.
		/// </summary>
		public const string FIRST__SUB_EFFECT_TYPE_MASTERS_ID = "first__sub_effect_type_masters_id";
		public const string FIRST_SUB_EFFECT_VALUE = "first_sub_effect_value";
		public const string SECOND__SUB_EFFECT_TYPE_MASTERS_ID = "second__sub_effect_type_masters_id";
		public const string SECOND_SUB_EFFECT_VALUE = "second_sub_effect_value";
		public const string THIRD__SUB_EFFECT_TYPE_MASTERS_ID = "third__sub_effect_type_masters_id";
		public const string THIRD_SUB_EFFECT_VALUE = "third_sub_effect_value";
		public const string FOURTH__SUB_EFFECT_TYPE_MASTERS_ID = "fourth__sub_effect_type_masters_id";
		public const string FOURTH_SUB_EFFECT_VALUE = "fourth_sub_effect_value";
		public const string FIFTH__SUB_EFFECT_TYPE_MASTERS_ID = "fifth__sub_effect_type_masters_id";
		public const string FIFTH_SUB_EFFECT_VALUE = "fifth_sub_effect_value";
		public const string OVERLAP_COUNT = "overlap_count";
	}

	/// <summary>
	/// The three friend list classes hold the same seven keys with the same text. Each constant
	/// stands alone, so a change in one class has to be repeated in the other two to keep them
	/// equal.
	/// </summary>
	public static class USER_FRIEND_LIST_DEFINE
	{
		public const string USER_INFO_LIST = "user_info_list";
		public const string USER_MASTERS_ID = "user_masters_id";
		public const string NAME = "name";
		public const string USER_LEVEL = "user_level";
		public const string CARD_MASTERS_ID = "card_masters_id";
		public const string LAST_LOGIN_DATETIME = "last_login_datetime";
		public const string INTRODUCTION_COMMENT = "introduction_comment";
	}

	public static class USER_FRIEND_RECEIVE_LIST_DEFINE
	{
		public const string USER_INFO_LIST = "user_info_list";
		public const string USER_MASTERS_ID = "user_masters_id";
		public const string NAME = "name";
		public const string USER_LEVEL = "user_level";
		public const string CARD_MASTERS_ID = "card_masters_id";
		public const string LAST_LOGIN_DATETIME = "last_login_datetime";
		public const string INTRODUCTION_COMMENT = "introduction_comment";
	}

	public static class USER_FRIEND_REQUEST_LIST_DEFINE
	{
		public const string USER_INFO_LIST = "user_info_list";
		public const string USER_MASTERS_ID = "user_masters_id";
		public const string NAME = "name";
		public const string USER_LEVEL = "user_level";
		public const string CARD_MASTERS_ID = "card_masters_id";
		public const string LAST_LOGIN_DATETIME = "last_login_datetime";
		public const string INTRODUCTION_COMMENT = "introduction_comment";
	}

	/// <summary>
	/// Keys for the item list: the list key, then each item's ids, quantity held, name, disposal
	/// price and description.
	/// </summary>
	public static class USER_ITEM_LIST_DEFINE
	{
		public const string USER_ITEM_INFO_LIST = "user_item_info_list";
		public const string ID = "id";
		/// <summary>
		/// The constant name says MASTER, but its key text is "user_masters_id", the same as
		/// USER_MASTERS_ID in other classes.
		/// </summary>
		public const string USER_MASTER_ID = "user_masters_id";
		public const string ITEM_TYPE_MASTERS_ID = "item_type_masters_id";
		public const string MASTERS_ID = "masters_id";
		public const string POSSESSION_NUMBER = "possession_number";
		public const string ITEM_NAME = "item_name";
		public const string DISPOSAL_PRICE = "disposal_price";
		public const string DESCRIPTION_TEXT = "description_text";
	}

	/// <summary>
	/// One class holds the keys for the whole login response: login bonus state and masters, reward
	/// masters, news, banners, information, mission, gacha and combine campaigns, and the comeback
	/// bonus.
	/// </summary>
	public static class USER_LOGIN_DEFINE
	{
		public const string RECEIVED_LOGIN_BONUS_REWARD_MASTERS_GROUP_IDS = "received_login_bonus_reward_masters_group_ids";
		public const string EXIST_SUSPEND_MISSION                         = "exist_suspend_mission"; 
		public const string USER_LOGIN_MANAGER                           = "user_login_manager"; 
		public const string LAST_LOGIN_DATETIME                           = "last_login_datetime";          
		public const string CONTINUITY_COUNT                              = "continuity_count";             
		public const string TOTAL_COUNT                                   = "total_count";                  
		public const string LOGIN_BONUS_MASTERS                           = "login_bonus_masters";          
		/// <summary>
		/// ID and NAME are defined once for the whole class, as a class can't hold two members of
		/// one name, so every object listed here that has those fields uses the same constants.
		/// </summary>
		public const string ID                                            = "id";                           
		public const string NAME                                          = "name";                         
		public const string LOGIN_BONUS_TYPE_MASTERS_ID                   = "login_bonus_type_masters_id";  
		public const string LOGIN_BONUS_REWARD_MASTERS_GROUP_ID           = "login_bonus_reward_masters_group_id";
		public const string PERIOD_COUNT                                  = "period_count";  
		public const string LOOP_FLAG                                     = "loop_flag";          
		public const string OPEN_DATETIME                                 = "open_datetime";   
		public const string CLOSE_DATETIME                                = "close_datetime";  
		public const string USER_PERIOD_LOGIN_MANAGERS                    = "user_period_login_managers"; 
		public const string LOGIN_BONUS_MASTERS_ID                        = "login_bonus_masters_id";   
		public const string LOGIN_COUNT                                   = "login_count";    
		public const string LOGIN_DATETIME                                = "login_datetime";
		/// <summary>
		/// LOGIN_BONUS_REWARD_MASTERS_LIST and LOGIN_BONUS_REWARD_MASTERS are separate keys; only
		/// the first has the _list suffix in its text.
		/// </summary>
		public const string LOGIN_BONUS_REWARD_MASTERS_LIST               = "login_bonus_reward_masters_list";
		public const string LOGIN_BONUS_REWARD_MASTERS                    = "login_bonus_reward_masters";
		public const string GROUP_ID                                      = "group_id";
		public const string ITEM_TYPE_MASTERS_ID                          = "item_type_masters_id";
		public const string MASTERS_ID                                    = "masters_id";
		public const string QUANTITY                                      = "quantity";
		public const string CARD_LEVEL                                    = "card_level";
		public const string CARD_SKILL_LEVEL                              = "card_skill_level";
		public const string DATE                                         = "date";
		/// <summary>
		/// From NEWS_MASTERS on, the keys name the news, banner and information masters and their
		/// fields, still within the login response.
		/// </summary>
		public const string NEWS_MASTERS                                 = "news_masters";
		public const string DESCRIPTION_TEXT                             = "description_text";
		public const string DISPLAY_NUMBER                               = "display_number";
		public const string BANNER_MASTERS                               = "banner_masters";
		public const string REFERENCE_FILE_NAME                          = "reference_file_name";
		public const string REDIRECT_TYPE                                = "redirect_type";
		public const string REDIRECT_URL                                 = "redirect_url";
		public const string DISPLAY_CONDITION_TYPE                       = "display_condition_type";
		public const string DISPLAY_CONDITION_VALUE                      = "display_condition_value";
		public const string INFORMATION_MASTERS                          = "information_masters";
		public const string TYPE                                         = "type";
		public const string TITLE                                        = "title";
		public const string REFERENCE_URL                                = "reference_url";
		public const string REDIRECT_PAGE_INFORMATION                    = "redirect_page_information";
		public const string MISSION_CAMPAIGN_MASTERS                     = "mission_campaign_masters";
		public const string MISSION_SET_TYPE                             = "mission_set_type";
		public const string SUBJECT_TYPE                                 = "subject_type";
		public const string SUBJECT_VALUE                                = "subject_value";
		/// <summary>
		/// Each PERCENTAGE_ key has its own text; the mission, gacha and combine campaign groups
		/// share none of them.
		/// </summary>
		public const string PERCENTAGE_SPEND_STAMINA                     = "percentage_spend_stamina";
		public const string PERCENTAGE_GRANT_EXP                         = "percentage_grant_exp";
		public const string PERCENTAGE_GRANT_EXP_CARD                    = "percentage_grant_exp_card";
		public const string PERCENTAGE_GRANT_MONEY                       = "percentage_grant_money";
		public const string PERCENTAGE_ITEM_DROP_RATE                    = "percentage_item_drop_rate";
		public const string GACHA_CAMPAIGN_MASTERS                       = "gacha_campaign_masters";
		public const string PERCENTAGE_SPEND_GACHA_POINT                 = "percentage_spend_gacha_point";
		public const string COMBINE_CAMPAIGN_MASTERS                     = "combine_campaign_masters";
		public const string PERCENTAGE_CARD_COMBINE_EXP                  = "percentage_card_combine_exp";
		public const string PERCENTAGE_CARD_COMBINE_SPEND_MONEY          = "percentage_card_combine_spend_money";
		public const string PERCENTAGE_EA_COMBINE_EXP                    = "percentage_ea_combine_exp";
		public const string PERCENTAGE_EA_COMBINE_SPEND_MONEY            = "percentage_ea_combine_spend_money";
		/// <summary>
		/// IS_COMEBACK, COMEBACK_BONUS_MASTER and VALIDITY_PERIOD_DATE_COUNT close the class as the
		/// comeback group.
		/// </summary>
		public const string IS_COMEBACK                                  = "is_comeback";
		public const string COMEBACK_BONUS_MASTER                        = "comeback_bonus_master";
		public const string VALIDITY_PERIOD_DATE_COUNT                   = "validity_period_date_count";	
	}

	public static class USER_MISSION_LIST_DEFINE
	{
		/// <summary>
		/// Six progress list keys, one per mission kind. Every kind except the character one also
		/// has a *_MISSION_GROUP_MASTERS_ID key below.
		/// </summary>
		public const string USER_MAIN_MISSION_PROGRESSES         = "user_main_mission_progresses";
		public const string USER_CHARACTER_MISSION_PROGRESSES    = "user_character_mission_progresses";
		public const string USER_EVENT_DROP_MISSION_PROGRESSES   = "user_event_drop_mission_progresses";
		public const string USER_EVENT_POINT_MISSION_PROGRESSES  = "user_event_point_mission_progresses";
		public const string USER_TIME_LIMITED_MISSION_PROGRESSES = "user_time_limited_mission_progresses";
		public const string USER_WEEKDAY_MISSION_PROGRESSES      = "user_weekday_mission_progresses";
		public const string MAIN_MISSION_GROUP_MASTERS_ID      = "main_mission_group_masters_id";
		public const string WEEKDAY_MISSION_GROUP_MASTERS_ID   = "weekday_mission_group_masters_id";
		public const string TIME_LIMITED_MISSION_GROUP_MASTERS_ID = "time_limited_mission_group_masters_id";
		public const string EVENT_DROP_MISSION_GROUP_MASTERS_ID   = "event_drop_mission_group_masters_id";
		public const string EVENT_POINT_MISSION_GROUP_MASTERS_ID  = "event_point_mission_group_masters_id";
		public const string CLEAR_FLAG        = "clear_flag";
		/// <summary>
		/// The constant name is spelled LASTEST, but its key text starts with "latest_clear__" and
		/// has a double underscore, which the key has to keep to match the field exactly.
		/// </summary>
		public const string LASTEST_CLEAR__MAIN_MISSION_MASTERS_ID = "latest_clear__main_mission_masters_id";

		/// <summary>
		/// MISSION_INFORMATION_SSV and MISSION_INFORMATION_CSV differ only in their last letters,
		/// so they are two distinct keys.
		/// </summary>
		public const string MISSION_INFORMATION_SSV = "mission_information_ssv";

		public const string MISSION_INFORMATION_CSV = "mission_information_csv";

	}

	/// <summary>
	/// Holds only the amount key for the monthly payment response.
	/// </summary>
	public static class USER_MONTHLY_PAYMENT_DEFINE
	{
		public const string AMOUNT                 = "amount";
	}

	/// <summary>
	/// Field keys for a single present. The list keys and the message master keys are defined in
	/// USER_PRESENT_LIST_DEFINE, not here.
	/// </summary>
	public static class USER_PRESENT_DEFINE
	{
		public const string ID = "id";
		public const string USER_MASTERS_ID = "user_masters_id";
		public const string PRESENT_MESSAGE_MASTERS_ID = "present_message_masters_id";
		public const string ITEM_TYPE_MASTERS_ID = "item_type_masters_id";
		public const string MASTERS_ID = "masters_id";
		public const string QUANTITY = "quantity";
		public const string CARD_LEVEL = "card_level";
		public const string CARD_SKILL_LEVEL = "card_skill_level";
		public const string SEND_DATETIME = "send_datetime";
		public const string OPEN_DATETIME = "open_datetime";
		public const string CLOSE_DATETIME = "close_datetime";
		public const string RECEIPT_FLAG = "receipt_flag";
	}

	public static class USER_PRESENT_LIST_DEFINE
	{
		/// <summary>
		/// Limited and unlimited presents each have a list key and a singular key, four distinct
		/// texts in all.
		/// </summary>
		public const string USER_LIMITED_PRESENT_LIST    = "user_limited_present_list";
		public const string USER_LIMITED_PRESENT         = "user_limited_present";
		public const string USER_UNLIMITED_PRESENT_LIST  = "user_unlimited_present_list";
		public const string USER_UNLIMITED_PRESENT       = "user_unlimited_present";
		public const string PRESENT_MESSAGE_MASTERS      = "present_message_masters";
		public const string ID                 = "id";
		public const string REASON_TYPE        = "reason_type";
		public const string NAME               = "name";
		public const string DESCRIPTION_TEXT   = "description_text";
	}

	/// <summary>
	/// Keys for the profile response: user master, stone balance, detail info, card detail info,
	/// deck cards and card master fields, all in one class.
	/// </summary>
	public static class USER_PROFILE_DEFINE
	{
		public const string USER_MASTER = "user_master";
		/// <summary>
		/// The constant is named GROUP, but its key text is "group_type".
		/// </summary>
		public const string GROUP = "group_type";
		/// <summary>
		/// The constant is named REGISTRATION_DATA, but its key text is "register_datetime".
		/// </summary>
		public const string REGISTRATION_DATA = "register_datetime";

		public const string USER_STONE                 = "user_stone";
		/// <summary>
		/// Paid and free stone counts are read with two keys, "possession_value" and
		/// "possession_value_free".
		/// </summary>
		public const string USER_STONE_POSSESSION      = "possession_value";
		public const string USER_STONE_POSSESSION_FREE = "possession_value_free";

		/// <summary>
		/// The constant is named USER_INFO, but its key text is "user_detail_info".
		/// </summary>
		public const string USER_INFO              = "user_detail_info";
		public const string NAME                   = "name";
		public const string LEVEL                  = "level";
		public const string EXP                    = "exp";
		public const string NEED_EXP               = "need_exp";
		public const string MONEY                  = "money";
		public const string GACHA_POINT            = "gacha_point";
		public const string NOW_STAMINA            = "now_stamina";
		public const string MAX_STAMINA            = "max_stamina";
		public const string NOW_BATTLE_STAMINA     = "now_battle_stamina";
		public const string MAX_BATTLE_STAMINA     = "max_battle_stamina";
		public const string INTRODUCTION_COMMENT   = "introduction_comment";
		public const string FRIEND_LIMIT           = "friend_limit";
		public const string FRIEND_COUNT           = "friend_count";

		public const string USER_CARD_DETAIL_INFO       = "user_card_detail_info";

		public const string CARD_LEVEL  = "card_level";
		public const string SKILL_LEVEL = "skill_level";

		//USER_CARD_DETAIL_DEFINE
		public const string USER_CARD  = "user_card";
		public const string CARD_MASTER = "card_master";
		public const string CARD_SKILL_MASTER = "card_kill_master";
		public const string CARD_ABILITY_MASTER = "card_ability_master";

		//USER_CARD_DEFINE
		public const string USER_DECK_CARDS = "user_deck_cards";
		/// <summary>
		/// CARD_NAME1 and CARD_NAME2 have the same text as NAME_01 and NAME_02 further down in this
		/// class, so each pair names the same field.
		/// </summary>
		public const string CARD_NAME1 = "name_01";
		public const string CARD_NAME2 = "name_02";

		/// <summary>
		/// The CARD_ keys carry the shared field text "id", "card_masters_id", "exp" and
		/// "overlap_count" under card-specific constant names.
		/// </summary>
		public const string CARD_ID = "id";
		public const string CARD_MASTER_ID = "card_masters_id";
		public const string CARD_EXP = "exp";
		public const string CARD_SKILL_EXP = "card_skill_exp";
		/// <summary>
		/// The constant name is spelled OVERRAP, but its key text is "overlap_count".
		/// </summary>
		public const string CARD_OVERRAP_COUNT = "overlap_count";
		
		//CARD_MASTER
		public const string AVATAR_TYPE_MASTERS_ID           = "avatar_type_masters_id";
		public const string CHARACTER_TYPE_MASTERS_ID        = "character_type_masters_id";
		public const string CARD_GROUP_ID                    = "card_group_id";
		public const string NAME_01                          = "name_01";
		public const string NAME_PHONETIC_01                 = "name_phonetic_01";
		public const string NAME_02                          = "name_02";
		public const string NAME_PHONETIC_02                 = "name_phonetic_02";
		public const string RARITY_TYPE_MASTERS_ID           = "rarity_type_masters_id";
		public const string ATTRIBUTE_TYPE_MASTERS_ID        = "attribute_type_masters_id";
		public const string MAX_CARD_LEVEL                   = "max_card_level";
		public const string MAX_FRIENDSHIP_POINT             = "max_friendship_point";
		public const string INITIAL_HP                       = "initial_hp";
		public const string INITIAL_ATTACK                   = "initial_attack";
		public const string INITIAL_DEFENSE                  = "initial_defense";
		public const string INITIAL_AGILITY                  = "initial_agility";
		public const string MAX_HP                           = "max_hp";
		public const string MAX_ATTACK                       = "max_attack";
		public const string MAX_DEFENSE                      = "max_defense";
		public const string MAX_AGILITY                      = "max_agility";
		public const string MAX_OVERLAP_COUNT                = "max_overlap_count";
		public const string CARD_SKILL_MASTERS_ID            = "card_skill_masters_id";
		public const string CARD_ABILITY_MASTERS_ID          = "card_ability_masters_id";
		public const string DISPOSAL_VALUE                   = "disposal_value";
		public const string COMBINE_GRANT_CARD_EXP           = "combine_grant_card_exp";
		public const string COMBINE_GRANT_CARD_SKILL_EXP     = "combine_grant_card_skill_exp";
		public const string EVOLUTION_MASTERS_GROUP_ID       = "evolution_masters_group_id";
		public const string CHARACTER_MISSION_GROUP_MASTERS_GROUP_ID = "character_mission_group_masters_group_id";
		/// <summary>
		/// FRIENDSHIP_POINT and DESCRIPTION_TEXT close the card master group.
		/// </summary>
		public const string FRIENDSHIP_POINT                 = "friendship_point";
		public const string DESCRIPTION_TEXT                 = "description_text";
	}

	/// <summary>
	/// Keys for the user status response: the status object key, then its fields for currency,
	/// stamina and recovery times, capacity limits, the selected deck, version master ids and
	/// tutorial progress.
	/// </summary>
	public static class USER_STATUS_DEFINE
	{

		public const string USER_STATUS = "user_status";
		public const string USER_MASTERS_ID = "user_masters_id";
		public const string NAME = "name";
		public const string EXP = "exp";
		public const string MONEY = "money";
		public const string GACHA_POINT = "gacha_point";
		public const string NOW_STAMINA = "now_stamina";
		public const string MAX_STAMINA = "max_stamina";
		public const string NOW_BATTLE_STAMINA = "now_battle_stamina";
		public const string MAX_BATTLE_STAMINA = "max_battle_stamina";
		public const string INTRODUCTION_COMMENT = "introduction_comment";
		public const string CARD_MAX_NUMBER = "card_max_number";
		public const string SELECT_DECK_NO = "select_deck_no";
		public const string PREVIOUS_RECOVERY_TIME = "previous_recovery_time";
		public const string PREVIOUS_RECOVERY_TIME_BATTLE_STAMINA = "previous_recovery_time_battle_stamina";
		public const string LAST_ACTION_DATETIME = "last_action_datetime";
		/// <summary>
		/// The asset bundle, client and database version master ids are three separate fields of
		/// the status object.
		/// </summary>
		public const string ASSET_BUNDLE_VERSION_MASTERS_ID = "asset_bundle_version_masters_id";
		public const string CLIENT_VERSION_MASTERS_ID = "client_version_masters_id";
		public const string DATABASE_VERSION_MASTERS_ID = "database_version_masters_id";
		public const string ENHANCED_ARMAMENT_MAX_NUMBER = "enhanced_armament_max_number";
		public const string FRIEND_MAX_NUMBER = "friend_max_number";
		public const string TUTORIAL_PROGRESS_NO = "tutorial_progress_no";
	}

	/// <summary>
	/// Keys for the takeover info response.
	/// </summary>
	public static class USER_TAKEOVER_INFO_DEFINE
	{
		/// <summary>
		/// Holds only the names of the takeover id and password fields; no values are stored here.
		/// </summary>
		public const string TAKEOVER_ID = "takeover_id";
		public const string TAKEOVER_PASSWORD = "takeover_password";
	}
}
