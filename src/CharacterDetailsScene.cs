/*
 * Routes a CharacterDetailsModel: master models skip the server and go to DispathMaster, while the
 * rest run ApiRequest first and then go to Dispatch.
 */
using UnityEngine;

public class CharacterDetailsScene : UIScene {
	
	public CharacterDetailsController controller;


	public override void Load (IModel data)
	{
		if (((CharacterDetailsModel)data).isMaster) {
			controller.DispathMaster( ((CharacterDetailsModel)data).MastersId );
		} else {
			controller.Dispatch ((CharacterDetailsModel)data);
		}
	}

	public override void RequestScene( IModel data = null ) {
		model = (CharacterDetailsModel)data;
		if (!((CharacterDetailsModel)model).isMaster) {
			// Runs on the scene manager's coroutine runner.
			UISceneManager.Instance.StartCoroutine (model.ApiRequest (OnLoadComplete));
		} else {
			OnLoadComplete();
		}
	}
}
