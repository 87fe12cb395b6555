/*
 * Scene for choosing item materials. Load passes its model to the controller, and OnBack ignores
 * any returned data.
 */
using AW_MasterManager;
using UnityEngine;

public class UISceneFusionSelectMaterialItem : UIScene
{
	public FusionSelectMaterialItemController controller;
	private FusionSelectMaterialItemModel model_;

	public override void Load(IModel data)
	{
		model_ = data as FusionSelectMaterialItemModel;
		controller.Dispatch(model_);
	}
	public override void OnBack(IModel data)
	{
	}
	
}
