/*
 * Shows the user's enhanced armaments in a grid, with an owned / maximum count and a sort order
 * stored in UserLoginManager. The one-argument Dispatch sorts with the saved order. The
 * three-argument Dispatch takes the order from a sort popup model and saves it, then either
 * re-sorts the list or takes the popup's list as it is. In both cases ViewDescription shows the
 * plain grid, and any other operation shows the select grid, where a tap just goes back.
 * OnClickSort hands the current list and order to the sort popup scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class AddArmorOverviewController : Controller<AddArmorOverviewModel>
{
    AddArmorOverviewModel data_;
    public AddArmorGridView grid;
    public AddArmorSelectGridView gridSelect;

    public bool isUpper;
    public Utils.ENHANCED_ARMOR_SORT_TYPE sortType;
    private AddArmorSortPopupModel sortModel_ = null;
    public Text CountText;

    public override void Dispatch(AddArmorOverviewModel data)
    {
        string count = string.Format("{0} / {1}", data.addarmors.Length, UserStatusManager.Instance.UserStatusModel.enhanced_armament_max_number);
        this.CountText.text = count;

        this.isUpper = true;
        // A stored 0 gives isUpper false; any other value gives true.
        if (UserLoginManager.Instance.AddArmorOverviewSortUpper == 0)
        {
            this.isUpper = false;
        }
        this.sortType = (Utils.ENHANCED_ARMOR_SORT_TYPE)UserLoginManager.Instance.AddArmorOverviewSortType;

        // data.addarmors is replaced with the sorted array, so the model itself carries the order
        // that is displayed.
        data.addarmors = Utils.GetSortedEnhancedArmor(data.addarmors, this.sortType, this.isUpper);

        // メンバに参照を持っておく
        this.data_ = data;

        this.grid.Clear();

        GridModelBase<UserEnhancedArmorModel> griddata = new GridModelBase<UserEnhancedArmorModel>(data.addarmors, null, null);

        if (data.Operation == AddArmorOverviewModel.OperationTap.ViewDescription)
        {
            this.grid.Display(griddata);
        }
        else
        {
            this.gridSelect.Display(griddata);
            // Listeners are removed first so that repeated dispatches don't stack handlers on the
            // same event.
            this.gridSelect.OnCardTap.RemoveAllListeners();
            this.gridSelect.OnCardTap.AddListener(
                (UserEnhancedArmorModel userArmor) =>
                {
                    UISceneManager.Instance.Back(false);
                }
            );
        }
    }

    public void Dispatch(AddArmorOverviewModel data, AddArmorSortPopupModel dataSort, bool reView = false)
    {
        // The count label is refreshed only when reView is set; otherwise it keeps its previous
        // text.
        if (reView)
        {
            string count = string.Format("{0} / {1}", data.addarmors.Length, UserStatusManager.Instance.UserStatusModel.enhanced_armament_max_number);
            this.CountText.text = count;
        }

        this.isUpper = dataSort.is_upper;
        this.sortType = dataSort.sort_type;
        // The chosen order is saved right away, so a later one-argument Dispatch restores it.
        this.SetSortSaveData(dataSort.is_upper, dataSort.sort_type);

        // When reView is set, the model's own list is re-sorted; otherwise the list the popup
        // returned is used as it is.
        if (reView)
        {
            // この画面でソートしない場合はAPIで取得した素の
            data.addarmors = Utils.GetSortedEnhancedArmor(data.addarmors, this.sortType, this.isUpper);
        }
        else
        {
            data.addarmors = dataSort.AddArmor;
        }

        // メンバに参照を持っておく
        this.data_ = data;

        this.grid.Clear();

        GridModelBase<UserEnhancedArmorModel> griddata = new GridModelBase<UserEnhancedArmorModel>(data.addarmors, null, null);

        if (data.Operation == AddArmorOverviewModel.OperationTap.ViewDescription)
        {
            this.grid.Display(griddata);
        }
        else
        {
            this.gridSelect.Display(griddata);
            this.gridSelect.OnCardTap.RemoveAllListeners();
            this.gridSelect.OnCardTap.AddListener(
                (UserEnhancedArmorModel userArmor) =>
                {
                    UISceneManager.Instance.Back(false);
                }
            );
        }
    }

    private void SetSortSaveData(bool upper, Utils.ENHANCED_ARMOR_SORT_TYPE sortType)
    {
        UserLoginManager.Instance.AddArmorOverviewSortType = (int)sortType;
        if (upper)
        {
            UserLoginManager.Instance.AddArmorOverviewSortUpper = 1;
        }
        else
        {
            UserLoginManager.Instance.AddArmorOverviewSortUpper = 0;
        }
    }

    public void OnClickSort()
    {
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();
        UISceneManager.Instance.SetCheckpoint();

        // The popup model is created once and then reused, with its list and order refreshed on
        // each call.
        if (this.sortModel_ == null)
        {
            this.sortModel_ = new AddArmorSortPopupModel(this.data_.addarmors);
        }
        else
        {
            this.sortModel_.AddArmor = this.data_.addarmors;
        }

        this.sortModel_.sort_type = this.sortType;
        this.sortModel_.is_upper = this.isUpper;

        UISceneManager.Instance.SetCheckpoint();
        UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorSort, sortModel_);
    }
}
