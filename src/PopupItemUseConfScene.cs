/*
 * Item-use confirmation popup: both buttons play a sound and go back, and OK then has the
 * controller use the item with the model dispatched on load.
 */
using UnityEngine;

public class PopupItemUseConfScene : UIScene{

	//********************************
	//controller
	public PopupItemUseConfController controller;
	//********************************
	public override void Load(IModel data){
		controller.Dispatch((PopupItemUseConfModel)data);
	}

	public void OnClickCancelButton(){
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
        UISceneManager.Instance.Back(true);
	}
	public void OnClickOKButton(){
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
        UISceneManager.Instance.Back(true);
		controller.UseItem();
	}
}
