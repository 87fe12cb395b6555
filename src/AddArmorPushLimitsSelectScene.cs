/*
 * Scene for picking the base or the material. Load takes the new model when one is passed and
 * dispatches it, and once a sort popup result exists it also passes that result with reView set.
 * OnBack keeps a returned sort popup model and dispatches again with it, while other models are
 * ignored. Any exception raised while doing this is caught and logged.
 */
using System;
using System.Linq;
using UnityEngine;

public class AddArmorPushLimitsSelectScene : UIScene
{
    public AddArmorPushLimitsSelectBaseController controller;
    AddArmorSortPopupModel sortModel_ = null;

    public override void Load(IModel data)
    {
        if (data != null)
        {
            this.model = (AddArmorPushLimitsSelectModel)data;
        }

        if (this.sortModel_ != null)
        {
            this.controller.Dispatch((AddArmorPushLimitsSelectModel)this.model, this.sortModel_, true);
        }
        else
        {
            this.controller.Dispatch((AddArmorPushLimitsSelectModel)this.model);
        }
    }

    public override void OnBack(IModel data)
    {
        try
        {
            AddArmorSortPopupModel sModel = data as AddArmorSortPopupModel;
            if (sModel != null)
            {
                this.sortModel_ = sModel;
                this.controller.Dispatch((AddArmorPushLimitsSelectModel)this.model, this.sortModel_);
                return;
            }
        } catch (Exception)
        {
            Debug.Log("Invalid back model from push limits");
        }
    }
}
