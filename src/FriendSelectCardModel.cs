/*
 * Parses one helper entry of the helper-list response into typed fields: a top-level user id and
 * levels, plus nested dictionaries for user status, the user's card, its card master, its skill
 * master and optional enhanced-armament data. Each nested class has an init that reads fixed keys,
 * using Convert.ToInt32 for numbers and casts for strings. A missing key therefore throws
 * KeyNotFoundException, and a non-string value under a string key throws InvalidCastException.
 * init here sets neither is_friend nor the deck fields: FriendSelectModel.init sets is_friend, and
 * deck_init fills the deck data afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendSelectCardModel : Model
{ 
    public class UserStatusData
    {
        /// <summary>
        /// This user_masters_id also exists at the top level of the model, and the controller uses
        /// the top-level one for the details screen.
        /// </summary>
        public int user_masters_id;
        public string name;
        public int exp;
        public string introduction_comment;
        public int select_deck_no;

        /// <summary>
        /// Convert.ToInt32 accepts whatever boxed numeric or numeric-string type the parser
        /// produced, while the string casts accept only a string or null.
        /// </summary>
        public void init(Dictionary<string, object> data)
        {
            user_masters_id = System.Convert.ToInt32(data["user_masters_id"]);
            name = (string)data["name"];
            exp = System.Convert.ToInt32(data["exp"]);
            introduction_comment = (string)data["introduction_comment"];
            select_deck_no = System.Convert.ToInt32(data["select_deck_no"]);
        }
    }
    
    public class UserCardData
    {
        public int id;
        public int user_masters_id;
        public int card_masters_id;
        public int friendship_point;
        public int exp;
        public int overlap_count;
        public int card_skill_exp;
        public int card_skill_level;
        public int lock_flag;
        public int del_flag;

        /// <summary>
        /// Reads every field from the data except card_skill_level, which has no key of its own.
        /// </summary>
        public void init(Dictionary<string, object> data)
        {
            id = System.Convert.ToInt32(data["id"]);
            user_masters_id = System.Convert.ToInt32(data["user_masters_id"]);
            card_masters_id = System.Convert.ToInt32(data["card_masters_id"]);
            friendship_point = System.Convert.ToInt32(data["friendship_point"]);
            exp = System.Convert.ToInt32(data["exp"]);
            overlap_count = System.Convert.ToInt32(data["overlap_count"]);
            card_skill_exp = System.Convert.ToInt32(data["card_skill_exp"]);
            lock_flag = System.Convert.ToInt32(data["lock_flag"]);
            del_flag = System.Convert.ToInt32(data["del_flag"]);
            // The skill level is not read from the data; it is derived from card_skill_exp through
            // the master manager after the other fields are set.
            card_skill_level = AW_MasterManager.MasterManager.Instanse.geLevelCardSkill(card_skill_exp);
        }
    }

    /// <summary>
    /// Card master row; the view builds the bracketed card title from name_01 and name_02.
    /// </summary>
    public class CardMasterData
    {
        public int id;
        public int avatar_type_masters_id;
        public int character_type_masters_id;
        public int card_group_id;
        public string name_01;
        public string name_phonetic_01;
        public string name_02;
        public string name_phonetic_02;
        public int rarity_type_masters_id;
        public int attribute_type_masters_id;
        public int max_card_level;
        public int max_friendship_point;
        public int initial_hp;
        public int initial_attack;
        public int initial_defense;
        public int initial_agility;
        public int max_hp;
        public int max_attack;
        public int max_defense;
        public int max_agility;
        public int max_overlap_count;
        public int card_skill_masters_id;
        public int card_ability_masters_id;
        public int normal_attack_add_wait;
        public int disposal_value;
        public int combine_grant_card_exp;
        public int combine_grant_card_skill_exp;
        public int evolution_masters_group_id;
        public int character_mission_group_masters_group_id;
        public string description_text;

        public void init(Dictionary<string, object> data)
        {
            id = System.Convert.ToInt32(data["id"]);
            avatar_type_masters_id = System.Convert.ToInt32(data["avatar_type_masters_id"]);
            character_type_masters_id = System.Convert.ToInt32(data["character_type_masters_id"]);
            card_group_id = System.Convert.ToInt32(data["card_group_id"]);
            name_01 = (string)data["name_01"];
            name_phonetic_01 = (string)data["name_phonetic_01"];
            name_02 = (string)data["name_02"];
            name_phonetic_02 = (string)data["name_phonetic_02"];
            rarity_type_masters_id = System.Convert.ToInt32(data["rarity_type_masters_id"]);
            attribute_type_masters_id = System.Convert.ToInt32(data["attribute_type_masters_id"]);
            max_card_level = System.Convert.ToInt32(data["max_card_level"]);
            max_friendship_point = System.Convert.ToInt32(data["max_friendship_point"]);
            initial_hp = System.Convert.ToInt32(data["initial_hp"]);
            initial_attack = System.Convert.ToInt32(data["initial_attack"]);
            initial_defense = System.Convert.ToInt32(data["initial_defense"]);
            initial_agility = System.Convert.ToInt32(data["initial_agility"]);
            max_hp = System.Convert.ToInt32(data["max_hp"]);
            max_attack = System.Convert.ToInt32(data["max_attack"]);
            max_defense = System.Convert.ToInt32(data["max_defense"]);
            max_agility = System.Convert.ToInt32(data["max_agility"]);
            max_overlap_count = System.Convert.ToInt32(data["max_overlap_count"]);
            card_skill_masters_id = System.Convert.ToInt32(data["card_skill_masters_id"]);
            card_ability_masters_id = System.Convert.ToInt32(data["card_ability_masters_id"]);
            normal_attack_add_wait = System.Convert.ToInt32(data["normal_attack_add_wait"]);
            disposal_value = System.Convert.ToInt32(data["disposal_value"]);
            combine_grant_card_exp = System.Convert.ToInt32(data["combine_grant_card_exp"]);
            combine_grant_card_skill_exp = System.Convert.ToInt32(data["combine_grant_card_skill_exp"]);
            evolution_masters_group_id = System.Convert.ToInt32(data["evolution_masters_group_id"]);
            character_mission_group_masters_group_id = System.Convert.ToInt32(data["character_mission_group_masters_group_id"]);
            description_text = (string)data["description_text"];
        }
    }

    /// <summary>
    /// Keeps only the skill's id, name and max level; the view shows the name.
    /// </summary>
    public class SkillMasterDataa
    {
        public int id;
        public string name;
        public int max_level;

        public void init(Dictionary<string, object> data)
        {
            id = System.Convert.ToInt32(data["id"]);
            name = (string)data["name"];
            max_level = System.Convert.ToInt32(data["max_level"]);
        }
    }

    /// <summary>
    /// Deck header, filled by FriendSelectModel.deck_init from the first entry of user_decks.
    /// </summary>
    public class UserDeckData
    {
        public int deck_no;
        public string name;

        public void init(Dictionary<string, object> data)
        {
            deck_no = System.Convert.ToInt32(data["deck_no"]);
            name = (string)data["name"];
        }
    }

    /// <summary>
    /// One card slot of a deck; deck_init appends one of these per entry of user_deck_cards.
    /// </summary>
    public class UserDeckCardsData
    {        
        public int deck_no;
        public int slot_number;
        public int slot_index;
        public int user_cards_id;

        public void init(Dictionary<string, object> data)
        {
            deck_no = System.Convert.ToInt32(data["deck_no"]);
            slot_number = System.Convert.ToInt32(data["slot_number"]);
            slot_index = System.Convert.ToInt32(data["slot_index"]);
            user_cards_id = System.Convert.ToInt32(data["user_cards_id"]);
        }
    }
    
    public FriendSelectCardModel()
    {
    }

    /// <summary>
    /// Only the base constructor receives origin. The fields below start from their initializers
    /// (fresh nested objects, false and zeros), so a copy carries none of origin's parsed values.
    /// </summary>
    public FriendSelectCardModel(FriendSelectCardModel origin) : base(origin)
    {
        if (origin == null)
        {
            return;
        }
    }

    /// <summary>
    /// FriendSelectModel.init sets this after init: true for entries from friend_helpers, false for
    /// guest_helpers. The view uses it to choose 20 or 10 points and the request button sprite.
    /// </summary>
    public bool is_friend;
    public int user_masters_id;
    public int player_level;
    public int card_level;

    /// <summary>
    /// The nested objects are created together with the model so that init can fill them in place.
    /// </summary>
    public UserStatusData user_status_data = new UserStatusData();
    public UserCardData user_card_data = new UserCardData();
    public CardMasterData card_master_data = new CardMasterData();
    public SkillMasterDataa skill_master_data = new SkillMasterDataa();
    /// <summary>
    /// init may replace this with null when the response has no armament dictionary; the view then
    /// loads the empty add-armor sprite.
    /// </summary>
    public DeckInfoDetailData.UserEnhancedArmamentsData user_ea_data = new DeckInfoDetailData.UserEnhancedArmamentsData();
    public DeckInfoDetailData.EnhancedArmamentMasterData ea_master_data = new DeckInfoDetailData.EnhancedArmamentMasterData();
    public UserDeckData user_deck_data = new UserDeckData();
    /// <summary>
    /// Starts empty and only grows, because deck_init adds to it without clearing.
    /// </summary>
    public List<UserDeckCardsData> user_deck_cards_data = new List<UserDeckCardsData>();

    public override void init(Dictionary<string, object> data)
    {
        user_masters_id = System.Convert.ToInt32(data["user_masters_id"]);
        player_level = System.Convert.ToInt32(data["player_level"]);
        card_level = System.Convert.ToInt32(data["card_level"]);
        // The four nested values are cast directly, so each must be present and be a
        // Dictionary<string, object>, or init throws.
        var user_status = data["user_status"];
        user_status_data.init((Dictionary<string, object>)user_status);

        var user_card = data["user_card"];
        user_card_data.init((Dictionary<string, object>)user_card);

        var card_master = data["card_master"];
        card_master_data.init((Dictionary<string, object>)card_master);

        var card_skill_master = data["card_skill_master"];
        skill_master_data.init((Dictionary<string, object>)card_skill_master);

        // The as cast turns a null or non-dictionary value into null instead of throwing. The key
        // itself must still exist, because the indexer runs first.
        var user_enhanced_armament = data["user_enhanced_armament"] as Dictionary<string, object>;
        if (user_enhanced_armament != null)
        {
            user_ea_data.init(user_enhanced_armament);
        }
        else
        {
            user_ea_data = null;
        }      

        var enhanced_armament_master = data["enhanced_armament_master"] as Dictionary<string, object>;
        if (enhanced_armament_master != null)
        {
            ea_master_data.init(enhanced_armament_master);
        }
        else
        {
            ea_master_data = null;
        }        
    }
}
