/*
 * Drives the card upgrade screen, which shows a chosen base card, the upgrade items its first
 * evolution entry needs, the cost and a preview of the evolved card. Tapping the base or a
 * material slot opens a selection scene. The scene's return calls Dispatch, which rebuilds every
 * slot and disables the start button when the base card, evolution data, items or money fall
 * short. Confirming runs CardUpgradeRequest, which makes the evolution call and then reloads the
 * card list. Its callback, GotoCardUpgradeProdution, either routes errors or deducts money and
 * opens the production scene. cardEvolutionInfo_, evolutionSpendMoney and apiErr carry state from
 * Dispatch into these later steps.
 */
using QuavoVio;
using System.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Audio;
using AW_API_PostCreate;
using AW_DataClasses.KN_NetData;
using AW_GameDefine;
using DG.Tweening;
using AW_MasterManager;
using AW_APIManager;
using AW_DataClasses;
using battle;
using static Utils;

public class CardUpgradeController : Controller<CardUpgradeModel>
{


    public CardView BaseCard;
    /// <summary>
    /// Slot i here matches model.MaterialItems[i] and materialTextsList[i], so this array and that
    /// list need at least as many entries as the model has material slots, or the refresh loops
    /// index past their end.
    /// </summary>
    public CardView [] MaterialCards; // builder view
    public CardView FinalCard;
    public Text SpecialMoveName;
    public Text SpecialMoveDescription;
    public Text LvlBefore;
    public Text cost;
    public Text skillName;
    public Text maxLevel;
    public Text skillDescription;
    /// <summary>
    /// Each entry needs children named Possesion, Slash and Need that carry Text components. They
    /// are looked up by name every time a slot is refreshed.
    /// </summary>
    public List<GameObject> materialTextsList;
    public Button startUpgradeButton;
	public SpendConfirmPanel spendConfirmPanel;

	/// <summary>
	/// When set, CardUpgrade writes the evolution data and item counts to the console through
	/// LogOutput_ before showing the confirmation.
	/// </summary>
	public bool isDebugOutput = false;


    /// <summary>
    /// Maps a loadApi value to the call id returned by APIManager.CallStack, so each result can be
    /// read back after the batch finishes. It is cleared before each request.
    /// </summary>
    private Dictionary<int, int> loadId = new Dictionary<int, int>();
    private enum loadApi{
        cardEvolution,
        getList,
    }

    /// <summary>
    /// Current screen state. Dispatch replaces or merges it, and a successful upgrade overwrites
    /// its pool.
    /// </summary>
    public CardUpgradeModel model;


    /// <summary>
    /// Evolution entry picked by the last Dispatch, which is the first entry of the base card's
    /// evolution setting. CardUpgradeRequest, GotoCardUpgradeProdution and LogOutput_ read it
    /// later.
    /// </summary>
    AW_MasterManager.CardEvolution cardEvolutionInfo_;

    /// <summary>
    /// Cost computed from the evolved card's rarity in Dispatch. It is shown in the confirmation
    /// panel and subtracted from the local money after success.
    /// </summary>
    private int evolutionSpendMoney = 0;

    /// <summary>
    /// Error code of the last API step. GotoCardUpgradeProdution treats 0 as success, 99 as
    /// maintenance and anything else as a generic error.
    /// </summary>
    private int apiErr = 0;


	/// <summary>
	/// Wires the slot taps to the selection handlers and starts with an empty preview and a
	/// disabled button until Dispatch has evaluated a base card.
	/// </summary>
	public void Start ()
	{
        // set up listeners for each card portrait
        BaseCard.OnPortraitSelection.AddListener(()=>
            {OnBaseCardSelection(model.BaseCard);});

        BaseCard.OnPlaceholderSelection.AddListener( ()=> {OnBaseCardSelection(model.BaseCard);});

        for (int i = 0; i < MaterialCards.Length; i++)
        {
            // The index is passed in as a lambda parameter so each listener keeps its own slot
            // number. Capturing the for-loop variable i directly would leave every listener
            // reading its final value, MaterialCards.Length.
            Action<int> addLsnr = userCard =>{
                MaterialCards[userCard].OnPortraitSelection.AddListener(()=>
                    {OnMaterialCardSelection(model.MaterialItems[userCard]);});
                
                MaterialCards[userCard].OnPlaceholderSelection.AddListener(()=>
                    {OnMaterialCardSelection(model.MaterialItems[userCard]);});
                
		    };
            addLsnr(i);
        }

        FinalCard.Display(null);

        startUpgradeButton.interactable = false;
	}

    /// <summary>
    /// Offers as candidates only the pool cards for which getEvolutionSetting returns a dictionary,
    /// then opens the base selection scene with c as the current pick and the current materials.
    /// </summary>
    private void OnBaseCardSelection(UserCardModel c)
    {
        var sortdCardModel = new List<UserCardModel>();

        foreach(UserCardModel item in model.pool ) {
            var CharacterEvolutioninfo = AW_MasterManager.MasterManager.Instanse.getEvolutionSetting(item.CardModel.EvolutionMastersGroupId) as Dictionary<int, AW_MasterManager.CardEvolution>;
            if(CharacterEvolutioninfo != null){
                sortdCardModel.Add(item);
            }
        }
        var data = new CardUpgradeSelectBaseModel(sortdCardModel.ToArray(), c, model.MaterialItems, null); 
        UISceneManager.Instance.LocalTransition(UIScene.Id.CardUpgradeSelectBase, data);
    }

    /// <summary>
    /// Ignored until a base card is chosen. It builds an array as long as the material slots with
    /// only the slot holding c filled. If c is null, the first empty slot gets a fresh
    /// UserItemModel and the operation is REMOVE; otherwise it is REPLACE. Candidates are pool
    /// cards that share the base card's CardGroupId.
    /// </summary>
    private void OnMaterialCardSelection(UserItemModel c)
    {
        if(model.BaseCard == null){
            return;
        }
        var itemArray =  new UserItemModel[model.MaterialItems.Length];
        for(var i = 0; i < itemArray.Length;i++){
            if(c == model.MaterialItems[i]){
                itemArray[i] = c ?? new UserItemModel();
                break;
            }
        }

        
        var _userCards = model.pool.Where(x => x.CardModel.CardGroupId == model.BaseCard.CardModel.CardGroupId).ToArray();
        var data = new CardUpgradeSelectMaterialModel(_userCards, model.BaseCard, itemArray, (c == null)?CardUpgradeSelectMaterialModel.SelectOperation.REMOVE : CardUpgradeSelectMaterialModel.SelectOperation.REPLACE);


        UISceneManager.Instance.LocalTransition(UIScene.Id.CardUpgradeSelectMaterial, data);
    }

    /// <summary>
    /// Has no body, so passing a material selection model here changes nothing on the screen.
    /// </summary>
    public void Dispatch(CardUpgradeSelectMaterialModel data)
    {
    
    }
    /// <summary>
    /// Registered just before moving to the production scene. It unsubscribes itself first so it
    /// handles only one transition end. It then returns the preview, counts and texts to
    /// placeholders and disables the button.
    /// </summary>
    public void ResetUI(UIScene s){
        UISceneManager.Instance.OnTransitionEnd.RemoveListener(ResetUI);

        BaseCard.Display(null);
        FinalCard.Display(null);
        for (int i = 0; i < model.MaterialItems.Length; i++)
        {
            Action<int> init = n =>{
                // The slot keeps showing the item still held in the model, while its counts revert
                // to placeholders.
                var item = (model != null && model.MaterialItems[n] != null)? model.MaterialItems[n] : null;
                MaterialCards[n].Display(item, true);

                var text_howmany = materialTextsList[n].transform.FindChild("Possesion").GetComponent<Text>();
                var text_slash = materialTextsList[n].transform.FindChild("Slash").GetComponent<Text>();
                var text_necessary = materialTextsList[n].transform.FindChild("Need").GetComponent<Text>();

                text_howmany.text = "??";
                text_necessary.text = "??";
                text_howmany.color = Color.white;


            };
            init(i);
        }

        SpecialMoveName.text = "???";
        SpecialMoveDescription.text = "???";
            
        LvlBefore.text = "Lv ??";
        cost.text = "???";

        skillName.text = "???";
        maxLevel.text = "Lv ??";
        skillDescription.text =  "???";

        startUpgradeButton.interactable = false;
    }

    /// <summary>
    /// A null model or a forceClean request replaces the state. Otherwise only the base card and
    /// materials are merged into the existing model through Update.
    /// </summary>
    public override void Dispatch(CardUpgradeModel data)
    {

        if(model == null || data.forceClean){
            this.model = data;
        }else{
            this.model.Update(data.BaseCard, data.MaterialItems);
        }

        var ms = (data != null && data.BaseCard != null)?data.BaseCard.CardModel: null;
        this.BaseCard.Display(ms);
        // Listeners are cleared before adding one, so repeated dispatches don't stack several
        // detail transitions on one long tap.
        BaseCard.OnLongTap.RemoveAllListeners();
        BaseCard.OnLongTap.AddListener(()=>CardUtils.GoToCharacterDetails(data.BaseCard));

        // Every slot is first blanked with placeholder counts. The material loop below refills
        // only the slots the evolution entry needs.
        for (int i = 0; i < model.MaterialItems.Length; i++)
        {
            Action<int> init = n =>{
            MaterialCards[n].Display(null, true);

            var text_howmany = materialTextsList[n].transform.FindChild("Possesion").GetComponent<Text>();
                var text_slash = materialTextsList[n].transform.FindChild("Slash").GetComponent<Text>();
                var text_necessary = materialTextsList[n].transform.FindChild("Need").GetComponent<Text>();

                text_howmany.text = "??";
                text_necessary.text = "??";
                text_howmany.color = Color.white;


            };
            init(i);
        }

        // The button is enabled here, and each failing check below turns it off again. Nothing
        // later in this call re-enables it.
        startUpgradeButton.interactable = true;

        AW_MasterManager.CardMaster cardMasterInfo = null;

        int infoMasterId = -1;

        if (model.BaseCard != null)
        {
            // Advances in the first pass each time an owned upgrade item that matches a required
            // material is found, so it indexes slots in the order owned matches occur.
            var materialSlotNum = 0; //スロットアイテム数

            // A null result means the base card has no evolution data, and the button stays
            // disabled.
            var myDictionary = AW_MasterManager.MasterManager.Instanse.getEvolutionSetting(model.BaseCard.CardModel.EvolutionMastersGroupId, true) as Dictionary<int, AW_MasterManager.CardEvolution>;

            if (myDictionary != null)
            {
                // Only the first entry of the dictionary is used, because the loop ends with a
                // break after handling it.
                foreach (var kvp in myDictionary)
                {
                    cardEvolutionInfo_ = kvp.Value;

                    var cardMasterInfo_ = AW_MasterManager.MasterManager.Instanse.CardMaster;
                    // The evolved card's master record and id are kept only if the card master
                    // table contains card_masters_id. Otherwise cardMasterInfo stays null, and the
                    // preview and cost show placeholders.
                    if (cardMasterInfo_ != null && cardMasterInfo_.ContainsKey(cardEvolutionInfo_.card_masters_id))
                    {
                        cardMasterInfo = cardMasterInfo_[cardEvolutionInfo_.card_masters_id];
                        infoMasterId = cardEvolutionInfo_.card_masters_id;
                    }
                    var keyNum = 0;

                    
                    // evolution_material maps an item master id to the number needed. Each
                    // material takes slot keyNum in enumeration order, so the second pair fills
                    // slot 1.
                    foreach (var kvp2 in cardEvolutionInfo_.evolution_material)
                    {
                        var groupId = cardEvolutionInfo_.group_id;
                        var itemMastersId = kvp2.Key;
                        var itemNeedNum = kvp2.Value;

                        // アイテム枚数が足りない判定
                        var isItemEnough = true;

                        // The first pass finds the owned CARD_UPGRADE item, fills slot
                        // materialSlotNum and disables the button if possession is below need. For
                        // example, 2 owned against 5 needed turns the count red and greys the
                        // portrait.
                        for (var k = 0; k < model.userItemModelList.Count; k++)
                        {
                            if (itemMastersId == model.userItemModelList[k].ItemId
                                && model.userItemModelList[k].Type == ItemModel.ItemType.CARD_UPGRADE)
                            {

                                var text_possesion = materialTextsList[materialSlotNum].transform.FindChild("Possesion").GetComponent<Text>();
                                var text_slash = materialTextsList[materialSlotNum].transform.FindChild("Slash").GetComponent<Text>();
                                var text_need = materialTextsList[materialSlotNum].transform.FindChild("Need").GetComponent<Text>();

                                text_possesion.text = model.userItemModelList[k].PossessionNumber.ToString();
                                text_need.text = itemNeedNum.ToString();

                                model.MaterialItems[materialSlotNum] = model.userItemModelList[k];

                                if (model.userItemModelList[k].PossessionNumber < itemNeedNum)
                                {
                                    if(isItemEnough ){
                                        isItemEnough = false;

                                        startUpgradeButton.interactable = false;
                                    }

                                    text_possesion.color = Color.red;
                                    MaterialCards[materialSlotNum].Portrait.color =  Color.gray;
                                }
                                else
                                {
                                    text_possesion.color = Color.white;
                                    MaterialCards[materialSlotNum].Portrait.color =  Color.white;
                                }
                                ++materialSlotNum;

                                break; //next slot
                            }
                        }
                        // The second pass works on slot n1 (keyNum). It repeats the lookup with
                        // the first matching owned item, writes possession and need, and displays
                        // a placeholder item whose Id is the item master id. A material not owned
                        // at all shows 0 in red, empties the slot and disables the button; the
                        // first pass reacts only to owned items.
                        Action<int, int, int> init = (n1, n2, n3) =>
                        {
                            var item = new UserItemModel();
                            item.Id = n2;
                            item.Type = ItemModel.ItemType.CARD_UPGRADE;

                            MaterialCards[n1].OnLongTap.RemoveAllListeners();

                            var text_possesion = materialTextsList[n1].transform.FindChild("Possesion").GetComponent<Text>();
                            var text_slash = materialTextsList[n1].transform.FindChild("Slash").GetComponent<Text>();
                            var text_need = materialTextsList[n1].transform.FindChild("Need").GetComponent<Text>();

                            var userItem = model.userItemModelList.Where(v => v.ItemId == itemMastersId && v.Type == ItemModel.ItemType.CARD_UPGRADE).FirstOrDefault();
                            if(userItem != null){ // materia needed exist

                                if(userItem.PossessionNumber < itemNeedNum){ // not enough
                                    text_possesion.color = Color.red;
                                    MaterialCards[n1].Portrait.color =  Color.gray;
                                }else{ //enough
                                    text_possesion.color = Color.white;
                                    MaterialCards[n1].Portrait.color =  Color.white;
                                }

                                text_possesion.text = userItem.PossessionNumber.ToString();
                                model.MaterialItems[n1] = userItem;


                            }else{ // not exist
                                text_possesion.text = "0";
                                text_possesion.color = Color.red;
                                MaterialCards[n1].Portrait.color =  Color.gray;
                                model.MaterialItems[n1] = null;
                                ++materialSlotNum;
                                startUpgradeButton.interactable = false;
                            }

                            text_need.text = n3.ToString();
                            MaterialCards[n1].Display(item, true);


                        };
                        init(keyNum, itemMastersId, itemNeedNum);

                        keyNum++;

                    }
                    break;
                }
            }else{
                startUpgradeButton.interactable = false;
            }
        }else{
            startUpgradeButton.interactable = false;
        }

        // console test
        try{
            // Reading model.BaseCard.CardId throws when no base card is set, and the empty catch
            // keeps that from stopping the refresh.
            Debug.Log(   "--->" +   model.BaseCard.CardId);
        }catch(Exception){
        }
       

        // Counts filled slots. A slot the second pass found unowned is null and is not counted.
        var materialsToUpgrade = model.MaterialItems.Where(x => x != null).Count(); // how many materials are used for upgrade

        var showSkillLevel = model.BaseCard != null && materialsToUpgrade > 0;

        var none = "???";

        try
        {
            // Any missing link, such as no base card or no skill, throws, and the catch shows the
            // placeholder for both texts.
            SpecialMoveName.text = model.BaseCard.CardModel.Skill.Name;
            SpecialMoveDescription.text =  model.BaseCard.CardModel.Skill.Description; 
        }
        catch(Exception exp){
            SpecialMoveName.text = SpecialMoveDescription.text =  none;
        }



        // Reset on every dispatch so a previous card's cost never carries over. The rarity table
        // is keyed by rarity minus one: an evolved card of rarity 4 reads entry 3's
        // evolution_spend_money. A missing key leaves the cost at 0.
        evolutionSpendMoney = 0;
	    if( cardMasterInfo != null){

            if (MasterManager.Instanse.Constant.Rarity.ContainsKey (cardMasterInfo.rarity - 1)) {
                evolutionSpendMoney = MasterManager.Instanse.Constant.Rarity [cardMasterInfo.rarity - 1].evolution_spend_money;
            }
        }

	    // Money is compared only when an evolved master was found. For example, 800 money against
	    // a 1000 cost disables the button.
	    if(cardMasterInfo != null && UserStatusManager.Instance.UserStatusModel.Money < evolutionSpendMoney){
            startUpgradeButton.interactable = false;
        }


        var maxlevel = 0;
        try{
            maxlevel = model.BaseCard.CardModel.MaxCardLevel;
        }
        catch (Exception exp){
        }

        var cap = maxlevel/2;
        var max = maxlevel + 5*materialsToUpgrade;

        // The "before" label shows the base card's skill level, not its card level.
        LvlBefore.text = model.BaseCard != null
            ? "Lv " + model.BaseCard.SkillLevel
            : none;

        // Builds the preview of the evolved card from its master record. The skill comes from
        // SkillMaster by skill_id, the shown level starts at 1, and the cost turns red when money
        // is below it.
        if(cardMasterInfo != null){ // evolution place
            var toPreviewCm = new CardModel(cardMasterInfo, infoMasterId);


            var skillt = AW_MasterManager.MasterManager.Instanse.SkillMaster;
    

            var skillInfo = skillt[cardMasterInfo.skill_id];

            skillName.text = skillInfo.name;
            skillDescription.text = skillInfo.description_text;

            maxLevel.text = "Lv 1";
            cost.text = evolutionSpendMoney.ToString();
            if( UserStatusManager.Instance.UserStatusModel.Money < evolutionSpendMoney){
                cost.color = Color.red;  
            }else{
                cost.color = Color.white;
            }
        
            FinalCard.Display(toPreviewCm);
     
        }
        else
        {
                


                skillName.text =  none;
                skillDescription.text =  none;
                maxLevel.text = none ;
                cost.text = none;

                cost.color = Color.white;

                FinalCard.Display(null);
        }

    }

    
    /// <summary>
    /// Returns true only with a base card, at least one slot and no empty slot. For example, three
    /// slots with one null give itemCount 1 and false.
    /// </summary>
    private bool SimulateCardUpgrade()
    {

        var itemCount = model.MaterialItems.Where(m => m == null).Count();

        if (model.BaseCard == null || model.MaterialItems.Count() == 0 || itemCount > 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Asks for confirmation, showing the money now and after paying evolutionSpendMoney, e.g. 5000
    /// and 3800 for a cost of 1200. Confirming starts CardUpgradeRequest with
    /// GotoCardUpgradeProdution as its callback, and cancelling only hides the panel. It relies on
    /// Dispatch having set a base card and the cost.
    /// </summary>
    public void CardUpgrade(){

		//test output
		if( isDebugOutput ){

			LogOutput_ ();

		}

		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();

        // The base card's rarity string is inserted into the confirmation text.
        string rarityText = ((GameDefine.rarityType)model.BaseCard.CardModel.RarityTypeId).GetRarityString();

		string spendText = string.Format ("覚醒用アイテムを消費して、\nキャラクター覚醒をしてもよろしいですか？\n\n※キャラクター覚醒すると、\n素材とした{0}のカードを消費します。",rarityText);
		int spendBefore = UserStatusManager.Instance.UserStatusModel.Money;
        int spendAfter = spendBefore - evolutionSpendMoney;

		spendConfirmPanel.Display(SpendConfirmPanel.Type.Upgrade, spendText,spendBefore.ToString(),spendAfter.ToString(),()=>{

			spendConfirmPanel.gameObject.SetActive(false);

			StartCoroutine (CardUpgradeRequest (GotoCardUpgradeProdution));


		},()=>{

			spendConfirmPanel.gameObject.SetActive(false);

		});
            

		


    }

	/// <summary>
	/// Builds one line each for the base card ids, the evolution id and group, and every required
	/// material. A material line shows owned against needed count, with 0 owned when no matching
	/// CARD_UPGRADE item exists. The lines are then logged in order.
	/// </summary>
	private void LogOutput_(){

		var logArr = new List<string> ();


		if (model.BaseCard != null) {

			logArr.Add ( "BaseCard MasterID: " + model.BaseCard.CardId );

			logArr.Add ( "BaseCard UsercardID: " + model.BaseCard.UserCardId );
		}


		logArr.Add ( "EvolutionID: " + cardEvolutionInfo_.id );

		logArr.Add ( "EvolutionGroupID: " + cardEvolutionInfo_.group_id );

		foreach (var item in cardEvolutionInfo_.evolution_material) {

			var itemMasterId = item.Key;
			var needNum = item.Value;

			var possessionNum = 0;
			for (var i = 0; i < model.userItemModelList.Count; i++){

				if( itemMasterId == model.userItemModelList[i].ItemId
					&& model.userItemModelList [i].Type == ItemModel.ItemType.CARD_UPGRADE) {

					possessionNum = model.userItemModelList[i].PossessionNumber;

					break; 

				}
			}

			logArr.Add ( "ItemMasterId: " + itemMasterId + "  PossessionNum: " + possessionNum + "  NeedNum: " + needNum );
		}



		for( var i = 0; i < logArr.Count; i++ ){
		

			var logString = logArr[i];

			Debug.Log (logString);

		}
	}

    /// <summary>
    /// Callback run when CardUpgradeRequest ends. It checks in order for a pending master update
    /// with a popup, then for a takeover id that differs from the API manager's, then apiErr: 0
    /// proceeds, 99 shows maintenance, and anything else shows the generic error.
    /// </summary>
    private void GotoCardUpgradeProdution(){

		if(MasterManager.Instanse.needUpdate && MasterManager.Instanse.isUpdatePopup){
			GameUtils.showUpdate();
		}else if(UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != APIManager.Instance.takeover_id_str) {

			GameUtils.TakeOverUpdate();
		}else if(apiErr == 0){


            // Subscribed before the transition so the screen is cleared once the production scene
            // has been entered.
            UISceneManager.Instance.OnTransitionEnd.AddListener(ResetUI);


			//合成時に使用する金額をUserStatusのMoneyから差し引く
			int spendBefore = UserStatusManager.Instance.UserStatusModel.Money;

            // Local money drops by the same cost Dispatch computed and the confirmation showed;
            // 5000 - 1200 leaves 3800.
            int evolutionSpendMoney_ = evolutionSpendMoney;
            int spendAfter = spendBefore - evolutionSpendMoney_;

			UserStatusManager.Instance.UserStatusModel.Money = spendAfter;


            // The production scene gets the old card id, the evolved master id from
            // cardEvolutionInfo_, and a rarity one step above the base card's.
            CardUpgradeProductionModel dataCard = new CardUpgradeProductionModel ();

            dataCard.before_card_id = model.BaseCard.CardId;
            dataCard.after_card_id = cardEvolutionInfo_.card_masters_id;

            dataCard.after_rearity = model.BaseCard.CardModel.RarityTypeId + 1;
            
            UISceneManager.Instance.LocalTransition (UIScene.Id.CardUpgradeProduction, dataCard);
    
        }else if(apiErr == 99){ // maintenance
			GameUtils.Maintenance();

		}else{ //other errors
			GameUtils.Error(apiErr);



      }

    }


	/// <summary>
	/// Coroutine that chains two calls: CARD_EVOLUTION for the base card and evolution id, then
	/// USER_CARD_LIST to reload the pool. Each call is stacked, run and polled once per frame until
	/// APIManager reports it finished. A failure stores its code in apiErr, invokes the callback
	/// and stops. On success the callback runs after model.pool is replaced.
	/// </summary>
	public IEnumerator  CardUpgradeRequest(Action callback = null){


        bool load_flg = false;

        int err = 0;

        loadId.Clear();
        int id = -1;

        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        APIManager.Instance.init();

        Dictionary<string, string> postDataCardEvolution  = PostCreate.PostCardEvolution(user_id, uuid, model.BaseCard.UserCardId, cardEvolutionInfo_.id);

        id = APIManager.Instance.CallStack(APIDefine.API_IDS.CARD_EVOLUTION, postDataCardEvolution);

        loadId.Add((int)loadApi.cardEvolution, id);

        APIManager.Instance.CallRun(null, true);

        while (!APIManager.Instance.isFinish())
        {
            yield return null;
        }

        apiErr = 0;
        Dictionary<string, object> cardInfo = null;

        // 強化実行のAPIデータ受信
        apiErr = APIManager.Instance.isErr(loadId[(int)loadApi.cardEvolution]);

        if (apiErr == 0)
        {

            Dictionary<string, object> eData = APIManager.Instance.getData(loadId[(int)loadApi.cardEvolution]);

            cardInfo = (Dictionary<string, object>)eData["card_info"];

        }
        else
        {

            load_flg = true;

            if (callback != null)
            {
                callback();
            }

            yield break;
        }

        if (apiErr == 0 && cardInfo != null)
        {
			//合成完了後にユーザーカード取得API

            APIManager.Instance.init ();

            // Cleared again so the only entry left is the list call's id.
            loadId.Clear();

            postDataCardEvolution  = PostCreate.PostUserCommon(user_id, uuid);

            id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_CARD_LIST, postDataCardEvolution);

            loadId.Add((int)loadApi.getList, id);

            APIManager.Instance.CallRun(null, true);
        }
        else
        {

            load_flg = true;

            if (callback != null)
            {
                callback();
            }

            yield break;
        }

        while (!APIManager.Instance.isFinish())
        {
            yield return null;
        }

        AW_DataClasses.UserCardList userCardList = null;

        apiErr = APIManager.Instance.isErr(loadId[(int)loadApi.getList]);

        if (apiErr == 0)
        {
            Dictionary<string, object> uData = APIManager.Instance.getData(loadId[(int)loadApi.getList]);

            userCardList = new AW_DataClasses.UserCardList(uData);
        }
        // On an error the branch below ends the request and calls back once.
        if (userCardList == null)
        {
            load_flg = true;

            err = apiErr;

            if (callback != null)
            {
                callback();
            }

            yield break;
        }

        var userCards = userCardList.List;

        // The new pool array is sized to the returned list. Each entry gets a CardModel from the
        // card master table, keyed by card_masters_id, and copies level, experience, skill,
        // overlap and friendship values.
        var tempModelList = new UserCardModel[userCards.Count];
        var userCardCount = 0;

        foreach (var userCard in userCards)
        {
            var userCardData = userCard.Value;

            var overlapCount = userCardData.overlap_count;

            var cardMaster = new AW_MasterManager.CardMaster();

            cardMaster = AW_MasterManager.MasterManager.Instanse.CardMaster[ userCard.Value.card_masters_id];

            var cm = new CardModel(cardMaster, userCard.Value.card_masters_id, overlapCount);

            var userCardModel = new UserCardModel
            {
                UserCardId = userCard.Value.user_cards_id,
                CardId = userCard.Value.card_masters_id,
                CardModel = cm,
                Exp = userCard.Value.exp,
                CardSkillExp = userCard.Value.skill_exp,
                Level = userCard.Value.level,
                SkillLevel = userCard.Value.skill_level,
                OverlapCount = overlapCount,
                CardList = userCard.Value,

                FriendshipPoints     = userCard.Value.friendship
            };
			
            tempModelList[userCardCount] = userCardModel;

            userCardCount++;
        }

        // Later selection scenes then work from the server's card list as it stands after the
        // upgrade.
        model.pool = tempModelList;

        load_flg = true;

        if (callback != null)
        {
            callback();
        }
    }

    private void OnPushLimitsComplete(){
        Debug.Log("meh");
    }



    /// <summary>
    /// Returns the pool cards whose UserCardId appears in any deck, in pool order.
    /// </summary>
    private UserCardModel[] GetDeckCards_()
    {
        var deckUsed = new List<UserCardModel>();

        var allUsedCardInDecks = model.userDeck.getDeckUseCardsAll();

        foreach(var x in model.pool){
                        
            if(allUsedCardInDecks.Contains(x.UserCardId)){ //if this card is in at least 1 deck
                deckUsed.Add(x);
            }
        }

        return deckUsed.ToArray();
    }

    /// <summary>
    /// Opens the fusion scene and preselects the base card only while it can still grow. Without a
    /// skill, mSkill stays -1 and only level is checked; otherwise a level or skill level below its
    /// max is enough. For example, level 50 of 50 with skill 3 of 5 passes the id, while a card
    /// maxed on both opens fusion with an empty option.
    /// </summary>
    public void GotoFusion(){
        if(model == null){
            return;
        }
        UISceneManager.Instance.ClearCheckpoint();
        var card = model.BaseCard;
        if(card != null)
        {
            var userCardID = card.UserCardId.ToString();

            var currentLevel  = card.Level;
            var currentSKillLv     = card.SkillLevel;
            var mLv = card.CardModel.MaxCardLevel;
            var mSkill = -1;
            if(card.CardModel.Skill != null)
                mSkill = card.CardModel.Skill.MaxLevel;

            if (mSkill == -1)
            {
                if(currentLevel < mLv){
                    UISceneManager.Instance.Transition(UIScene.Id.Fusion, null, true, userCardID);
                    return;
                }


            }
            else
            {
                if (currentLevel < mLv || currentSKillLv < mSkill)
                {
                    UISceneManager.Instance.Transition(UIScene.Id.Fusion, null, true, userCardID);
                    return;
                }
            }
        }
        UISceneManager.Instance.Transition(UIScene.Id.Fusion, null, true, string.Empty);

    }

    /// <summary>
    /// Opens the limit scene with the base card preselected only when its overlap count is below
    /// the maximum and material exists. Material means another card of the same card_group (the
    /// count includes the base card itself, hence &gt; 1) or a matching card of group 800000000.
    /// </summary>
    public void GotoPushlimits(){
        if(model == null){
            return;
        }
        UISceneManager.Instance.ClearCheckpoint();
        var card = model.BaseCard;
        if(card != null)
        {
            var userCardID = card.UserCardId.ToString();

            var cOverlap     = card.OverlapCount;
            var mOverlap = card.CardModel.MaxOverlapCount;

            

            var sameNameCouont = model.pool.Where(x => x.CardList.card_group == card.CardList.card_group ).Count();

            var sameElemCount = 0;
            var rarityType = card.CardList.rarity;

            // For an even rarity of at least 2, matching cards are one rarity lower; otherwise
            // they have the same rarity. So rarity 4 looks for rarity 3, and rarity 3 for rarity
            // 3. They must also share the base card's attribute.
            if (rarityType % 2 == 0 && (rarityType / 2) >= 1) {
                sameElemCount = model.pool.Where( x => (x.CardList.rarity == rarityType -1 && x.CardList.attribute == card.CardList.attribute && x.CardList.card_group == 800000000  ) ).Count() ; 
            }else{
                sameElemCount = model.pool.Where( x => (x.CardList.rarity == rarityType && x.CardList.attribute == card.CardList.attribute && x.CardList.card_group == 800000000 )  ).Count() ; 
            }

            if (cOverlap < mOverlap)
            {
                if (sameNameCouont > 1 || sameElemCount > 0)
                {
                    UISceneManager.Instance.Transition(UIScene.Id.PushLimits, null, true, userCardID);
                    return;
                }

            }
        }
        UISceneManager.Instance.Transition(UIScene.Id.PushLimits, null, true, string.Empty);

    }

}
