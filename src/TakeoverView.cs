/*
 * Popup for entering a transfer: after the base display it enables the message and fills the ID
 * and password inputs.
 */
using UnityEngine;
using UnityEngine.UI;

public class TakeoverView : PopupView {

	public InputField takeoverId;
	public InputField takeoverPassword;

	public TakeoverView()
	{
	}

	public void Display(TakeoverModel data)
	{
		base.Display(data);
		message.enabled = true;
		takeoverId.text = data.takeoverId;
		takeoverPassword.text = data.takeoverPassword;
	}

}
