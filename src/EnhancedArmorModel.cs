/*
 * A second item model for an enhanced armament. It stores the gauge cost as GaugeValue and the
 * create group as EnhancedArmamentCreateMaterialMastersGroupId. It is built either as a copy of
 * another instance or from an EnhancedArmament master record. Unlike EnhancedArmamentItemModel,
 * its master constructor leaves the item type at its default of NONE, so passing its Type to
 * ItemType2String throws.
 */
using System;
using AW_MasterManager;

[Serializable]
public class EnhancedArmorModel : ItemModel
{
    private int gaugeValue;
    private int rarityTypeMasterId;
    private int enhancedArmamentTypeMastersId;
    private int mainEffectTypeMastersId;
    private int effectTargetTypeMastersId;
    private int mainEffectXValue;
    private int mainEffectYValue;
    private int mainEffectXVariationValue;
    private int mainEffectYVariationValue;
    private int stateAbnormalTypeMastersId;
    private int enhancedArmamentCreateMaterialMastersGroupId;
    private int combineGrantCardExp;

    /// <summary>
    /// Starts at 1 for every instance. Neither constructor writes it, and the copy constructor does
    /// not carry it over.
    /// </summary>
    protected int rarityTypeId = 1;

    /// <summary>
    /// Copies the base item fields through ItemModel, then every armament field declared above; a
    /// null origin leaves them at zero.
    /// </summary>
    public EnhancedArmorModel(EnhancedArmorModel origin) : base(origin)
    {
        if (origin == null) return;

        gaugeValue = origin.gaugeValue;
        rarityTypeMasterId = origin.rarityTypeMasterId;
        enhancedArmamentTypeMastersId = origin.enhancedArmamentTypeMastersId;
        mainEffectTypeMastersId = origin.mainEffectTypeMastersId;
        effectTargetTypeMastersId = origin.effectTargetTypeMastersId;
        mainEffectXValue = origin.mainEffectXValue;
        mainEffectYValue = origin.mainEffectYValue;
        mainEffectXVariationValue = origin.mainEffectXVariationValue;
        mainEffectYVariationValue = origin.mainEffectYVariationValue;
        stateAbnormalTypeMastersId = origin.stateAbnormalTypeMastersId;
        enhancedArmamentCreateMaterialMastersGroupId = origin.enhancedArmamentCreateMaterialMastersGroupId;
        combineGrantCardExp = origin.combineGrantCardExp;
    }

    /// <summary>
    /// Reads the master record: id, name and explanation become the base Id, Name and Description;
    /// use_sp_gage becomes the gauge value; the rise values become the variation values;
    /// create_group_id and combine_exp fill the last two fields.
    /// </summary>
    public EnhancedArmorModel(EnhancedArmament armament)
    {
        alm = armament.id;
        name = armament.name;
        description = armament.explanation;
        gaugeValue = armament.use_sp_gage;
        rarityTypeMasterId = armament.rarity;
        enhancedArmamentTypeMastersId = armament.type;
        mainEffectTypeMastersId = armament.main_effect_id;
        effectTargetTypeMastersId = armament.main_effect_id;
        mainEffectXValue = armament.main_effect_x;
        mainEffectYValue = armament.main_effect_y;
        mainEffectXVariationValue = armament.main_effect_rise_x;
        mainEffectYVariationValue = armament.main_effect_rise_y;
        stateAbnormalTypeMastersId = armament.abnormal_id;
        enhancedArmamentCreateMaterialMastersGroupId = armament.create_group_id;
        combineGrantCardExp = armament.combine_exp;
    }
    public EnhancedArmorModel() : base()
    { }

    /// <summary>
    /// Holds the skill gauge cost taken from use_sp_gage. It matches CardSkillGaugeSpendValue of an
    /// EnhancedArmamentItemModel built from the same record.
    /// </summary>
    public int GaugeValue
    {
        get { return gaugeValue; }
        set { gaugeValue = value; }
    }

    public int RarityTypeMasterId
    {
        get { return rarityTypeMasterId; }
        set { rarityTypeMasterId = value; }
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

    public int EnhancedArmamentCreateMaterialMastersGroupId
    {
        get { return enhancedArmamentCreateMaterialMastersGroupId; }
        set { enhancedArmamentCreateMaterialMastersGroupId = value; }
    }

    public int CombineGrantCardExp
    {
        get { return combineGrantCardExp; }
        set { combineGrantCardExp = value; }
    }
}
