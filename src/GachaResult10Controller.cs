/*
 * Shows the result screen of a multi-card gacha draw and runs the "draw again" flow from it.
 * Dispatch stores the result model in temp_data and routes by gacha type (normal, step-up or box)
 * to a Display variant. That variant resets and sets the free and limit badges and the Continue
 * button, binds long-tap handlers to each card icon, flags cards whose id is below 1, then hands
 * rendering to the view. OnClickOnceAgain reuses temp_data to run the matching payment check, work
 * out the pull count, check the card cap and fill the confirm dialog. OnClickConfirmOkButton
 * checks the close date and starts temp_data's API request, whose callback moves to the production
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using AW_GameDefine;

/// <summary>
/// Serves as both controller and view for GachaResultListModel. It holds the serialized UI
/// references the Display variants and confirm-dialog builders write into, and every click handler
/// depends on Dispatch having run first.
/// </summary>
public class GachaResult10Controller : Controller<GachaResultListModel>, IView<GachaResultListModel>
{

	public GachaResult10View view;
	/// <summary>
	/// Last model passed to Dispatch. OnClickOnceAgain, the confirm builders, ClosePopup,
	/// IsOverCardMaxNumber and the transition handlers all read gacha_model, items or user_cards
	/// from it, so it must be set before any click arrives.
	/// </summary>
	private GachaResultListModel temp_data;

	public Text OverText;
	public Button Continue;

	/// <summary>
	/// Limit shows the remaining continuation count in its child Text, LimitTxt is shown when that
	/// count is used up or a step-up has ended, and FreeTxt is shown while a free continuous draw
	/// remains.
	/// </summary>
	public GameObject Limit;
	public Image LimitTxt;
	public Image FreeTxt;

	/// <summary>
	/// Confirm dialog parts, filled by SetConfirmDialog_, __SetConfirmDialogStepUp or
	/// __SetConfirmDialogBox and hidden by each Display variant and by both confirm buttons.
	/// </summary>
	public GameObject confirmDialog;
	public Text confirmName;
	public Text confirmText;
	public Text confirmSpendItem;
	public Text confirmPossession;

	/// <summary>
	/// Navigation component found by hierarchy path in OnEnable. The OK action of the
	/// stone-shortage popup uses it to jump to the shop.
	/// </summary>
	private NavigateTo shopToggle_;

	public GachaResult10Controller()
	{
	}

	void OnEnable()
	{
		// The lookup runs only while the field is still null. If the object at that path is not
		// found, the field stays null and the search is tried again on the next enable.
		if (shopToggle_ == null) {
			GameObject shopToggleObj = GameObject.Find ("_GAMEUI/Canvas/UISceneManager/Navigation bar/GameObject/Button 5");
			if (shopToggleObj != null) {
				shopToggle_ = shopToggleObj.GetComponent<NavigateTo> ();
			}
		}
	}

	/// <summary>
	/// Keeps the model before branching, so temp_data is replaced even for a type id none of the
	/// three cases match; in that case the UI is left as it was.
	/// </summary>
	public override void Dispatch(GachaResultListModel data)
	{
		temp_data = data;

		switch (data.gacha_model.gacha_type_master_id) {
		case (int)GameDefine.GachaTypeMasterIds.NORMAL:
			Display (data);
			break;
		case (int)GameDefine.GachaTypeMasterIds.STEP_UP:
			DisplayStepUp (data);
			break;
		case (int)GameDefine.GachaTypeMasterIds.BOX:
			DisplayBox (data);
			break;
		}
	}

	/// <summary>
	/// Result display for a normal gacha. All badges, the over-possession text and the Continue
	/// button are reset first because the same controller is reused across draws and would
	/// otherwise keep the previous result's state.
	/// </summary>
	public void Display(GachaResultListModel data)
	{
		//フリー期間かをチェック.
		Limit.SetActive (false);
		LimitTxt.gameObject.SetActive (false);
		FreeTxt.gameObject.SetActive (false);

		OverText.gameObject.SetActive (false);

		//	price gage
		bool free = false;
		Continue.interactable = true;

		// Free continuous draws are counted per day. With no play_data the use count is 0, so any
		// positive free count marks the draw free. Example: continuity_free_count 1 and
		// todays_continuity_use_count 0 gives free = true and shows FreeTxt.
		if (data.gacha_model.gacha_master.continuity_free_count > 0) {
			int use_count = 0;
			if (data.gacha_model.play_data != null) {
				use_count = data.gacha_model.play_data.todays_continuity_use_count;
			} else {
				use_count = 0;
			}

			if (use_count < data.gacha_model.gacha_master.continuity_free_count) {
				free = true;
				FreeTxt.gameObject.SetActive (true);

			}
		}

		// A limit of zero or less skips the whole block, leaving Continue enabled and both limit
		// badges hidden. Example: limit 5 and continue_use_count 3 shows Limit with "2"; at 5 or
		// more Continue is disabled and LimitTxt shown instead.
		if( data.gacha_model.gacha_master.continuity_limit_count > 0 ){
			if( data.gacha_model.play_data.continue_use_count >= data.gacha_model.gacha_master.continuity_limit_count ){
				Continue.interactable = false;
				LimitTxt.gameObject.SetActive (true);
			}else{
				Limit.SetActive (true);
				Text txt = Limit.GetComponentInChildren<Text> ();
				int link = data.gacha_model.gacha_master.continuity_limit_count - data.gacha_model.play_data.continue_use_count;
				txt.text = link.ToString ();
			}
		}

		// The id is copied into a loop-local variable so each lambda captures its own card.
		// RemoveAllListeners stops handlers from earlier dispatches stacking on the reused icons.
		// This indexes view.icons by item position, so it needs at least as many icons as items.
		for (int i = 0; i < data.items.Length; i++) {
			var user_card_id = data.items [i].user_cards_id;
			var longtap = view.icons [i].GetComponent<LongTap> ();
			longtap.OnLongTap.RemoveAllListeners ();
			longtap.OnLongTap.AddListener (() => OnLongTap (user_card_id));
		}

		// The free flag is passed along so the view can render the price for the next draw as
		// free.
		view.Display (data, free);

		//キャラ所持限界を超えたかチェック
		bool isOverPossessionLimitChara = false;
		// One card with user_cards_id below 1 is enough to show OverText. OnLongTap treats the
		// same ids by showing OverCardDetail instead of the character details.
		foreach (var item in data.items) {
			if (item.user_cards_id < 1) {
				isOverPossessionLimitChara = true;
				break;
			}
		}
		if (isOverPossessionLimitChara) {
			OverText.gameObject.SetActive (true);
		}

		// Hidden last so a confirm dialog left open from an earlier draw is closed whenever a new
		// result is shown.
		confirmDialog.SetActive (false);
	}

	/// <summary>
	/// Step-up result display. It has no free or remaining-count badge, so free is always false
	/// here. Continue is disabled only after the final step when after_final_step_type is 1.
	/// </summary>
	public void DisplayStepUp(GachaResultListModel data)
	{
		//フリー期間かをチェック.
		Limit.SetActive (false);
		LimitTxt.gameObject.SetActive (false);
		FreeTxt.gameObject.SetActive (false);

		OverText.gameObject.SetActive (false);

		//	price gage
		bool free = false;
		Continue.interactable = true;

		int use_count = 0;
		bool reGacha = false;

		//	現在まで引いた回数を取得.
		if (data.gacha_model.play_data != null) {
			// With no play_data the step count stays 0, i.e. the first step.
			use_count = data.gacha_model.play_data.use_count;
		}

		//	もう一度まわせる回数をチェック.
		if (use_count >= data.gacha_model.step_gacha_master.max_count
		   && data.gacha_model.step_gacha_master.after_final_step_type == 1) {
			// Example: max_count 5, use_count 5 and after_final_step_type 1 disable Continue and
			// show LimitTxt. With any other after_final_step_type the button stays enabled.
			reGacha = true;
		}

		if (reGacha) {
			Continue.interactable = false;
			LimitTxt.gameObject.SetActive (true);
		}

		for (int i = 0; i < data.items.Length; i++) {
			var user_card_id = data.items [i].user_cards_id;
			var longtap = view.icons [i].GetComponent<LongTap> ();
			longtap.OnLongTap.RemoveAllListeners ();
			longtap.OnLongTap.AddListener (() => OnLongTap (user_card_id));
		}

		view.Display (data, free);

		//キャラ所持限界を超えたかチェック
		bool isOverPossessionLimitChara = false;
		foreach (var item in data.items) {
			if (item.user_cards_id < 1) {
				isOverPossessionLimitChara = true;
				break;
			}
		}
		if (isOverPossessionLimitChara) {
			OverText.gameObject.SetActive (true);
		}

		confirmDialog.SetActive (false);
	}

	/// <summary>
	/// Box gacha result display. It follows the same steps as Display but reads the free and limit
	/// counts from box_gacha_master.
	/// </summary>
	public void DisplayBox(GachaResultListModel data)
	{
		//フリー期間かをチェック.
		Limit.SetActive (false);
		LimitTxt.gameObject.SetActive (false);
		FreeTxt.gameObject.SetActive (false);

		OverText.gameObject.SetActive (false);

		//	price gage
		bool free = false;
		Continue.interactable = true;

		// Same per-day free rule as the normal gacha: a missing play_data counts as zero uses.
		if (data.gacha_model.box_gacha_master.continuity_free_count > 0) {
			int use_count = 0;
			if (data.gacha_model.play_data != null) {
				use_count = data.gacha_model.play_data.todays_continuity_use_count;
			} else {
				use_count = 0;
			}

			if (use_count < data.gacha_model.box_gacha_master.continuity_free_count) {
				free = true;
				FreeTxt.gameObject.SetActive (true);
			}
		}

		// Same remaining-count rule as the normal gacha, taken from box_gacha_master.
		if( data.gacha_model.box_gacha_master.continuity_limit_count > 0 ){
			if( data.gacha_model.play_data.continue_use_count >= data.gacha_model.box_gacha_master.continuity_limit_count ){
				Continue.interactable = false;
				LimitTxt.gameObject.SetActive (true);
			}else{
				Limit.SetActive (true);
				Text txt = Limit.GetComponentInChildren<Text> ();
				int link = data.gacha_model.box_gacha_master.continuity_limit_count - data.gacha_model.play_data.continue_use_count;
				txt.text = link.ToString ();
			}
		}

		// Rebinds each icon's long-tap to its own card id, replacing earlier listeners.
		for (int i = 0; i < data.items.Length; i++) {
			var user_card_id = data.items [i].user_cards_id;
			var longtap = view.icons [i].GetComponent<LongTap> ();
			longtap.OnLongTap.RemoveAllListeners ();
			longtap.OnLongTap.AddListener (() => OnLongTap (user_card_id));
		}

		view.Display (data, free);

		//キャラ所持限界を超えたかチェック
		bool isOverPossessionLimitChara = false;
		foreach (var item in data.items) {
			if (item.user_cards_id < 1) {
				isOverPossessionLimitChara = true;
				break;
			}
		}
		if (isOverPossessionLimitChara) {
			OverText.gameObject.SetActive (true);
		}

		// Closes any confirm dialog left from a previous result.
		confirmDialog.SetActive (false);

	}

	//もう一度引く.
	public void OnClickOnceAgain()
	{
		// Each stage returns on failure, so the confirm dialog is only reached after payment, pull
		// count and card cap all pass. The sound plays even when a later stage fails.
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton ();

		//支払い処理をチェック
		var paymentCheck = false;
		// A type id none of the cases match leaves paymentCheck false and takes the shortage path
		// below.
		switch (temp_data.gacha_model.gacha_type_master_id) {
		case (int)GameDefine.GachaTypeMasterIds.NORMAL:
			paymentCheck = __paymentCheckNormal (temp_data.gacha_model,AW_API_PostCreate.PostCreate.GashPlayType.Continue);
			break;
		case (int)GameDefine.GachaTypeMasterIds.STEP_UP:
			paymentCheck = __paymentCheckStepUp (temp_data.gacha_model);
			break;
		case (int)GameDefine.GachaTypeMasterIds.BOX:
			paymentCheck = __paymentCheckBox (temp_data.gacha_model,AW_API_PostCreate.PostCreate.GashPlayType.Continue);
			break;
		}

		//支払いで失敗したのでダイアログ表示.
		if (!paymentCheck) {
			// The listener is added before Back so ClosePopup runs once this screen's back
			// transition ends, and only then opens the shortage popup.
			UISceneManager.Instance.OnTransitionEnd.AddListener (ClosePopup);
			UISceneManager.Instance.Back ();
			return;
		}

		//ガシャデータ.
		int pullNum = 0;
		// pullNum is the card count the next draw would add. Normal and box draws take it from
		// their master's continuity_lottery_count, and step-up takes it from the step row for the
		// current use_count.
		if( temp_data.gacha_model.gacha_type_master_id == 1 ){
			//  通常ガシャ
			pullNum = temp_data.gacha_model.gacha_master.continuity_lottery_count;
		}else if( temp_data.gacha_model.gacha_type_master_id == 2 ){
			int use_count = 0;
			if( temp_data.gacha_model.play_data != null ){
				use_count = temp_data.gacha_model.play_data.use_count;
			}
			
			//	現在まで引いた回数を整数で表記したコスト取得
			var step_master = temp_data.gacha_model.step_gacha_master.getGachaGroupData(use_count);
			// A missing step row reports error 6 and stops without opening a dialog.
			if( step_master == null ){
				GameUtils.Error (6);
				return;
			}

			pullNum = step_master.continuity_lottery_count;
		}else if( temp_data.gacha_model.gacha_type_master_id == 3 ){
			// 神器ガシャ
			pullNum = temp_data.gacha_model.box_gacha_master.continuity_lottery_count;
		}

		// Zero or a negative count, including a type id that matched none of the branches, reports
		// error 9999 and stops.
		if( pullNum <= 0){
			GameUtils.Error (9999);
			return;
		}

		//カード所持枠オーバー
		if (IsOverCardMaxNumber(pullNum)) {
			// The card cap is checked after payment and pull count, so a user who cannot pay sees
			// the shortage popup first.
			ShowDialogOverCardMaxNumber ();
			return;
		}

		//支払い情報を入れて確認ダイアログ.
		switch (temp_data.gacha_model.gacha_type_master_id) {
		case (int)GameDefine.GachaTypeMasterIds.NORMAL:
			SetConfirmDialog_ (AW_API_PostCreate.PostCreate.GashPlayType.Continue);
			break;
		case (int)GameDefine.GachaTypeMasterIds.STEP_UP:
			__SetConfirmDialogStepUp ();
			break;
		case (int)GameDefine.GachaTypeMasterIds.BOX:
			__SetConfirmDialogBox ();
			break;
		}
	}

	/// <summary>
	/// Removes itself first so it fires only once per back transition. It then picks the popup from
	/// the resource type of whichever master is set.
	/// </summary>
	void ClosePopup(UIScene s){
		UISceneManager.Instance.OnTransitionEnd.RemoveListener (ClosePopup);

		// Only a normal gacha has gacha_master; step-up and box gachas keep the spend resource in their own master.
		var m = temp_data.gacha_model;
		var paymentType = m.gacha_master != null ? m.gacha_master.resource_spend__item_type_masters_id
			: m.step_gacha_master != null ? m.step_gacha_master.resource_spend__item_type_masters_id : m.box_gacha_master.resource_spend__item_type_masters_id;
		// A stone shortage gets a question popup that offers the shop; every other resource gets a
		// close-only popup.
		if (paymentType == (int)GameDefine.GachaResourceSpendItemTypeMasterIds.STONE) {
			ShowDialogNotEnoughSpendStone ();
		} else {
			ShowDialogNotEnoughSpend ();
		}
	}

	/// <summary>
	/// Out-of-period popup. Its close action goes back and then transitions to the gacha scene, so
	/// the user leaves this result screen instead of returning to it.
	/// </summary>
	void ShowDialogOutPeriod()
	{
		UISceneManager t = UISceneManager.Instance;

		//	モーダルプレハブ
		UIScene.Id x = UIScene.Id.PopupMessageClose;

		//	タイトル
		PopupModel.TitleLabel y = PopupModel.TitleLabel.ATTENTION;
		string m = "期間外です";
		string s = " ";

		var actions = new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>();

		//	中央ボタンを生成する場合
		actions.Add (
			PopupModel.ComponentLabel.CloseBt,
			(c, p) => {
				UISceneManager.Instance.Back ();
				// The true argument and empty string are passed through to Transition exactly as
				// in the other popup calls here.
				UISceneManager.Instance.Transition (UIScene.Id.Gacha, null, true, string.Empty);
			}
		);
			
		t.LocalTransition (x, new PopupModel (y, m, s, actions), true, string.Empty);
	}

	/// <summary>
	/// Callback handed to temp_data.ApiRequest. It ends the connecting indicator started in
	/// OnClickConfirmOkButton and opens GachaProduction with the same temp_data.
	/// </summary>
	public void CallBackGachaGet(){
		UISceneManager.Instance.EndConnect ();
		UISceneManager.Instance.LocalTransition (UIScene.Id.GachaProduction, temp_data);
	}

	/// <summary>
	/// Close-only shortage popup used for every resource except stones. Its button just pops the
	/// popup.
	/// </summary>
	void ShowDialogNotEnoughSpend()
	{
		UISceneManager t = UISceneManager.Instance;

		//	モーダルプレハブ
		UIScene.Id x = UIScene.Id.PopupMessageClose;

		//	タイトル
		PopupModel.TitleLabel y = PopupModel.TitleLabel.ATTENTION;
		string m = "必要数に達していません";
		string s = " ";

		var actions = new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>();

		//	中央ボタンを生成する場合
		actions.Add (
			PopupModel.ComponentLabel.CloseBt,
			(c, p) => { 
				UISceneManager.Instance.Back ();
			}
		);


		t.LocalTransition (x, new PopupModel (y, m, s, actions), true, string.Empty);
	}

	/// <summary>
	/// Stone shortage popup with two buttons. OK pops the popup, sets a checkpoint and then
	/// switches to ShopBuyItem through shopToggle_, which OnEnable must have found. Cancel just
	/// pops the popup.
	/// </summary>
	void ShowDialogNotEnoughSpendStone()
	{
		UISceneManager t = UISceneManager.Instance;

		//	モーダルプレハブ
		UIScene.Id x = UIScene.Id.PopupMessageQuestion;

		//	タイトル
		PopupModel.TitleLabel y = PopupModel.TitleLabel.ATTENTION;
		string m = "必要数に達していません";
		string s = "ショップに移動しますか？";

		var actions = new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>();

		//	中央ボタンを生成する場合
		actions.Add (
			PopupModel.ComponentLabel.OkBt,
			(c, p) => {
				UISceneManager.Instance.Back ();
				// The checkpoint is set after Back and before the shop switch.
				UISceneManager.Instance.SetCheckpoint ();
				shopToggle_.ToggleNavigateSwitchToggleFromScript (UIScene.Id.ShopBuyItem, null, true, string.Empty, true, false);
			}
		);
		actions.Add (
			PopupModel.ComponentLabel.CancelBt,
			(c, p) => { 
				UISceneManager.Instance.Back ();
			}
		);

		t.LocalTransition (x, new PopupModel (y, m, s, actions), true, string.Empty);
	}

	//通常ガシャ支払い処理をチェック.
	private bool __paymentCheckNormal(GachaTopModel data,AW_API_PostCreate.PostCreate.GashPlayType type)
	{
		//フリー回数がチェック
		bool free = false;
		// Returns true as soon as one way to pay succeeds, tried in order: free draw, ticket item,
		// then the spend resource. Single plays use free_count and todays_use_count; continuous
		// plays use the continuity counts. With no play_data, any positive free count counts as
		// free.
		if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single) {
			if (data.gacha_master.free_count > 0) {
				if (data.play_data != null) {
					if (data.play_data.todays_use_count < data.gacha_master.free_count) {
						free = true;
					}
				} else {
					free = true;
				}
			}
		} else if (data.gacha_master.continuity_free_count > 0) {
			if (data.play_data != null) {
				if (data.play_data.todays_continuity_use_count < data.gacha_master.continuity_free_count) {
					free = true;
				}
			} else {
				free = true;
			}
		}

		//フリー判定ならチェック終了.
		if (free) {
			return true;
		}

		//アイテムでまわせるかチェック.
		if( type == AW_API_PostCreate.PostCreate.GashPlayType.Single ){
			// A ticket is enough when the held count covers the item cost for this play type. A
			// null ticket falls through to the resource check.
			if (data.gacha_master.single_user_item != null && data.gacha_master.single_user_item.possession_number >= data.gacha_master.item_spend_value) {
				return true;
			}
		}else{
			if (data.gacha_master.continue_user_item != null && data.gacha_master.continue_user_item.possession_number >= data.gacha_master.continuity_item_spend_value) {
				return true;
			}
		}

		//	マスタの価格.
		var campaign = AW_GameInfoManager.GameInfoManager.Instance.getGachaCampaign (
			UserStatusManager.Instance.UserStatusModel.Level );

		// The resource id is read before the price is worked out and decides which balance is
		// compared below.
		var payment = data.gacha_master.resource_spend__item_type_masters_id;
		int price = 0;
		if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single) {
			// -1 marks "no first-time price yet". With first_flag 1 the first-time value replaces
			// it, and only a negative value then falls back to the regular spend_value; a
			// first-time value of 0 is kept.
			price = -1;
			//初回購入の判定
			if (data.first_flag == 1) {
				//初回金額が設定されているか?
				price = data.gacha_master.first_time_spend_value;
			}

			if( price < 0 ){
				price = data.gacha_master.spend_value;
			}
		} else {
			// The same first-time fallback for continuous plays, using continuity_first_flag and
			// the continuity prices.
			price = -1;
			//初回購入の判定
			if (data.continuity_first_flag == 1) {
				//初回金額が設定されているか?
				price = data.gacha_master.first_time_continuity_spend_value;
			}

			if( price < 0 ){
				price = data.gacha_master.continuity_spend_value;
			}
		}

		//フレンドポイント→キャンペーン存在チェック
		if (data.gacha_master.resource_spend__item_type_masters_id == (int)GameDefine.GachaResourceSpendItemTypeMasterIds.FRIENDSHIP_POINT
			&& campaign != null
			&& campaign.ContainsKey (AW_GameDefine.GameDefine.CampaignType.GachaFreePoint)) {

			// The campaign value is a percentage and the result is rounded half up. Example: price
			// 200 at 50 gives 100.5, which becomes 100. Price 1 at 30 gives 0.8, which becomes 0
			// and is raised to 1, so a campaign never makes the draw free.
			price = (int)(price * campaign [AW_GameDefine.GameDefine.CampaignType.GachaFreePoint] / 100.0f + 0.5f);
			if (price < 1) {
				price = 1;
			}
		}

		//コストの現在量をチェック.
		int possessionValue = 0;
		// Picks the balance for the resource type. Stones add free and paid stones. A missing
		// event point, or a type matching no case, leaves 0, so any positive price fails while a
		// price of 0 passes.
		switch (payment) {
		case (int)GameDefine.GachaResourceSpendItemTypeMasterIds.MONEY:
			possessionValue = UserStatusManager.Instance.UserStatusModel.Money;

			break;
		case (int)GameDefine.GachaResourceSpendItemTypeMasterIds.STONE:
			possessionValue = UserStatusManager.Instance.UserStoneModel.freeStone + UserStatusManager.Instance.UserStoneModel.paidStone;
			break;
		case (int)GameDefine.GachaResourceSpendItemTypeMasterIds.FRIENDSHIP_POINT:
			possessionValue = UserStatusManager.Instance.UserStatusModel.gacha_point;
			break;
		case (int)GameDefine.GachaResourceSpendItemTypeMasterIds.EVENT_POINT:
			if (data.gacha_master.ev_point != null) {
				possessionValue = data.gacha_master.ev_point.now_point;
			} else {
				possessionValue = 0;
			}
			break;
		}
		
		//コストの現在量と比較してガシャ&コスト量を切り替え.
		if (possessionValue >= price ) {
			//ガシャ実行.
			return true;
		}

		// Reached only when free draws, tickets and the balance all fall short.
		return false;
	}

	//ステップアップガシャ支払い処理をチェック.
	private bool __paymentCheckStepUp(GachaTopModel data)
	{
		//キャンペーンデータ.
		var campaign = AW_GameInfoManager.GameInfoManager.Instance.getGachaCampaign (
			UserStatusManager.Instance.UserStatusModel.Level );

		// Step-up check. It has no free or ticket stage, and the price is the current step's
		// spend_value.
		int use_count = 0;

		//	現在まで引いた回数を取得.
		if (data.play_data != null) {
			use_count = data.play_data.use_count;
		}
		//	現在まで引いた回数を整数で表記したコスト取得
		var step_master = data.step_gacha_master.getGachaGroupData(use_count);
		if( step_master == null ){
			GameUtils.Error (6);
			// A missing step row reports error 6 and counts as a failed payment, so
			// OnClickOnceAgain also opens the shortage popup.
			return false;
		}

		//	マスタの価格.
		var payment = data.step_gacha_master.resource_spend__item_type_masters_id;
		// The step price is compared as-is.
		var price = step_master.spend_value;
		
		//コストの現在量をチェック.
		int possessionValue = 0;
		// Same balance rules as the normal check, with the event point read from
		// step_gacha_master.
		switch (payment) {
		case (int)GameDefine.GachaResourceSpendItemTypeMasterIds.MONEY:
			possessionValue = UserStatusManager.Instance.UserStatusModel.Money;
			break;
		case (int)GameDefine.GachaResourceSpendItemTypeMasterIds.STONE:
			possessionValue = UserStatusManager.Instance.UserStoneModel.freeStone + UserStatusManager.Instance.UserStoneModel.paidStone;
			break;
		case (int)GameDefine.GachaResourceSpendItemTypeMasterIds.FRIENDSHIP_POINT:
			possessionValue = UserStatusManager.Instance.UserStatusModel.gacha_point;
			break;
		case (int)GameDefine.GachaResourceSpendItemTypeMasterIds.EVENT_POINT:
			if (data.step_gacha_master.ev_point != null) {
				possessionValue = data.step_gacha_master.ev_point.now_point;
			} else {
				possessionValue = 0;
			}
			break;
		}
		
		//コストの現在量と比較してガシャ&コスト量を切り替え.
		if (possessionValue >= price) {
			//ガシャ実行.
			return true;
		}
		return false;
	}


	//神器ガシャ支払い処理をチェック.
	private bool __paymentCheckBox(GachaTopModel data,AW_API_PostCreate.PostCreate.GashPlayType type)
	{
		//フリー回数がチェック
		bool free = false;
		// Box check, in the same order as the normal check: free draw, ticket, then resource.
		if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single) {
			if (data.box_gacha_master.free_count > 0) {
				if (data.play_data != null) {
					if (data.play_data.todays_use_count < data.box_gacha_master.free_count) {
						free = true;
					}
				} else {
					free = true;
				}
			}
		} else if (data.box_gacha_master.continuity_free_count > 0) {
			if (data.play_data != null) {
				if (data.play_data.todays_continuity_use_count < data.box_gacha_master.continuity_free_count) {
					free = true;
				}
			} else {
				free = true;
			}
		}

		//フリー判定ならチェック終了.
		if (free) {
			return true;
		}

		//アイテム所持判定
		if( type == AW_API_PostCreate.PostCreate.GashPlayType.Single ){
			// Ticket check against the box master's item costs for the play type.
			if (data.box_gacha_master.single_user_item != null && data.box_gacha_master.single_user_item.possession_number >= data.box_gacha_master.item_spend_value) {
				return true;
			}
		}else{
			if (data.box_gacha_master.continue_user_item != null && data.box_gacha_master.continue_user_item.possession_number >= data.box_gacha_master.continuity_item_spend_value) {
				return true;
			}
		}

		//キャンペーンデータ.
		var campaign = AW_GameInfoManager.GameInfoManager.Instance.getGachaCampaign (
			UserStatusManager.Instance.UserStatusModel.Level );

		//	マスタの価格.
		var payment = data.box_gacha_master.resource_spend__item_type_masters_id;
		int price;
		// Unlike the normal check, the regular price is the default and the first-time price
		// applies only when the flag is 1 and the first-time value is above 0. Example:
		// continuity_spend_value 300, first-time value 0 and flag 1 keep 300.
		if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single) {
			price = data.box_gacha_master.spend_value;
			if (data.first_flag == 1 && data.box_gacha_master.first_time_spend_value > 0) {
				//初回購入の判定
				//初回金額が設定されているか?
				price = data.box_gacha_master.first_time_spend_value;

			}
		} else {
			price = data.box_gacha_master.continuity_spend_value;
			if (data.continuity_first_flag == 1 && data.box_gacha_master.first_time_continuity_spend_value > 0) {
				//初回購入の判定
				//初回金額が設定されているか?
				price = data.box_gacha_master.first_time_continuity_spend_value;

			}
		}

		//フレンドポイント→キャンペーン存在チェック
		if (data.box_gacha_master.resource_spend__item_type_masters_id == (int)GameDefine.GachaResourceSpendItemTypeMasterIds.FRIENDSHIP_POINT
			&& campaign != null
			&& campaign.ContainsKey (AW_GameDefine.GameDefine.CampaignType.GachaFreePoint)) {

			// Same percentage scaling with half-up rounding and a floor of 1 as the normal check.
			price = (int)(price * campaign [AW_GameDefine.GameDefine.CampaignType.GachaFreePoint] / 100.0f + 0.5f);
			if (price < 1) {
				price = 1;
			}
		}

		//コストの現在量をチェック.
		int possessionValue = 0;
		// Same balance rules, with the event point read from box_gacha_master.
		switch (payment) {
		case (int)GameDefine.GachaResourceSpendItemTypeMasterIds.MONEY:
			possessionValue = UserStatusManager.Instance.UserStatusModel.Money;
			break;
		case (int)GameDefine.GachaResourceSpendItemTypeMasterIds.STONE:
			possessionValue = UserStatusManager.Instance.UserStoneModel.freeStone + UserStatusManager.Instance.UserStoneModel.paidStone;
			break;
		case (int)GameDefine.GachaResourceSpendItemTypeMasterIds.FRIENDSHIP_POINT:
			possessionValue = UserStatusManager.Instance.UserStatusModel.gacha_point;
			break;
		case (int)GameDefine.GachaResourceSpendItemTypeMasterIds.EVENT_POINT:
			if (data.box_gacha_master.ev_point != null) {
				possessionValue = data.box_gacha_master.ev_point.now_point;
			} else {
				possessionValue = 0;
			}
			break;
		}
		
		//コストの現在量と比較してガシャ&コスト量を切り替え.
		if (possessionValue >= price) {
			//ガシャ実行.
			return true;
		}

		return false;
	}

	/// <summary>
	/// Confirm dialog for a normal gacha. The price is built in order: base price, first-time
	/// continuous price, campaign scaling, then the free-draw override to 0. After that the
	/// resource line is written, and a usable ticket overwrites it last. Example: 300 stones and
	/// price 250 shows 300 ⇒ 50.
	/// </summary>
	void SetConfirmDialog_(AW_API_PostCreate.PostCreate.GashPlayType type)
	{
		confirmDialog.SetActive (true);

		var payment = temp_data.gacha_model.gacha_master.resource_spend__item_type_masters_id;
		var campaign = AW_GameInfoManager.GameInfoManager.Instance.getGachaCampaign (UserStatusManager.Instance.UserStatusModel.Level);

		int possession = 0;
		int price = 0;
		int minus = 0;
		if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single) {
			confirmText.text = "ガシャを" + "1回引きますか？";
			price = temp_data.gacha_model.gacha_master.spend_value;
		} else {
			confirmText.text = "" + temp_data.gacha_model.gacha_master.continuity_lottery_count + "連ガシャを引きますか？";
			price = temp_data.gacha_model.gacha_master.continuity_spend_value;
			// The first-time continuous price is used only when it is above 0, as in the box
			// check.
			if (temp_data.gacha_model.continuity_first_flag == 1 && temp_data.gacha_model.gacha_master.first_time_continuity_spend_value > 0) {
				price = temp_data.gacha_model.gacha_master.first_time_continuity_spend_value;
			}
		}

		//フレンドポイント→キャンペーン存在チェック
		if (temp_data.gacha_model.gacha_master.resource_spend__item_type_masters_id == (int)GameDefine.GachaResourceSpendItemTypeMasterIds.FRIENDSHIP_POINT
			&& campaign != null
			&& campaign.ContainsKey (AW_GameDefine.GameDefine.CampaignType.GachaFreePoint)) {

			// The campaign scaling here matches __paymentCheckNormal, so the dialog shows the same
			// price the check accepted.
			price = (int)(price * campaign [AW_GameDefine.GameDefine.CampaignType.GachaFreePoint] / 100.0f + 0.5f);
			if (price < 1) {
				price = 1;
			}
		}

		// The free override comes after the campaign scaling, so a free draw shows the balance
		// unchanged, e.g. 120 ⇒ 120.
		if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single) {
			//フリー回数がチェック
			if (temp_data.gacha_model.gacha_master.free_count > 0) {
				if (temp_data.gacha_model.play_data != null) {
					if (temp_data.gacha_model.play_data.todays_use_count < temp_data.gacha_model.gacha_master.free_count) {
						price = 0;
					}
				} else {
					price = 0;
				}
			}
		} else if (temp_data.gacha_model.gacha_master.continuity_free_count > 0) {
			if (temp_data.gacha_model.play_data != null) {
				if (temp_data.gacha_model.play_data.todays_continuity_use_count < temp_data.gacha_model.gacha_master.continuity_free_count) {
					price = 0;
				}
			} else {
				price = 0;
			}
		}
	
		// Each resource type sets its own label and unit text. A type matching none leaves both
		// texts from whatever was last written.
		if (payment == (int)GameDefine.GachaResourceSpendItemTypeMasterIds.FRIENDSHIP_POINT) {
			possession = UserStatusManager.Instance.UserStatusModel.GachaPoint;
			minus = possession - price;

			confirmSpendItem.text = "所持フレンドポイント";
			confirmPossession.text = 
				possession + "ポイント" +
				" ⇒ " + 
				minus + "ポイント";
		} else if (payment == (int)GameDefine.GachaResourceSpendItemTypeMasterIds.MONEY) {
			possession = UserStatusManager.Instance.UserStatusModel.Money;
			minus = possession - price;
			
			confirmSpendItem.text = "所持リンクコイン";
			confirmPossession.text = 
				possession + 
				" ⇒ " + 
				minus;
		} else if (payment == (int)GameDefine.GachaResourceSpendItemTypeMasterIds.STONE) {
			possession = UserStatusManager.Instance.UserStoneModel.GetStoneValue();
			minus = possession - price;
			
			confirmSpendItem.text = "所持星屑石";
			confirmPossession.text = 
				possession + "個" +
				" ⇒ " + 
				minus + "個";
		} else if( payment == (int)GameDefine.GachaResourceSpendItemTypeMasterIds.EVENT_POINT){
			// ev_point is read without a null check here, so the event-point branch needs it set
			// on the master.
			possession = temp_data.gacha_model.gacha_master.ev_point.now_point;
			minus = possession - price;
			
			confirmSpendItem.text = "所持イベントポイント";
			confirmPossession.text = 
				possession + "個" +
				" ⇒ " + 
				minus + "個";
		}

		// Checked after the resource line so a ticket that covers the cost replaces the label and
		// values. This matches the payment check, where a ticket is tried before the resource.
		if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single) {
			if (temp_data.gacha_model.gacha_master.single_user_item != null && temp_data.gacha_model.gacha_master.single_user_item.possession_number >= temp_data.gacha_model.gacha_master.item_spend_value) {
				possession = temp_data.gacha_model.gacha_master.single_user_item.possession_number;
				minus = possession - temp_data.gacha_model.gacha_master.item_spend_value;

				confirmSpendItem.text = "所持チケット";
				confirmPossession.text = 
					possession + "個" +
					" ⇒ " + 
					minus + "個";
			}
		}else{
			if (temp_data.gacha_model.gacha_master.continue_user_item != null && temp_data.gacha_model.gacha_master.continue_user_item.possession_number >= temp_data.gacha_model.gacha_master.continuity_item_spend_value) {
				possession = temp_data.gacha_model.gacha_master.continue_user_item.possession_number;
				minus = possession - temp_data.gacha_model.gacha_master.continuity_item_spend_value;
				
				confirmSpendItem.text = "所持チケット";
				confirmPossession.text = 
					possession + "個" +
					" ⇒ " + 
					minus + "個";
			}
		}

		// The gacha name is written last for every branch.
		confirmName.text = temp_data.gacha_model.gacha_master.name;
	}

	/// <summary>
	/// Step-up confirm dialog. It looks up the step row again from use_count. On error 6 it returns
	/// before the dialog is activated at the end, so nothing is shown.
	/// </summary>
	void __SetConfirmDialogStepUp()
	{
		int possession = 0;
		int price = 0;
		int minus = 0;
		var payment = temp_data.gacha_model.step_gacha_master.resource_spend__item_type_masters_id;
		var campaign = AW_GameInfoManager.GameInfoManager.Instance.getGachaCampaign (UserStatusManager.Instance.UserStatusModel.Level);
		int use_count = 0;
		//	現在まで引いた回数を取得.
		if (temp_data.gacha_model.play_data != null) {
			use_count = temp_data.gacha_model.play_data.use_count;
		}
		//	現在まで引いた回数を整数で表記したコスト取得
		var step_master = temp_data.gacha_model.step_gacha_master.getGachaGroupData(use_count);
		if( step_master == null ){
			GameUtils.Error (6);
			return;
		}
		// Uses the step row's gacha_count in the prompt text.
		confirmText.text ="ステップアップガシャを" + step_master.gacha_count + "回目を引きますか？";
		price = step_master.spend_value;

		//フレンドポイント→キャンペーン存在チェック
		if (payment == (int)GameDefine.GachaResourceSpendItemTypeMasterIds.FRIENDSHIP_POINT
			&& campaign != null
			&& campaign.ContainsKey (AW_GameDefine.GameDefine.CampaignType.GachaFreePoint)) {
			
			// Scales the step price by the campaign percentage with half-up rounding.
			price = (int)(price * campaign [AW_GameDefine.GameDefine.CampaignType.GachaFreePoint] / 100.0f + 0.5f);
		}
		
		// Same resource branches as the normal dialog, with the event point read from
		// step_gacha_master.
		if (payment == (int)GameDefine.GachaResourceSpendItemTypeMasterIds.FRIENDSHIP_POINT) {
			possession = UserStatusManager.Instance.UserStatusModel.GachaPoint;
			minus = possession - price;
			
			confirmSpendItem.text = "所持フレンドポイント";
			confirmPossession.text = 
				possession + "ポイント" +
				" ⇒ " + 
				minus + "ポイント";
		} else if (payment == (int)GameDefine.GachaResourceSpendItemTypeMasterIds.MONEY) {
			possession = UserStatusManager.Instance.UserStatusModel.Money;
			minus = possession - price;
			
			confirmSpendItem.text = "所持リンクコイン";
			confirmPossession.text = 
				possession + 
				" ⇒ " + 
				minus;
		} else if (payment == (int)GameDefine.GachaResourceSpendItemTypeMasterIds.STONE) {
			possession = UserStatusManager.Instance.UserStoneModel.GetStoneValue();
			minus = possession - price;
			
			confirmSpendItem.text = "所持星屑石";
			confirmPossession.text = 
				possession + "個" +
				" ⇒ " + 
				minus + "個";
		}  else if (payment == (int)GameDefine.GachaResourceSpendItemTypeMasterIds.EVENT_POINT) {
			possession = temp_data.gacha_model.step_gacha_master.ev_point.now_point;
			minus = possession - price;
			
			confirmSpendItem.text = "所持イベントポイント";
			confirmPossession.text = 
				possession + "個" +
				" ⇒ " + 
				minus + "個";
		}

		confirmName.text = temp_data.gacha_model.step_gacha_master.name;
		// Shown only after all texts are filled.
		confirmDialog.SetActive (true);
	}

	/// <summary>
	/// Box confirm dialog. It always describes a continuous draw, and the dialog is activated
	/// before its texts are filled.
	/// </summary>
	void __SetConfirmDialogBox()
	{
		confirmDialog.SetActive (true);

		var payment = temp_data.gacha_model.box_gacha_master.resource_spend__item_type_masters_id;
		var campaign = AW_GameInfoManager.GameInfoManager.Instance.getGachaCampaign (UserStatusManager.Instance.UserStatusModel.Level);

		int possession = 0;
		int price = 0;
		int minus = 0;

		confirmText.text = "" + temp_data.gacha_model.box_gacha_master.continuity_lottery_count + "連ガシャを引きますか？";
		price = temp_data.gacha_model.box_gacha_master.continuity_spend_value;
		// The first-time continuous price applies only when it is above 0, as in
		// __paymentCheckBox.
		if (temp_data.gacha_model.continuity_first_flag == 1 && temp_data.gacha_model.box_gacha_master.first_time_continuity_spend_value > 0) {
			price = temp_data.gacha_model.box_gacha_master.first_time_continuity_spend_value;
		}

		//フレンドポイント→キャンペーン存在チェック
		if (temp_data.gacha_model.box_gacha_master.resource_spend__item_type_masters_id == (int)GameDefine.GachaResourceSpendItemTypeMasterIds.FRIENDSHIP_POINT
			&& campaign != null
			&& campaign.ContainsKey (AW_GameDefine.GameDefine.CampaignType.GachaFreePoint)) {

			// Same scaling and floor of 1 as the box payment check.
			price = (int)(price * campaign [AW_GameDefine.GameDefine.CampaignType.GachaFreePoint] / 100.0f + 0.5f);
			if (price < 1) {
				price = 1;
			}
		}
		
		//フリー回数がチェック
		if (temp_data.gacha_model.box_gacha_master.continuity_free_count > 0) {
			if (temp_data.gacha_model.play_data != null) {
				if (temp_data.gacha_model.play_data.todays_continuity_use_count < temp_data.gacha_model.box_gacha_master.continuity_free_count) {
					price = 0;
				}
			} else {
				price = 0;
			}
		}
		// Resource branches for friendship points, stones and event points.
		if (payment == (int)GameDefine.GachaResourceSpendItemTypeMasterIds.FRIENDSHIP_POINT) {
			possession = UserStatusManager.Instance.UserStatusModel.GachaPoint;
			minus = possession - price;
			
			confirmSpendItem.text = "所持フレンドポイント";
			confirmPossession.text = 
				possession + "ポイント" +
				" ⇒ " + 
				minus + "ポイント";
		} else if (payment == (int)GameDefine.GachaResourceSpendItemTypeMasterIds.STONE) {
			possession = UserStatusManager.Instance.UserStoneModel.GetStoneValue();
			minus = possession - price;
			
			confirmSpendItem.text = "所持星屑石";
			confirmPossession.text = 
				possession + "個" +
				" ⇒ " + 
				minus + "個";
		} else if (payment == (int)GameDefine.GachaResourceSpendItemTypeMasterIds.EVENT_POINT) {
			possession = temp_data.gacha_model.box_gacha_master.ev_point.now_point;
			minus = possession - price;
			
			confirmSpendItem.text = "所持イベントポイント";
			confirmPossession.text = 
				possession + "個" +
				" ⇒ " + 
				minus + "個";
		}

		// A ticket that covers the continuous cost replaces the resource line, since the payment
		// check prefers tickets too.
		if (temp_data.gacha_model.box_gacha_master.continue_user_item != null && temp_data.gacha_model.box_gacha_master.continue_user_item.possession_number >= temp_data.gacha_model.box_gacha_master.continuity_item_spend_value) {
			possession = temp_data.gacha_model.box_gacha_master.continue_user_item.possession_number;
			minus = possession - temp_data.gacha_model.box_gacha_master.continuity_item_spend_value;
			
			confirmSpendItem.text = "所持チケット";
			confirmPossession.text = 
				possession + "個" +
				" ⇒ " + 
				minus + "個";
		}
		
		confirmName.text = temp_data.gacha_model.box_gacha_master.name;
	}

	/// <summary>
	/// Hides the dialog, then checks the close date and starts the draw request.
	/// </summary>
	public void OnClickConfirmOkButton()
	{
		confirmDialog.SetActive (false);

		DateTime close = new DateTime();

		// On a parse failure TryParse leaves close at DateTime.MinValue, and that value is still
		// passed to EventEndCheck.
		if (DateTime.TryParse (temp_data.gacha_model.close_datetime, out close)) {
		}
		if (AW_GameTimeManager.GameTimeManager.Instance.EventEndCheck (close)) {
			ShowDialogOutPeriod ();
			return;
		}
		
		// The connecting indicator starts before the request, and CallBackGachaGet ends it. The
		// coroutine runs on UISceneManager instead of this object, so it keeps running even if
		// this object is deactivated.
		UISceneManager.Instance.StartConnect (0.5f);
		UISceneManager.Instance.StartCoroutine(temp_data.ApiRequest(CallBackGachaGet));
	}


	public void OnClickConfirmCancelButton()
	{
		confirmDialog.SetActive (false);
	}

	// カードの所持数オーバーならばtrueを返す
	private bool IsOverCardMaxNumber(int pullNum) {
		
		// True once the held cards in temp_data.user_cards reach the cap, e.g. 300 of 300.
		if (temp_data.user_cards.Count >= UserStatusManager.Instance.UserStatusModel.CardMaxNumber) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// Close-only popup shown when the card cap is reached; its button just pops the popup.
	/// </summary>
	void ShowDialogOverCardMaxNumber() {
		UISceneManager t = UISceneManager.Instance;

		//	モーダルプレハブ
		UIScene.Id x = UIScene.Id.PopupMessageClose;

		//	タイトル
		PopupModel.TitleLabel y = PopupModel.TitleLabel.ATTENTION;
		string m = "カード所持数が最大です\nガシャを引けません";
		string s = " ";

		var actions = new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>();

		//	中央ボタンを生成する場合
		actions.Add (
			PopupModel.ComponentLabel.CloseBt,
			(c, p) => { 
				UISceneManager.Instance.Back ();
			}
		);


		t.LocalTransition (x, new PopupModel (y, m, s, actions), true, string.Empty);
	}


	//----------------------
	//タップ処理
	//----------------------
	public void OnLongTap(int user_card_id)
	{
		// Positive ids open character details; ids of 0 or less show OverCardDetail instead.
		// OnBackTransitionEnd is added before Back(true) and OnTransitionEnd after it, and each
		// one removes itself on its first call.
		if (user_card_id > 0) {
			UISceneManager.Instance.OnTransitionEnd.AddListener (OnBackTransitionEnd);
			UISceneManager.Instance.Back(true);
			UISceneManager.Instance.OnTransitionEnd.AddListener (OnTransitionEnd);
			UISceneManager.Instance.Transition (UIScene.Id.CharacterDetails,new CharacterDetailsModel(user_card_id,false));


		} else {
			OverCardDetail ();
		}
	}

	void OnBackTransitionEnd(UIScene scene)
	{
		UISceneManager.Instance.OnTransitionEnd.RemoveListener (OnBackTransitionEnd);

		// Reactivates this result screen after the back transition.
		this.gameObject.SetActive (true);
	}
	void OnTransitionEnd(UIScene scene)
	{
		UISceneManager.Instance.OnTransitionEnd.RemoveListener (OnTransitionEnd);

		// Deactivates this screen once details open and sets back_result on temp_data.
		this.gameObject.SetActive (false);

		temp_data.back_result = true;
	}
	
	//所持オーバー詳細
	void OverCardDetail(){
		// Close-only popup for cards with an id below 1. It uses the NOTICE title, while the other
		// popups here use ATTENTION.
		UISceneManager t = UISceneManager.Instance;
		
		//	モーダルプレハブ
		UIScene.Id x = UIScene.Id.PopupMessageClose;
		
		//	タイトル
		PopupModel.TitleLabel y = PopupModel.TitleLabel.NOTICE;
		string m = "カードがプレゼントボックスに送付されています";
		string s = " ";
		
		var actions = new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>();
		
		//	中央ボタンを生成する場合
		actions.Add (
			PopupModel.ComponentLabel.CloseBt,
			(c, p) => { 
				UISceneManager.Instance.Back ();
			}
		);
		
		t.LocalTransition (x, new PopupModel (y, m, s, actions), true, string.Empty);
	}

}
