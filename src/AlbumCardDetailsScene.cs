/*
 * RequestScene stores the model and starts its ApiRequest with OnLoadComplete; Load then
 * dispatches that stored model, not its argument, to the controller.
 */
using UnityEngine;
using UnityEngine.UI;

using QuavoVio;

public class AlbumCardDetailsScene : UIScene {

    public AlbumCardDetailsController controller;

	override public void Load(IModel data) {
		controller.Dispatch((AlbumCardDetailsModel)this.model);
	}

	public override void RequestScene(IModel data){
		this.model = (AlbumCardDetailsModel)data;
		UISceneManager.Instance.StartCoroutine(this.model.ApiRequest(OnLoadComplete));
	}
}
