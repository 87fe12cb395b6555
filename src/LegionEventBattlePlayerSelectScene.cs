/*
 * RequestScene stores the model and starts its API coroutine on UISceneManager with OnLoadComplete
 * as the callback; Load then passes the loaded model to the controller.
 */
using UnityEngine;





public class LegionEventBattlePlayerSelectScene : UIScene {

	public 	LegionEventBattlePlayerSelectController			controller;

	public override void Load(IModel data) {
		controller.Dispatch( (LegionEventBattlePlayerSelectModel)data );
	}

	public override void RequestScene(IModel data) {
		model = (LegionEventBattlePlayerSelectModel)data;
		UISceneManager.Instance.StartCoroutine( model.ApiRequest( OnLoadComplete ) );
	}
}
