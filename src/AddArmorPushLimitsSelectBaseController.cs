/*
 * Lets the user pick either the base or the material armament for a limit break. Dispatch settles
 * the sort order, taken from saved settings or from a sort popup model. It then builds the list of
 * armaments that can't be picked at this step and shows the select grid with that list. A tap
 * records the card in the model and moves to the limit break scene, and a long tap opens the
 * armament's details. OnClickSort opens the sort popup with the current list and order.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AddArmorPushLimitsSelectBaseController : Controller<AddArmorPushLimitsSelectModel>, IView<AddArmorPushLimitsSelectModel>
{
    AddArmorPushLimitsSelectModel model;

    public AddArmorGridView grid;
    public AddArmorSelectGridView gridSelect;

    public bool isUpper;
    public Utils.ENHANCED_ARMOR_SORT_TYPE sortType;
    public Image Title;
    public Sprite SelectBaseTitle;
    public Sprite SelectMaterialTitle;

    private AddArmorSortPopupModel sortModel_ = null;

    /// <summary>
    /// Passes no sort model, so the saved order is used.
    /// </summary>
    public override void Dispatch(AddArmorPushLimitsSelectModel data)
    {
        this.Dispatch(data, null, false);
    }

    public void Dispatch(AddArmorPushLimitsSelectModel data, AddArmorSortPopupModel dataSort, bool reView = false)
    {
        // With no popup result, the saved order is read from UserLoginManager (a stored 0 gives
        // isUpper false) and applied, but it is not saved back.
        if (dataSort == null)
        {
            this.isUpper = true;
            if (UserLoginManager.Instance.AddArmorPushlimitsSortUpper == 0)
            {
                this.isUpper = false;
            }
            this.sortType = (Utils.ENHANCED_ARMOR_SORT_TYPE)UserLoginManager.Instance.AddArmorPushlimitsSortType;
            data.addarmors = Utils.GetSortedEnhancedArmor(data.addarmors, this.sortType, this.isUpper);
        }
        else
        {
            this.isUpper = dataSort.is_upper;
            this.sortType = dataSort.sort_type;

            if (reView)
            {
                // この画面でソートしない場合はAPIで取得した素の
                data.addarmors = Utils.GetSortedEnhancedArmor(data.addarmors, this.sortType, this.isUpper);
            }
            else
            {
                data.addarmors = dataSort.AddArmor;
            }

            this.SetSortSaveData(dataSort.is_upper, dataSort.sort_type);
        }

        this.model = data;

        this.grid.Clear();
        this.gridSelect.Clear();

        // Ids of the armaments equipped in this deck, used below to stop them from being chosen as
        // materials.
        int[] InDeckEnhancedArmorIds = data.GetInDeckUserEnhancedArmorIds();

        // 自身を除外しないとLINQ構文が1要素=0件という判定になる
        var exceptItem = new System.Collections.Generic.List<UserEnhancedArmorModel>(this.model.GetSelectedEnhancedArmors());

        // 対象外[cantuse]リストに自分以外の[already select]リストから、自身を除外したリストを設定
        exceptItem.AddRange(data.addarmors.Where(x =>
                {
                    // At the base step, the picked material, any armament whose EnhancedArmorId is
                    // owned fewer than two times, and any armament with OverlapCount of 100 or
                    // more are excluded. The count includes the armament itself, so one copy gives
                    // a count of 1 and is excluded, while two copies both stay pickable.
                    if (this.model.selectOperation == AddArmorPushLimitsSelectModel.SelectOperation.Base)
                    {
                        if (this.model.materialEnhanced != null && x.Id == this.model.materialEnhanced.Id)
                        {
                            return true;
                        }
                        // 重複進化数制限
                        // 所持数が2未満(ベースにもできない同一の進化0件含めて1件)
                        else if (data.addarmors
                                .Where(y => x.EnhancedArmorId == y.EnhancedArmorId)
                                .Count() < 2)
                        {
                            return true;
                        }
                        // 限界を超えてLv最大のものは除外
                        if (x.OverlapCount >= 100)
                        {
                            return true;
                        }
                    }
                    else if (this.model.selectOperation == AddArmorPushLimitsSelectModel.SelectOperation.Material)
                    {
                        // ベースが決まっていなければ除外ベースを選ぶ
                        if (this.model.baseEnhanced == null)
                        {
                            return true;
                        }

                        // 重複しているベースと同じIDは除外
                        if (x.Id == this.model.baseEnhanced.Id)
                        {
                            return true;
                        }

                        // ベースと素材でEAのIDが異なる
                        if (this.model.baseEnhanced.EnhancedArmorId != x.EnhancedArmorId)
                        {
                            return true;
                        }

                        // このデッキで装備中は追加の素材にできない                        
                        if (InDeckEnhancedArmorIds.Contains(x.Id))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // Any other operation value excludes every armament.
                        return true;
                    }
                    // Anything not caught by the checks above stays pickable.
                    return false;
                }
             )
        );

        // The full list is shown, with the excluded array passed alongside it.
        GridModelBase<UserEnhancedArmorModel> griddata = new GridModelBase<UserEnhancedArmorModel>(data.addarmors, null, exceptItem.ToArray());
        this.gridSelect.Display(griddata);
        // 一覧被選択時
        this.gridSelect.OnCardTap.RemoveAllListeners();
        this.gridSelect.OnCardTap.AddListener(
            (UserEnhancedArmorModel userArmor)=>
            {
                // SelectCard stores the card as the base or the material according to
                // selectOperation, and the same model goes on to the limit break scene.
                this.model.SelectCard(userArmor);
                UISceneManager.Instance.LocalTransition(
                    UIScene.Id.AddArmorPushLimits, this.model);
            }
        );
        this.gridSelect.OnCardLongTap.RemoveAllListeners();
        this.gridSelect.OnCardLongTap.AddListener(
            (UserEnhancedArmorModel userArmor) =>
            {
                UISceneManager.Instance.SetCheckpoint();
                UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorDetails, userArmor);
            }
        );

        // Switches the title sprite between base selection and material selection.
        this.Display(data);
    }

    public void Display(AddArmorPushLimitsSelectModel data)
    {
        if (data.selectOperation == AddArmorPushLimitsSelectModel.SelectOperation.Base)
        {
            this.Title.sprite = this.SelectBaseTitle;
        }
        else
        {
            this.Title.sprite = this.SelectMaterialTitle;
        }
    }

    private void SetSortSaveData(bool upper, Utils.ENHANCED_ARMOR_SORT_TYPE sortType)
    {
        UserLoginManager.Instance.AddArmorPushlimitsSortType = (int)sortType;
        if (upper)
        {
            UserLoginManager.Instance.AddArmorPushlimitsSortUpper = 1;
        } else
        {
            UserLoginManager.Instance.AddArmorPushlimitsSortUpper = 0;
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
            this.sortModel_ = new AddArmorSortPopupModel(this.model.addarmors);
        }
        else
        {
            this.sortModel_.AddArmor = this.model.addarmors;
        }
        this.sortModel_.sort_type = this.sortType;
        this.sortModel_.is_upper = this.isUpper;
        UISceneManager.Instance.SetCheckpoint();
        UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorSort, this.sortModel_);
    }
}
