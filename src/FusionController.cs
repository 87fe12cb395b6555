/*
 * Runs a card-enhancement screen. Dispatch supplies a FusionModel, and isCards switches between
 * card materials and item materials. SimulateFusion recomputes the preview exp and coin cost
 * before each redisplay. The base and material pickers open through local transitions that carry
 * the model or a payload built from it. ExecuteFusion shows a spend confirmation; on OK, a
 * coroutine posts one combine request, polls until it finishes, deducts coins locally, refreshes
 * the model and passes the result to ExecuteFusionCallback, which picks the production screen or
 * an error route.
 */
using AW_GameInfoManager;
using AW_MasterManager;
using AW_UIDefine.GameDefine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class FusionController : Controller<FusionModel> {
    /// <summary>
    /// Keys for loadId that record which API call a stored request id belongs to.
    /// </summary>
    private enum loadApi {
        cardCombine,
        cardCombineItem
    }

    /// <summary>
    /// Serialized, so a value set in the inspector replaces this default for the popup shown by
    /// DisplayRecommendError_.
    /// </summary>
    [SerializeField]
    private string RECOMMEND_ERROR_MESSAGE = "選択できる素材を所持していません。";
    [SerializeField]
    private string RECOMMEND_ERROR_MESSAGE_SPENDVALUE = "所持金が足りません。";

    public bool activated { get; set; }

    /// <summary>
    /// Error code of the last combine request, where 0 means success; ExecuteFusionCallback reads
    /// it, so it must be set before the callback runs.
    /// </summary>
    private int apiErr = -1;
    /// <summary>
    /// Campaign-adjusted cost captured when the confirmation is shown, then deducted from local
    /// money after a successful request.
    /// </summary>
    private int fusionSpendValue = 0;
    /// <summary>
    /// Maps a loadApi value to the request id returned by CallStack, so the error and data can be
    /// looked up after the run.
    /// </summary>
    private Dictionary<int, int> loadId = new Dictionary<int, int>();

    public FusionModel model;

    public FusionMainCardView mainCardView;
    public FusionView fusionView;

    private StartFusion apicall;
    private Camera mainCamera;
    public CanvasGroup mainUICanvasGroup;

    public Button BtnSelectCard;
    public Button BtnSelectItem;

    public SpendConfirmPanel spendConfirmPanel;

    /// <summary>
    /// true means card materials and false means item materials; it chooses the selection list,
    /// cost formulas and API endpoint everywhere below.
    /// </summary>
    bool isCards;

    /// <summary>
    /// Starts in card mode and takes the canvas group from FusionAnimationManager, which replaces
    /// any inspector-assigned value.
    /// </summary>
    void Start()
    {
		activated = false;
        mainCamera = Camera.main;
        isCards = true;
		mainUICanvasGroup = FusionAnimationManager.Instance.canvas;
    }

    /// <summary>
    /// Ok押下
    /// 強化ベースを選択する画面へ遷移
    /// </summary>
    public void GoToSelectBase()
    {
        // Grayout is rebuilt from scratch on each visit to the base picker.
        model.Grayout.Clear();

        UserCardModel[] deckCards = GetDeckCards_();

        // Cards already chosen as materials are greyed out in the base picker.
        List<UserCardModel> selected = new List<UserCardModel>(model.CardsSelected);
        for (int iSelected = 0; iSelected < selected.Count; iSelected++)
        {
            model.Grayout.Add(selected[iSelected]);
        }
        for (int iCard = 0; iCard < model.pool.Length; iCard++)
        {
            UserCardModel card = model.pool[iCard];

            // 上限に到達したカードは選択できない
            int cardLv = card.Level;
            int cardSkillLv = card.SkillLevel;
            int maxLv = card.CardModel.MaxCardLevel;
            int maxSkillLv = card.CardModel.Skill.MaxLevel;
            // Only cards at both max level and max skill level are greyed out; a card at max level
            // whose skill can still rise stays selectable.
            if (cardLv >= maxLv
                && cardSkillLv >= maxSkillLv)
            {
                model.Grayout.Add(card);
            }
        }

        // 選択可能枚数制限
        model.isAllowMultipleSelection = false;

        UISceneManager.Instance.SetCheckpoint();
        UISceneManager.Instance.LocalTransition(UIScene.Id.FusionSelectBase,
            model, true);

    }

    /// <summary>
    /// Does nothing until a base card is chosen. The card button is non-interactable exactly when
    /// card mode is active (see ChangeFusionCard), so the button state, not isCards, picks which
    /// picker opens.
    /// </summary>
    public void GoToSelectMaterial()
    {
        if(model!=null && model.MainCardSelected!=null)
        {
            if (BtnSelectCard.interactable==false)
            {
                GoToSelectMaterialCard();
            }
            else
            {
                GoToSelectMaterialItem();
            }
        }

    }

    /// <summary>
    /// Ok押下
    /// 強化素材を選択する画面へ遷移
    /// </summary>
    public void GoToSelectMaterialCard()
    {
        UISceneManager.Instance.SetCheckpoint();
        // This local shadows the field, hence this.model as the source for the picker's model.
        FusionSelectMaterialModel model = new FusionSelectMaterialModel(this.model);
        UISceneManager.Instance.LocalTransition(UIScene.Id.FusionSelectMaterial,
            model, true);
    }

    /// <summary>
    /// Returns the pool cards whose user card id appears in any deck's used-card list, in pool
    /// order; the result is empty when none match.
    /// </summary>
    private UserCardModel[] GetDeckCards_()
    {
        List<UserCardModel> cards = new List<UserCardModel>();

        List<int> deckCardList = model.userDeck.getDeckUseCardsAll();
        foreach (UserCardModel card in model.pool)
        {
            if(deckCardList.Contains(card.UserCardId))
            {
                cards.Add(card);
            }
        }

        return cards.ToArray();
    }

    public void GoToSelectMaterialItem()
    {
        UISceneManager.Instance.SetCheckpoint();
        // The current item selection is passed to the grid as its pre-marked set.
        UserItemDisplayModel[] favorites = model.CardsSelectedItem.ToArray();
        List<UserItemDisplayModel> grayout = new List<UserItemDisplayModel>();
        // Items that grant neither exp nor skill exp are left out of the picker entirely.
        List<UserItemDisplayModel> userItemDisplayModelList_ = model.userItemDisplayModelList.Where(elem =>{
            int exp = (int)UISceneFusion.GetItemExp(elem);
            int skillExp = (int)UISceneFusion.GetItemSkillExp(elem);
            return !( exp==0 && skillExp==0) ;
        }).ToList();
        for (int iItem = 0; iItem < userItemDisplayModelList_.Count; iItem++)
        {
            UserItemDisplayModel item = userItemDisplayModelList_[iItem];
            int exp = (int)UISceneFusion.GetItemExp(item);
            int skillExp = (int)UISceneFusion.GetItemSkillExp(item);
            // With the base at max level, items giving no skill exp are greyed out; with the base
            // at max skill level, items giving no exp are greyed out. For example, an item with
            // exp 100 and skill exp 0 is greyed out for a max-level base.
            if (model.MainCardSelected != null && model.MainCardSelected.Level >= model.MainCardSelected.CardModel.MaxCardLevel && skillExp == 0)
                grayout.Add(item);
            else if (model.MainCardSelected != null && model.MainCardSelected.SkillLevel >= model.MainCardSelected.CardModel.Skill.MaxLevel && exp == 0)
                grayout.Add(item);
            else
            { }
        }

        UserItemDisplayGridModel gridModel = new UserItemDisplayGridModel(
            userItemDisplayModelList_.ToArray(),
            favorites,
            grayout.ToArray());

        // The picker gets a copy of the selection list rather than the model's own list.
        List<UserItemDisplayModel> cardsSelectedItem = new List<UserItemDisplayModel>(model.CardsSelectedItem);

        FusionSelectMaterialItemModel payload = new FusionSelectMaterialItemModel(model, gridModel, cardsSelectedItem);
        UISceneManager.Instance.LocalTransition(UIScene.Id.FusionSelectMaterialItem, payload, true);

    }

    /// <summary>
    /// A null argument becomes an empty model. The simulation runs before the views display, so
    /// they show the current exp and cost, and the confirmation panel starts hidden.
    /// </summary>
    public override void Dispatch(FusionModel data)
    {
        if (data == null)
        {
            data = new FusionModel();
        }

        model = data;

        SimulateFusion();

        fusionView.Display(data, isCards);
        mainCardView.Display(data, isCards);

        spendConfirmPanel.gameObject.SetActive(false);

    }

    /// <summary>
    /// Repeats the refresh part of Dispatch for the model already held; the recommend methods call
    /// it after filling the selection.
    /// </summary>
    public void ReDispatch()
    {
        SimulateFusion();

        fusionView.Display(model, isCards);
        mainCardView.Display(model, isCards);
        spendConfirmPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Copies the lock state from the details screen into the matching userCards entry. Item mode
    /// ignores it.
    /// </summary>
    public void SetCharacterDetailsModel(CharacterDetailsModel data)
    {
        if(isCards==false)
        {
            return;
        }

        foreach (KeyValuePair<int, AW_DataClasses.UserCardList.CardList> user_cards in model.userCards)
        {
            if(user_cards.Key ==data.user_card_id)
            {
                AW_DataClasses.UserCardList.CardList value = user_cards.Value; 

                if (data.isLock)
                {
                    value.lock_flg = true;
                }
                else
                {
                    value.lock_flg = false;
                }

                //CardsSelectedに残っていて、LockがかかったカードがLockになっていないかをチェックする
                for (int i = 0; i < model.CardsSelected.Count; i++)
                {
                    UserCardModel tmp = model.CardsSelected[i];
                    if(tmp == null)
                    {
                        continue;
                    }

                    if (tmp.UserCardId == data.user_card_id)
                    {
                        if (data.isLock)
                        {
                            model.CardsSelected.Remove(tmp);
                        }
                        break;
                    }
                }
                // The entry is written back through the indexer, and the break right after ends
                // the foreach before the modified dictionary is enumerated again.
                model.userCards[user_cards.Key] = value;
                break;
            }
        }
    }

    /// <summary>
    /// 強化素材消費後の（※未消費）強化ベースのステータスをシミュレートする
    /// </summary>
    public void SimulateFusion()
    {
        if (model == null)
        {
            return;
        }
        float grantExp = 0;
        float grantSkillExp = 0;
        float spendValue = 0;
        if (isCards == true)
        {
            if (model.CardsSelected.Count == 0)
            {
                //強化経験値
                grantExp = 0;

                //強化スキル経験値
                grantSkillExp = 0;

                //リンクコイン消費量
                spendValue = 0;
            }
            else
            {
                //強化経験値
                grantExp = UISceneFusion.GetExp(model.CardsSelected);

                //強化スキル経験値
                grantSkillExp = UISceneFusion.GetSkillExp(model.MainCardSelected, model.CardsSelected);

                //リンクコイン消費量
                spendValue = UISceneFusion.GetSpendMoney(model.MainCardSelected, model.CardsSelected);
            }
        }
        else
        {
            if (model.CardsSelectedItem.Count == 0)
            {
                //強化経験値
                grantExp = 0;

                //強化スキル経験値
                grantSkillExp = 0;

                //リンクコイン消費量
                spendValue = 0;
            }
            else
            {
                //強化経験値
                grantExp = UISceneFusion.GetItemExp(model.CardsSelectedItem);

                //強化スキル経験値
                grantSkillExp = UISceneFusion.GetItemSkillExp(model.CardsSelectedItem);

                //リンクコイン消費量
                spendValue = UISceneFusion.GetItemSpendMoney(model.MainCardSelected, model.CardsSelectedItem);
            }

        }

        model.baseExp = grantExp;
        model.spendValue = spendValue;

        fusionView.UpdateGrantExp(model.baseExp);
        fusionView.UpdateSpendValue(model.spendValue);
    }

	/// <summary>
	/// Waits two seconds, then restores the camera and UI input before moving to party formation.
	/// </summary>
	private IEnumerator SceneComplete()
	{
		yield return new WaitForSeconds(2.0f);
        mainCamera.enabled = true;
		mainUICanvasGroup.interactable = true;
		UISceneManager.Instance.Transition(UIScene.Id.PartyFormation);
	}

    /// <summary>
    /// EndDrawString leads to the delayed transition; EndScene only restores camera and input.
    /// Other values are ignored.
    /// </summary>
    private void SceneCallback(CharaExtend.ExtendInterface.SceneParam sceneParam)
    {
        switch (sceneParam)
        {
            case CharaExtend.ExtendInterface.SceneParam.EndDrawString:
                StartCoroutine(SceneComplete());
                break;
            case CharaExtend.ExtendInterface.SceneParam.EndScene:
                mainCamera.enabled = true;
                mainUICanvasGroup.interactable = true;
                break;
        }
	}

    public void StartAnimation(UserCardModel baseCard, UserCardModel[] materials, int sequenceType = 0)
    {

    }

    /// <summary>
    /// 選択された強化ベースと強化素材で APIを叩く
    /// </summary>
    public void ExecuteFusion()
    {
        //強化ボタンの連打ガード
        fusionView.startFusion.interactable = false;

        // The TopFilter image is turned on while the confirmation is up, and the cancel delegate
        // turns it off again.
        GameObject go = GameObject.Find("TopFilter");
        go.GetComponent<Image>().enabled = true;

        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();

        // Item-mode wording by default; card mode replaces it below.
        string message = "アイテムとリンクコインを消費して強化を行いますか？\n\n※強化を行うと、\n素材としたアイテムを消費します。";
        if (isCards == true)
        {
            message = "カードとリンクコインを消費して強化を行いますか？\n\n※強化を行うと、\n素材としたカードを消費します。";
            // Picks the highest rarity among selected cards with rarity id 3 or more, so the
            // warning can name it. For example, rarities 1, 3 and 4 give 4.
            UserCardModel maxRarityCard = model.CardsSelected.Where(c => c.CardModel.RarityTypeId >= 3)
                .OrderByDescending(c => c.CardModel.RarityTypeId)
                .FirstOrDefault();
            if (maxRarityCard != null && AW_GameDefine.RarityTypeExt.IsDefined(maxRarityCard.CardModel.RarityTypeId) == true)
            {
                string rarityString = AW_GameDefine.RarityTypeExt.GetRarityString((AW_GameDefine.GameDefine.rarityType)maxRarityCard.CardModel.RarityTypeId);
                message += string.Format("\n※{0}以上のカードが含まれています。", rarityString);
            }
        }

		Dictionary<AW_GameDefine.GameDefine.CampaignType, int> combineCampaign =
			GameInfoManager.Instance.getCombineCampaign(UserStatusManager.Instance.UserStatusModel.Level);

		// A CombineCardMoney campaign scales the cost by its percentage and rounds half up. For
		// example, 1235 at 50 gives 61750 / 100 + 0.5 = 618.
		int spendValue = (int)model.spendValue;
		if (combineCampaign != null)
		{
			if (combineCampaign.ContainsKey(AW_GameDefine.GameDefine.CampaignType.CombineCardMoney))
			{
				spendValue = (int)(spendValue * combineCampaign[AW_GameDefine.GameDefine.CampaignType.CombineCardMoney] / 100f + 0.5f);
			}
		}

		// rest can go negative; it is only shown as text in the panel.
		int money = UserStatusManager.Instance.UserStatusModel.Money;
		int rest = money - spendValue;
		fusionSpendValue = spendValue;

        spendConfirmPanel.Display(
            SpendConfirmPanel.Type.Fusion, message,
            money.ToString(), rest.ToString(),
            delegate
			{
                // OK hides the panel and starts the request, with ExecuteFusionCallback receiving
                // the outcome.
                spendConfirmPanel.gameObject.SetActive(false);
                StartCoroutine(ExecuteFusionApiRequest(ExecuteFusionCallback));
            },
            delegate
			{
                // Cancel undoes the input block and the double-tap guard set at the top of
                // ExecuteFusion.
                spendConfirmPanel.gameObject.SetActive(false);
                go.GetComponent<Image>().enabled = false;
                fusionView.startFusion.interactable = true;
            });
    }

    /// <summary>
    /// 選択された強化ベースと強化素材で APIを叩く
    /// </summary>
    private IEnumerator ExecuteFusionApiRequest(Action<int, int, int> callBack)
    {
        bool load_flg = false;
        int err = 0;
        int id = -1;
        int userId = UserLoginManager.Instance.UserId;
        string uuId = UserLoginManager.Instance.UUid;

        // Cleared first, so the Add below cannot collide with a key left by an earlier request.
        loadId.Clear();
        QuavoVio.APIManager.Instance.init(false);

        int baseUserCardId = model.MainCardSelected.UserCardId;
		int[] materialIds;

		Dictionary<string, string> postData;
		if (isCards == true)
		{
			materialIds = new int[model.CardsSelected.Count];

			for (int iCardSelected = 0;
				iCardSelected < model.CardsSelected.Count; iCardSelected++)
			{
				materialIds[iCardSelected] = model.CardsSelected[iCardSelected].UserCardId;
			}

            postData = AW_API_PostCreate.PostCreate.PostCardCombine(userId, uuId, baseUserCardId, materialIds);

            id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.CARD_COMBINE, postData);
			loadId.Add((int)loadApi.cardCombine, id);
		}
		else
		{
			materialIds = new int[model.CardsSelectedItem.Count];

			for (int iCardSelected = 0;
				iCardSelected < model.CardsSelectedItem.Count; iCardSelected++)
			{
				// In item mode the materials sent are item ids cast to int, not user card ids.
				materialIds[iCardSelected] = (int)model.CardsSelectedItem[iCardSelected].ItemId;
			}

            postData = AW_API_PostCreate.PostCreate.PostCardCombineItem(userId, uuId, baseUserCardId, materialIds);
            
            id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.CARD_COMBINE_ITEM, postData);
			loadId.Add((int)loadApi.cardCombineItem, id);
		}

        QuavoVio.APIManager.Instance.CallRun();

        // Yields one frame per check, so waiting for the network does not freeze the frame loop.
        while (!QuavoVio.APIManager.Instance.isFinish())
        {
            // Spin
            yield return null;
        }

		if (isCards == true)
		{
			apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.cardCombine]);
		}
		else
		{
			apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.cardCombineItem]);
		}

        // Defaults for the callback; only a successful response replaces them.
        int successType = (int)ConstValue.cardCombineSuccessType.NORMAL;
        int fusionedLevel = 1;
        int fusionedSkillLevel = 1;
        if (apiErr == 0)
        {
			Dictionary<string, object> data = null;
			if (isCards == true)
			{
				data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.cardCombine]);
				// Only the card endpoint's response supplies success_type; item mode always
				// reports NORMAL.
				successType = Convert.ToInt32(data["success_type"]);
			}
			else
			{
				data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.cardCombineItem]);
				successType = (int)ConstValue.cardCombineSuccessType.NORMAL;
			}

            Dictionary<string, object> cardInfoList;
            cardInfoList = (Dictionary<string, object>)data["card_info"];

            int userCardId = Convert.ToInt32(cardInfoList["user_cards_id"]);
            int cardMasterId = Convert.ToInt32(cardInfoList["card_masters_id"]);
            string name01 = (string)cardInfoList["name_01"];
            string name02 = (string)cardInfoList["name_02"];
            int getExp = Convert.ToInt32(cardInfoList["exp"]);
            // The new level and skill level from card_info are what reach the callback and the
            // production screen.
            fusionedLevel = Convert.ToInt32(cardInfoList["level"]);
            int getSkillExp = Convert.ToInt32(cardInfoList["skill_exp"]);
            fusionedSkillLevel = Convert.ToInt32(cardInfoList["skill_level"]);
            int protectionFlag = Convert.ToInt32(cardInfoList["protection_flag"]);

            // Money is reduced locally by the amount confirmed in the panel, not by a value from
            // the response.
            int beforeMoney = UserStatusManager.Instance.UserStatusModel.Money;
            int afterMoney = beforeMoney - fusionSpendValue;
            UserStatusManager.Instance.UserStatusModel.Money = afterMoney;
        }
        else
        {
            load_flg = true;
            err = apiErr;
            // On failure the callback gets -1 values; it reads apiErr to choose the maintenance or
            // error route.
            callBack(-1, -1, -1);
            yield break;
        }

        // Update model
        yield return StartCoroutine(model.ApiRequest());

        if (callBack != null)
        {
            callBack(successType, fusionedLevel, fusionedSkillLevel);
        }
        yield break;
    }

    /// <summary>
    /// Checks in priority order: master update popup, then takeover id mismatch, then success, then
    /// maintenance, then any other error. The first two take precedence even after a successful
    /// request.
    /// </summary>
    private void ExecuteFusionCallback(int successType, int fusionedLevel, int fusionedSkillLevel)
    {
        if (MasterManager.Instanse.needUpdate && MasterManager.Instanse.isUpdatePopup)
        {
            GameUtils.showUpdate();
        }
        else if ((UserLoginManager.Instance.TakeoverID != string.Empty)
            && (UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str))
        {
            GameUtils.TakeOverUpdate();
        }
        else if (apiErr == 0)
        {
            // 演出画面へ遷移
            FusionProductionModel payload = new FusionProductionModel(
                this.model,
                this.model.MainCardSelected,
                Instantiate(mainCardView),
                model.MainCardSelected.CardId,
                fusionedLevel,
                fusionedSkillLevel,
                successType,
                isCards);
            // Reset runs after the payload is built, so the payload keeps the base card from
            // before the reset.
            model.Reset(fusionedLevel);
            UISceneManager.Instance.LocalTransition(UIScene.Id.FusionProduction,
                payload, true);
        }
        else if (apiErr == (int)ErrorNo.GAME_IN_MAINTENANCE)
        {
            GameUtils.Maintenance();
        }
        else
        {
            GameUtils.Error(apiErr);
        }
    }

    /// <summary>
    /// The two buttons' interactable flags double as the mode marker that GoToSelectMaterial reads.
    /// </summary>
    public void ChangeFusionCard()
    {
        isCards = true;
        BtnSelectCard.interactable = false;
        BtnSelectItem.interactable = true;

        SimulateFusion();
        if (model != null)
        {
            fusionView.Display(model, isCards);
        }
        if (model != null)
        {
            mainCardView.Display(model, isCards);
        }
    }

    public void ChangeFusionItem()
    {
        isCards = false;
        BtnSelectCard.interactable = true;
        BtnSelectItem.interactable = false;

        SimulateFusion();
        if (model != null)
        {
            fusionView.Display(model, isCards);
        }
        if (model != null)
        {
            mainCardView.Display(model, isCards);
        }
    }

    /// <summary>
    /// Needs both a model and a chosen base card; otherwise nothing happens.
    /// </summary>
    public void SelectRecommend()
    {
        if(model == null)
        {
            return;
        }

        if (model.MainCardSelected == null)
        {
            return;
        }

        if (isCards == true)
        {
            SelectRecommendCards_();
        }
        else
        {
            SelectRecommendItems_();
        }

    }

    /// <summary>
    /// Clears the selection and adds up to ten cards, one per pass. Each is the first pool card
    /// that is not the base, not already chosen, not in a deck, unlocked, rarity N and level 1. The
    /// loop stops at the level cap, when no candidate is left, or when money runs short. A popup
    /// appears only when the first pass finds nothing or cannot afford it.
    /// </summary>
    private void SelectRecommendCards_()
    {
        model.CardsSelected.Clear();
        UserCardModel[] decks = GetDeckCards_();

        for (int iRecommend = 0; iRecommend < 10; iRecommend++)
        {
            // The cap is checked before adding, so the last card added can push the projected
            // level to max or beyond. Reaching the cap gives no popup, even on the first pass.
            if (CheckLevel_() == false)
            {
                break;
            }

            UserCardModel recommendCard = model.pool.FirstOrDefault(x =>
                x.UserCardId != model.MainCardSelected.UserCardId
                && model.CardsSelected.Contains(x) == false
                && decks.Contains(x) == false
                && x.CardList.lock_flg == false
                && x.CardModel.RarityTypeId == (int)AW_GameDefine.GameDefine.rarityType.rarityType_N
                && x.Level == 1
                );

            if (recommendCard == null)
            {
                if (iRecommend == 0)
                {
                    DisplayRecommendError_(RECOMMEND_ERROR_MESSAGE);
                }
                break;
            }

            if (CheckSpendValue_(cardModel: recommendCard) == false)
            {
                if (iRecommend == 0)
                {
                    DisplayRecommendError_(RECOMMEND_ERROR_MESSAGE_SPENDVALUE);
                }
                break;
            }

            model.CardsSelected.Add(recommendCard);
        }

        ReDispatch();
    }

    /// <summary>
    /// Candidates are items with non-zero exp, sorted by exp in descending order, so the
    /// highest-exp items are added first. An item already in the selection is skipped, so no item
    /// object is picked twice.
    /// </summary>
    private void SelectRecommendItems_()
    {
        model.CardsSelectedItem.Clear();

        List<UserItemDisplayModel> copyUserItemDisplayModelList = new List<UserItemDisplayModel>(model.userItemDisplayModelList);

        copyUserItemDisplayModelList = copyUserItemDisplayModelList
            .Where(x => (int)UISceneFusion.GetItemExp(x) != 0)
            .OrderByDescending(x => (int)UISceneFusion.GetItemExp(x))
            .ToList();

        for (int iRecommend = 0; iRecommend < 10; iRecommend++)
        {
            if (CheckLevel_() == false)
            {
                break;
            }

            UserItemDisplayModel recommendItem = copyUserItemDisplayModelList
                .FirstOrDefault(x => model.CardsSelectedItem.Contains(x) == false);

            if (recommendItem == null)
            {
                if (iRecommend == 0)
                {
                    DisplayRecommendError_(RECOMMEND_ERROR_MESSAGE);
                }
                break;
            }

            if (CheckSpendValue_(itemModel: recommendItem) == false)
            {
                if (iRecommend == 0)
                {
                    DisplayRecommendError_(RECOMMEND_ERROR_MESSAGE_SPENDVALUE);
                }
                break;
            }

            model.CardsSelectedItem.Add(recommendItem);
        }

        ReDispatch();
    }

    /// <summary>
    /// Sets a checkpoint, then opens a message popup whose OK button goes back.
    /// </summary>
    private void DisplayRecommendError_(string message)
    {
        UISceneManager.Instance.SetCheckpoint();
        var payload = new PopupModel(
                PopupModel.TitleLabel.FIVE, message, string.Empty,
                new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>
                {
                    {PopupModel.ComponentLabel.OkBt, (controller, payload_) =>
                                {
                                    UISceneManager.Instance.Back(true);
                                }
                            }
                }
        );

        UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessage, payload);
    }

    /// <summary>
    /// Compares the cost of the current selection plus the candidate against the player's money.
    /// When no candidate is given for the current mode, the cost stays 0 and the check passes. The
    /// campaign discount is not applied here.
    /// </summary>
    private bool CheckSpendValue_(UserCardModel cardModel = null, UserItemDisplayModel itemModel = null)
    {
        float spendValue = 0;
        if (isCards == true)
        {
            if (cardModel != null)
            {
                List<UserCardModel> copyCardSelectedList = new List<UserCardModel>(model.CardsSelected);
                copyCardSelectedList.Add(cardModel);
                spendValue = UISceneFusion.GetSpendMoney(model.MainCardSelected, copyCardSelectedList);
            }
        }
        else
        {
            if (itemModel != null)
            {
                List<UserItemDisplayModel> copyCardSelectedItemList = new List<UserItemDisplayModel>(model.CardsSelectedItem);
                copyCardSelectedItemList.Add(itemModel);
                spendValue = UISceneFusion.GetItemSpendMoney(model.MainCardSelected, copyCardSelectedItemList);
            }
        }
        return spendValue <= (float)UserStatusManager.Instance.UserStatusModel.Money;
    }

    /// <summary>
    /// Adds the selected materials' exp to the base's current exp and looks up the resulting level
    /// in the master table. It returns true only while that level is below the card's max, so a max
    /// of 50 with a projected level of 50 gives false. Skill exp plays no part.
    /// </summary>
    private bool CheckLevel_()
    {
        int max = model.MainCardSelected.CardModel.MaxCardLevel;

        int after = 1;
        int allExp = 0;

        if (isCards == true)
        {
            allExp = (int)UISceneFusion.GetExp(model.CardsSelected) + model.MainCardSelected.Exp;
            after = MasterManager.Instanse.geLevelCard(allExp);
        }
        else
        {
            allExp = (int)UISceneFusion.GetItemExp(model.CardsSelectedItem) + model.MainCardSelected.Exp;
            after = MasterManager.Instanse.geLevelCard(allExp);
        }

        return after < max;
    }

    /// <summary>
    /// Passes the base card id only when its overlap count is below the max and either the pool
    /// holds more than one card of its group or a material card exists. A material card has
    /// card_group 800000000 and the same attribute. An even rarity of 2 or more looks for rarity
    /// minus one, so 4 looks for 3; otherwise the same rarity is used, so 3 looks for 3.
    /// </summary>
    public void GotoPushlimits()
    {
        if (model == null)
        {
            return;
        }

        // Clears the checkpoint before the full transitions below.
        UISceneManager.Instance.ClearCheckpoint();

		UserCardModel card = model.MainCardSelected;
		if (card != null)
		{
			string user_card_id = card.UserCardId.ToString();
            int card_overlap = card.OverlapCount;
            int card_max_overlap = card.CardModel.MaxOverlapCount;
            int card_identical = model.pool.Where(x => x.CardList.card_group == card.CardList.card_group).Count();
            int card_material = 0;
            int card_rarity = card.CardList.rarity;
            if ((card_rarity % 2) == 0 && (card_rarity / 2) >= 1)
            {
                card_material = model.pool.Where(x => x.CardList.rarity == (card_rarity - 1) && x.CardList.attribute == card.CardList.attribute && x.CardList.card_group == 800000000).Count();
            }
            else
            {
                card_material = model.pool.Where(x => x.CardList.rarity == card_rarity && x.CardList.attribute == card.CardList.attribute && x.CardList.card_group == 800000000).Count();
            }
            if (card_overlap < card_max_overlap && (card_identical > 1 || card_material > 0))
            {
                UISceneManager.Instance.Transition(UIScene.Id.PushLimits, null, true, user_card_id);
                return;
            }
		}
        UISceneManager.Instance.Transition(UIScene.Id.PushLimits, null, true, string.Empty);

    }

    /// <summary>
    /// Passes the base card id only when the master returns a non-null Dictionary&lt;int,
    /// CardEvolution&gt; for its evolution group; the as cast yields null for any other type, and
    /// an empty id is passed instead.
    /// </summary>
    public void GotoUpgrade()
    {
        if (model == null)
        {
            return;
        }

        UISceneManager.Instance.ClearCheckpoint();

		UserCardModel card = model.MainCardSelected;
		if (card != null)
		{
			string user_card_id = card.UserCardId.ToString();

			Dictionary<int, CardEvolution> dicEvolution = MasterManager.Instanse
				.getEvolutionSetting(card.CardModel.EvolutionMastersGroupId, true) as Dictionary<int, CardEvolution>;
			if (dicEvolution != null)
			{
				UISceneManager.Instance.Transition(UIScene.Id.CardUpgrade, null, true, user_card_id);
				return;
			}
		}
		UISceneManager.Instance.Transition(UIScene.Id.CardUpgrade, null, true, string.Empty);
    }
}
