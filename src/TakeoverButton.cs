/*
 * Opens the takeover popup from a button; the popup's OK and Cancel handlers both only call Back.
 */
using System.Collections.Generic;
using UnityEngine;

public class TakeoverButton : MonoBehaviour
{
	public void OnClick ()
	{
		// The whole sequence is skipped when Takeover is already on top, so a tap while it is
		// showing does nothing.
		if (UISceneManager.Instance.currentScenes.Peek () != UIScene.Id.Takeover) {
			UISceneManager.Instance.Back (true);

			UISceneManager.Instance.SetCheckpoint ();
			UISceneManager.Instance.Transition (UIScene.Id.Takeover,
				new TakeoverModel (PopupModel.TitleLabel.Takeover, string.Empty, string.Empty,
					new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> () {
						{ 
							PopupModel.ComponentLabel.OkBt,
							(controller1, payload1) => {
								OnClickOkButton (controller1, payload1);
							}
						}, {
							PopupModel.ComponentLabel.CancelBt,
							(controller1, payload1) => {
								OnClickCancelButton (controller1, payload1);
							}
						}
					}
				)
			);
		}
	}

	public void OnClickOkButton (PopupController controller, PopupModel.Payload payload)
	{
		UISceneManager.Instance.Back (true);
	}

	public void OnClickCancelButton (PopupController controller, PopupModel.Payload payload)
	{
		UISceneManager.Instance.Back (true);
	}
}
