/*
 * Passes the incoming model to the material controller and remembers the sort choice returned from
 * the sort popup, so later loads re-sort with it. A null Load keeps the previous model.
 */
using UnityEngine;

public class AddArmorFusionSelectMaterialScene : UIScene
{
	public AddArmorFusionSelectMaterialController controller;
	private AddArmorSortPopupModel sortModel_ = null;

	public override void Load(IModel data)
	{
		if (data != null)
		{
			model = (AddArmorFusionModel)data;
		}
		if (this.sortModel_ != null)
		{
			controller.Dispatch((AddArmorFusionModel)model, this.sortModel_, true);
		}
		else
		{
			controller.Dispatch((AddArmorFusionModel)model);
		}
	}
	public override void OnBack(IModel data)
	{
		AddArmorSortPopupModel cursortModel = (data as AddArmorSortPopupModel);
		if (cursortModel != null) {
			this.sortModel_ = cursortModel;
			controller.Dispatch((AddArmorFusionModel)model, this.sortModel_, false);
		}

	}
}
