/*
 * Handles the crafting result popup: Dispatch hands the model to the view, Next goes back locally
 * with the same model, and Top returns to the armament scene after a short pause.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Audio;

public class AddArmorMakePopupController : Controller<AddArmorMakePopupModel> {

	AddArmorMakePopupModel model;
	public AddArmorMakePopupView view;
	public Button okButton, cancelButton;


	public override void Dispatch(AddArmorMakePopupModel data){
		model = data;
		view.Display (data);
	}

	public void OnClickNext(){
		SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		UISceneManager.Instance.BackLocal (0, model);
	}
	public void OnClickTop(){
		StartCoroutine(TopWait());
	}
    /// <summary>
    /// Both buttons are disabled for half a second plus one frame, so taps during the wait are
    /// ignored, then re-enabled just before moving to the AddArmor scene.
    /// </summary>
    IEnumerator TopWait()
    {
        SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
        okButton.interactable = false;
        cancelButton.interactable = false;
        yield return new WaitForSeconds(.5f);
        yield return null;
        okButton.interactable = true;
        cancelButton.interactable = true;

        UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmor, null);
    }
}
