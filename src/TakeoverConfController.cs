/*
 * Confirms a game-data transfer. Cancel closes the screen, clears the entered data and reopens the
 * transfer entry screen with it. OK sends the transfer request once. TakeoverFinish always closes
 * this screen. It then shows the update or transfer-update prompt, or a completion popup whose OK
 * goes to the splash scene, or maintenance for error 99, or a generic error.
 */
using UnityEngine;

public class TakeoverConfController : Controller<TakeoverModel>
{
	/// <summary>
	/// Serialized, so a value set in the inspector replaces this default message.
	/// </summary>
	[SerializeField]
	private string FINISH_TAKEOVER_TEXT = "ゲームデータの引継ぎが完了しました";

	private TakeoverModel data_;

	[SerializeField]
	private TakeoverConfView view_;

	/// <summary>
	/// Set by OK to ignore repeat taps while the request runs, and cleared only by Dispatch and the
	/// success branch.
	/// </summary>
	private bool isBusy = false;

	public override void Dispatch(TakeoverModel data)
	{
		data_ = data;
		view_.Display(data);
		isBusy = false;
	}

	public void OnClickCancel()
	{
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
		UISceneManager.Instance.Back();
		data_.ResetTakeoverData();
		UISceneManager.Instance.LocalTransition(UIScene.Id.Takeover, data_);
	}

	public void OnClickOK()
	{
		if (isBusy)
		{
			return;
		}
		isBusy = true;
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();

		UISceneManager.Instance.StartCoroutine(data_.ApiTakeOverRequest(TakeoverFinish));
	}

	 void TakeoverFinish()
	{
		if (AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup)
		{
			UISceneManager.Instance.Back();
			GameUtils.showUpdate();
			return;
		}
		if (UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str)
		{
			UISceneManager.Instance.Back();
			GameUtils.TakeOverUpdate();
			return;
		}

		if (data_.getErr() == 0)
		{
			isBusy = false;
			UISceneManager.Instance.Back();
			UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessage,
				new PopupModel(
					PopupModel.TitleLabel.IngameError,
					FINISH_TAKEOVER_TEXT,
					" ",
					new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> {
					{ PopupModel.ComponentLabel.OkBt,
						(controller, payload) =>
						{
							UISceneManager.Instance.Transition( UIScene.Id.Splash);
						}
					}}
				));

		}
        else if (data_.getErr ()==99)
        {
            UISceneManager.Instance.Back();
            GameUtils.Maintenance();
        }
        else
        {
            UISceneManager.Instance.Back();
            GameUtils.Error(data_.getErr());
        }
	}
}
