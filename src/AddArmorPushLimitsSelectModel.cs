/*
 * Limit-break model that also records which step is being picked, base or material, and puts the
 * user's pick into the matching inherited slot, baseEnhanced or materialEnhanced.
 * GetSelectedEnhancedArmors returns what is already picked for the other step, so the select
 * screen can exclude it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AddArmorPushLimitsSelectModel : AddArmorPushLimitsModel
{
    public enum SelectOperation
    {
        Base,
        Material,
    }

    /// <summary>
    /// 強化対象選択or強化素材選択
    /// </summary>
    public SelectOperation selectOperation { get; protected set; }

    public AddArmorPushLimitsSelectModel(AddArmorPushLimitsSelectModel origin) : base(origin)
    {
        // origin must not be null, because its selectOperation is read without a check.
        this.selectOperation = origin.selectOperation;
    }

    /// <summary>
    /// ベースにセットするのか、素材にセットするのか
    /// </summary>
    /// <param name="model"></param>
    /// <param name="operation"></param>
    public AddArmorPushLimitsSelectModel(AddArmorPushLimitsModel model, SelectOperation operation) : base(model)
    {
        this.selectOperation = operation;
    }

    /// <summary>
    /// 限界突破対象に選択されている、または限界突破素材に選択されている
    /// </summary>
    /// <returns></returns>
    public UserEnhancedArmorModel[] GetSelectedEnhancedArmors()
    {
        // For example, at the Material step with a base set, this returns only the base; at the
        // Base step with both set, it returns only the material.
        List<UserEnhancedArmorModel> cards = new List<UserEnhancedArmorModel>();

        if (this.selectOperation != SelectOperation.Base && this.baseEnhanced != null)
        {
            cards.Add(this.baseEnhanced);
        }

        if (this.selectOperation != SelectOperation.Material && this.materialEnhanced != null)
        {
            cards.Add(this.materialEnhanced);
        }        

        return cards.ToArray();
    }

    public void SelectCard(UserEnhancedArmorModel c)
    {
        switch (this.selectOperation)
        {
            case SelectOperation.Base:
                this.baseEnhanced = c;
                break;
            case SelectOperation.Material:
                this.materialEnhanced = c;
                break;
        }
    }
}
