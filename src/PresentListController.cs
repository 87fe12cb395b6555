/*
 * Shows the player's present box as two tabs, limited and unlimited, and lets them receive one
 * present or every present in the current tab. Dispatch stores the model, sets the tab badges and
 * toggle states, then Display rebuilds one row per shown present, applying the chosen filter and
 * flagging presents that would exceed a holding cap. Receiving runs coroutines on the model whose
 * callbacks check for a forced update, an account takeover mismatch, maintenance and errors before
 * showing a result popup. The list is then reloaded through Dispatch, along with the user status
 * when _reflesh is set. _receive_now blocks a second receive while one is pending.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using D = AW_DataClasses;

public class PresentListController : Controller<PresentListModel>, IView<PresentListModel>
{
	public const string ONE_RECEIVE_COMMENT = "プレゼントを受け取りました。";
	/// <summary>
	/// Format string used by CompleteReloadByAll, where {0} is the number of presents received;
	/// NOT_RECEIVE_COMMENT also takes {1}, the number left in the list.
	/// </summary>
	public const string ALL_RECEIVE_COMMENT = "{0}通のプレゼントを受け取りました。";
	public const string NO_RECEIVE_COMMENT = "受け取れるプレゼントがありません。";
	public const string ERR_RECEIVE_COMMENT = "プレゼントの受け取りに失敗しました。";
	public const string NOT_RECEIVE_COMMENT = "{0}通のプレゼントを受け取りました。\n{1}通のプレゼントが受け取れませんでした。\n所持数をご確認ください。";
	public const string ALL_COUNT_OVER_COMMENT = "受け取れるプレゼントがありません。\n所持数をご確認ください。";

	/// <summary>
	/// Badge cap: a tab with 150 presents shows "99+", while one with 99 shows "99". The same value
	/// 99 is also compared with getErr() to send the player to maintenance.
	/// </summary>
	public const int OVER_BATCH_COUNT = 99;
	public const string OVER_BATCH_STRING = "99+";

	/// <summary>
	/// Model from the last Dispatch; Display, the receive handlers and the reloads all read it, so
	/// Dispatch must run before any button is used.
	/// </summary>
	private PresentListModel data_;

	/// <summary>
	/// Cloned once per shown present under presentOrigin; Display clears presentOrigin's children
	/// before cloning again.
	/// </summary>
	public PresentView presentTemplate;
	public Transform presentOrigin;

	public Toggle limitedToggle;
	public Toggle unlimitedToggle;
	public Image  limitedBatch;
	public Image  unlimitedBatch;

	/// <summary>
	/// Tab length taken after receiveAll and before the list reload; CompleteReloadByAll subtracts
	/// the reloaded length from it to get the received count.
	/// </summary>
	private int _tmpPresentCount = 0;
	/// <summary>
	/// receiveAll's error code, saved because getErr() is read again after the reload.
	/// </summary>
	private int _tmpAllReceiveErr = 0;
	/// <summary>
	/// Filter kind chosen in the filter popup, where 0 means no filter; it is reset on enable and
	/// disable, so the screen reopens unfiltered.
	/// </summary>
	private int _AbsType = 0;
	/// <summary>
	/// When true, CompleteReload also reloads the user status before redrawing.
	/// </summary>
	private bool _reflesh = false;
	/// <summary>
	/// Set while a single or bulk receive is in flight; both handlers return at once while it is
	/// true.
	/// </summary>
	private bool _receive_now = false;

	private void OnEnable()
	{
		_AbsType = 0;
	}

	/// <summary>
	/// 非表示時にメモリ解放
	/// </summary>
	private void OnDisable()
	{
		// Asks Unity to unload assets no longer referenced once this screen is hidden.
		Resources.UnloadUnusedAssets();
		_AbsType = 0;
	}

	/// <summary>
	/// Dispatch this instance.
	/// </summary>
	public override void Dispatch(PresentListModel data)
	{
		data_ = data;
		// Cleared here because the successful receive flows end in Dispatch through CompleteReload
		// or CompleteReloadUser.
		_receive_now = false;

		// バッチ数をセット
		checkToggle(data);

		// 表示
		Display(data);
	}

	/// <summary>
	/// Display the specified data.
	/// </summary>
	public void Display(PresentListModel data)
	{
		// limitedToggle alone picks the list, so the toggles must already be settled; checkToggle
		// does this in Dispatch.
		Utils.CleanChildren(presentOrigin);
		bool isOn = limitedToggle.isOn;
		if (isOn)
		{
			foreach (var p in data.limited_presents)
			{
				if (p != null)
				{
					// 絞り込み対象外はスキップ
					if (__CheckAbstruction(p))
					{
						continue;
					}
					// Sets count_limit on the present before its row is drawn, so the row and
					// onPresentReceive see a current flag; presents skipped by the filter are not
					// rechecked.
					__checkLimit(p);

					// The present is passed in as a parameter, so each button's listener captures
					// that row's own model.
					System.Action<PresentModel> runner = (PresentModel model) =>
					{
						var view = Utils.Clone(presentTemplate, presentOrigin, false, false);
						view.Display(model);
						view.receiveBt.onClick.AddListener(()=>onPresentReceive(model));
					};
					runner (p);

				}
			}
		}
		else
		{
			foreach (var p in data.unlimited_presents)
			{
				if (p != null)
				{
					// 絞り込み対象外はスキップ
					if (__CheckAbstruction(p))
					{
						continue;
					}

					__checkLimit(p);

					System.Action<PresentModel> runner = (PresentModel model) =>
					{
						var view = Utils.Clone(presentTemplate, presentOrigin, false, false);
						view.Display(model);
						view.receiveBt.onClick.AddListener(()=>onPresentReceive(model));
					};
					runner (p);

				}
			}
		}
	}


	private void checkToggle(PresentListModel data)
	{
		// Tab that was on before this call: 1 limited, 2 unlimited, 0 neither; it is used at the
		// end to pick a tab when both end off.
		int fromType = limitedToggle.isOn ? 1 : unlimitedToggle.isOn ? 2 : 0;

		// バッチ表示をオフにする
		limitedBatch.gameObject.SetActive(false);
		unlimitedBatch.gameObject.SetActive(false);
		// それぞれプレゼントが１件でもあったら表示
		if (data.limited_presents.Length > 0)
		{
			limitedBatch.gameObject.SetActive(true);
			if (data.limited_presents.Length > OVER_BATCH_COUNT)
			{
				limitedBatch.GetComponentInChildren<Text>().text = OVER_BATCH_STRING;
			}
			else
			{
				limitedBatch.GetComponentInChildren<Text>().text = data.limited_presents.Length.ToString();
			}
		}
		if (data.unlimited_presents.Length > 0)
		{
			unlimitedBatch.gameObject.SetActive(true);
			if (data.unlimited_presents.Length > OVER_BATCH_COUNT)
			{
				unlimitedBatch.GetComponentInChildren<Text>().text = OVER_BATCH_STRING;
			}
			else
			{
				unlimitedBatch.GetComponentInChildren<Text>().text = data.unlimited_presents.Length.ToString();
			}
		}

		// The tab with presents is turned on, and when both have presents the one already on stays
		// on. Trace: limited 3, unlimited 0, unlimited on; this else branch turns limited on and
		// unlimited off.
		if (data.limited_presents.Length > 0)
		{
			if (!unlimitedToggle.isOn)
			{
				// 限定が1件でもあれば限定をオン
				limitedToggle.isOn = true;
			}
			else
			{
				// 限定が1件でもあり、無制限が0件であれば限定をオン
				if (data.unlimited_presents.Length <= 0)
				{
					limitedToggle.isOn = true;
					unlimitedToggle.isOn = false;
				}
				else
				{
					limitedToggle.isOn = false;
				}
			}
		}
		// Mirrors the block above. Trace: limited 0, unlimited 2, limited on; the else branch
		// turns unlimited on and limited off.
		if (data.unlimited_presents.Length > 0)
		{
			if (!limitedToggle.isOn)
			{
				//非限定が1件でもあれば非限定をオン
				unlimitedToggle.isOn = true;
			}
			else
			{
				// 非限定が1件でもあり、限定が0件であれば非限定をオン
				if (data.limited_presents.Length <= 0)
				{
					unlimitedToggle.isOn = true;
					limitedToggle.isOn = false;
				}
				else
				{
					unlimitedToggle.isOn = false;
				}
			}
		}

		// With both off, for example when both lists are empty and neither was on, limited is
		// chosen unless the earlier tab was unlimited.
		if (!limitedToggle.isOn && !unlimitedToggle.isOn)
		{
			if (fromType == 2)
			{
				unlimitedToggle.isOn = true;
			}
			else
			{
				limitedToggle.isOn = true;
			}
		}
	}

	/// <summary>
	/// Redraws only when passed true, so a call with false for a tab going off does nothing.
	/// </summary>
	public void DisplayLimiteds(bool on)
	{
		if (on)
		{
			Display(data_);
		}
	}

	public void DisplayUnlimiteds(bool on)
	{
		if (on)
		{
			Display(data_);
		}
	}

	/// <summary>
	/// 受取ボタンを押したときの処理
	/// </summary>
	/// <param name="p">The p.</param>
	private void onPresentReceive(PresentModel p)
	{
		// 受取中であればスキップ
		if (_receive_now)
		{
			return;
		}
		// 受取不可能(所持数オーバー)であればスキップ
		if (p.count_limit)
		{
			return;
		}
		_receive_now = true;

		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();

		UISceneManager.Instance.StartConnect(0.5f);

		_reflesh = false;
		// Types 1, 2 and 3 are money, free stone and gacha point in __checkLimit, which are user
		// status values that must be reloaded after receiving.
		if (p.item_type_masters_id == 1 || p.item_type_masters_id == 2 || p.item_type_masters_id == 3)
		{
			_reflesh = true;
		}

		// プレゼント受取
		Debug.Log(p.id);
		// The open tab decides which present type is sent along with the present id.
		if (limitedToggle.isOn)
		{
			StartCoroutine(data_.receiveOne(AW_API_PostCreate.PostCreate.PresentType.Limited, p.id, onPresentReceiveComplete));
		}
		else
		{
			StartCoroutine(data_.receiveOne(AW_API_PostCreate.PostCreate.PresentType.Unlimited, p.id, onPresentReceiveComplete));
		}
	}

	/// <summary>
	/// プレゼント受取完了時の処理
	/// </summary>
	private void onPresentReceiveComplete()
	{
		// The checks run in order: forced update, takeover id mismatch, success (error 0),
		// maintenance (error 99), then any other error.
		UISceneManager.Instance.EndConnect();
		_receive_now = false;

		// アップデートチェック
		if(AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup){
			GameUtils.showUpdate();
		// 引き継ぎチェック
		}else if ( UserLoginManager.Instance.TakeoverID != string.Empty	&&
				   UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str ){
			GameUtils.TakeOverUpdate();
		}
		else if(data_.getErr() == 0)
		{
			UISceneManager.Instance.SetCheckpoint();
			// On success, the OK button closes the popup and reloads the list through ApiRequest,
			// which calls CompleteReload when done.
			UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessage, new PopupModel(PopupModel.TitleLabel.Info, ONE_RECEIVE_COMMENT,"", new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>(){
				{PopupModel.ComponentLabel.OkBt, (PopupController controller, PopupModel.Payload payload) =>
						{
							UISceneManager.Instance.Back(true);
							UISceneManager.Instance.StartConnect(0.5f);
							StartCoroutine(data_.ApiRequest(CompleteReload));
						}
				}
			}), true, "");
		}
		// Maintenanceフラグ
		else if(data_.getErr() == OVER_BATCH_COUNT)
		{
			GameUtils.Maintenance();
		}
		else{
			// Cleared so a later reload does not fetch the user status for a receive that failed.
			_reflesh = false;
			GameUtils.Error(data_.getErr());
		}
	}

	/// <summary>
	/// 更新時の処理
	/// </summary>
	public void CompleteReload()
	{
		// With _reflesh set, the user status is fetched first and CompleteReloadUser redraws;
		// otherwise the list is redrawn at once.
		UISceneManager.Instance.StartConnect(0.5f);

		// ユーザー情報を更新
		if (_reflesh)
		{
			StartCoroutine(UserStatusManager.Instance.ApiRequest(CompleteReloadUser));
		}
		else
		{
			Dispatch(data_);
			UISceneManager.Instance.EndConnect();
		}

	}

	/// <summary>
	/// 更新時の処理
	/// </summary>
	public void CompleteReloadUser()
	{
		UISceneManager.Instance.StartConnect(0.5f);
		// Cleared so a later single receive of another item type does not reload the status again.
		_reflesh = false;

		UserStatusManager.Instance.RefreshDisplay();
		Dispatch(data_);

		UISceneManager.Instance.EndConnect();
	}

	/// <summary>
	/// 絞り込みポップアップ表示
	/// </summary>
	public void OnAbstraction()
	{
		UISceneManager.Instance.SetCheckpoint();
		// The current _AbsType is given to the popup; OK passes payload.group1 to
		// __AbstructionTask, which stores it and redraws.
		UISceneManager.Instance.LocalTransition(UIScene.Id.PresentBoxPopup, new PopupModel(_AbsType, new Dictionary<PopupModel.ComponentLabel, System.Action<PopupModel.Payload>>(){
			{PopupModel.ComponentLabel.OkBt, (PopupModel.Payload payload) =>
				{
					__AbstructionTask(payload.group1);
				}
			}
		}), true, "");
	}

	/// <summary>
	/// 一括受取処理
	/// </summary>
	public void OnReceiveClick()
	{
		// 受取中であればスキップ
		if (_receive_now)
		{
			return;
		}
		_receive_now = true;
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();

		// Both early exits below clear _receive_now before returning, since no coroutine will run
		// to clear it.
		int BatchCount = 0;
		if (limitedToggle.isOn)
		{
			BatchCount = data_.limited_presents.Length;
		}
		else
		{
			BatchCount = data_.unlimited_presents.Length;
		}
		// プレゼントが0件だったら受取失敗
		if(BatchCount < 1)
		{
			UISceneManager.Instance.SetCheckpoint();
			UISceneManager.Instance.Transition(UIScene.Id.PopupMessage, new PopupModel(PopupModel.TitleLabel.Caution, NO_RECEIVE_COMMENT, " ", new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>(){
				{PopupModel.ComponentLabel.OkBt, (PopupController controller, PopupModel.Payload payload) =>
					{
						UISceneManager.Instance.Back(true);
					}
				}
			}), true, "");
			_receive_now = false;
			return;
		}
		// 一つでも受け取ることができなかったらスキップ
		if(!__checkAllReceive())
		{
			UISceneManager.Instance.SetCheckpoint();
			UISceneManager.Instance.Transition(UIScene.Id.PopupMessage, new PopupModel(PopupModel.TitleLabel.Caution, ALL_COUNT_OVER_COMMENT, " ", new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>(){
				{PopupModel.ComponentLabel.OkBt, (PopupController controller, PopupModel.Payload payload) =>
					{
						UISceneManager.Instance.Back(true);
					}
				}
			}), true, "");
			_receive_now = false;

			return;
		}


		UISceneManager.Instance.StartConnect(0.5f);
		if (limitedToggle.isOn)
		{
			StartCoroutine(data_.receiveAll(AW_API_PostCreate.PostCreate.PresentType.Limited, OnReceiveClickComplete));
		}
		else
		{
			StartCoroutine(data_.receiveAll(AW_API_PostCreate.PostCreate.PresentType.Unlimited, OnReceiveClickComplete));
		}
	}

	/// <summary>
	/// 一括プレゼント受取完了時の処理
	/// </summary>
	public void OnReceiveClickComplete()
	{
		// Maintenanceフラグ
		if (data_.getErr() == OVER_BATCH_COUNT)
		{
			GameUtils.Maintenance();
			return;
		}
		// アップデートチェック
		if (AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup)
		{
			GameUtils.showUpdate();
			return;
		}
		// 引き継ぎチェック
		else if (UserLoginManager.Instance.TakeoverID != string.Empty &&
				   UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str)
		{
			GameUtils.TakeOverUpdate();
			return;
		}

		// Example: 10 presents here, 3 left after the reload, so 7 were received.
		if (limitedToggle.isOn)
		{
			_tmpPresentCount = data_.limited_presents.Length;
		}
		else
		{
			_tmpPresentCount = data_.unlimited_presents.Length;
		}

		// プレゼントが0件だったら受取失敗
		if (_tmpPresentCount < 1)
		{
			UISceneManager.Instance.SetCheckpoint();
			UISceneManager.Instance.Transition(UIScene.Id.PopupMessage, new PopupModel(PopupModel.TitleLabel.Caution, NO_RECEIVE_COMMENT, " ", new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>(){
				{PopupModel.ComponentLabel.OkBt, (PopupController controller, PopupModel.Payload payload) =>
					{
						UISceneManager.Instance.Back(true);
					}
				}
			}), true, "");
			_receive_now = false;
			return;
		}

		_tmpAllReceiveErr = data_.getErr();

		// Reloads the lists so CompleteReloadByAll can compare lengths.
		StartCoroutine(data_.ApiRequest(CompleteReloadByAll));
	}

	/// <summary>
	/// 更新時の処理
	/// </summary>
	public void CompleteReloadByAll()
	{
		// Maintenanceフラグ
		if (data_.getErr() == OVER_BATCH_COUNT)
		{
			GameUtils.Maintenance();
			return;
		}
		// アップデートチェック
		if (AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup)
		{
			GameUtils.showUpdate();
			return;
		}
		// 引き継ぎチェック
		if (UserLoginManager.Instance.TakeoverID != string.Empty &&
				   UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str)
		{
			GameUtils.TakeOverUpdate();
			return;
		}

		int receiveCount = 0;
		if (limitedToggle.isOn)
		{
			// Example: _tmpPresentCount 10 with 3 remaining gives 7.
			receiveCount = _tmpPresentCount - data_.limited_presents.Length;
		}
		else
		{
			receiveCount = _tmpPresentCount - data_.unlimited_presents.Length;
		}

		bool isErr = false;
		// Shows the failure popup only when receiveAll reported an error and nothing left the
		// list; a partial success falls through to the reload's own error code.
		if (_tmpAllReceiveErr != 0 && receiveCount == 0)
		{
			isErr = true;
		}

		string msg;
		UISceneManager.Instance.EndConnect();
		_receive_now = false;
		if (isErr)
		{
			// 受取失敗
			UISceneManager.Instance.SetCheckpoint();
			UISceneManager.Instance.Transition(UIScene.Id.PopupMessage, new PopupModel(PopupModel.TitleLabel.Caution, ERR_RECEIVE_COMMENT, " ", new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>(){
				{PopupModel.ComponentLabel.OkBt, (PopupController controller, PopupModel.Payload payload) =>
					{
						UISceneManager.Instance.Back(true);
					}
				}
			}), true, "");
		}
		else if (data_.getErr() == 0)
		{
			msg = string.Format(ALL_RECEIVE_COMMENT, receiveCount);
			// Example: 7 of 10 received gives NOT_RECEIVE_COMMENT with 7 and 3; if all 10 were
			// received, ALL_RECEIVE_COMMENT with 10 stays.
			if (receiveCount != _tmpPresentCount)
			{
				msg = string.Format(NOT_RECEIVE_COMMENT, receiveCount, _tmpPresentCount - receiveCount);
			}
			UISceneManager.Instance.SetCheckpoint();
			UISceneManager.Instance.Transition(UIScene.Id.PopupMessage, new PopupModel(PopupModel.TitleLabel.Info, msg, " ", new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>(){
				{PopupModel.ComponentLabel.OkBt, (PopupController controller, PopupModel.Payload payload) =>
					{
						UISceneManager.Instance.Back(true);
						// Forces a user status reload, since a bulk receive can include money,
						// stones or gacha points.
						_reflesh = true;
						CompleteReload();
					}
				}
			}), true, "");
		}
		else{
			GameUtils.Error(data_.getErr());
		}
	}


	private void __AbstructionTask(int type)
	{
		// Stores the filter before redrawing, because Display reads _AbsType through
		// __CheckAbstruction.
		_AbsType = type;
		Display(data_);
	}


	private bool __CheckAbstruction(PresentModel p)
	{
		// Returns true when the present should be hidden. Case 1 keeps type 4, case 2 keeps types
		// 6–11, 13 and 14, case 3 keeps 1, case 4 keeps 3 and case 5 keeps 2; any other _AbsType
		// hides nothing.
		bool ret = false;
		switch(_AbsType)
		{
			// 絞り込みなし
			case 0:
				ret = false;
				break;
			// カード
			case 1:
				if (p.item_type_masters_id != 4)
				{
					ret = true;
				}
				break;
			// 道具
			case 2:
				if (p.item_type_masters_id != 6
					&& p.item_type_masters_id != 7
					&& p.item_type_masters_id != 8
					&& p.item_type_masters_id != 9
					&& p.item_type_masters_id != 10
					&& p.item_type_masters_id != 11
					&& p.item_type_masters_id != 13
					&& p.item_type_masters_id != 14
					)
				{
					ret = true;
				}
				break;
			// お金
			case 3:
				if (p.item_type_masters_id != 1)
				{
					ret = true;
				}
				break;
			// ガチャポイント
			case 4:
				if (p.item_type_masters_id != 3)
				{
					ret = true;
				}
				break;
			// 無償石
			case 5:
				if (p.item_type_masters_id != 2)
				{
					ret = true;
				}
				break;
		}
		return ret;
	}

	private void __checkLimit(PresentModel present)
	{
		// Types outside the switch keep a cap of 0 and a held count of 0, so any positive quantity
		// marks them as over the cap.
		int maxCount = 0;
		int holdCount = 0;
		switch (present.item_type_masters_id)
		{
			// お金
			case 1:
				maxCount = 999999999;
				holdCount = UserStatusManager.Instance.UserStatusModel.Money;
				break;
			// 無償石
			case 2:
				maxCount = 100000;
				holdCount = UserStatusManager.Instance.UserStoneModel.freeStone;
				break;
			// ガチャポイント
			case 3:
				maxCount = 100000;
				holdCount = UserStatusManager.Instance.UserStatusModel.GachaPoint;
				break;
			// カード
			case 4:
				maxCount = UserStatusManager.Instance.UserStatusModel.CardMaxNumber;
				holdCount = data_.UserCardCount;
				break;
			// 魔装
			case 5:
				maxCount = UserStatusManager.Instance.UserStatusModel.enhanced_armament_max_number;
				holdCount = data_.UserEACount;
				break;
			// 所持上限9999の道具
			case 7:
			case 8:
			case 9:
				maxCount = 9999;
				holdCount = __getUserItemCount(present.item_type_masters_id, present.masters_id);
				break;
			// 所持上限99999の道具
			case 6:
			case 10:
			case 11:
			case 13:
			case 14:
				maxCount = 99999;
				holdCount = __getUserItemCount(present.item_type_masters_id, present.masters_id);
				break;
			case 12:
				// Held count is taken as 0, so only a quantity above 99999 sets the flag.
				maxCount = 99999;
				holdCount = 0;
				break;
		}
		// Example: holding 999,999,000 money and receiving 1,000 gives 1,000,000,000, which is
		// above 999,999,999, so count_limit becomes true.
		int preHoldCount = holdCount + present.quantity;
		if (preHoldCount > maxCount)
		{
			present.count_limit = true;
		}
		else
		{
			present.count_limit = false;
		}
	}

	private int __getUserItemCount(int itemType, int mastersId)
	{
		// Returns 0 when there is no item list, when the type has no dictionary, or when the id is
		// absent.
		if (data_.user_items == null)
		{
			return 0;
		}
		Dictionary<int, D.UserItemList.ItemBase> items = data_.user_items.getItem(itemType);
		if (items != null && items.ContainsKey(mastersId))
		{
			return items[mastersId].count;
		}
		return 0;
	}

	private bool __checkAllReceive()
	{
		PresentModel[] cPresents;

		if (limitedToggle.isOn)
		{
			cPresents = data_.limited_presents;
		}
		else
		{
			cPresents = data_.unlimited_presents;
		}

		bool isReceive = false;

		// A null array, like an empty one, returns false.
		if ( cPresents != null )
		{
			foreach (var p in cPresents)
			{
				if (!p.count_limit)
				{
					isReceive = true;
				}
			}
		}
		return isReceive;
	}
}
