/*
 * Declares master-data records as field-only structs: abilities, skills, stages, card evolution,
 * enhanced armaments and items. Constant groups the game constants. It embeds the stone, combine
 * and battle constant structs by value, so copying a Constant copies all their fields. Its Rarity
 * dictionary, keyed by int, is shared by reference between copies. CardEvolution and
 * EnhancedArmament also carry Dictionary<int, int> fields, which are null until assigned. None of
 * these types has methods or constructors, so every field starts at its default value.
 */
using System.Collections.Generic;

//能力
namespace AW_MasterManager
{
    public struct AbilityMaster // 能力
    {
        public int ability_id; // ability_id
        public string name; // 名称
        public int trigger_id; // ability_masters_id
        public int trigger_value; // trigger_valueのマスターです。
        public int effect_id; // カウント方法のマスターです。
        public int effect_x; // effect_xのマスターです。
        public int effect_y; // effect_yのマスターです。
        public int effect_target; // effect_targetのマスターです。
        public int abnormal_id; // abnormal_masters_id
        public string description_text; // 注釈
    }

#region スキル
    public struct SkillMaster // スキル
    {
        public int skill_id; //  skill_id
        public string name; //  名称
        public int effect_id; //  effect_masters_id
        public int effect_x; // effect_xのマスターです。
        public int effect_y; // effect_yのマスターです。
        public int abnormal_id; // abnormal_masters_id
        public int range;
        public int use_gage; // 存在しません。
        public int max_level; // 存在しません。
        public int effect_rise_x; // effect_rise_xのマスターです。
        public int effect_rise_y; // effect_rise_yのマスターです。
        public int wait; // 存在しません。
        public string description_text; // 注釈
    }

//ステージ
    public struct StageMaster // ステージ
    {
        public int id; //  id
        public int stage_id; //  stage_id
        public string name; //  名称
        public int effect_id; //  stage_effect_maters_id
        public int target_attribute; //  attribute_type_masters_id
        public int effect_value; //  effect_value
        public string description_text; //  注釈
        public bool random_flg; //  random_flg
    }
#endregion

#region 進化
    public struct CardEvolution
    {
        public int id;
        public int group_id;
        public int card_masters_id;
        public int material_group_id;
        /// <summary>
        /// Because this is a reference, every copy of a CardEvolution shares the same dictionary
        /// instance.
        /// </summary>
        public Dictionary<int, int> evolution_material;
    }
#endregion

#region ゲーム定数
    public struct Constant
    {
        /// <summary>
        /// StoneConstant is a struct stored inline. Writing to the fields of a copied Constant
        /// therefore never changes the Constant it was copied from.
        /// </summary>
        public StoneConstant Stone;  // loadStone
        public CombineEnhancedConstant EACombine;
        public CombineCardConstant CardCombine;
        public BattleConstant Battle;

        /// <summary>
        /// Null until assigned. The Dictionary indexer throws KeyNotFoundException for a rarity key
        /// that is not present, while TryGetValue returns false instead.
        /// </summary>
        public Dictionary<int, RarityConstant> Rarity;

        public int max_card_box;
        public int max_ea_box;
        public string banned_user_message;
        public bool complete_set;
    }

    public struct StoneConstant
    {
        public int battle_continue;
        public int ae_recover;
        public int be_recover;
    }

    public struct CombineCardConstant
    {
        /// <summary>
        /// The correction factors are float while the money fields are int, so arithmetic that
        /// mixes the two promotes to float.
        /// </summary>
        public float level_correction;
        public float material_overlap_correction;
        public float material_evolution_correction;
        public float material_level_correction;
        public int skill_exp_base;
        public float skill_correction;
        public int use_money_base;
        public int use_money_matterial;
    }

    public struct CombineEnhancedConstant
    {
        public float level_correction;
        public float material_overlap_correction;
        public float material_level_correction;
        public int use_money_base;
        public int use_money_matterial;
        public int sub_effect_up_rate;
        public int sub_effect_up_value;
        public int overlap_spend_money;
    }

    public struct BattleConstant
    {
        public int same_attribute_rate;
        public int defferent_attribute_rate;
        public int skill_finish_exp;
        public int skill_finish_card_exp;
    }

    public struct RarityConstant
    {
        public int card_combine_base_exp;
        public int evolution_spend_money;
        public int card_sell_price;
        public int card_sell_grant_item_value;
        public int ea_create_price;
        public int ea_initial_max_level;
        public int ea_sell_price;
        public int ea_combine_base_exp;
        public int sub_effect_max_number;
        public int sub_effect_initial_max;
        public int sub_effect_limit;
    }
#endregion

#region 拡張武器
    public struct EnhancedArmament
    {
        public int id;
        public string name;
        public int rarity;
        public int type;
        public int target_rarity;
        public int main_effect_id;
        public int main_effect_x;
        public int main_effect_y;
        public int use_sp_gage;
        public int main_effect_rise_x;
        public int main_effect_rise_y;
        public int abnormal_id;
        public int create_group_id;
        public int combine_exp;
        public string explanation;
        /// <summary>
        /// Has the same Dictionary&lt;int, int&gt; shape as CardEvolution.evolution_material and is
        /// likewise null until assigned.
        /// </summary>
        public Dictionary<int, int> create_material;
    }
#endregion

    public struct ItemBase
    {
        public int id;
        public string name;
        public string explanation;
    }

    /// <summary>
    /// Internal limits CombineItem and NormalItem to this assembly, unlike the public ItemBase.
    /// Both repeat ItemBase's id, name and explanation fields rather than containing an ItemBase.
    /// </summary>
    internal struct CombineItem
    {
        public int id;
        public string name;
        public int exp;
        public int exp_sp;
        public int sell_value;
        public string explanation;
    }

    internal struct NormalItem
    {
        public int id;
        public string name;
        public int effect_id;
        public int effect_value;
        public string explanation;
    }
}
