/*
 * Item data for an enhanced armament: rarity, type, main effect ids, the X and Y effect values and
 * their variation values, skill gauge cost, abnormal state id, create group id, and the card exp
 * granted when the item is combined. Instances are made either as a copy of another instance or
 * from an EnhancedArmament master record. The master record also fills the base item id, name,
 * description and an item type of ADDARMOR_CARD. ItemMaster stores these in a list and hands out
 * copies of that array through EnhancedArmorList.
 */
using UnityEngine;
using AW_MasterManager;

[System.Serializable]
public class EnhancedArmamentItemModel : ItemModel
{
    private int rarityTypeMastersId;
    private int enhancedArmamentTypeMastersId;
    private int mainEffectTypeMastersId;
    private int effectTargetTypeMastersId;
    private int mainEffectXValue;
    private int mainEffectYValue;
    private int cardSkillGaugeSpendValue;
    private int mainEffectXVariationValue;
    private int mainEffectYVariationValue;
    private int stateAbnormalTypeMastersId;
    private int enhancedArmamentCreateGroupId;
    private int combineGrantCardExp;

    public EnhancedArmamentItemModel()
    {
    }

    /// <summary>
    /// base(origin) copies the id, name, description and type; the lines below copy every armament
    /// field declared in this class.
    /// </summary>
    public EnhancedArmamentItemModel(EnhancedArmamentItemModel origin) : base(origin)
    {
        if (origin == null) return;

        rarityTypeMastersId = origin.rarityTypeMastersId;
        enhancedArmamentTypeMastersId = origin.enhancedArmamentTypeMastersId;
        mainEffectTypeMastersId = origin.mainEffectTypeMastersId;
        effectTargetTypeMastersId = origin.effectTargetTypeMastersId;
        mainEffectXValue = origin.mainEffectXValue;
        mainEffectYValue = origin.mainEffectYValue;
        cardSkillGaugeSpendValue = origin.cardSkillGaugeSpendValue;
        mainEffectXVariationValue = origin.mainEffectXVariationValue;
        mainEffectYVariationValue = origin.mainEffectYVariationValue;
        stateAbnormalTypeMastersId = origin.stateAbnormalTypeMastersId;
        enhancedArmamentCreateGroupId = origin.enhancedArmamentCreateGroupId;
        combineGrantCardExp = origin.combineGrantCardExp;
    }

    /// <summary>
    /// Maps the master record onto this model: use_sp_gage becomes the skill gauge cost,
    /// main_effect_rise_x and main_effect_rise_y become the variation values, and combine_exp
    /// becomes the combine exp. effectTargetTypeMastersId has no source here and stays 0.
    /// </summary>
    public EnhancedArmamentItemModel(EnhancedArmament armament)
    {
        alm = armament.id;
        name = armament.name;
        description = armament.explanation;
        // Sets the type explicitly so ItemType2String and GetItemTypeString can label this item; a
        // model left at NONE would make ItemType2String throw.
        type = ItemType.ADDARMOR_CARD;
        rarityTypeMastersId = armament.rarity;
        enhancedArmamentTypeMastersId = armament.type;
        mainEffectTypeMastersId = armament.main_effect_id;
        mainEffectXValue = armament.main_effect_x;
        mainEffectYValue = armament.main_effect_y;
        cardSkillGaugeSpendValue = armament.use_sp_gage;
        mainEffectXVariationValue = armament.main_effect_rise_x;
        mainEffectYVariationValue = armament.main_effect_rise_y;
        stateAbnormalTypeMastersId = armament.abnormal_id;
        enhancedArmamentCreateGroupId = armament.create_group_id;
        combineGrantCardExp = armament.combine_exp;
    }

    /// <summary>
    /// All setters below store values as given, with no range checks.
    /// </summary>
    public int RarityTypeMastersId
    {
        get { return rarityTypeMastersId; }
        set { rarityTypeMastersId = value; }
    }

    public int EnhancedArmamentTypeMastersId
    {
        get { return enhancedArmamentTypeMastersId; }
        set { enhancedArmamentTypeMastersId = value; }
    }

    public int MainEffectTypeMastersId
    {
        get { return mainEffectTypeMastersId; }
        set { mainEffectTypeMastersId = value; }
    }

    public int EffectTargetTypeMastersId
    {
        get { return effectTargetTypeMastersId; }
        set { effectTargetTypeMastersId = value; }
    }

    public int MainEffectXValue
    {
        get { return mainEffectXValue; }
        set { mainEffectXValue = value; }
    }

    public int MainEffectYValue
    {
        get { return mainEffectYValue; }
        set { mainEffectYValue = value; }
    }

    public int CardSkillGaugeSpendValue
    {
        get { return cardSkillGaugeSpendValue; }
        set { cardSkillGaugeSpendValue = value; }
    }

    public int MainEffectXVariationValue
    {
        get { return mainEffectXVariationValue; }
        set { mainEffectXVariationValue = value; }
    }

    public int MainEffectYVariationValue
    {
        get { return mainEffectYVariationValue; }
        set { mainEffectYVariationValue = value; }
    }

    public int StateAbnormalTypeMastersId
    {
        get { return stateAbnormalTypeMastersId; }
        set { stateAbnormalTypeMastersId = value; }
    }

    public int EnhancedArmamentCreateGroupId
    {
        get { return enhancedArmamentCreateGroupId; }
        set { enhancedArmamentCreateGroupId = value; }
    }

    public int CombineGrantCardExp
    {
        get { return combineGrantCardExp; }
        set { combineGrantCardExp = value; }
    }
}
