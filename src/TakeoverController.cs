/*
 * Drives the takeover input screen. Dispatch shows the model in the view and disables OK. Each
 * input change copies the field text into the model and enables OK only when
 * IsEnoughTakeoverDataLength holds. OK starts the model's check coroutine on UISceneManager's
 * instance, and CheckTakeoverDataFinish then pops the top scene and routes to an update prompt,
 * the takeover update, the confirmation scene, maintenance, or an error popup. The same model
 * instance is passed on to the confirmation and retry scenes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuavoVio;
using QuavoVio.WrapperAPI;
using AW_ItemManager;
using AW_GachaManager;
using AW_MasterManager;

using Audio;

public class TakeoverController : Controller<TakeoverModel>
{
    private TakeoverModel model;

    [SerializeField]
    private TakeoverView view;

	public Button okBtn;

	[SerializeField]
	private string NOT_EXIST_TAKEOVER_DATA_TEXT = "ID、またはパスワードが正しくありません\nもう一度お試しください";
	private string ALREADY_TAKEOVER_DATA_TEXT = "すでに引継ぎ済みのID・パスワードです。";
    private string TAKEOVER_DEL_USER = "削除済みのユーザーです。";
	private string TAKEOVER_BAN_USER = "利用停止のユーザーです。";

    public override void Dispatch(TakeoverModel data)
    {
        model = data;
        view.Display(model);

		// OK starts disabled because the model's fields have not yet been checked against the
		// length rules; only the input handlers below can enable it.
		okBtn.interactable = false;
    }
		
	/// <summary>
	/// TakeoverViewのIDのInputFieldの文字が変更された
	/// </summary>
	public void OnChangedID()
	{
		model.takeoverId = view.takeoverId.text;
		// For example, ID "ABCD1234" (8 chars) with password "pass" (4 chars) gives false, so OK
		// stays disabled until the password reaches 8 characters.
		okBtn.interactable = model.IsEnoughTakeoverDataLength();
	}

	/// <summary>
	/// TakeoverViewのPasswordのInputFieldの文字が変更された
	/// </summary>
	public void OnChangedPassword()
	{
		model.takeoverPassword = view.takeoverPassword.text;
		okBtn.interactable = model.IsEnoughTakeoverDataLength();
	}

    /// <summary>
    /// Cancelをクリックした
    /// </summary>
    public void OnClickCancel()
    {
		SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
        // スタックからシーンを戻す
        UISceneManager.Instance.Back();
    }

    /// <summary>
    /// OKをクリックした
    /// </summary>
    public void OnClickOk()
	{
		// Disabling first blocks a second check request while the coroutine runs; in this class
		// only the failure branch of CheckTakeoverDataFinish turns it back on.
		okBtn.interactable = false;

		SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		
		// Controller -> Model
		model.takeoverId = view.takeoverId.text;
		// The fields are read again here so the request uses the current text, even if a change
		// handler did not fire.
		model.takeoverPassword = view.takeoverPassword.text;
		
		//APIコール開始(ポップアップが表示されている状態<ローディング表示>)
		UISceneManager.Instance.StartCoroutine(model.ApiTakeOverCheckPasswordRequest(this.CheckTakeoverDataFinish));
	}

	/// <summary>
	/// 2値 引き継ぎID & パスワード取得完了時 
	/// </summary>
	private void CheckTakeoverDataFinish()
	{
		// The update and takeover-ID conditions are tested before err, so when either holds the
		// check result is ignored.
		if(MasterManager.Instanse.needUpdate && MasterManager.Instanse.isUpdatePopup){
			// スタックからシーンを戻す
			UISceneManager.Instance.Back();
			GameUtils.showUpdate();
		}
		else if(UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str) {
			// スタックからシーンを戻す
			UISceneManager.Instance.Back();
			// Reached when UserLoginManager holds a non-empty TakeoverID that differs from
			// APIManager's takeover_id_str.
			GameUtils.TakeOverUpdate();
		}
		else {
			// On success the unchanged model, with its ID and password, goes to the TakeOverConf
			// scene for the actual takeover.
			if(model.err == (int)APIErrorState.NOERROR){
			
				// スタックからシーンを戻す
				UISceneManager.Instance.Back();
			
				// お引継ぎ確認の遷移へ
				UISceneManager.Instance.LocalTransition(UIScene.Id.TakeOverConf, model);
			}
			else if (model.getErr() == 99){
				// スタックからシーンを戻す
				UISceneManager.Instance.Back();
				// An error code of 99 leads to GameUtils.Maintenance instead of the error popup.
				GameUtils.Maintenance();
			}
			else {//失敗
				// スタックからシーンを戻す
				UISceneManager.Instance.Back();
			
				ShowDialogNotExistTakeoverData(model.getErr());
				// OK is re-enabled only on this path, so the player can retry after closing the
				// popup.
				okBtn.interactable = true;
			}
		}
	}

    /// <summary>
    /// 引継ぎに失敗したポップアップを出す
    /// </summary>
    public void ShowDialogNotExistTakeoverData(int errId)
	{
		string mes = string.Empty;

		// The three known takeover error codes get their own message; any other code, including
		// network errors, shows the generic wrong ID/password text.
		switch (errId) {
		case (int)APIErrorState.TAKEOVER_DATA:
			//already taken over
			mes = ALREADY_TAKEOVER_DATA_TEXT;
			break;
		case (int)APIErrorState.TAKE_OVER_DEL_USER:
			//delete user
			mes = TAKEOVER_DEL_USER;
			break;
		case (int)APIErrorState.TAKE_OVER_BAN_USER:
			//suspension user
			mes = TAKEOVER_BAN_USER;
			break;
		default:
			//err
			mes = NOT_EXIST_TAKEOVER_DATA_TEXT;
			break;
		}

		UISceneManager.Instance.LocalTransition(
			UIScene.Id.PopupMessageClose,
			new PopupModel(
				PopupModel.TitleLabel.Error,
				mes,
				" ",
				new Dictionary<PopupModel.ComponentLabel, Action <PopupController, PopupModel.Payload> > { 
					{ 
						PopupModel.ComponentLabel.CloseBt, 
						(PopupController that, PopupModel.Payload payload) => {
							// Closing pops the popup, clears the ID and password on the shared
							// model, and re-opens the Takeover scene with that cleared model.
							UISceneManager.Instance.Back();
							model.ResetTakeoverData();
							UISceneManager.Instance.Transition(UIScene.Id.Takeover,model);
						} 
					}
				}									
			)
		);
	}
}
