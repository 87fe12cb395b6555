/*
 * Entry point for the battle confirmation screen: RequestScene picks the model and starts its API
 * coroutine, and Load passes the model to the controller.
 */
using UnityEngine;
using AssetBundles;

public class LegionEventBattleConfScene : UIScene
{
	public LegionEventBattleConfController controller;

	public override void Load(IModel data)
	{
		controller.Dispatch((LegionEventBattleConfModel)model);
	}
	public override void RequestScene(IModel data)
	{
		if(model == null)
		{
			model = new LegionEventBattleConfModel ();
		}
		LegionEventBattleConfModel tmp = data as LegionEventBattleConfModel;
		if (tmp != null) {
			model = tmp;
		}

		// When returning from party formation, the existing model is kept and only the chosen deck
		// number is copied over.
		PartyFormationMainModel tmp2 = data as PartyFormationMainModel;
		if (tmp2 != null) {
			((LegionEventBattleConfModel)model).partyFormationSelectDeckNo = tmp2.select_deck_no;
		}

		UISceneManager.Instance.StartCoroutine (model.ApiRequest (OnLoadComplete));
	}
}
