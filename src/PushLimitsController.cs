/*
 * Runs the limit-break screen. Dispatch takes a PushLimitsModel (base card, material slots, owned
 * card pool) and redraws names, levels, cost and the overlap gauge, then enables the action
 * button. Tapping the base or a material slot builds a PushLimitsSelectModel with candidates and
 * exclusions and opens a picker, whose result returns through Dispatch. PushLimits asks for
 * confirmation, ApiRequest posts the overlap for the base and the first material, and
 * GoToushLimitsProductionScene deducts money and opens the production scene. spendValue and apiErr
 * carry state between these steps, so Dispatch must run before PushLimits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Audio;
using AW_ClassDefine;

public class PushLimitsController : Controller<PushLimitsModel>
{
	/// <summary>
	/// Slot views that match model.MaterialCards by index: Dispatch loops over the model's slot
	/// count and indexes these views with the same n, so this array needs at least as many entries.
	/// </summary>
	public CardView[] MaterialCards;
	public PushLimitsCardParam pushLimitCardParam;
	public SpendConfirmPanel	spendConfirmPanel;
	public Text RequiredMoney;
	public Button pushLimitsEnabledButton;

	public PushLimitsModel model;

	/// <summary>
	/// Maps a loadApi value to the request id returned by CallStack, so the result can be looked up
	/// after CallRun; cleared at the start of each ApiRequest.
	/// </summary>
	private Dictionary< int, int > loadId = new Dictionary<int, int>();
	/// <summary>
	/// Cost of the next overlap, set in Dispatch by GetOverlapPrice_, with -1 when no price
	/// applies; read later by SimulatePushLimits, PushLimits and the production callback.
	/// </summary>
	private int spendValue;
	/// <summary>
	/// Error code from the last ApiRequest: 0 is success, 99 leads to the maintenance screen, and
	/// any other value goes to the generic error handler.
	/// </summary>
	private int apiErr;

	private enum loadApi {
		overlap,
	}

	#region Initializing

	public void OnEnable(){
	}
	public void Start()
	{
		// The delegate reads model.BaseCard when tapped rather than at Start, so it passes
		// whatever base the latest Dispatch left in place.
		pushLimitCardParam.BaseCard.OnPortraitSelection.AddListener(delegate {OnBaseCardSelection(model.BaseCard);});
		pushLimitCardParam.BaseCard.OnPlaceholderSelection.AddListener(delegate {OnBaseCardSelection(model.BaseCard);});
		for (int i = 0; i < MaterialCards.Length; i++)
		{      

			// Calling f(i) gives each listener its own copy of the index; a lambda that captured
			// the for-variable i directly would share one variable that ends at
			// MaterialCards.Length.
			Action<int> f = userCard =>
			{
				MaterialCards[userCard].OnPortraitSelection.AddListener(delegate {OnMaterialCardSelection(model.MaterialCards[userCard]);});
				MaterialCards[userCard].OnPlaceholderSelection.AddListener(delegate {OnMaterialCardSelection(model.MaterialCards[userCard]);});
			};

			f(i);
		}
       
         // Stays disabled until Dispatch runs SimulatePushLimits.
         pushLimitsEnabledButton.interactable = false;
	}
    
	#endregion

	/// <summary>
	/// Opens the base picker with the whole pool as candidates. A pool card is excluded when it is
	/// at max overlap, when it is itself a ticket card, or when the pool holds neither another card
	/// of its group nor a matching ticket to feed it.
	/// </summary>
	private void OnBaseCardSelection(UserCardModel c)
	{
        HashSet<UserCardModel> excludeCards = new HashSet<UserCardModel>();
        foreach (var poolItem in model.pool)
        {
            var card = poolItem;
            // Any exception while checking a card skips the remaining checks for that card, and
            // the loop moves on to the next one.
            try{
            if(card.OverlapCount == card.CardModel.MaxOverlapCount){
                    //The card has already reached its max overlap,
                    //so put it to the excluding list.
                    excludeCards.Add(card);
            }

            if(card.CardList.card_group == (int)CardUtils.CARD_GROUP.LIMIT_OVER){
                // Tickets cards.
                excludeCards.Add(card);
            }

            // The count includes the card itself, so a result of 2 or more means at least one
            // other pool card shares its group; two copies of one group give 2, which makes this
            // true.
            bool isBaseCardGroupOverlapMax =
                (model.pool.Where(x => x.CardList.card_group == card.CardList.card_group).Count()) >= 2;

            int LimitOverCardSameColorCount = 0;
            bool isLimitOverFilled = false;

            // For an even rarity of 2 or more, the matching ticket is one rarity lower with the
            // same attribute, so rarity 4 looks for rarity-3 tickets. For rarity 0 and for odd
            // rarities, the ticket must have the same rarity.
            if(card.CardList.rarity % 2 == 0){
                if(card.CardList.rarity/2 >= 1){
                    LimitOverCardSameColorCount =
                        model.pool.Where(x => ( x.CardList.rarity == card.CardList.rarity - 1 
                        && x.CardList.attribute == card.CardList.attribute)
                        && x.CardList.card_group == (int)CardUtils.CARD_GROUP.LIMIT_OVER).Count();
                }else{
                    LimitOverCardSameColorCount =
                        model.pool.Where(x => ( x.CardList.rarity == card.CardList.rarity 
                        && x.CardList.attribute == card.CardList.attribute)
                        && x.CardList.card_group == (int)CardUtils.CARD_GROUP.LIMIT_OVER).Count();
                }
            }else{
                LimitOverCardSameColorCount =
                        model.pool.Where(x => ( x.CardList.rarity == card.CardList.rarity 
                        && x.CardList.attribute == card.CardList.attribute)
                        && x.CardList.card_group == (int)CardUtils.CARD_GROUP.LIMIT_OVER).Count();
            }

            isLimitOverFilled = LimitOverCardSameColorCount >= 1;
            // The card is excluded only when both sources of material are missing; a single
            // matching ticket is enough to keep it.
            if(!isBaseCardGroupOverlapMax && !isLimitOverFilled){
                excludeCards.Add(card);
            }
            }catch (Exception){
                
            }

        }

        PushLimitsSelectModel sceneModel =
			new PushLimitsSelectModel(model, model.pool, c, model.MaterialCards, PushLimitsSelectModel.SelectOperation.Base,excludeCards.ToArray());

		// Pretending that this function is actually a scene transition.
		UISceneManager.Instance.LocalTransition(UIScene.Id.PushLimitsSelectCard, sceneModel, true, string.Empty);
	}

	/// <summary>
	/// Opens the material picker, and does nothing without a base. Candidates are other pool cards
	/// in the base's group plus ticket cards of the base's attribute and rarity. Deck cards,
	/// model.Exclude, locked cards and the base itself are excluded.
	/// </summary>
	private void OnMaterialCardSelection(UserCardModel c)
	{
		if (model.BaseCard == null)
		{
			return;
		}

		// Only the slot equal to c is filled; the others stay null. When c is null, the first
		// empty slot matches and gets a new empty UserCardModel. Because SelectCard edits only
		// non-null entries, this marks the single slot the picker changes.
		var materialList = new UserCardModel[model.MaterialCards.Length];
		for (int i = 0; i < materialList.Length; i++)
		{
			if (c == model.MaterialCards[i])
			{
				materialList[i] = c ?? new UserCardModel();
				break;
			}
		}

        // Looking for the same card as the base card
        var posibles = model.pool.Where(
			x => 
				(x.CardList.card_group == model.BaseCard.CardList.card_group
			        && x != model.BaseCard)).ToList();
        
		// Looking for limit over cards with the same attribute
		var postPossibles = model.pool.Where(
			x =>
				(x.CardList.card_group == (int)CardUtils.CARD_GROUP.LIMIT_OVER
				&& x.CardList.attribute == model.BaseCard.CardList.attribute
				&& x.CardList.rarity == model.BaseCard.CardList.rarity)).ToList();
		
		// Rarity 0 adds nothing beyond same-rarity tickets. For base rarity 4, attribute 2,
		// candidates become tickets of rarity 4 and rarity 3 with attribute 2.
		if(model.BaseCard.CardList.rarity == 0){
			//posibles only have just the same cards
		}else{
			if(model.BaseCard.CardList.rarity%2 == 0){
				//When raritiy is even number , you can eat not only same rarity limit over cards,
				//but also lower rarity limit over cards



				var prismaPosibles = 
					model.pool.Where(
						x =>
							(x.CardList.card_group == (int)CardUtils.CARD_GROUP.LIMIT_OVER
							&& x.CardList.attribute == model.BaseCard.CardList.attribute
							&& x.CardList.rarity == (model.BaseCard.CardList.rarity - 1))).ToList();

				//Add if Looking for the lower limit over but different rarity
				if(prismaPosibles.Count > 0)
				{
					postPossibles.AddRange(prismaPosibles);
				}
			}
		}

		posibles.AddRange(postPossibles);

        // Cards used in any deck are collected first, then the other exclusions are added to the
        // same set.
        HashSet<UserCardModel> excludeCards = new HashSet<UserCardModel>(GetDeckCards_());
        foreach(var excluding in model.Exclude)
        {
            try{
                excludeCards.Add(excluding);
            }catch (Exception){

            }
        }
        foreach(UserCardModel pUserMasterCard in model.pool)
        {
            // The lock flag comes from the model.userCards entry for the card; pool cards without
            // an entry are not excluded here.
            if (model.userCards.ContainsKey(pUserMasterCard.UserCardId))
            {
				if (model.userCards[pUserMasterCard.UserCardId].lock_flg)
                {
                    excludeCards.Add(pUserMasterCard);
                }
            }
        }

        if (model.BaseCard != null)
        {
            excludeCards.Add(model.BaseCard);
        }

		// A null c means an empty slot was tapped, so the picker adds a material; otherwise it
		// substitutes the tapped one.
		PushLimitsSelectModel.SelectOperation operation =
			c == null ? PushLimitsSelectModel.SelectOperation.MaterialAdd : PushLimitsSelectModel.SelectOperation.MaterialSubstitute;
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		PushLimitsSelectModel sceneModel =
			new PushLimitsSelectModel(model, posibles.ToArray(), model.BaseCard, materialList, operation, excludeCards.ToArray());

		// Pretending that this function is actually a scene transition.
		UISceneManager.Instance.LocalTransition(UIScene.Id.PushLimitsSelectMaterial, sceneModel, true, string.Empty);
	}

	#region Instace Actions

	/// <summary>
	/// When there is no model yet, or forceClean is set, the incoming model replaces the stored
	/// one. Otherwise only base and materials are merged through Update, so the stored pool, user
	/// cards and exclusions stay. The rest of the method redraws everything from model.
	/// </summary>
	public override void Dispatch(PushLimitsModel data)
	{
		if (model == null || data.forceClean)
		{
			model = data;
		}
		else
		{
			model.Update(data.BaseCard, data.MaterialCards);
		}

		CardModel basecardmodel = data != null && data.BaseCard != null ? data.BaseCard.CardModel : null;
		pushLimitCardParam.BaseCard.Display(basecardmodel);
        // Handlers are cleared before adding so repeated Dispatch calls do not stack long-tap
        // handlers.
        pushLimitCardParam.BaseCard.OnLongTap.RemoveAllListeners();
		pushLimitCardParam.BaseCard.OnLongTap.AddListener(delegate {
        // This captures data, so the long tap opens details for this call's data.BaseCard.
        CardUtils.GoToCharacterDetails(data.BaseCard);
		});

        if(model.BaseCard != null)
        {
            UpdateOverlapCountImage_(model.BaseCard.OverlapCount, model.BaseCard.CardModel.MaxOverlapCount);
        }else{
            UpdateOverlapCountImage_(0, 0);
        }

        for (int i = 0; i < model.MaterialCards.Length; i++)
		{       
            // Same per-iteration index capture as in Start; userCard is fixed per slot for its
            // long-tap handler.
            Action<int> f = (int n) =>
			{
				UserCardModel userCard = model != null && model.MaterialCards[n] != null ? model.MaterialCards[n] : null;
				CardModel card = userCard != null ? userCard.CardModel : null;
				MaterialCards[n].OnLongTap.RemoveAllListeners();
				MaterialCards[n].OnLongTap.AddListener(delegate {
                CardUtils.GoToCharacterDetails(userCard);});
                MaterialCards[n].Display(card);
			};

            f(i);
		}

		int materialCardCount = model.MaterialCards.Where(x => x != null).Count();
		bool hasSelectedAnyMaterial = model.BaseCard != null && materialCardCount > 0;
		string unknown = "??";
		string name = unknown;

		if (model.BaseCard != null)
		{
			name = string.Format("【{0}】{1}", model.BaseCard.CardModel.Name01, model.BaseCard.CardModel.Name02);
		}

		pushLimitCardParam.CardName.text = name;
		int maxLvl = model.BaseCard != null ? model.BaseCard.CardModel.MaxCardLevel : 0;
		int beforeLvl = 0;
		if (model.BaseCard != null)
		{
			beforeLvl = CardUtils.CalculateCardLevel(model.BaseCard.CardModel, model.BaseCard.Exp);
		}

		// spendValue has to be set before SimulatePushLimits, which compares it with the player's
		// money.
		spendValue = GetOverlapPrice_(model.BaseCard);
        SimulatePushLimits();
		// Each filled slot raises the cap by 5, so max level 50 with one material shows 55.
		int afterMaxLvl = maxLvl + (5 * materialCardCount);
       
        pushLimitCardParam.LvlBefore.text = model.BaseCard != null ? beforeLvl.ToString() : unknown;
		pushLimitCardParam.LvlMaxBefore.text = model.BaseCard != null ? maxLvl.ToString() : unknown;
		// The after column repeats the current level; only the level cap changes.
		pushLimitCardParam.LvlAfter.text = hasSelectedAnyMaterial ? beforeLvl.ToString() : unknown;
		pushLimitCardParam.LvlMaxAfter.text = hasSelectedAnyMaterial ? afterMaxLvl.ToString() : unknown;

		// Shows the unknown marker when no price applies (no base, or next overlap beyond 4) or
		// when the first slot is empty; only slot 0 is checked.
		if (spendValue == -1 ||model.MaterialCards[0] == null)
		{
			RequiredMoney.text = unknown;
		}
		else
		{
			RequiredMoney.text = spendValue.ToString();
		}

		// The cost turns red when the player's money is below it.
		if (spendValue > UserStatusManager.Instance.UserStatusModel.Money)
		{
			RequiredMoney.color = Color.red;
		}
		else
		{
			RequiredMoney.color = Color.white;
		}

		// Update Overlap
		if(model.BaseCard != null)
        {
            UpdateOverlapCountImage_(model.BaseCard.OverlapCount, model.BaseCard.CardModel.MaxOverlapCount);
        }else{
            UpdateOverlapCountImage_(0, 0);
        }
	}

	/// <summary>
	/// Applies the lock state from the details screen to the matching userCards entry. When the
	/// card is now locked, it is cleared from the first material slot holding it.
	/// </summary>
	public void SetCharacterDetailsModel(CharacterDetailsModel data)
	{
		foreach (var item in model.userCards)
		{
			if (item.Key == data.user_card_id)
			{
				AW_DataClasses.UserCardList.CardList sendData = item.Value;
				if (data.isLock)
				{
					sendData.lock_flg = true;
				}
				else
				{
					sendData.lock_flg = false;
				}

				//料理対象を変更
				for (int i = 0; i < model.MaterialCards.Length; i++)
				{
					var material = model.MaterialCards[i];
					if (material == null)
						continue;

					if (material.UserCardId == data.user_card_id && data.isLock)
					{
						model.MaterialCards[i] = null;
						break;
					}
				}

				// Writing sendData back stores the change whether CardList is a class or a value
				// type. The following break stops the enumeration right after the dictionary is
				// written.
				model.userCards[item.Key] = sendData;
				break;
			}
		}
	}


	/// <summary>
	/// Disables the button when there is no base, no slots, every slot empty, or a cost above the
	/// player's money; otherwise it enables it.
	/// </summary>
	private void SimulatePushLimits()
	{
		//Simulation the result of Pushlimits, and determin available to eating.

		if (model.BaseCard == null || model.MaterialCards.Count() == 0
			|| ( model.MaterialCards.Where(m => m == null).Count()
		    == model.MaterialCards.Count()
			|| spendValue > UserStatusManager.Instance.UserStatusModel.Money))
		   {
			pushLimitsEnabledButton.interactable = false;
			return;
		}
		pushLimitsEnabledButton.interactable = true;
	}

	#endregion

	#region UI interactions

	/// <summary>
	/// The confirmation names the rarity of the first material slot and shows money before and
	/// after spendValue. Confirm starts the connect indicator, hides the panel and runs ApiRequest
	/// with the production callback; cancel only hides the panel.
	/// </summary>
	public void PushLimits()
	{
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();

		string rarityName = AW_GameDefine.RarityTypeExt.GetRarityString((AW_GameDefine.GameDefine.rarityType)model.MaterialCards[0].CardModel.RarityTypeId);

		string message =
			string.Format("キャラクターを限界突破してもよろしいですか？\n\n" +
			"※限界突破すると、\n" +
			"素材とした{0}のカードを消費します。",
			rarityName);
		int currentMoney = UserStatusManager.Instance.UserStatusModel.Money;
		int afterMoney = currentMoney - spendValue;
		spendConfirmPanel.Display(
            SpendConfirmPanel.Type.Pushlimit,
            message,
            currentMoney.ToString(), afterMoney.ToString(),
			delegate
			{
				UISceneManager.Instance.StartConnect(0.5f);
				spendConfirmPanel.gameObject.SetActive(false);
				StartCoroutine(ApiRequest(GoToushLimitsProductionScene));

			},delegate {
				spendConfirmPanel.gameObject.SetActive(false);
			},
			string.Empty,string.Empty);
	}


	private void UpdateOverlapCountImage_(int overlapCount, int maxOverlapCount)
	{
        pushLimitCardParam.SetOverlapCount(overlapCount, maxOverlapCount);
	}

	/// <summary>
	/// Maps the next overlap count to a price: 1 to 1000, 2 to 5000, 3 to 10000, 4 to 20000. A null
	/// base, or a next count outside 1 to 4, gives -1. For example, overlap 2 gives a next count of
	/// 3 and a price of 10000.
	/// </summary>
	private int GetOverlapPrice_(UserCardModel baseCard)
	{
		int overlapPrice = -1;
		if (baseCard == null)
		{
			return overlapPrice;
		}
		int displayOverlapNext = baseCard.OverlapCount + 1;
		switch (displayOverlapNext)
		{
			case 1:
				overlapPrice = 1000;
				break;

			case 2:
				overlapPrice = 5000;
				break;

			case 3:
				overlapPrice = 10000;
				break;

            case 4:
                overlapPrice = 20000;
                break;

			default:
				overlapPrice = -1;
				break;
		}
		return overlapPrice;
	}
  
    #endregion
    
    /// <summary>
    /// Coroutine that stacks one CARD_OVERLAP call for the base and the first material slot, runs
    /// it, and yields each frame until APIManager reports it is finished. On error, the callback
    /// gets -1, -1; on success it gets both master card ids. The callback branches on apiErr, not
    /// on these ids.
    /// </summary>
    public IEnumerator ApiRequest(Action<int, int> callback = null)
	{
		bool load_flg = false;
		int err = 0;

		loadId.Clear();
		int id = -1;

		int UID = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;

		QuavoVio.APIManager.Instance.init(false);

		int baseUserCardId = model.BaseCard.UserCardId;
		int materialUserCardId = model.MaterialCards[0].UserCardId;
		var data = AW_API_PostCreate.PostCreate.PostCardOverlap(UID, uuid, baseUserCardId, materialUserCardId);
		// The returned id is kept in loadId so the error and the data can be read for this call
		// after the run ends.
		id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.CARD_OVERLAP, data, null);
		loadId.Add((int)loadApi.overlap, id);

		QuavoVio.APIManager.Instance.CallRun(null, true, true);
		while (!QuavoVio.APIManager.Instance.isFinish())
		{
			yield return null;
		}
		apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.overlap]);
		if (apiErr == 0)
		{
			Dictionary<string, object> data2 = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.overlap]);
			//私が要件に書いた項目もありますがここでは使用していません
		}
		else
		{
			load_flg = true;
			err = apiErr;
			if (callback != null)
			{
				callback.Invoke(-1, -1);
			}
			yield break;
		}

		if (callback != null)
		{
			callback.Invoke(model.BaseCard.CardId, model.MaterialCards[0].CardId);
		}
	}
    
    /// <summary>
    /// Ends the connect indicator first. A pending master-data update popup takes priority, then a
    /// non-empty takeover id that differs from APIManager's, and only then is apiErr handled.
    /// </summary>
    private void GoToushLimitsProductionScene(int baseMasterCardId, int materialMasterCardId)
	{
		UISceneManager.Instance.EndConnect();
		if (AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup)
		{
			GameUtils.showUpdate();
		}
		else if (UserLoginManager.Instance.TakeoverID != string.Empty
			&& UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str)
		{
			GameUtils.TakeOverUpdate();
		}
		else
		{
			if (apiErr == 0)
			{
				int money = UserStatusManager.Instance.UserStatusModel.Money;
				int afterMoney = money - spendValue;
				// Money is lowered locally by the spendValue from the last Dispatch.
				UserStatusManager.Instance.UserStatusModel.Money = afterMoney;

				PushLimitsProductionModel data = new PushLimitsProductionModel();
				data.main_card_id = baseMasterCardId;
				data.material_card_id = materialMasterCardId;
				// The card panel is cloned for the production scene; scale zero keeps the clone
				// from showing until that scene changes it.
				data.cardPanelInstance = Instantiate(pushLimitCardParam);
				if(model.BaseCard != null)
				{
					if (CheckBaseCardSetKeep_())
                    {
						// The base's user card id is passed on only when CheckBaseCardSetKeep_
						// says the base can still be overlapped again.
						data.mainCardUserCardsId = model.BaseCard.UserCardId;
                    }
                    data.cardPanelInstance.SetOverlapCount(model.BaseCard.OverlapCount, model.BaseCard.CardModel.MaxOverlapCount);
                }else{
                    data.cardPanelInstance.SetOverlapCount(0, 0);
                }
                
				data.cardPanelInstance.GetComponent<RectTransform>().localScale = new Vector2(0.0f, 0.0f);

				UISceneManager.Instance.LocalTransition(UIScene.Id.PushLimitsProduction, data, true, string.Empty);

			}
			else if (apiErr == 99)
			{// データ不整合
				GameUtils.Maintenance();
			}
			else
			{
				GameUtils.Error(apiErr);
			}
		}
	}

	/// <summary>
	/// Returns true when, after this overlap, the base is still below max and the pool still holds
	/// another material. If the material is a ticket, this needs more than one group card (counting
	/// the base) or more than one matching ticket. If the material is a same-group card, it needs
	/// more than two group cards or any ticket. Example: max 4, overlap 1, three group cards gives
	/// 3 &gt; 2, which is true.
	/// </summary>
	private bool CheckBaseCardSetKeep_()
    {
		var BaseCard = model.BaseCard;
		bool isMaterialCardSameByColor =
			model.MaterialCards[0].CardList.card_group == (int)CardUtils.CARD_GROUP.LIMIT_OVER;
        var overlapCount = BaseCard.OverlapCount;
        var overlapMaxCount = BaseCard.CardModel.MaxOverlapCount;
		var baseCardGroupOverlapCount =
                model.pool.Where(x => x.CardList.card_group == BaseCard.CardList.card_group).Count();
		
		int ticketCardsCount = 0;
		int rarity = BaseCard.CardList.rarity;
		// Ticket matching uses rarity minus one for even rarities of 2 or more, otherwise the same
		// rarity, as in OnBaseCardSelection.
		if(rarity % 2 == 0 && rarity/2 >= 1)
        {
			ticketCardsCount =
				model.pool.Where(x => ( x.CardList.rarity == rarity - 1 
                && x.CardList.attribute == BaseCard.CardList.attribute)
                && x.CardList.card_group == (int)CardUtils.CARD_GROUP.LIMIT_OVER).Count();
		}else{
            ticketCardsCount =
                    model.pool.Where(x => ( x.CardList.rarity == rarity 
                    && x.CardList.attribute == BaseCard.CardList.attribute)
                    && x.CardList.card_group == (int)CardUtils.CARD_GROUP.LIMIT_OVER).Count();
		}

        // Overlap 3 with max 4 reaches the max after this step, so false.
        if(overlapCount + 1 >= overlapMaxCount) { return false; }

		int ticketCount = 1;
		int otherTicketCards = 0;
		if(isMaterialCardSameByColor)
		{
			otherTicketCards = 1;
		}
		else
		{
			ticketCount = 2;
		}

		if(baseCardGroupOverlapCount > ticketCount || ticketCardsCount > otherTicketCards)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds the same production model as the success path, but without an API call or a money
	/// change.
	/// </summary>
	private void OnOk_(PopupController controlloer, PopupModel.Payload payload)
	{
		PushLimitsProductionModel data = new PushLimitsProductionModel();
		data.main_card_id = model.BaseCard.CardId;
		data.material_card_id = model.MaterialCards[0].CardId;
		data.cardPanelInstance = Instantiate(pushLimitCardParam);
		if(model.BaseCard != null)
		{
            data.cardPanelInstance.SetOverlapCount(model.BaseCard.OverlapCount, model.BaseCard.CardModel.MaxOverlapCount);
		}else{
            data.cardPanelInstance.SetOverlapCount(0, 0);
        }
        data.cardPanelInstance.GetComponent<RectTransform>().localScale = new Vector2(0.0f, 0.0f);
        UISceneManager.Instance.LocalTransition(UIScene.Id.PushLimitsProduction, data, true, string.Empty);
	}

	private void OnCancel_(PopupController controlloer, PopupModel.Payload payload)
	{
		UISceneManager.Instance.Back(true);
	}

	private void OnPushLimitsComplete()
	{
	}

	private void OnOk1_(PopupController controlloer, PopupModel.Payload payload)
	{
		UISceneManager.Instance.Back(true);
	}

	/// <summary>
	/// Returns pool cards whose UserCardId is in any deck listed by getDeckUseCardsAll, keeping
	/// pool order.
	/// </summary>
	private UserCardModel[] GetDeckCards_()
	{
		List<UserCardModel> retCard = new List<UserCardModel>();
		List<int> userCards = model.userDeck.getDeckUseCardsAll();
		foreach (var pUserMasterCard in model.pool)
		{
			if (userCards.Contains(pUserMasterCard.UserCardId))
			{
				retCard.Add(pUserMasterCard);
			}
		}

        return retCard.ToArray();
	}
    #region MoveToFusion
    /// <summary>
    /// Clears the checkpoint and opens Fusion. The base's user card id is passed only when the base
    /// can still grow: level below max, or, for cards with a skill, skill level below its max. For
    /// example, level 60/60 with skill 3/5 passes the id.
    /// </summary>
    public void GotoFusion(){
        if(model == null){
            return;
        }
        UISceneManager.Instance.ClearCheckpoint();
        UserCardModel card = model.BaseCard;
        if(card != null)
        {
            string UserCardId = card.UserCardId.ToString();
            int cardLevel = card.Level;
            int cardSkillLevel = card.SkillLevel;
            int cardMaxLevel = card.CardModel.MaxCardLevel;
            // -1 marks a card without a skill.
            int cardMaxSkillLevel = -1;
            if (card.CardModel.Skill != null)
            {
                cardMaxSkillLevel =card.CardModel.Skill.MaxLevel;
            }
            if (cardMaxSkillLevel == -1)
            {
                //スキルなし
                if (cardLevel < cardMaxLevel)
                {
                    UISceneManager.Instance.Transition(UIScene.Id.Fusion, null, true, UserCardId);
                    return;
                }
            }
            else
            {
                if (cardLevel < cardMaxLevel || cardSkillLevel < cardMaxSkillLevel)
                {
                    UISceneManager.Instance.Transition(UIScene.Id.Fusion, null, true, UserCardId);
                    return;
                }
            }
        }

        UISceneManager.Instance.Transition(UIScene.Id.Fusion, null, true, string.Empty);
    }
    #endregion


    #region MoveToUpgrade
    /// <summary>
    /// Opens CardUpgrade with the base's user card id when evolution settings exist for its group.
    /// The as cast gives null for a missing or differently typed result, which falls back to
    /// opening CardUpgrade with no option.
    /// </summary>
    public void GotoUpgrade(){
        if(model == null){
            return;
        }
        UISceneManager.Instance.ClearCheckpoint();
        UserCardModel card = model.BaseCard;
        if(card != null)
        {
            string UserCardId = card.UserCardId.ToString();
            Dictionary<int, AW_MasterManager.CardEvolution> current = (AW_MasterManager.MasterManager.Instanse.getEvolutionSetting(card.CardModel.EvolutionMastersGroupId, true) as Dictionary<int, AW_MasterManager.CardEvolution>);

            if (current != null)
            {
                UISceneManager.Instance.Transition(UIScene.Id.CardUpgrade, null, true, UserCardId);
                return;
            }
        }
        UISceneManager.Instance.Transition(UIScene.Id.CardUpgrade, null, true, string.Empty);
    }
    #endregion
}
