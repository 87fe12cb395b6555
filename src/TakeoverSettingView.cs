/*
 * Puts the model's transfer ID in a label and its password and confirmation into the input fields,
 * which the controller reads back and validates.
 */
using UnityEngine;
using UnityEngine.UI;

public class TakeoverSettingView : MonoBehaviour, IView<TakeoverSettingModel>
{	
	public Text takeoverId;
	public InputField takeoverPassword;
	public InputField confPassword;
	public Button okButton;

	public TakeoverSettingView()
	{
	}

	public void Display(TakeoverSettingModel data)
	{
		takeoverId.text = data.takeoverId;
		takeoverPassword.text = data.takeoverPassword;
		confPassword.text = data.confPassword;
	}
}
