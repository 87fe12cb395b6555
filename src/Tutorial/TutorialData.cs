/*
 * Plain data classes holding one fixed set of tutorial values. The nested types describe a stat
 * block, party members, helpers, a quest with its chapters, armor entries and make materials,
 * gacha entries with their featured cards, banners and the user's status. The outer class holds
 * arrays of these beside card and armor id lists, swap targets, texts and costs. Each class is
 * marked Serializable and has only public fields, so Unity's serializer can store and restore the
 * whole tree; nothing here has behavior or checks values.
 */
using System;

namespace Tutorial
{
    /// <summary>
    /// The fixed data the tutorial screens show instead of server data (cards, party, helpers,
    /// quest, gacha, banners). The screens read it and change some of it in place (the party after
    /// a swap, the status after fusion); TutorialBootManager holds the one copy.
    /// </summary>
    [Serializable]
    public class TutorialData
    {
        /// <summary>
        /// One stat block shape, used by the outer status, after_fusion_status and friend_status
        /// fields, by each PartyData and by each RecomandCard (as staus).
        /// </summary>
        [Serializable]
        public class Status
        {
            public int level;
            public int hp;
            public int atk;
            public int def;
            public int spd;
        }

        [Serializable]
        public class PartyData
        {
            public int card_master_id;
            public int add_armor_id;
            public Status status;
            public string skill_name;
            public int skill_level;
        }

        [Serializable]
        public class HelperData
        {
            public string user_name;
            public int user_level;
            public int card_master_id;
            public string card_name;
            public int card_level;
            public string skill_name;
            public int skill_level;
            public int is_friend;
            public int add_armor_master_id;
        }

        [Serializable]
        public class ChapterData
        {
            public string chapter_name;
            public int stamina;
            public int wave_num;
            public int attribute;
            public int difficulty;
        }

        [Serializable]
        public class QuestData
        {
            public string quest_name;
            /// <summary>
            /// Each chapter carries its own stamina cost, wave count, attribute and difficulty;
            /// nothing here checks the array for null or empty.
            /// </summary>
            public ChapterData[] chapter_data;
        }

        [Serializable]
        public class AddArmorListData
        {
            public int master_id;
            public string name;
            public string effect_str;
        }

        [Serializable]
        public class AddArmorMakeMaterial
        {
            public int item_maste_id;
            public string name;
            public int value;
        }

        [Serializable]
        public class RecomandCard
        {
            public int card_master_id;
            public string name;
            public string skill_name;
            public string abillity_name;
            public Status staus;
            public int rality;
        }

        [Serializable]
        public class GashaData
        {
            public int master_id;
            public int type_id;
            public int use_item_type;
            public int use_item_value;
            public string gasha_banner_file_name;
            public RecomandCard[] recomand_cards;
        }

        [Serializable]
        public class BannerData
        {
            public int id;
            public string file_name;
        }

        [Serializable]
        public class UserStatus
        {
            public int now_ae;
            public int max_ae;
            public int user_level;
            public int user_next_exp;
        }

        public int[] user_card_list;
        public int[] main_user_card_list;
        public int[] user_armor_list;
        /// <summary>
        /// The swap targets come in pairs: change_card_id goes with change_card_slot, and
        /// change_ea_id with change_ea_slot, so each pair must be set together.
        /// </summary>
        public int change_card_id;
        public int change_card_slot;
        public int change_ea_id;
        public int change_ea_slot;
        public Status status;
        public Status after_fusion_status;
        public Status friend_status;
        public PartyData[] party_data;
        public HelperData[] helper_list;
        public QuestData quest_data;
        public string stage_name;
        public string stage_description;
        public string deck_name;
        public string first_script;
        public string second_script;
        public string third_script;
        public int fusion_exp;
        public int fusion_money;
        public int make_money;
        public AddArmorListData[] add_armor_list_data;
        public AddArmorMakeMaterial[] add_armor_make_matreials;
        public GashaData[] gasha_data;
        public BannerData[] banner_data;
        public string[] news_str_list;
        public UserStatus user_satus;
    }
}
