/*
 * Sets up the armor sort popup from either model type. A PopupModel supplies its group1 and group2
 * values to the sort view's Init, while an AddArmorSortPopupModel sets the toggles from its sort
 * type and direction; each path also dispatches its model to the controller.
 */
using UnityEngine;
using UnityEngine.UI;

using UI.Panels.AddArmor;

public class AddArmorSortPopupScene : UIScene {

    private AddArmorSortPopupModel model;

    //!< ゲーム実行中のコントローラへの参照
    public AddArmorSortPopupController controller = null;

    public AddArmorSort sort;

    private PopupModel pmodel;

    override public void Load(IModel data) {

        if (data is PopupModel) {

            this.pmodel = (PopupModel)data;

            controller.Dispatch((PopupModel)data);

            sort.Init(this.pmodel.group1, this.pmodel.group2);

        } else {

            model = (AddArmorSortPopupModel)data;
            sort.InitToggle(
                model.sort_type,
                model.is_upper
                );

            controller.Dispatch(model);
        }
    }
}
