/*
 * RequestScene stores the model and starts its API request with OnLoadComplete; Load then passes
 * the stored model, not its own argument, to the controller.
 */
using UnityEngine;

public class RaidEventHistoryScene : UIScene
{
	public RaidEventHistoryController controller;

	public override void Load(IModel data)
	{
		controller.Dispatch((RaidEventHistoryListModel)model);
	}

	public override void RequestScene(IModel data)
	{
		model = (RaidEventHistoryListModel)data;
		UISceneManager.Instance.StartCoroutine(model.ApiRequest(OnLoadComplete));
	}
}
