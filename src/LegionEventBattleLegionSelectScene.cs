/*
 * RequestScene casts the caller's model as is, which throws unless it is a
 * LegionEventBattleLegionSelectModel, then starts its API request.
 */
using UnityEngine;

public class LegionEventBattleLegionSelectScene : UIScene {
	public LegionEventBattleLegionSelectController controller;

	public override void Load(IModel data)
	{
		controller.Dispatch((LegionEventBattleLegionSelectModel)data);
	}

	public override void RequestScene(IModel data)
	{
		model = (LegionEventBattleLegionSelectModel) data;
		UISceneManager.Instance.StartCoroutine (model.ApiRequest (OnLoadComplete));
	}
}
