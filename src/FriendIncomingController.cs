/*
 * Runs the incoming friend request screen. Dispatch binds the view's accept, decline and long-tap
 * events to handlers, then shows the model. Accept and decline each open a confirmation popup
 * whose OK button starts a connect indicator and runs the model's request coroutine, which reports
 * to OnRequestComplete. That method routes the outcome by forced-update state, takeover ID and the
 * model's err code. On success it either shows the friend-limit popup or clears and reloads the
 * model, and ReloadComplete then calls Dispatch again to redraw.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using QuavoVio;
using AW_MasterManager;

public class FriendIncomingController : Controller<FriendIncomingModel>
{
	public FriendIncomingModel model;
	public FriendIncomingView view;

	public override void OnTransition(bool isBack)
	{
		base.OnTransition(isBack);
	}

	public override void Dispatch(FriendIncomingModel data)
	{
		this.model = data;

		// Each listener list is cleared before adding, because ReloadComplete calls Dispatch again
		// and would otherwise stack duplicate handlers that fire once per reload.
		view.OnAcceptRequest.RemoveAllListeners();
		view.OnAcceptRequest.AddListener(OnAcceptButton);

		view.OnDeclineRequest.RemoveAllListeners();
		view.OnDeclineRequest.AddListener(OnDeclineButton);

		view.OnLongTap.RemoveAllListeners();
		view.OnLongTap.AddListener(OnCardDetails);

		// ユーザー名を表示
		view.Display(data);
	}

	public void OnAcceptButton(int user_id)
	{
		// A checkpoint is set before each popup transition, and the popup's buttons leave it with
		// Back(true).
		UISceneManager.Instance.SetCheckpoint();
		UISceneManager.Instance.Transition(UIScene.Id.PopupMessageQuestion, new PopupModel(PopupModel.TitleLabel.FriendConfirm, "このフレンドの申請を\n承認しますか？", " ", 
			new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>() {
				{PopupModel.ComponentLabel.OkBt, delegate {
						// EndConnect for this indicator is called by ReloadComplete and by the err
						// 99 branch of OnRequestComplete.
						UISceneManager.Instance.StartConnect(0.5f);
						StartCoroutine(this.model.AcceptRequest(user_id, OnRequestComplete));
					}
				},
				{PopupModel.ComponentLabel.CancelBt, delegate {
						UISceneManager.Instance.Back(true);
					}
				}
			}), true);
	}

	public void OnDeclineButton(int user_id)
	{
		UISceneManager.Instance.SetCheckpoint();
		UISceneManager.Instance.Transition(UIScene.Id.PopupMessageQuestion, new PopupModel(PopupModel.TitleLabel.FriendReject, "このフレンドの申請を\n却下しますか？", " ",
						new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>() {
			{PopupModel.ComponentLabel.OkBt, delegate {
					UISceneManager.Instance.StartConnect(0.5f);
					StartCoroutine(this.model.DeclineRequest(user_id, OnRequestComplete));
				}
			},
			{PopupModel.ComponentLabel.CancelBt, delegate {
					UISceneManager.Instance.Back(true);
				}
			}
		}), true);
	}

	public void OnMaxErrorButton()
	{
		UISceneManager.Instance.SetCheckpoint();
		UISceneManager.Instance.Transition(UIScene.Id.PopupMessage, new PopupModel(PopupModel.TitleLabel.FriendConfirm, "フレンド数が最大のため、\n承認できませんでした。", " ",
			 new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>() {
				 { PopupModel.ComponentLabel.OkBt, delegate {
						UISceneManager.Instance.Back(true);
					}
				 }
			 }), true);
	}


	void OnRequestComplete()
	{
		// Checks run in a fixed order: a pending forced update comes first, then a takeover ID
		// that differs from the API manager's, and only then the model's err. Example: err 82 with
		// neither of the first two conditions falls to the 80–84 branch, closes the popup with
		// Back(true) and calls GameUtils.FriendError(82).
		if (AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup)
		{
			GameUtils.showUpdate();
		}
		else if (UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str)
		{
			GameUtils.TakeOverUpdate();
		}
		else if (this.model.err == 0)
		{
			// 最大まで行っていた
			if (this.model.frined_max)
			{
				// Back(true) closes the confirmation popup before OnMaxErrorButton opens the
				// friend-limit popup.
				UISceneManager.Instance.Back(true);
				OnMaxErrorButton();
			}
			else
			{
				UISceneManager.Instance.Back(true);
				// The model is cleared and refetched, and ReloadComplete then re-dispatches it so
				// the view shows the updated request list.
				model.Clear();
				StartCoroutine(this.model.ApiRequest(ReloadComplete));
			}
		}
		else if (this.model.err == 99)
		{
			UISceneManager.Instance.EndConnect();
			GameUtils.Maintenance();
		}
		else if (80 <= this.model.err && this.model.err <= 84)
		{
			UISceneManager.Instance.Back(true);
			GameUtils.FriendError(this.model.err);
		}
		else
		{
			GameUtils.Error(this.model.err);
		}
	}

	void ReloadComplete()
	{
		Dispatch(this.model);
		UISceneManager.Instance.EndConnect();
	}

	void OnCardDetails(AW_DataClasses.Friend friend)
	{
		UISceneManager.Instance.SetCheckpoint();
		UISceneManager.Instance.Transition(UIScene.Id.CharacterDetails, new CharacterDetailsModel(friend.user_id, true), true);
	}

	void DeckRequestComplete()
	{
		UnityEngine.Debug.Log("------------------ LongTap : Incoming.DeckRequestComplete");
		int Target = model.User_Deck_Info.slot_data[0].main_user_card.id;
		UnityEngine.Debug.Log("------------------ id : " + Target);
		UISceneManager.Instance.SetCheckpoint();
		UISceneManager.Instance.Transition(UIScene.Id.CharacterDetails, new CharacterDetailsModel(Target,false), true);
	}
}
