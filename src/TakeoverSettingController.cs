/*
 * Runs the transfer-password setting screen. Dispatch shows the model and enables OK only when the
 * password is long enough and matches its confirmation. Each input handler copies its field into
 * the model and rechecks. OK re-reads the fields, stores the transfer ID on the login manager and
 * runs the password-change request. Its callback first handles a forced update or a changed
 * transfer ID, then routes on the error code: 0 opens the finish screen, 99 shows maintenance, and
 * any other code shows an error. If validation fails, a popup is shown whose OK reopens this
 * screen.
 */
using UnityEngine;

public class TakeoverSettingController : Controller<TakeoverSettingModel>
{
	/// <summary>
	/// Set only by Dispatch, so the handlers below rely on Dispatch having run first.
	/// </summary>
	TakeoverSettingModel model;
	public TakeoverSettingView view;

	public TakeoverSettingController()
	{
	}

	public override void Dispatch(TakeoverSettingModel data)
	{
		model = data;
		view.Display(model);
		view.okButton.interactable = CheckOkButton();
	}

	public void OnClickCancel()
	{
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
		UISceneManager.Instance.Back();
	}

	public void OnChangedPassword()
	{
		model.takeoverPassword = view.takeoverPassword.text;
		view.okButton.interactable = CheckOkButton();
	}

	public void OnChangedPasswordConf()
	{
		model.takeoverPasswordConf = view.confPassword.text;
		view.okButton.interactable = CheckOkButton();
	}

	/// <summary>
	/// For example, "abcd1234" in both fields at enough length gives true, while an empty
	/// confirmation gives false.
	/// </summary>
	bool CheckOkButton()
	{
		bool flag = false;

		if (model.IsEnoughTakeoverPasswordLength()
			&& model.takeoverPassword == model.takeoverPasswordConf)
		{
			flag = true;
		}
		return flag;
	}

	public void OnClickOk()
	{
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		model.takeoverPassword = view.takeoverPassword.text;
		model.confPassword = view.confPassword.text;
		if (model.IsEnoughTakeoverPasswordLength() && model.IsMutchPassAndConfPass())
		{
			UserLoginManager.Instance.TakeoverID = model.takeoverId;
			StartCoroutine(model.ApiTakeOverChangePasswordRequest(() =>
		   {
			   if (AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup)
			   {
				   GameUtils.showUpdate();
				   return;
			   }
			   // A non-empty stored ID that differs from the API manager's takeover_id_str stops
			   // here with the transfer-update prompt.
			   if (UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str)
			   {
				   GameUtils.TakeOverUpdate();
				   return;
			   }
			   if (model.getErr() == 0)
			   {
				   // Back closes this screen first, and the same model goes to the finish screen
				   // so it shows the ID and password just sent.
				   UISceneManager.Instance.Back();
				   UISceneManager.Instance.LocalTransition(UIScene.Id.TakeOverSettingFinish,
				   model, false);
			   }
			   else if (model.getErr() == 99)
			   {
				   GameUtils.Maintenance();
			   }
			   else
			   {
				   GameUtils.Error(model.getErr());
			   }
		   }
			));
		}
		else
		{
			// PWとconfPWが違う場合！
			PopupModel popupmodel = new PopupModel(PopupModel.TitleLabel.PwNotMatch,
				"パスワードが一致しません",
				" ",
				new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
			{
				{PopupModel.ComponentLabel.OkBt, (controller, payload) =>
					{
						UISceneManager.Instance.LocalTransition(UIScene.Id.TakeoverSetting, null, true);
					} 
				}
			});
			UISceneManager.Instance.Transition(UIScene.Id.PopupMessage, popupmodel);
		}
	}
}
