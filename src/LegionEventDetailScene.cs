/*
 * Sets up the detail scene's model and starts its API coroutine; Load then hands the stored model
 * to the controller.
 */
using UnityEngine;

public class LegionEventDetailScene : UIScene {

	public 	LegionEventDetailController		controller;

	public override void Load(IModel data) {
		controller.Dispatch((LegionEventDetailModel)model);
	}
	public override void RequestScene(IModel data) {
		if (data != null) {
			model = (LegionEventDetailModel)data;
		}
		else if (model == null) {
			model = new LegionEventDetailModel();
		}

		// A non-empty option string overrides the event id and must parse as an integer, or
		// Convert.ToInt32 throws.
		if( option != string.Empty )((LegionEventDetailModel)model).event_legion_masters_id = System.Convert.ToInt32( option );

		UISceneManager.Instance.StartCoroutine( model.ApiRequest( OnLoadComplete ) );
	}
}
