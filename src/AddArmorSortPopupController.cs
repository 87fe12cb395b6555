/*
 * Controller for the armor sort popup that only stores the model it receives, either the typed
 * sort model or a generic PopupModel, through separate Dispatch overloads.
 */
using UnityEngine;

using UI.Panels.AddArmor;

public class AddArmorSortPopupController : Controller<AddArmorSortPopupModel>
{
    public AddArmorSortPopupModel model_;
    public PopupModel pmodel;

    /// モデルを受け取ってビューにセットする
    public override void Dispatch(AddArmorSortPopupModel data)
    {
        this.model_ = data;
    }

    public void Dispatch(PopupModel data)
    {
        this.pmodel = data;
    }
}

public class AddArmorSortPopupModel : Model {

    /// ボタン
    public Utils.ENHANCED_ARMOR_SORT_TYPE   sort_type;
    public bool   is_upper     = true; // 昇降

    /// 装備リスト
    private UserEnhancedArmorModel[] addArmor_;

    public AddArmorSortPopupModel() {
        addArmor_ = null;
    }

    /// <summary>
    /// Copies the other model's settings; the armor array is shared by reference, not duplicated.
    /// </summary>
    public AddArmorSortPopupModel(AddArmorSortPopupModel origin) {
        AddArmor = origin.AddArmor;
        sort_type = origin.sort_type;
        is_upper = origin.is_upper;
    }

    public AddArmorSortPopupModel(UserEnhancedArmorModel[] pool) {
        addArmor_ = pool;
    }

    public UserEnhancedArmorModel[] AddArmor{
        get { return addArmor_; }
        set { addArmor_ = value; }
    }
}
