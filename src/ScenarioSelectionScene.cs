/*
 * RequestScene creates a fresh model and loads it on the scene manager with OnLoadComplete as the
 * callback. Load dispatches that stored model, and OnBack refreshes the new badges.
 */
using UnityEngine;

public class ScenarioSelectionScene : UIScene
{
	public ScenarioListController controller;

	public override void Load(IModel data)
	{
		controller.Dispatch((ScenarioSelectionModel)model);
	}

	public override void RequestScene(IModel data)
	{
		model = new ScenarioSelectionModel();
		UISceneManager.Instance.StartCoroutine(model.ApiRequest(OnLoadComplete));
	}

	public override void OnBack(IModel data)
	{
		base.OnBack(data);

		controller.CheckNewFlag();
	}
}
