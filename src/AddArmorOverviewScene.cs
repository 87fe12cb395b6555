/*
 * Overview scene. RequestScene builds a ViewDescription model with no card and index -1 and starts
 * its ApiRequest. Load dispatches the model to the controller, and once a sort popup result has
 * come back it also passes that result with reView set. OnBack stores a returned sort popup model
 * and dispatches with it; other models are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

public class AddArmorOverviewScene : UIScene
{
    public AddArmorOverviewController controller;
    AddArmorSortPopupModel sortModel_ = null;

    public override void Load(IModel data)
    {
        if (data != null)
        {
            this.model = (AddArmorOverviewModel)data;
        }

        if (this.sortModel_ != null)
        {
            this.controller.Dispatch((AddArmorOverviewModel)this.model, this.sortModel_, true);
        }
        else
        {
            this.controller.Dispatch((AddArmorOverviewModel)this.model);
        }
    }

    public override void RequestScene(IModel data)
    {
        this.model = new AddArmorOverviewModel(AddArmorOverviewModel.OperationTap.ViewDescription, null, -1);
        UISceneManager.Instance.StartCoroutine(this.model.ApiRequest(OnLoadComplete));
    }

    public override void OnBack(IModel data)
    {
        AddArmorSortPopupModel sModel = data as AddArmorSortPopupModel;
        if (sModel != null)
        {
            this.sortModel_ = sModel;
            this.controller.Dispatch((AddArmorOverviewModel)this.model, this.sortModel_);
            return;
        }
    }
}
