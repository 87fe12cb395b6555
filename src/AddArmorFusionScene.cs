/*
 * Loads the fusion screen. RequestScene builds a fresh model, turns a non-empty option string into
 * presetUserEquipId and fetches data; Load then preselects that base and dispatches to the
 * controller. Returning from another screen redispatches the controller's current model, and the
 * tutorial popup is cloned while its flag is 0.
 */
using UnityEngine;

public class AddArmorFusionScene : UIScene
{
	public AddArmorFusionController controller;

	public PopupView tutorial_prefab;

	public override void Load(IModel data)
	{
		if (data != null)
		{
			model = (AddArmorFusionModel)data;
		}
		((AddArmorFusionModel)model).PresetBaseCard();
		controller.Dispatch((AddArmorFusionModel)model);

		if (UserLoginManager.Instance.TutorialAddArmorFusion == 0) {
			PopupView tutorialView = Utils.Clone(tutorial_prefab, this.transform);
		}
	}

	public override void RequestScene(IModel data)
	{
		model = new AddArmorFusionModel();
		if( option != string.Empty )
		{
			((AddArmorFusionModel)model).presetUserEquipId = System.Convert.ToInt32(option);
		}
		UISceneManager.Instance.StartCoroutine(model.ApiRequest(OnLoadComplete));
	}

	public override void OnBack(IModel data)
	{
		controller.Dispatch(controller.model);
	}
}
