/*
 * Shows the result of a gacha draw and runs the "draw again" flow from that screen. Dispatch
 * stores the incoming model in temp_data and, going by gacha_type_master_id, fills the view from
 * either gacha_master (type 1) or box_gacha_master (type 3). Every later handler and popup
 * callback reads that stored model, so Dispatch must run before any button handler. Draw-again
 * runs a payment check that accepts a free daily draw, enough tickets, or enough of the spend
 * resource. Success opens a confirm dialog showing the balance before and after; failure backs out
 * and shows a shortage popup. Confirming checks the close time, runs the model's API request and
 * moves to the production scene with the same model.
 */
using System.Collections.Generic;
using AW_GameDefine;
using AW_GameDefine.remake;
using UnityEngine;
using UnityEngine.UI;
using AW_GameInfoManager;
using AW_GameTimeManager;
using Audio;
using UnityEngine.Events;

/// <summary>
/// Serves as both controller and view for GachaResultListModel, and hands the actual card rendering
/// to the GachaResultView in view.
/// </summary>
public class GachaResultController : Controller<GachaResultListModel>, IView<GachaResultListModel>
{
	public GachaResultView view;
	/// <summary>
	/// Panel holding the draw-again confirmation. Display, DisplayBox and the cancel and OK buttons
	/// hide it; the two confirm-dialog builders show it and fill the four Text fields below.
	/// </summary>
	public GameObject confirmDialog;
	public Text confirmName;
	public Text confirmText;
	public Text confirmSpendItem;
	public Text confirmPossession;

	/// <summary>
	/// Model from the last Dispatch, shared by the click handlers, the dialog builders, the popup
	/// callbacks and the long-tap transition handlers.
	/// </summary>
	private GachaResultListModel temp_data;

	/// <summary>
	/// Draw-again button. Display and DisplayBox re-enable it, then disable it again once the play
	/// limit is reached.
	/// </summary>
	public Button Continue;
	/// <summary>
	/// Limit shows the remaining play count in its child Text, LimitTxt marks the limit as reached
	/// and FreeTxt marks the next draw as free. All three are hidden at the start of each display.
	/// </summary>
	public GameObject Limit;
	public Image LimitTxt;
	public Image FreeTxt;

	/// <summary>
	/// Navigation tab component the shortage popup uses to switch to the item shop; it is looked up
	/// in OnEnable.
	/// </summary>
	NavigateTo shopToggle_;

	public GachaResultController()
	{
	}

	private void OnEnable()
	{
		// The scene path search runs only while the field is unset. If the object is not found,
		// the field stays null and the search is repeated on the next enable.
		if (this.shopToggle_ == null)
		{
			GameObject tabButton = GameObject.Find("_GAMEUI/Canvas/UISceneManager/Navigation bar/GameObject/Button 5");
			if (tabButton != null)
			{
				this.shopToggle_ = tabButton.GetComponent<NavigateTo>();
			}
		}
	}

	/// <summary>
	/// Entry point for a new result. The model is stored before rendering so the draw-again
	/// handlers can reuse it.
	/// </summary>
	public override void Dispatch(GachaResultListModel data)
	{
		this.temp_data = data;

		// Type 1 renders from gacha_master and type 3 from box_gacha_master. Any other id,
		// including 2, stores the model but leaves the screen as it was.
		switch (data.gacha_model.gacha_type_master_id)
		{
			case 1:
				this.Display(data);
				break;

			case 2:
				break;

			case 3:
				this.DisplayBox(data);
				break;
		}
	}

	/// <summary>
	/// Renders a type-1 result: the free marker, the result icon with its long-tap binding, and the
	/// play-limit state, all from gacha_master and play_data.
	/// </summary>
	public void Display(GachaResultListModel data)
	{
		this.Limit.SetActive(false);
		this.LimitTxt.gameObject.SetActive(false);
		this.FreeTxt.gameObject.SetActive(false);
		bool isFree = false;

		// A draw counts as free while today's use count is below the daily free_count. For
		// example, free_count 1 with todays_use_count 0 shows FreeTxt. Missing play_data counts as
		// zero uses.
		if (data.gacha_model.gacha_master.free_count > 0)
		{
			int free_count = 0;
			if (data.gacha_model.play_data != null)
			{
				free_count = data.gacha_model.play_data.todays_use_count;
			}
			else
			{
				free_count = 0;
			}

			if (free_count < data.gacha_model.gacha_master.free_count)
			{
				isFree = true;
				this.FreeTxt.gameObject.SetActive(true);
			}
		}

		// Each item goes to the same view, and its long-tap listener is rebound each time.
		// RemoveAllListeners drops bindings from earlier items or earlier dispatches, so after the
		// loop a long tap opens the card bound last.
		foreach (GachaResultModel m in data.items)
		{
			this.view.Display(m, data.gacha_model.gacha_master, isFree);
			// The lambda captures this local, which fixes the card id at the moment the listener
			// is bound.
			int userCardId = m.user_cards_id;

			LongTap icon_lt = this.view.icon.GetComponent<LongTap>();
			icon_lt.OnLongTap.RemoveAllListeners();
			icon_lt.OnLongTap.AddListener(() =>
		   {
			   this.OnLongTap(userCardId);
		   });
		}

		// Reset before the limit check so a previous result that hit the limit doesn't leave the
		// button disabled.
		this.Continue.interactable = true;

		// A limit_count of zero or less means no limit. With limit_count 10 and use_count 7 the
		// Limit badge shows 3; at 10 uses or more the button is disabled and LimitTxt is shown
		// instead.
		if (data.gacha_model.gacha_master.limit_count > 0)
		{
			if (data.gacha_model.play_data.use_count >= data.gacha_model.gacha_master.limit_count)
			{
				this.Continue.interactable = false;
				this.LimitTxt.gameObject.SetActive(true);
			}
			else
			{
				this.Limit.SetActive(true);
				this.Limit.GetComponentInChildren<Text>().text = (data.gacha_model.gacha_master.limit_count - data.gacha_model.play_data.use_count).ToString();
			}
		}

		// Closes any confirmation left open from an earlier draw-again press.
		this.confirmDialog.SetActive(false);
	}

	/// <summary>
	/// Same steps as Display, but every setting comes from box_gacha_master and each item goes
	/// through view.DisplayBox.
	/// </summary>
	public void DisplayBox(GachaResultListModel data)
	{
		this.Limit.SetActive(false);
		this.LimitTxt.gameObject.SetActive(false);
		this.FreeTxt.gameObject.SetActive(false);
		bool isFree = false;

		if (data.gacha_model.box_gacha_master.free_count > 0)
		{
			int free_count = 0;
			if (data.gacha_model.play_data != null)
			{
				free_count = data.gacha_model.play_data.todays_use_count;
			}
			else
			{
				free_count = 0;
			}

			if (free_count < data.gacha_model.box_gacha_master.free_count)
			{
				isFree = true;
				this.FreeTxt.gameObject.SetActive(true);
			}
		}

		foreach (GachaResultModel m in data.items)
		{
			this.view.DisplayBox(m, data.gacha_model.box_gacha_master, isFree);
			int userCardId = m.user_cards_id;

			LongTap icon_lt = this.view.icon.GetComponent<LongTap>();
			icon_lt.OnLongTap.RemoveAllListeners();
			icon_lt.OnLongTap.AddListener(() =>
		   {
			   this.OnLongTap(userCardId);
		   });
		}

		this.Continue.interactable = true;

		if (data.gacha_model.box_gacha_master.limit_count > 0)
		{
			if (data.gacha_model.play_data.use_count >= data.gacha_model.box_gacha_master.limit_count)
			{
				this.Continue.interactable = false;
				this.LimitTxt.gameObject.SetActive(true);
			}
			else
			{
				this.Limit.SetActive(true);
				this.Limit.GetComponentInChildren<Text>().text = (data.gacha_model.box_gacha_master.limit_count - data.gacha_model.play_data.use_count).ToString();
			}
		}

		this.confirmDialog.SetActive(false);
	}

	/// <summary>
	/// Handles the draw-again button. It runs the payment check, then the card capacity check, then
	/// opens the confirm dialog.
	/// </summary>
	public void OnClickOnceAgain()
	{
		SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		bool isCheck = false;
		switch (this.temp_data.gacha_model.gacha_type_master_id)
		{
			case 1:
				// Both gacha types are checked as a Single play, which matches the single-draw
				// confirm dialog opened below.
				isCheck = this.__paymentCheck(this.temp_data.gacha_model, AW_API_PostCreate.PostCreate.GashPlayType.Single);
				break;

			case 2:

				break;

			case 3:
				isCheck = this.__paymentCheckBox(this.temp_data.gacha_model, AW_API_PostCreate.PostCreate.GashPlayType.Single);
				break;
		}

		if (isCheck)
		{

			// Capacity is checked only after payment passes, so a user who can pay but holds the
			// maximum number of cards sees the capacity popup instead of the confirm dialog.
			if (IsOverCardMaxNumber(1))
			{
				ShowDialogOverCardMaxNumber();
			}
			else
			{
				switch (this.temp_data.gacha_model.gacha_type_master_id)
				{
					case 1:
						this.SetConfirmDialog_(AW_API_PostCreate.PostCreate.GashPlayType.Single);
						break;

					case 2:

						break;

					case 3:
						this.__SetConfirmDialogBox();
						break;
				}
			}
		}
		else
		{
			//ポップアップ
			UISceneManager.Instance.OnTransitionEnd.AddListener(this.ClosePopup);
			// Back leaves the result screen. ClosePopup, registered just above, opens the shortage
			// popup when that transition ends.
			UISceneManager.Instance.Back();

		}
	}

	/// <summary>
	/// Popup for a gacha whose close time has passed. Closing it calls Back and then transitions to
	/// the Gacha scene.
	/// </summary>
	private void ShowDialogOutPeriod()
	{
		UISceneManager.Instance.LocalTransition(
			UIScene.Id.PopupMessageClose,
			new PopupModel(
				PopupModel.TitleLabel.App23_1,
				"期間外です",
				" ",
				new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
				{
					{
						PopupModel.ComponentLabel.CloseBt,
						(c, p) =>
							{
								UISceneManager.Instance.Back();
								UISceneManager.Instance.Transition(UIScene.Id.Gacha);
							}
					}
				}
			),
			true
			);
	}




	/// <summary>
	/// One-shot OnTransitionEnd handler. It unregisters itself first, so later transitions don't
	/// reopen the shortage popup.
	/// </summary>
	private void ClosePopup(UIScene s)
	{
		UISceneManager.Instance.OnTransitionEnd.RemoveListener(this.ClosePopup);

		// Stays -1 for type 2, which therefore falls through to the close-only popup.
		int resource = -1;
		switch (this.temp_data.gacha_model.gacha_type_master_id)
		{
			case 1:
				resource = this.temp_data.gacha_model.gacha_master.resource_spend__item_type_masters_id;
				break;
			case 2:
				break;
			case 3:
				resource = this.temp_data.gacha_model.box_gacha_master.resource_spend__item_type_masters_id;
				break;
		}

		// Only resource id 2 offers a route to the shop. OK backs out of the popup, sets a
		// checkpoint and switches the navigation tab to ShopBuyItem through shopToggle_. Every
		// other resource gets a close-only popup.
		if (resource == 2)
		{
            UISceneManager.Instance.LocalTransition(
                UIScene.Id.PopupMessageQuestion,
				new PopupModel(
					PopupModel.TitleLabel.App23_1,
					"必要数に達していません",
					"ショップに移動しますか？",
					new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
					{
						{
							PopupModel.ComponentLabel.OkBt,
							(c, p) => {
								UISceneManager.Instance.Back();
                                UISceneManager.Instance.SetCheckpoint();
                                this.shopToggle_.ToggleNavigateSwitchToggleFromScript(UIScene.Id.ShopBuyItem, isShopNavigate: true);
							}
						},
						{
							PopupModel.ComponentLabel.CancelBt,
							(c, p) =>
							{
								UISceneManager.Instance.Back();
							}
						}
					}
				),
				true
				);
		}
		else
		{
			UISceneManager.Instance.LocalTransition(
				UIScene.Id.PopupMessageClose,
				new PopupModel(
					PopupModel.TitleLabel.App23_1,
					"必要数に達していません",
					" ",
					new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
					{
						{
							PopupModel.ComponentLabel.CloseBt,
							(c, p) =>
								{
									UISceneManager.Instance.Back();
								}
						}
					}
				),
				true
				);
		}
		
	}


	/// <summary>
	/// ガシャボタン呼び出し前に子ビューのガシャ結果を持つようにする。シーン名はGachaProduction
	/// </summary>
	public void CallBackGachaGet()
	{
		//終了接続
		UISceneManager.Instance.EndConnect();

		// Passes temp_data on, the same model instance ApiRequest ran on, to GachaProduction after
		// the connecting state ends.
		UISceneManager.Instance.LocalTransition(
			UIScene.Id.GachaProduction,
			this.temp_data
		);
	}

    /// <summary>
    /// Decides whether a normal gacha can be played again, in this order: a free draw left today,
    /// then enough tickets, then enough of the spend resource after any campaign discount. Single
    /// reads the single-draw fields; any other play type reads the continuity fields.
    /// </summary>
    bool __paymentCheck(GachaTopModel data, AW_API_PostCreate.PostCreate.GashPlayType type)
    {
		bool isFree = false;
		if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single)
		{
			//【限界を超えているか】
			if (data.gacha_master.free_count > 0)
			{
				// With no play_data yet, a gacha that has any free draws counts as free.
				if (data.play_data != null)
				{
					if (data.play_data.todays_use_count < data.gacha_master.free_count)
					{
						isFree = true;
					}
				}
				else
				{
					isFree = true;
				}
			}
		}
		else
		{
			//【限界を超えているか】
			if (data.gacha_master.continuity_free_count > 0)
			{
				if (data.play_data != null)
				{
					if (data.play_data.todays_continuity_use_count < data.gacha_master.continuity_free_count)
					{
						isFree = true;
					}
				}
				else
				{
					isFree = true;
				}
			}
		}


		if (isFree)
		{
			return true;

		}

		//【アイテムがたりているか】
		//アイテムでガシャを引くかの確認
		if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single)
		{
			// Tickets are checked before currency: holding at least item_spend_value tickets
			// passes whatever the resource balance is.
			if (data.gacha_master.single_user_item != null
	   && data.gacha_master.single_user_item.possession_number >= data.gacha_master.item_spend_value)
			{
				//ユーザーアイテムがあり
				//数量が足りている
				return true;
			}
		}
		else
		{
			if (data.gacha_master.continue_user_item != null
			&& data.gacha_master.continue_user_item.possession_number >= data.gacha_master.continuity_item_spend_value)
			{
				//ユーザーアイテムがあり
				//数量が足りている
				return true;
			}
		}

		//【リソースが足りているか】
		Dictionary<GameDefine.CampaignType, int> campaign = GameInfoManager.Instance.getGachaCampaign(UserStatusManager.Instance.UserStatusModel.Level);

		int resource = data.gacha_master.resource_spend__item_type_masters_id;
		int sp_cost = 0;
		int pay = 0;

		if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single)
		{
			// -1 marks that no first-time price has been chosen. With first_flag 1 the first-time
			// price is used unless it is negative, in which case spend_value applies. A first-time
			// price of 0 stays 0, and the check then passes for any non-negative balance.
			sp_cost = -1;
			pay = 0;

			if (data.first_flag == 1)
			{
				sp_cost = data.gacha_master.first_time_spend_value;
			}

			if (sp_cost < 0)
			{
				sp_cost = data.gacha_master.spend_value;
			}
		}
		else
		{
			sp_cost = -1;
			pay = 0;

			if (data.continuity_first_flag == 1)
			{
				sp_cost = data.gacha_master.first_time_continuity_spend_value;
			}

			//初回なしのとき再度計算しなおす
			if (sp_cost < 0)
			{
				sp_cost = data.gacha_master.continuity_spend_value;
			}
		}

		if (resource == 12)
		{
			pay = data.gacha_master.event_point_masters_id;//イベントポイントIDを格納
		}

		//ガシャフリーポイントの適用
		if (data.gacha_master.resource_spend__item_type_masters_id == 3 && campaign != null
		&& campaign.ContainsKey(GameDefine.CampaignType.GachaFreePoint))
		{
			// The GachaFreePoint campaign value is a percentage of the cost, rounded to the
			// nearest whole number. For example, cost 100 at 80 gives 80.5, truncated to 80; cost
			// 1 at 30 gives 0.8, truncated to 0 and then raised to the floor of 1.
			sp_cost = (int)((sp_cost * campaign[GameDefine.CampaignType.GachaFreePoint] / 100.0f) + 0.5f);
			if (sp_cost < 1)
			{
				//最低値は１を保証する。
				sp_cost = 1;
			}
		}

		int pay_param = 0;
		// Looks up the balance for each resource id: 1 is money, 2 is free plus paid stones, 3 is
		// gacha points and 12 is the event points on the master. Any other id leaves the balance
		// at 0, so only a cost of 0 or less passes.
		switch (resource)
		{
			case 1:
				pay_param = UserStatusManager.Instance.UserStatusModel.Money;
				break;

			case 2:
				pay_param = UserStatusManager.Instance.UserStoneModel.freeStone + UserStatusManager.Instance.UserStoneModel.paidStone;
				break;

			case 3:
				pay_param = UserStatusManager.Instance.UserStatusModel.gacha_point;
				break;

			case 12:
				if (data.gacha_master.ev_point != null)
				{
					pay_param = data.gacha_master.ev_point.now_point;
				}
				else
				{
					pay_param = 0;
				}
				break;
		}


		if (pay_param >= sp_cost)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Same order and rules as __paymentCheck, read from box_gacha_master.
	/// </summary>
	bool __paymentCheckBox(GachaTopModel data, AW_API_PostCreate.PostCreate.GashPlayType type)
	{
		bool isFree = false;
		if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single)
		{
			//【限界を超えているか】
			if (data.box_gacha_master.free_count > 0)
			{
				if (data.play_data != null)
				{
					if (data.play_data.todays_use_count < data.box_gacha_master.free_count)
					{
						isFree = true;
					}
				}
				else
				{
					isFree = true;
				}
			}
		}
		else
		{
			//【限界を超えているか】
			if (data.box_gacha_master.continuity_free_count > 0)
			{
				if (data.play_data != null)
				{
					if (data.play_data.todays_continuity_use_count < data.box_gacha_master.continuity_free_count)
					{
						isFree = true;
					}
				}
				else
				{
					isFree = true;
				}
			}
		}


		if (isFree)
		{
			return true;

		}

		//【アイテムがたりているか】
		//アイテムでガシャを引くかの確認
		if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single)
		{
			if (data.box_gacha_master.single_user_item != null
	   && data.box_gacha_master.single_user_item.possession_number >= data.box_gacha_master.item_spend_value)
			{
				//ユーザーアイテムがあり
				//数量が足りている
				return true;
			}
		}
		else
		{
			if (data.box_gacha_master.continue_user_item != null
			&& data.box_gacha_master.continue_user_item.possession_number >= data.box_gacha_master.continuity_item_spend_value)
			{
				//ユーザーアイテムがあり
				//数量が足りている
				return true;
			}
		}

		//【リソースが足りているか】
		Dictionary<GameDefine.CampaignType, int> campaign = GameInfoManager.Instance.getGachaCampaign(UserStatusManager.Instance.UserStatusModel.Level);

		int resource = data.box_gacha_master.resource_spend__item_type_masters_id;
		int sp_cost = 0;
		int pay = 0;

		if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single)
		{
			sp_cost = -1;
			pay = 0;

			// Unlike the normal check, the first-time price must be above 0 to be used, so a
			// first-time price of 0 falls back to spend_value.
			if (data.first_flag == 1 && data.box_gacha_master.first_time_spend_value > 0)
			{
				sp_cost = data.box_gacha_master.first_time_spend_value;
			}

			if (sp_cost < 0)
			{
				sp_cost = data.box_gacha_master.spend_value;
			}
		}
		else
		{
			sp_cost = -1;
			pay = 0;

			if (data.continuity_first_flag == 1 && data.box_gacha_master.first_time_continuity_spend_value > 0)
			{
				sp_cost = data.box_gacha_master.first_time_continuity_spend_value;
			}

			//初回なしのとき再度計算しなおす
			if (sp_cost < 0)
			{
				sp_cost = data.box_gacha_master.continuity_spend_value;
			}
		}

		if (resource == 12)
		{
			pay = data.box_gacha_master.event_point_masters_id;//イベントポイントIDを格納
		}

		//ガシャフリーポイントの適用
		if (data.box_gacha_master.resource_spend__item_type_masters_id == 3 && campaign != null
		&& campaign.ContainsKey(GameDefine.CampaignType.GachaFreePoint))
		{
			sp_cost = (int)((sp_cost * campaign[GameDefine.CampaignType.GachaFreePoint] / 100.0f) + 0.5f);
			if (sp_cost < 1)
			{
				//最低値は１を保証する。
				sp_cost = 1;
			}
		}

		int pay_param = 0;
		switch (resource)
		{
			case 1:
				pay_param = UserStatusManager.Instance.UserStatusModel.Money;
				break;

			case 2:
				pay_param = UserStatusManager.Instance.UserStoneModel.freeStone + UserStatusManager.Instance.UserStoneModel.paidStone;
				break;

			case 3:
				pay_param = UserStatusManager.Instance.UserStatusModel.gacha_point;
				break;

			case 12:
				if (data.box_gacha_master.ev_point != null)
				{
					pay_param = data.box_gacha_master.ev_point.now_point;
				}
				else
				{
					pay_param = 0;
				}
				break;
		}


		if (pay_param >= sp_cost)
		{
			return true;
		}

		return false;
	}


	/// <summary>
	/// Fills the confirmation for a normal gacha. The price starts from spend_value or
	/// continuity_spend_value, gets the campaign discount, and then drops to 0 if a free draw
	/// remains.
	/// </summary>
	void SetConfirmDialog_(AW_API_PostCreate.PostCreate.GashPlayType type)
	{
		confirmDialog.SetActive(true);

		int resource = this.temp_data.gacha_model.gacha_master.resource_spend__item_type_masters_id;
		Dictionary<GameDefine.CampaignType, int> campaign = GameInfoManager.Instance.getGachaCampaign(UserStatusManager.Instance.UserStatusModel.Level);

		int pay_param = 0;
		int resultprev = 0;
		int pay = 0;


		if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single)
		{
			//１回引くボタンが押された時
			this.confirmText.text = "ガシャを1回引きますか？";

			//次にガシャを引いた場合の支払いリソース計算
			pay = this.temp_data.gacha_model.gacha_master.spend_value;

		}
		else
		{
			//連続して引くボタンが押された時
			this.confirmText.text = string.Format("{0}連ガシャを引きますか？", this.temp_data.gacha_model.gacha_master.continuity_lottery_count);

			//次にガシャを引いた場合の支払いリソース計算
			pay = this.temp_data.gacha_model.gacha_master.continuity_spend_value;
		}

		//ガシャフリーポイントの適用
		if (this.temp_data.gacha_model.gacha_master.resource_spend__item_type_masters_id == 3 && campaign != null
		&& campaign.ContainsKey(GameDefine.CampaignType.GachaFreePoint))
		{
			pay = (int)((pay * campaign[GameDefine.CampaignType.GachaFreePoint] / 100.0f) + 0.5f);
			if (pay < 1)
			{
				//最低値は１を保証する。
				pay = 1;
			}
		}

		//【無料か】
		if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single)
		{
			if (this.temp_data.gacha_model.gacha_master.free_count > 0)
			{
				if (this.temp_data.gacha_model.play_data != null)
				{
					if (this.temp_data.gacha_model.play_data.todays_use_count < this.temp_data.gacha_model.gacha_master.free_count)
					{
						pay = 0;
					}
				}
				else
				{
					pay = 0;
				}
			}
		}
		else
		{
			if (this.temp_data.gacha_model.gacha_master.continuity_free_count > 0)
			{
				if (this.temp_data.gacha_model.play_data != null)
				{
					if (this.temp_data.gacha_model.play_data.todays_continuity_use_count < this.temp_data.gacha_model.gacha_master.continuity_free_count)
					{
						pay = 0;
					}
				}
				else
				{
					pay = 0;
				}
			}
		}


		// Shows the balance before the draw and the balance left after it: 500 points with a price
		// of 200 reads 500 then 300. Resource ids without a branch leave both balance texts as
		// they were.
		if (resource == 3)
		{
			//フレンドポイント用

			resultprev = UserStatusManager.Instance.UserStatusModel.GachaPoint;

			pay_param = resultprev - pay;//差分ではなく残り

			this.confirmSpendItem.text = "所持フレンドポイント";
			this.confirmPossession.text = string.Format("{0}ポイント ⇒ {1}ポイント", resultprev, pay_param);
		}
		else if (resource == 1)
		{
			//リンクコイン用

			resultprev = UserStatusManager.Instance.UserStatusModel.Money;

			pay_param = resultprev - pay;//差分ではなく残り

			this.confirmSpendItem.text = "所持リンクコイン";
			this.confirmPossession.text = string.Format("{0} ⇒ {1}", resultprev, pay_param);
		}
		else if (resource == 2)
		{
			//星屑石用

			resultprev = UserStatusManager.Instance.UserStoneModel.GetStoneValue();

			pay_param = resultprev - pay;//差分ではなく残り

			this.confirmSpendItem.text = "所持星屑石";
			this.confirmPossession.text = string.Format("{0}個 ⇒ {1}個", resultprev, pay_param);
		}
		else if (resource == 12)
		{
			//イベントポイント
			resultprev = this.temp_data.gacha_model.gacha_master.ev_point.now_point;

			pay_param = resultprev - pay;//差分ではなく残り

			this.confirmSpendItem.text = "所持イベントポイント";
			this.confirmPossession.text = string.Format("{0}個 ⇒ {1}個", resultprev, pay_param);
		}

		// Runs after the resource text, so when enough tickets are held the ticket count replaces
		// the currency line. For example, 3 tickets with item_spend_value 1 reads 3 then 2.
		if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single)
		{
			if (this.temp_data.gacha_model.gacha_master.single_user_item != null
	   && this.temp_data.gacha_model.gacha_master.single_user_item.possession_number >= this.temp_data.gacha_model.gacha_master.item_spend_value)
			{
				resultprev = this.temp_data.gacha_model.gacha_master.single_user_item.possession_number;

				pay_param = resultprev - this.temp_data.gacha_model.gacha_master.item_spend_value;


				this.confirmSpendItem.text = "所持チケット";
				this.confirmPossession.text = string.Format("{0}個 ⇒ {1}個", resultprev, pay_param);
			}
		}
		else
		{
			if (this.temp_data.gacha_model.gacha_master.continue_user_item != null
			&& this.temp_data.gacha_model.gacha_master.continue_user_item.possession_number >= this.temp_data.gacha_model.gacha_master.continuity_item_spend_value)
			{
				resultprev = this.temp_data.gacha_model.gacha_master.continue_user_item.possession_number;

				pay_param = resultprev - this.temp_data.gacha_model.gacha_master.continuity_item_spend_value;


				this.confirmSpendItem.text = "所持チケット";
				this.confirmPossession.text = string.Format("{0}個 ⇒ {1}個", resultprev, pay_param);
			}
		}

		this.confirmName.text = this.temp_data.gacha_model.gacha_master.name;
	}

	/// <summary>
	/// Box version of SetConfirmDialog_. It always uses single-draw wording and price, and its
	/// resource branches cover ids 3, 2 and 12.
	/// </summary>
	private void __SetConfirmDialogBox()
	{
		confirmDialog.SetActive(true);

		int resource = this.temp_data.gacha_model.box_gacha_master.resource_spend__item_type_masters_id;
		Dictionary<GameDefine.CampaignType, int> campaign = GameInfoManager.Instance.getGachaCampaign(UserStatusManager.Instance.UserStatusModel.Level);

		int pay_param = 0;
		int resultprev = 0;
		int pay = 0;


		
			//１回引くボタンが押された時
			this.confirmText.text = "ガシャを1回引きますか？";

			//次にガシャを引いた場合の支払いリソース計算
			pay = this.temp_data.gacha_model.box_gacha_master.spend_value;

		

		//ガシャフリーポイントの適用
		if (this.temp_data.gacha_model.box_gacha_master.resource_spend__item_type_masters_id == 3 && campaign != null
		&& campaign.ContainsKey(GameDefine.CampaignType.GachaFreePoint))
		{
			pay = (int)((pay * campaign[GameDefine.CampaignType.GachaFreePoint] / 100.0f) + 0.5f);
			if (pay < 1)
			{
				//最低値は１を保証する。
				pay = 1;
			}
		}

		//【無料か】
		
			if (this.temp_data.gacha_model.box_gacha_master.free_count > 0)
			{
				if (this.temp_data.gacha_model.play_data != null)
				{
					if (this.temp_data.gacha_model.play_data.todays_use_count < this.temp_data.gacha_model.box_gacha_master.free_count)
					{
						pay = 0;
					}
				}
				else
				{
					pay = 0;
				}
			}
		 // The free-draw override above has already set the price to 0 when a free draw remains,
		 // so the after value here equals the before value.
		 if (resource == 3)
		{
			//フレンドポイント用

			resultprev = UserStatusManager.Instance.UserStatusModel.GachaPoint;

			pay_param = resultprev - pay;//差分ではなく残り

			this.confirmSpendItem.text = "所持フレンドポイント";
			this.confirmPossession.text = string.Format("{0}ポイント ⇒ {1}ポイント", resultprev, pay_param);
		}
		else if (resource == 2)
		{
			//星屑石用

			resultprev = UserStatusManager.Instance.UserStoneModel.GetStoneValue();

			pay_param = resultprev - pay;//差分ではなく残り

			this.confirmSpendItem.text = "所持星屑石";
			this.confirmPossession.text = string.Format("{0}個 ⇒ {1}個", resultprev, pay_param);
		}
		else if (resource == 12)
		{
			//イベントポイント
			resultprev = this.temp_data.gacha_model.box_gacha_master.ev_point.now_point;

			pay_param = resultprev - pay;//差分ではなく残り

			this.confirmSpendItem.text = "所持イベントポイント";
			this.confirmPossession.text = string.Format("{0}個 ⇒ {1}個", resultprev, pay_param);
		}

	
		// Same ticket override as the normal dialog, using the box master's single-draw ticket
		// fields.
		if (this.temp_data.gacha_model.box_gacha_master.single_user_item != null
   && this.temp_data.gacha_model.box_gacha_master.single_user_item.possession_number >= this.temp_data.gacha_model.box_gacha_master.item_spend_value)
		{
			resultprev = this.temp_data.gacha_model.box_gacha_master.single_user_item.possession_number;

			pay_param = resultprev - this.temp_data.gacha_model.box_gacha_master.item_spend_value;


			this.confirmSpendItem.text = "所持チケット";
			this.confirmPossession.text = string.Format("{0}個 ⇒ {1}個", resultprev, pay_param);
		}
	

		this.confirmName.text = this.temp_data.gacha_model.box_gacha_master.name;
	}







	/// <summary>
	/// Confirm handler: checks the gacha close time before sending the play request.
	/// </summary>
	public void OnClickConfirmOkButton()
	{
		this.confirmDialog.SetActive(false);

		System.DateTime gachaEnd;
		// If close_datetime does not parse, gachaEnd keeps DateTime's default value, and that
		// value is what EventEndCheck receives.
		if (!System.DateTime.TryParse(this.temp_data.gacha_model.close_datetime, out gachaEnd))
		{
			//エラー
		}

		// A finished gacha shows the out-of-period popup instead of drawing. Otherwise
		// StartConnect shows the connecting state, and ApiRequest runs as a coroutine on
		// UISceneManager with CallBackGachaGet as its completion callback.
		if (GameTimeManager.Instance.EventEndCheck(gachaEnd))
		{
			//終了していた場合
			this.ShowDialogOutPeriod();
		}
		else
		{
			//受け取り接続処理
			//接続演出
			UISceneManager.Instance.StartConnect(0.5f);
			//get
			UISceneManager.Instance.StartCoroutine(
				this.temp_data.ApiRequest(CallBackGachaGet)
			);
		}
	}

	public void OnClickConfirmCancelButton()
	{
		this.confirmDialog.SetActive(false);
	}


	/// <summary>
	/// 総デッキカード枚数を超えているかのチェック
	/// </summary>
	/// <param name="pullNum">引くカード数</param>
	/// <returns>true:最大数を超えている false:超えていない</returns>
	private bool IsOverCardMaxNumber(int pullNum)
	{
		// Compares the cards already held in temp_data.user_cards with CardMaxNumber. Reaching the
		// maximum counts as over, so 200 cards with a maximum of 200 returns true.
		if (temp_data.user_cards.Count >= UserStatusManager.Instance.UserStatusModel.CardMaxNumber)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// カード所持枚数最大のポップアップ
	/// </summary>
	private void ShowDialogOverCardMaxNumber()
	{
		// Close-only popup. Closing it calls Back once and leaves the draw-again flow.
		UISceneManager.Instance.LocalTransition(
			UIScene.Id.PopupMessageClose,
			new PopupModel(
				PopupModel.TitleLabel.App23_1,
				"カード所持数が最大です\nガシャを引けません",
				" ",
				new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
				{
					{
						PopupModel.ComponentLabel.CloseBt,
						(c, p) =>
							{
								UISceneManager.Instance.Back();
							}
					}
				}
			),
			true
			);
	}

	/// <summary>
	/// Opens character details for a result card. Back(true) runs with OnBackTransitionEnd
	/// registered, which reactivates this object. The details transition runs with OnTransitionEnd
	/// registered, which deactivates it and sets back_result on the model. Each handler removes
	/// itself on its first call.
	/// </summary>
	public void OnLongTap(int user_card_id)
	{
		UISceneManager.Instance.OnTransitionEnd.AddListener(this.OnBackTransitionEnd);
		UISceneManager.Instance.Back(true);

		UISceneManager.Instance.OnTransitionEnd.AddListener(this.OnTransitionEnd);
		UISceneManager.Instance.Transition(
			UIScene.Id.CharacterDetails,
		  new CharacterDetailsModel(user_card_id, false),
			true,
			string.Empty
	  );
	}

	private void OnBackTransitionEnd(UIScene scene)
	{
		UISceneManager.Instance.OnTransitionEnd.RemoveListener(this.OnBackTransitionEnd);
		this.gameObject.SetActive(true);
	}
	private void OnTransitionEnd(UIScene scene)
	{
		UISceneManager.Instance.OnTransitionEnd.RemoveListener(this.OnTransitionEnd);
		this.gameObject.SetActive(false);
		this.temp_data.back_result = true;
	}
}
