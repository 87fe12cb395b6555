// A card of the card master table as MasterManager reads it (a class: callers test it against null).
namespace AW_MasterManager
{
    /// <summary>
    /// Holds one row of the card table as plain public fields with no logic. Numeric columns are
    /// int and text columns are string, and each initial_ stat sits beside its max_ counterpart.
    /// </summary>
    public class CardMaster
    {
        public int card_masters_id;
        public int avater;
        public int character;
        public int card_group;
        public string name01;
        public string name_phonetic01;
        public string name02;
        public string name_phonetic02;
        /// <summary>
        /// Stored as a raw int. GameDefine.rarityType names 1 to 8 for cards, so
        /// RarityTypeExt.IsDefined can check the value before it is cast.
        /// </summary>
        public int rarity;
        public int attribute;
        public int initial_hp;
        public int initial_attack;
        public int initial_defense;
        public int initial_agility;
        public int max_hp;
        public int max_attack;
        public int max_defense;
        public int max_agility;
        public int max_level;
        public int max_friendship;
        public int max_overlap_count;
        public int skill_id;
        public int ability_id;
        public int sell_val;
        public int combine_exp;
        public int combine_skill_exp;
        public int evolution_id;
        public int character_mission_id;
        public string description_text;
        public int normal_attack_add_wait;
    }
}
