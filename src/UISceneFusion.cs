/*
 * Scene for card fusion, plus the static formulas behind its previews. RequestScene creates a
 * FusionModel, presets a user card id when the scene option is non-empty, and runs its ApiRequest
 * on UISceneManager; Load then dispatches the stored model. OnBack reuses a returned FusionModel
 * or CharacterDetailsModel before redispatching. The static helpers turn selected material cards
 * or items into card experience, skill experience and money cost using constants from the master
 * data.
 */
using UnityEngine;
using System.Collections.Generic;
using AW_Core.SaveData;
using AW_GameDefine;

public class UISceneFusion : UIScene
{
    // コントローラ
    public FusionController controller;

    public override void Load(IModel data)
    {
        // Dispatches the stored model; the data argument is not used.
        this.controller.Dispatch((FusionModel)this.model);
    }

    public override void RequestScene(IModel data)
    {
        this.model = new FusionModel();
        // The option must hold an integer string, since Convert.ToInt32 throws on other text.
        if(this.option != string.Empty )
        {
            ((FusionModel)this.model).presetUserCardId = System.Convert.ToInt32(this.option);
        }
        UISceneManager.Instance.StartCoroutine(((FusionModel)this.model).ApiRequest(() => this.OnLoadComplete()));
    }

    public override void OnBack(IModel data)
    {
        // Only the character-details branch returns early, so after a FusionModel is dispatched,
        // ReDispatch runs too unless data is also a CharacterDetailsModel; any other data just
        // redispatches.
        var fusionModel = data as FusionModel;
        if (fusionModel != null)
        {
            model = fusionModel;
            controller.Dispatch((FusionModel)this.model);
        }
        
        var charaDetailModel = data as CharacterDetailsModel;
        if (charaDetailModel != null)
        {
            controller.SetCharacterDetailsModel(charaDetailModel);
            controller.Dispatch((FusionModel)this.model);
            return;
        }

        controller.ReDispatch();
    }

    public static float GetExp(List<UserCardModel> cardsSelected)
    {
        float tempExp = 0;
        foreach (var r in cardsSelected)
        {
            if(r == null )
            {
                continue;
            }
            // Per card: (base + base*(lv-1)*levelCorr + base*overlap*overlapCorr) * evoCorr.
            // Example: base 100, level 11, levelCorr 0.1, overlap 2, overlapCorr 0.5 and evoCorr 1
            // give 100 + 100 + 100 = 300.
            float baseExp = r.CardModel.RarityConstant.card_combine_base_exp;
            float lv = r.Level;
            float lvCorrection = 1;
            float overlapCorrection = 1;
            int overlap = r.OverlapCount;
            float evoCorrection = 1;
            // With no overlap the overlap term is zero anyway, so the correction only matters
            // above 0.
            if (overlap > 0)
            {
                overlapCorrection = AW_MasterManager.MasterManager.Instanse.Constant.CardCombine.material_overlap_correction;
            }
            // Even rarity type ids take the evolution correction; odd ones keep 1.
            if (r.CardModel.RarityTypeId % 2 == 0)
            {
                evoCorrection = AW_MasterManager.MasterManager.Instanse.Constant.CardCombine.material_evolution_correction;
            }

            lvCorrection = AW_MasterManager.MasterManager.Instanse.Constant.CardCombine.level_correction;
            tempExp += (baseExp + baseExp * ((lv - 1) * lvCorrection) + baseExp * overlap * overlapCorrection) * evoCorrection;
        }

        // キャンペーンを取得
        Dictionary<AW_GameDefine.GameDefine.CampaignType, int> campDic = AW_GameInfoManager.GameInfoManager.Instance.getCombineCampaign(UserStatusManager.Instance.UserStatusModel.Level);
        // The campaign is looked up by the player's level, and its value is a percentage applied
        // to the summed card exp and rounded half up. Example: 301 at 150 gives 451.5, plus 0.5,
        // truncated to 452.
        if (campDic != null && campDic.ContainsKey(GameDefine.CampaignType.CombineCardEXP))
        {
            tempExp = (int)(tempExp * campDic[GameDefine.CampaignType.CombineCardEXP] / 100f + 0.5f);
        }
        return tempExp;
    }

    /// <summary>
    /// Flat exp from the combine item master; a null item or an unknown id yields 0, and no
    /// campaign factor is applied.
    /// </summary>
    public static float GetItemExp(UserItemDisplayModel item)
    {
        float tempExp = 0;
        if( item == null )
        {
            return tempExp;
        }

        var masterData = AW_MasterManager.MasterManager.Instanse.getItemMasterById(GameDefine.itemType.CombineItem, item.Id);
        if( masterData == null )
        {
            return tempExp;
        }
        var combineTable = (AW_MasterManager.CombineItem)masterData;

        tempExp += (combineTable.exp);
        return tempExp;
    }

    /// <summary>
    /// Sums the per-item exp, skipping null entries; an empty list gives 0.
    /// </summary>
    public static float GetItemExp(List<UserItemDisplayModel> cardsSelected)
    {
        float tempExp = 0;
        foreach (var r in cardsSelected)
        {
            if(r == null )
            {
                continue;
            }

            tempExp += GetItemExp(r);
        }
        return tempExp;
    }

    public static float GetSkillExp(UserCardModel mainCardSelected, List<UserCardModel> cardsSelected)
    {
        float tempExp = 0;

        if (mainCardSelected == null)
        {
            return tempExp;
        }
        foreach (var r in cardsSelected)
        {
            if (r == null)
            {
                continue;
            }
            // Only materials that share the main card's skill id add skill exp.
            if (mainCardSelected.CardModel.CardSkillId != r.CardModel.CardSkillId)
            {
                continue;
            }

            // A fixed grant below 1 falls back to base + (skillLevel-1)*correction, e.g. base 10,
            // correction 2 and skill level 4 give 16; otherwise the fixed grant is added.
            if (r.CardModel.BaseCombineGrantCardSkillExp < 1)
            {
                float baseSkillExp = AW_MasterManager.MasterManager.Instanse.Constant.CardCombine.skill_exp_base;
                float correction = AW_MasterManager.MasterManager.Instanse.Constant.CardCombine.skill_correction;

                float lv = r.SkillLevel;

                tempExp += baseSkillExp + ((lv - 1) * correction);
            }
            else
            {
                tempExp += r.CardModel.BaseCombineGrantCardSkillExp;
            }
        }

        return tempExp;
    }

    /// <summary>
    /// Skill-exp counterpart of GetItemExp that reads exp_sp; a null item or an unknown id yields
    /// 0.
    /// </summary>
    public static float GetItemSkillExp(UserItemDisplayModel item)
    {
        float tempExp = 0;
        if( item == null )
        {
            return tempExp;
        }

        var masterData = AW_MasterManager.MasterManager.Instanse.getItemMasterById(GameDefine.itemType.CombineItem, item.Id);
        if( masterData == null )
        {
            return tempExp;
        }
        var combineTable = (AW_MasterManager.CombineItem)masterData;

        tempExp += (combineTable.exp_sp);
        return tempExp;
    }

    public static float GetItemSkillExp(List<UserItemDisplayModel> cardsSelected)
    {
        float tempExp = 0;
        foreach (var r in cardsSelected)
        {
            if(r == null )
            {
                continue;
            }

            tempExp += GetItemSkillExp(r);
        }
        return tempExp;
    }

    /// <summary>
    /// Cost is mainLevel*use_money_base plus, for each non-null material,
    /// use_money_matterial*materialLevel*material_level_correction. Example: main level 20 and base
    /// 10 give 200; one level-5 material with factors 3 and 2 adds 30, for 230. A null main card
    /// returns 0 whatever the materials.
    /// </summary>
    public static float GetSpendMoney(UserCardModel mainCardSelected, List<UserCardModel> cardsSelected)
    {
        float tempMoney = 0;
        float lv = 0;
        float baseSpendCorrection = 0;
        float spend = 1;
        if (mainCardSelected == null)
        {
            return tempMoney;
        }

        lv = mainCardSelected.Level;
        baseSpendCorrection = AW_MasterManager.MasterManager.Instanse.Constant.CardCombine.use_money_base;
        spend = AW_MasterManager.MasterManager.Instanse.Constant.CardCombine.use_money_matterial;

        foreach (var r in cardsSelected)
        {
            if(r == null )
            {
                continue;
            }

            float lvCorrection = 1;
            float mateLv = r.Level;
            lvCorrection = AW_MasterManager.MasterManager.Instanse.Constant.CardCombine.material_level_correction;
            tempMoney += spend * (mateLv * lvCorrection);
        }
        tempMoney = (lv * baseSpendCorrection) + tempMoney;

        return tempMoney;

    }

    public static float GetItemSpendMoney(UserCardModel mainCardSelected, List<UserItemDisplayModel> cardsSelected)
    {
        float tempMoney = 0;
        float lv = 0;
        float baseSpendCorrection = 0;
        float spend = 1;
        if (mainCardSelected == null)
        {
            return tempMoney;
        }

        lv = mainCardSelected.Level;
        baseSpendCorrection = AW_MasterManager.MasterManager.Instanse.Constant.CardCombine.use_money_base;
        spend = AW_MasterManager.MasterManager.Instanse.Constant.CardCombine.use_money_matterial;

        // Counts every entry, nulls included, at a flat use_money_matterial each, so item levels
        // do not matter. Example: main level 20, base 10 and 3 items at 50 give 200 + 150 = 350.
        int smartPhoneCount = cardsSelected.Count;

        tempMoney = (lv * baseSpendCorrection) + (smartPhoneCount * spend);

        return tempMoney;

    }
}
