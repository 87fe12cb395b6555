/*
 * Relays scene calls to PopupView: dispatching displays the model, input toggles pass through, and
 * disabling the component closes any open web view.
 */
using UnityEngine;

public class PopupController : Controller<PopupModel> {
	//********************************
	//view
	public PopupView view;
	//********************************

	public override void Dispatch(PopupModel data){
		view.Display(data);
	}


	public void DisableInput() {
		view.DisableInput();
	}

	public void EnableInput() {
		view.EnableInput();
	}

	public void CleanText() {
		view.CleanText();
	}

	public void OnDisable() {
		view.ResetUniView();
	}
}
