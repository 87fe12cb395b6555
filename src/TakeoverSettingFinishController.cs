/*
 * Shows the result after a transfer password is set. Dispatch keeps the model and has the view
 * show its ID and password, and OK plays a sound and closes the screen with Back.
 */
using UnityEngine;

public class TakeoverSettingFinishController : Controller<TakeoverSettingModel>
{
	public TakeoverSettingFinishView	view_;
	TakeoverSettingModel data_;

	public TakeoverSettingFinishController()
	{
	}

	public override void Dispatch(TakeoverSettingModel data)
	{
		data_ = data;
		Display(data_);
	}

	public void Display(TakeoverSettingModel data)
	{
		view_.Display(data);
	}

	public void OnClickOKButton()
	{
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		UISceneManager.Instance.Back();
	}
}
