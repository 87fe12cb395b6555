/*
 * Scene wrapper for the raid deck-confirmation screen. RequestScene picks the model: a passed-in
 * RaidEventMissionConfModel replaces the current one, while a PartyFormationMainModel only sets
 * its deck number. It then starts that model's ApiRequest coroutine on the scene manager.
 * OnLoadComplete checks for a required master update, a changed takeover id and the model's err,
 * and registers the matching handler on the transition-end event. Load hands the stored model to
 * the controller.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using AssetBundles;
using Audio;
using QuavoVio;

public class RaidEventMissionConfScene : UIScene
{
	#region template methods
	public RaidEventMissionConfController controller;
	#endregion

	public override void Load (IModel data)
	{
		// Dispatches the stored model rather than the data argument, so the model chosen in
		// RequestScene is the one that reaches the controller.
		controller.Dispatch ((RaidEventMissionConfModel)model);
	}

	public override void RequestScene (IModel data)
	{
		// A new model is created only if none exists yet, so data of another type keeps the
		// previous model and its SummaryId.
		if (model == null) {
			model = new RaidEventMissionConfModel ();
		}
		RaidEventMissionConfModel tempData = data as RaidEventMissionConfModel;
		if (tempData != null) {
			model = tempData;
		}

		PartyFormationMainModel positionData = data as PartyFormationMainModel;
		if (positionData != null) {
			((RaidEventMissionConfModel)model).partyFormationSelectDeckNo = positionData.select_deck_no;
		}

		UISceneManager.Instance.StartCoroutine (model.ApiRequest (OnLoadComplete));
	}

	public override void OnLoadComplete(){
		LoadCompleteFlag = true;
		if(AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup == true) {
			is_connect_error = true;
			UISceneManager.Instance.OnTransitionEnd.AddListener (showUpdate);
			return;
		}

		if(UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != APIManager.Instance.takeover_id_str) {
			is_connect_error = true;
			UISceneManager.Instance.OnTransitionEnd.AddListener (TakeOverUpdate);
			return;
		}

		if (model == null) {
			return;
		}

		// err 99 goes to CallBackMaintenance, 6 to the boss-error popup below, and any other
		// non-zero code to CallBackError; only 0 clears is_connect_error.
		if (model.err == 99) {
			is_connect_error = true;
			UISceneManager.Instance.OnTransitionEnd.AddListener (CallBackMaintenance);
			return;
		} else if (model.err != 0) {
			is_connect_error = true;
			if (model.err == 6) {
				UISceneManager.Instance.OnTransitionEnd.AddListener (CallBackRaidBossError);
			} else {
				UISceneManager.Instance.OnTransitionEnd.AddListener (CallBackError);
			}
		} else {
			is_connect_error = false;
		}
	}

	public void CallBackRaidBossError(UIScene s) {
		// Removes itself first, so the popup is raised only on the first transition end after it
		// was registered.
		UISceneManager.Instance.OnTransitionEnd.RemoveListener (CallBackRaidBossError);

		var UIM = UISceneManager.Instance;
		UIScene.Id DIID = UIScene.Id.PopupMessage;
		PopupModel.TitleLabel PTID = PopupModel.TitleLabel.Msg;
		string PIMsg = "ボス情報を取得できませんでした。\nイベントトップに戻ります。";
		string PIDat = string.Empty;
		var DICPTR = new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>();

		DICPTR.Add(PopupModel.ComponentLabel.OkBt, delegate (PopupController controller, PopupModel.Payload payload)
		{
			UISceneManager.Instance.Transition(UIScene.Id.RaidEventTop, null, true);
		});
		UIM.LocalTransition(DIID, new PopupModel(PTID
			, PIMsg
			, PIDat
			, DICPTR
		));
	}
}
