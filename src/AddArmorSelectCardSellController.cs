/*
 * Runs the screen for selling enhanced armor: it sorts the player's armor, fills the grid, tracks
 * up to MAX_SELECTED_CARDS choices, and sends the sale to the server. Selections live in
 * model.selectedEnhanceds as numbered slots, where a deselected slot becomes null so the other
 * cards keep their numbers. Apply builds a confirmation popup; its OK button starts SellApiRequest
 * as a coroutine, which stores the API result in err before CallBackFinishSell decides which popup
 * or transition follows. Sort choices are read from and written back to UserLoginManager so they
 * persist between visits.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuavoVio;
using AW_GameDefine;
using AW_MasterManager;

public class AddArmorSelectCardSellController : Controller<AddArmorSelectCardSellModel>
{
	private AddArmorSelectCardSellModel model;
	public AddArmorSelectCardSellView grid;
	public Text sellValue;
	public Text selectValue;
	public Text cardNum;
	public Button btnConfirm;
	private int err = 0;
	private bool load_flg = false;
	/// <summary>
	/// Maps each loadApi value to the request id returned by APIManager.CallStack.
	/// </summary>
	private Dictionary<int, int> loadId = new Dictionary<int, int>();
	private enum loadApi
	{
		sell = 0
	}

	public bool isUpper;
	public Utils.ENHANCED_ARMOR_SORT_TYPE sortType;
	private AddArmorSortPopupModel sortModel_;

	public void Request()
	{
	}

	/// <summary>
	/// Sort settings come from the saved preferences: a stored AddArmorSellSortUpper of 0 means
	/// isUpper is false, any other value true.
	/// </summary>
	public override void Dispatch(AddArmorSelectCardSellModel data)
	{
		isUpper = true;
		if (UserLoginManager.Instance.AddArmorSellSortUpper == 0)
		{
			isUpper = false;
		}
		sortType = (Utils.ENHANCED_ARMOR_SORT_TYPE)UserLoginManager.Instance.AddArmorSellSortType;

		data.addarmors = Utils.GetSortedEnhancedArmor(data.addarmors, sortType, isUpper);

		this.model = data;
		// Listeners are removed before the grid is rebuilt and added back after, so each one stays
		// registered exactly once.
		grid.OnCardTap.RemoveListener(TapListener);
		grid.OnCardLongTap.RemoveListener(LongTapListener);
		grid.Clear();
		data.addarmors = Utils.GetSortedEnhancedArmor(data.addarmors, sortType, isUpper);

		var gridModel = new GridModelBase<UserEnhancedArmorModel>(data.addarmors, null, data.equip_addarmors);

		grid.Display(gridModel);
		this.Display(this.model);
		grid.OnCardTap.AddListener(TapListener);
		grid.OnCardLongTap.AddListener(LongTapListener);


		// The grid has just been rebuilt, so tapping each kept selection toggles its new card back
		// to selected and restores its number.
		foreach (var selected in data.selectedEnhanceds)
		{
			if (selected == null)
			{
				continue;
			}
			grid.Tap(selected);
			this.SetSelectionFrame(selected, true);
		}
	}

	/// <summary>
	/// Entered after the sort popup closes or the scene reloads; the chosen sort is saved as the
	/// new preference.
	/// </summary>
	public void Dispatch(AddArmorSelectCardSellModel data, AddArmorSortPopupModel dataSort, bool reView = false)
	{
		isUpper = dataSort.is_upper;
		sortType = dataSort.sort_type;
		SetSortSaveData(dataSort.is_upper, dataSort.sort_type);

		this.model = data;
		grid.OnCardTap.RemoveListener(TapListener);
		grid.OnCardLongTap.RemoveListener(LongTapListener);
		grid.Clear();

		// With an unchanged card count the popup's array is used as given unless reView asks for a
		// fresh sort; a different count always re-sorts the current list.
		if (data.addarmors.Length == dataSort.AddArmor.Length)
		{
			if (reView)
			{
				data.addarmors = Utils.GetSortedEnhancedArmor(data.addarmors, sortType, isUpper);
			}
			else
			{
				data.addarmors = dataSort.AddArmor;
			}
		}
		else
		{
			data.addarmors = Utils.GetSortedEnhancedArmor(data.addarmors, sortType, isUpper);
		}

		var gridModel = new GridModelBase<UserEnhancedArmorModel>(data.addarmors, null, data.equip_addarmors);

		grid.Display(gridModel);
		this.Display(this.model);
		grid.OnCardTap.AddListener(TapListener);
		grid.OnCardLongTap.AddListener(LongTapListener);
		foreach (var selected in data.selectedEnhanceds)
		{
			if (selected == null)
			{
				continue;
			}
			grid.Tap(selected);
			this.SetSelectionFrame(selected, true);
		}
	}

	/// <summary>
	/// Tapping a selected card frees its slot; tapping another fills the first null slot, or
	/// appends while under MAX_SELECTED_CARDS. Example: slots [A, null, C] and tapping D puts D in
	/// slot 2, so its badge shows 2. When all 10 slots are full, nothing is selected and the badge
	/// stays hidden.
	/// </summary>
	private void TapListener(UserEnhancedArmorModel card)
	{
		int selectedIndex = model.selectedEnhanceds.IndexOf(card);

		// キャンセル
		if (selectedIndex >= 0)
		{
			Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
			grid.Tap(card);
			this.model.selectedEnhanceds[selectedIndex] = null;
		}
		// 選択
		else
		{
			Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
			bool success = false;
			for (int i = 0; i < model.selectedEnhanceds.Count; i++)
			{
				if (model.selectedEnhanceds[i] == null)
				{
					grid.Tap(card);
					this.model.selectedEnhanceds[i] = card;
					success = true;
					break;
				}
			}
			if (!success && model.selectedEnhanceds.Count < AddArmorSelectCardSellModel.MAX_SELECTED_CARDS)
			{
				grid.Tap(card);
				this.model.selectedEnhanceds.Add(card);
			}
		}

		this.SetSelectionFrame(card, true);
		this.Display(model);
	}

	/// <summary>
	/// The badge number is the 1-based slot position, or 0 when the card is not in the list, which
	/// hides the badge through SetNum.
	/// </summary>
	private void SetSelectionFrame(UserEnhancedArmorModel card, bool state)
	{
		if (card == null)
		{
			return;
		}

		int cardNumber = 0;
		for (int i = 0; i < model.selectedEnhanceds.Count; i ++)
		{
			if (model.selectedEnhanceds[i] == card)
			{
				cardNumber = i + 1;
				break;
			}
		}
		grid.SetNum(card, cardNumber);
	}

	private void LongTapListener(UserEnhancedArmorModel card)
	{
		UISceneManager.Instance.SetCheckpoint();
		UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorDetails, card, true, string.Empty);
	}

	/// <summary>
	/// Example: 25 armors with 3 selected gives "3/10" and "25 -&gt; 22". The confirm button is
	/// enabled only while the summed value from CardUtils is non-zero.
	/// </summary>
	public void Display(AddArmorSelectCardSellModel data)
	{
		List<UserEnhancedArmorModel> selectEAList = new List<UserEnhancedArmorModel>();
		foreach (UserEnhancedArmorModel model in data.selectedEnhanceds)
		{
			if (model != null)
			{
				selectEAList.Add(model);
			}
		}
		int sum = CardUtils.GetEnhancedValue(selectEAList);
		sellValue.text = sum.ToString();
		this.btnConfirm.interactable = (sum != 0);
		selectValue.text = selectEAList.Count + "/" + AddArmorSelectCardSellModel.MAX_SELECTED_CARDS;
		cardNum.text = data.addarmors.Length + " -> " + (data.addarmors.Length - selectEAList.Count);
	}

	/// <summary>
	/// The value is read back from the sellValue label written by Display; when it plus current
	/// money would pass 999999999, a warning line is put before the confirmation question.
	/// </summary>
	public void Apply()
	{
		int sellMasterValue = 0;
		bool valueCheck = false;
		bool moneyCheck = false;

		if(int.TryParse(sellValue.text,out sellMasterValue)==true){
			valueCheck = true;
		}

		int money = UserStatusManager.Instance.UserStatusModel.Money;
		if((sellMasterValue+money)>999999999 && valueCheck){
			moneyCheck = true;
		}

		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		List<UserEnhancedArmorModel> selectModelList = new List<UserEnhancedArmorModel>();
		foreach (UserEnhancedArmorModel model in this.model.selectedEnhanceds)
		{
			if (model != null)
			{
				selectModelList.Add(model);
			}
		}

		//4☆以上がふくまれているか？
		int star4EACount = selectModelList.Where(m => m.EnhancedArmor.RarityTypeMasterId > 2).Count();
		bool has4star = star4EACount > 0;

		string str_high_rarity = "R";//初期値
		string message_confirm = string.Empty;
		if (moneyCheck)
		{
			message_confirm = "所持上限を超えたリンクコインは\n受け取ることができません。\n";
		}

		// Counts rarity ids above 2 and names the lowest of them in the warning; e.g. ids 5 and 3
		// give 3, whose rarity string is inserted. The start value 9 is replaced by any qualifying
		// id of 9 or less.
		if (has4star)
		{
			int maxRaruity = 9;
			foreach (var selected in selectModelList)
			{
				if (selected.EnhancedArmor.RarityTypeMasterId > 2)//レアリティが4以上の外装
				{
					maxRaruity = System.Math.Min(maxRaruity, selected.EnhancedArmor.RarityTypeMasterId);
				}
			}
			str_high_rarity = ((AW_GameDefine.GameDefine.rarityType)maxRaruity).GetRarityString();
			message_confirm += string.Format("売却してもよろしいですか？\n※{0}以上の強化外装が含まれています。", str_high_rarity);
		}
		else
		{
			message_confirm += "売却してもよろしいですか？";
		}
		string messageInput = string.Empty;

		UISceneManager.Instance.SetCheckpoint();
		UISceneManager.Instance.LocalTransition(
			UIScene.Id.PopupMessage,
			new PopupModel(
				PopupModel.TitleLabel.AddArmorSell,
				message_confirm,
				messageInput,
				new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>()
				{
					{
						PopupModel.ComponentLabel.OkBt,
						(PopupController c, PopupModel.Payload payload) =>
						{
							Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCharacterSale();
							UISceneManager.Instance.Back(clearStacks: true);
							UISceneManager.Instance.StartCoroutine(SellApiRequest(CallBackFinishSell));
						}
					},
					{
						PopupModel.ComponentLabel.CancelBt,
						(PopupController c, PopupModel.Payload payload) =>
						{
							UISceneManager.Instance.Back(clearStacks: true);
						}
					}
				}),
			clearStacks: true);

	}

	/// <summary>
	/// Sends the user ids of all non-null selections as one sell call, then waits a frame at a time
	/// until APIManager reports it finished.
	/// </summary>
	public IEnumerator SellApiRequest(Action callback=null)
	{
		List<int> param = new List<int>();
		int count = 0;
		foreach (UserEnhancedArmorModel model in this.model.selectedEnhanceds)
		{
			if (model != null)
			{
				param.Add(model.Id);
			}
		}
		load_flg = false;
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;

		APIManager.Instance.init(false);
		loadId.Clear();

		Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostEASell(user_id, uuid, param.ToArray());
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.EA_SELL, postData, null);
		loadId.Add((int)loadApi.sell, id);

		APIManager.Instance.CallRun(null, true, true);

		while (!APIManager.Instance.isFinish())
		{
			yield return null;
		}

		// err is reset here and holds the API error code for CallBackFinishSell; the callback runs
		// on success and on failure.
		err = 0;
		int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.sell]);
		if (api_err == (int)APIDefine.API_ANSWER.NONE)
		{
			//	{ "after_money", key { value } }
			Dictionary<string, object> response = APIManager.Instance.getData(loadId[(int)loadApi.sell]);
			// On success the server's after_money value replaces the local money, and the status
			// display is refreshed.
			int moneyInt = Convert.ToInt32(response["after_money"]); // sellした後のMoney

			UserStatusManager.Instance.UserStatusModel.money = moneyInt;
			UserStatusManager.Instance.RefreshDisplay();
		}
		else
		{
			load_flg = true;
			err = api_err;
			if (callback != null) callback();
			yield break;
		}

		load_flg = true;
		if (callback != null) callback();
		yield break;
	}

	/// <summary>
	/// APIリクエスト完了時のコールバック
	/// </summary>
	public void CallBackFinishSell()
	{

		// Checks run in order: pending master update, takeover id mismatch, success, maintenance,
		// then any other error code.
		if (MasterManager.Instanse.needUpdate &&
			MasterManager.Instanse.isUpdatePopup)
		{
			GameUtils.showUpdate();
		}
		else if (UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != APIManager.Instance.takeover_id_str)
		{
			GameUtils.TakeOverUpdate();
		}
		else if (err == 0)
		{
			string messageInput = string.Empty;
			messageInput = "強化外装を売却しました。";

			// After the success popup, OK reloads this sell screen with a null model.
			UISceneManager.Instance.Transition(
			UIScene.Id.PopupMessage,
			new PopupModel(
				PopupModel.TitleLabel.Info,
				messageInput,
				string.Empty,
				new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>()
				{                        { PopupModel.ComponentLabel.OkBt,
						(PopupController c, PopupModel.Payload payload) =>
						{
							UISceneManager.Instance.Transition(UIScene.Id.AddArmorSelectCardSell, null, true, string.Empty);
						}
					} }
				));

		}
		else if (err == (int)APIDefine.API_ANSWER.MAINTENANCE)
		{
			GameUtils.Maintenance();
		}
		else
		{
			GameUtils.Error(err);
		}
	}

	public void OnClickBack()
	{
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
		UISceneManager.Instance.Transition(UIScene.Id.AddArmor, null, true, string.Empty);
	}

	/// <summary>
	/// The popup model is kept and reused so the current armor list and sort state go with it to
	/// the sort scene.
	/// </summary>
	public void OnClickSort()
	{
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();
		UISceneManager.Instance.SetCheckpoint();
		if (sortModel_ == null)
		{
			sortModel_ = new AddArmorSortPopupModel(this.model.addarmors);
		}
		else
		{
			sortModel_.AddArmor = this.model.addarmors;
		}
		sortModel_.sort_type = sortType;
		sortModel_.is_upper = isUpper;
		UISceneManager.Instance.SetCheckpoint();
		UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorSort, sortModel_, true);
	}

	private void SetSortSaveData(bool upper, Utils.ENHANCED_ARMOR_SORT_TYPE sortType)
	{
		UserLoginManager.Instance.AddArmorSellSortType = (int)sortType;
		if (upper)
		{
			UserLoginManager.Instance.AddArmorSellSortUpper = 1;
		}
		else
		{
			UserLoginManager.Instance.AddArmorSellSortUpper = 0;
		}
	}

	/// <summary>
	/// 素材選択解除（全て）
	/// </summary>
	public void CancelAddArmorMaterialSelectionAll()
	{
		if (this.model == null)
		{
			return;
		}

		foreach (UserEnhancedArmorModel enhanced in this.model.selectedEnhanceds)
		{
			if (enhanced == null)
			{
			}
			else
			{
				grid.Tap(enhanced);
				grid.SetNum(enhanced, 0);
			}
		}
		this.model.selectedEnhanceds = this.model.selectedEnhanceds.Select(x => { x = null; return x; }).ToList();

		this.Display(model);
	}
}
