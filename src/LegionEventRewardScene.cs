/*
 * Loads the reward model through its ApiRequest coroutine, whose completion calls OnLoadComplete;
 * Load then passes the loaded model to the controller.
 */
using UnityEngine;
using AssetBundles;
using QuavoVio;

public class LegionEventRewardScene : UIScene
{
	public LegionEventRewardController controller;

	// モデルロード用のシーン
	public override void Load(IModel data)
	{
		controller.Dispatch(data as LegionEventRewardModel);
	}

	public override void RequestScene(IModel data)
	{
		model = data as LegionEventRewardModel;

		UISceneManager.Instance.StartCoroutine(
			model.ApiRequest(delegate() { OnLoadComplete(); }));
	}
}
