/*
 * RequestScene builds an empty setting model and runs its ApiRequest on the scene manager with
 * OnLoadComplete as callback. Load then dispatches that stored model rather than its argument.
 */
using UnityEngine;

public class TakeoverSettingScene : UIScene
{
	public TakeoverSettingController controller;

	public TakeoverSettingScene()
	{
	}

	public override void Load(IModel data)
	{
		controller.Dispatch((TakeoverSettingModel)model);
	}

	public override void RequestScene(IModel data)
	{
		model = new TakeoverSettingModel(null);
		UISceneManager.Instance.StartCoroutine(
			model.ApiRequest(OnLoadComplete)
		);
	}
}
