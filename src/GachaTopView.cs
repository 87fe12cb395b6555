/*
 * Fills a gacha top screen from a GachaTopModel and animates it. Display is the entry point: it
 * records the banner arrows' starting x once, shows one of three button sets by
 * gacha_type_master_id (1, 2 or 3), loads the featured card portrait and details, loads the
 * banner, and rebuilds the page dots. DisplayTransition cross-fades to another recommended card.
 * GachaMainSlide slides a copy of the old panel out while the refilled panel slides in. Update
 * bounces the banner arrows each frame, except while the _isSlide flag set by GachaMainSlide is
 * true; InitArrowPosition puts them back at the x values that Display recorded.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

/// <summary>
/// Implements IView&lt;GachaTopModel&gt;, so callers hand it a whole model and it redraws from that
/// model. Sprites arrive through asset loader callbacks, which set them only when an asset actually
/// loaded.
/// </summary>
public class GachaTopView : MonoBehaviour, IView<GachaTopModel> {

	public Transform Root;
	public Transform GachaMain;  // スクロールのState移動が必要なもの
	public Transform Footer;	// 単発連続部分が入ったFooter
	public Image Bunner;
	public Transform MainCardParent;
	public Image MainCard;
	public Image Reality;
	public Text name;
	public Text extra_name;
	public Text abillity_name;
	public Text hp;
	public Text atk;
	public Text def;
	public Text spd;
	public Transform dotRoot;
	public Transform dotBannerRoot;
	public Toggle dotPrefab;
	/// <summary>
	/// Indexed by card rarity minus one in CardDisplayOther_, so rarity 1 uses element 0 and rarity
	/// 8 uses element 7.
	/// </summary>
	public Sprite[] rea_image = new Sprite[8];
	public GameObject leftArrow;
	public GameObject rightArrow;
	public GameObject leftBannerArrow;
	public GameObject rightBannerArrow;
	/// <summary>
	/// Distance both banner arrows move on each Update call. It is not scaled by frame time.
	/// </summary>
	public float ArrowMoveVal; // 左右の矢印の移動量
	/// <summary>
	/// Total travel in one direction before Update flips _bannerMoveRev.
	/// </summary>
	public float ArrowWidth;   // 左右の矢印の移動幅
    public float transitionDuration = 0.6f;
	public float slideDuration = 0.6f; // スライドさせるアニメーション時間

	[Header("Normal")]
	public GameObject NormalSet;
	public Image SingleSpendIcon;
	public Image ContinueSpendIcon;
	public Image CountIcon;
	public GameObject SingleGo;
	public GameObject ContinueGo;
	public GameObject SingleLimit;
	public GameObject ContinueLimit;
	public Image SingleLimitText;
	public Image ContinueLimitText;
	public Image SingleFree;
	public Image ContinueFree;
	public Text one_shot_gacha_velue;
	public Text continuance_gacha_velue;
	public Text one_shot_stone_value;
	public Text continuance_stone_value;
	public Text possessionSpendItemNum;
	public Image SingleFirstIcon;
	public Image ContinueFirstIcon;


	[Header("StepUp")]
	public GameObject StepUpSet;
	public Image StepUpSpendIcon;
	public Image StepUpCountIcon;
	public Text StepUppossessionSpendItemNum;
	public Text SpendValue;
	public Image StepUpFreeMassage;
	public Text StepNow;
	public Text StepMax;

	[Header("Box")]
	public GameObject BoxSet;
	public Image BoxSingleSpendIcon;
	public Image BoxContinueSpendIcon;
	public Image BoxCountIcon;
	public GameObject BoxSingleGo;
	public GameObject BoxContinueGo;
	public GameObject BoxSingleLimit;
	public GameObject BoxContinueLimit;
	public Image BoxSingleLimitText;
	public Image BoxContinueLimitText;
	public Image BoxSingleFree;
	public Image BoxContinueFree;
	public Text Box_one_shot_gacha_velue;
	public Text Box_continuance_gacha_velue;
	public Text Box_one_shot_stone_value;
	public Text Box_continuance_stone_value;
	public Text Box_possessionSpendItemNum;
	public Image BoxSingleFirstIcon;
	public Image BoxContinueFirstIcon;

	/// <summary>
	/// Dots for the recommended cards inside the current gacha. Created lazily by DotDisplay_
	/// through its ref parameter.
	/// </summary>
	private List<Toggle> dotList_;
	/// <summary>
	/// Dots for the list of gacha banners, driven by DisplayDotBanner and by GachaMainSlide.
	/// </summary>
	private List<Toggle> dotBannerList_;

	/// <summary>
	/// Distance moved since the last direction change. Reset to 0 by Display and by Update on each
	/// flip.
	/// </summary>
	private float _bannerMoveWidth;
	/// <summary>
	/// false moves the arrows apart; true moves them back together.
	/// </summary>
	private bool _bannerMoveRev; 
	/// <summary>
	/// Starting x positions of the banner arrows, captured by Display. 0 means not yet captured,
	/// which is why OnEnable skips resetting while either is 0.
	/// </summary>
	private float _initArrowLeft;
	private float _initArrowRight;
	/// <summary>
	/// Set during GachaMainSlide so that Update leaves the arrows where InitArrowPosition will put
	/// them back.
	/// </summary>
	private bool _isSlide  = false;

    /// <summary>
    /// Cross-fade started by CardDisplayTransition. It is null when no fade is running, which is
    /// what TransitionEnd checks.
    /// </summary>
    public Sequence sequence;

	/// <summary>
	/// Destroys the loaded banner and card sprites, then clears the references so the Images hold
	/// no destroyed objects.
	/// </summary>
	void onDisable()
	{
		Destroy(Bunner.sprite);
		Destroy(MainCard.sprite);
		Bunner.sprite = null;
		MainCard.sprite = null;
	}

	/// <summary>
	/// Puts the bouncing arrows back at their start when the view is re-enabled. The check keeps
	/// them from being snapped to x = 0 before Display has recorded real positions.
	/// </summary>
	public void OnEnable()
	{
		// Displayが位置を保存するまでは動かさない
		if (_initArrowLeft != 0.0f && _initArrowRight != 0.0f) {
			InitArrowPosition();
		}
	}


	#region Display
	/// <summary>
	/// Fills the type 1 button set. Each price string is overwritten in a fixed order, and the last
	/// step that applies wins: base price, then the first-time price, then the item price for types
	/// 13/14, then the campaign price (type 3 only), then a dedicated ticket the player holds
	/// enough of, then a free daily play shown as 0. Every indicator is reset first, because the
	/// same objects are reused for every gacha shown.
	/// </summary>
	void __DisplayNormal(GachaTopModel data)
	{
		SingleGo.SetActive(true);
		ContinueGo.SetActive(true);
		SingleFirstIcon.gameObject.SetActive(false);
		ContinueFirstIcon.gameObject.SetActive(false);
		SingleLimit.SetActive(false);
		ContinueLimit.SetActive(false);
		SingleLimitText.gameObject.SetActive(false);
		ContinueLimitText.gameObject.SetActive(false);
		SingleFree.gameObject.SetActive(false);
		ContinueFree.gameObject.SetActive(false);

		bool isFree = false;

		string spend_value = data.gacha_master.spend_value.ToString();

		// The first-time price applies only when the flag is 1 and the master gives a positive
		// first-time value. A value of 0 keeps the normal price.
		if (data.first_flag == 1 && data.gacha_master.first_time_spend_value > 0) {
			spend_value = data.gacha_master.first_time_spend_value.ToString();
			SingleFirstIcon.gameObject.SetActive(true);
		}

		string continuity_spend_value = data.gacha_master.continuity_spend_value.ToString();

		if (data.continuity_first_flag == 1 && data.gacha_master.first_time_continuity_spend_value > 0) {
			continuity_spend_value = data.gacha_master.first_time_continuity_spend_value.ToString();
			ContinueFirstIcon.gameObject.SetActive(true);
		}

		// The currency type decides which icon is loaded and which balance is shown. Types 13 and
		// 14 also pass an item master id, so the icon is specific to that item.
		int spend__item_type_masters_id = data.gacha_master.resource_spend__item_type_masters_id;
		if(
			spend__item_type_masters_id == 3	//	ガチャチケット
			 || spend__item_type_masters_id == 2	//	ストーン
			 || spend__item_type_masters_id == 12 	//	ワールドポイント(EVERY)
			|| spend__item_type_masters_id == 1		//	お金
		){
			__setSpendIcon(SingleSpendIcon,spend__item_type_masters_id);
			__setSpendIcon(ContinueSpendIcon,spend__item_type_masters_id);
			__setSpendIcon(CountIcon,spend__item_type_masters_id);
		}else if( spend__item_type_masters_id == 13){	//	単発用チケット
			__setSpendIcon(SingleSpendIcon,spend__item_type_masters_id,data.gacha_master.item_spend__item_masters_id);
			__setSpendIcon(ContinueSpendIcon,spend__item_type_masters_id,data.gacha_master.item_spend__item_masters_id);
			__setSpendIcon(CountIcon,spend__item_type_masters_id,data.gacha_master.item_spend__item_masters_id);
		}else if( spend__item_type_masters_id == 14 ){	// 連続用チケット
			__setSpendIcon(SingleSpendIcon,spend__item_type_masters_id,data.gacha_master.continuity_item_spend__item_masters_id);
			__setSpendIcon(ContinueSpendIcon,spend__item_type_masters_id,data.gacha_master.continuity_item_spend__item_masters_id);
			__setSpendIcon(CountIcon,spend__item_type_masters_id,data.gacha_master.continuity_item_spend__item_masters_id);
		}

		

		// Shows the player's balance of the spend currency. Types 1–3 read the global user status;
		// types 12, 13 and 14 read the balance carried on the gacha master, or "0" when it is
		// absent.
		if(spend__item_type_masters_id == 3) {
			possessionSpendItemNum.text = UserStatusManager.Instance.UserStatusModel.GachaPoint.ToString();
		}else if(spend__item_type_masters_id == 2) {
			possessionSpendItemNum.text = UserStatusManager.Instance.UserStoneModel.GetStoneValue().ToString();
		}else if (spend__item_type_masters_id == 12){
			if (data.gacha_master.ev_point != null) {
				possessionSpendItemNum.text = data.gacha_master.ev_point.now_point.ToString();
			}else{
				possessionSpendItemNum.text = "0";
			}
		}else if(spend__item_type_masters_id == 1) {
			possessionSpendItemNum.text = UserStatusManager.Instance.UserStatusModel.Money.ToString();
		}else if(spend__item_type_masters_id == 13){
			possessionSpendItemNum.text = "0";
			if (data.gacha_master.single_user_item != null) {
				possessionSpendItemNum.text = data.gacha_master.single_user_item.possession_number.ToString();
			}
			// A type 13 gacha offers only the single button and charges item_spend_value. Type 14
			// below is the mirror case, offering only the multi button.
			ContinueGo.SetActive(false);
			spend_value = data.gacha_master.item_spend_value.ToString();
		}else if(spend__item_type_masters_id == 14){
			possessionSpendItemNum.text = "0";
			if (data.gacha_master.continue_user_item != null) {
				possessionSpendItemNum.text = data.gacha_master.continue_user_item.possession_number.ToString();
			}
			SingleGo.SetActive(false);
			continuity_spend_value = data.gacha_master.continuity_item_spend_value.ToString();
		}

		// For stone gachas, a negative limit hides that button entirely. This differs from the
		// positive limit handling further down, which keeps the button visible but disabled.
		if(spend__item_type_masters_id == 2){
			if(data.gacha_master.limit_count < 0){
				SingleGo.SetActive(false);
			}
			if(data.gacha_master.continuity_limit_count < 0){
				ContinueGo.SetActive(false);
			}
		}


		// Campaigns are looked up by the player's level. A null dictionary or a missing
		// GachaFreePoint key leaves the prices unchanged.
		Dictionary<AW_GameDefine.GameDefine.CampaignType, int> campaigns = AW_GameInfoManager.GameInfoManager.Instance.getGachaCampaign(UserStatusManager.Instance.UserStatusModel.Level);

		//キャンペーンで無料時間がある場合
		if ( spend__item_type_masters_id == 3 && campaigns != null &&  campaigns.ContainsKey (AW_GameDefine.GameDefine.CampaignType.GachaFreePoint) ) {
			// Scales the price by the campaign percentage and rounds half up by adding 0.5 before
			// truncating: a price of 5 at 50 gives 2.5 + 0.5 = 3.0, so 3; a price of 300 at 50
			// gives 150.5, so 150. The result is wrapped in a rich-text color tag, so the Text
			// must support rich text.
			int singlePointValueCampaign = (int)( (float)data.gacha_master.spend_value * (float)campaigns[AW_GameDefine.GameDefine.CampaignType.GachaFreePoint ] / 100.0f + 0.5f );
			int continuityPointValueCampaign = (int)( (float)data.gacha_master.continuity_spend_value * (float)campaigns[AW_GameDefine.GameDefine.CampaignType.GachaFreePoint] / 100.0f + 0.5f );
			spend_value = string.Format( "<color={0}>{1}</color>", "#FF0000",singlePointValueCampaign );
			continuity_spend_value = string.Format( "<color={0}>{1}</color>", "#FF0000" ,continuityPointValueCampaign );
		}

		//ガチャ専用チケットのほうが優先なので上書きする
		if (data.gacha_master.single_user_item != null &&
			data.gacha_master.single_user_item.possession_number >= data.gacha_master.item_spend_value) {
			spend_value = data.gacha_master.item_spend_value.ToString();
			__setSpendIcon(SingleSpendIcon, data.gacha_master.item_spend__item_type_masters_id, data.gacha_master.item_spend__item_masters_id);
			SingleFirstIcon.gameObject.SetActive(false);
		}

		if (data.gacha_master.continue_user_item != null &&
			data.gacha_master.continue_user_item.possession_number >= data.gacha_master.continuity_item_spend_value) {
			continuity_spend_value = data.gacha_master.continuity_item_spend_value.ToString();
			__setSpendIcon(ContinueSpendIcon, data.gacha_master.continuity_item_spend__item_type_masters_id, data.gacha_master.continuity_item_spend__item_masters_id);
			ContinueFirstIcon.gameObject.SetActive(false);
		}

		// Free plays are counted per day from play_data. With no play_data the count is 0, so any
		// positive free_count makes the single draw free.
		if (data.gacha_master.free_count > 0) {
			int use_count = 0;
			if (data.play_data != null) {
				use_count = data.play_data.todays_use_count;
			} else {
				use_count = 0;
			}

			if (use_count < data.gacha_master.free_count) {
				spend_value = 0.ToString();
				SingleFree.gameObject.SetActive(true);
				isFree = true;
			}
		}
		if (data.gacha_master.continuity_free_count > 0) {
			int continuity_use_count = 0;
			if (data.play_data != null) {
				continuity_use_count = data.play_data.todays_continuity_use_count;
			} else {
				continuity_use_count = 0;
			}

			// Example: continuity_free_count 1 with todays_continuity_use_count 0 shows 0 and the
			// free badge; with a use count of 1 the earlier price stays.
			if (continuity_use_count < data.gacha_master.continuity_free_count) {
				continuity_spend_value = 0.ToString();
				ContinueFree.gameObject.SetActive(true);
			}

		}


		one_shot_stone_value.text = spend_value;
		continuance_stone_value.text = continuity_spend_value;
		continuance_gacha_velue.text = data.gacha_master.continuity_lottery_count.ToString ();

		// Re-enables the button and restores full color every time, because an earlier Display may
		// have disabled it.
		SingleGo.GetComponentInChildren<Button>().interactable = true;
		one_shot_gacha_velue.color = new Color (1, 1, 1, 1.0f);
		if (data.gacha_master.limit_count > 0) {
			int use_count = 0;
			if ( data.play_data != null ) {
				use_count = data.play_data.use_count;
			}
			// Remaining plays are clamped at 0: a limit of 10 with 12 uses shows 0, disables the
			// single button, greys its label and shows the limit text.
			int remainCount = data.gacha_master.limit_count - use_count;
			if (remainCount < 0) {
				remainCount = 0;
			}
			SingleLimit.SetActive (true);
			SingleLimit.GetComponentInChildren<Text> ().text = remainCount.ToString ();

			if (remainCount < 1) {
				SingleGo.GetComponentInChildren<Button> ().interactable = false;
				one_shot_gacha_velue.color = new Color (0.78f, 0.78f, 0.78f, 0.5f);
				SingleLimitText.gameObject.SetActive (true);

			}
		}


		ContinueGo.GetComponentInChildren<Button>().interactable = true;
		continuance_gacha_velue.color = new Color (1, 1, 1, 1.0f);
		// The same limit logic for the multi draw, using continue_use_count.
		if (data.gacha_master.continuity_limit_count > 0) {
			int continue_use_count = 0;
			if ( data.play_data != null ) {
				continue_use_count = data.play_data.continue_use_count;
			}
			int remainCount = data.gacha_master.continuity_limit_count - continue_use_count;
			if (remainCount < 0) {
				remainCount = 0;
			}
			ContinueLimit.SetActive (true);
			ContinueLimit.GetComponentInChildren<Text> ().text = remainCount.ToString ();

			if (remainCount < 1) {
				ContinueGo.GetComponentInChildren<Button> ().interactable = false;
				continuance_gacha_velue.color = new Color (0.78f, 0.78f, 0.78f, 0.5f);
				ContinueLimitText.gameObject.SetActive (true);

			}
		}

		// When the single draw is free, the multi button is hidden, even if the multi draw was
		// also marked free above.
		if (isFree) {
			ContinueGo.SetActive (false);
		}
	}

	/// <summary>
	/// Fills the type 2 set. The player's total use_count selects the current step's data; the
	/// price, step number and description all come from that step.
	/// </summary>
	void __DisplayStepUp(GachaTopModel data)
	{
		int useCount = 0;
		int nowStep = 0;
		int maxStep = 0;
		if (data.play_data != null) {
			useCount = data.play_data.use_count;
		}
		// A null result means no step data exists for this use count. In that case the code
		// reports error 6 and returns, leaving the step texts from the previous display.
		GalvaLin.StepUpGachaGroupMasterData sub_data = data.step_gacha_master.getGachaGroupData (useCount);

		//サーバに問い合わせ中に、クラアイント側で、ストレージのデータの更新してもらう必要が生じる
		if (sub_data == null) {
			GameUtils.Error (6);
			return;
		}
		nowStep = data.step_gacha_master.colcCount (useCount);
		maxStep = data.step_gacha_master.max_count;

		StepNow.text = nowStep.ToString ();
		StepMax.text = maxStep.ToString ();

		int spendValue = sub_data.spend_value;
		string spend_value = spendValue.ToString();

		int spend__item_type_masters_id = data.step_gacha_master.resource_spend__item_type_masters_id;
		// Step-up icons always use master id 0, so their names depend only on the currency type.
		__setSpendIcon(StepUpSpendIcon,spend__item_type_masters_id,0);
		__setSpendIcon(StepUpCountIcon,spend__item_type_masters_id,0);


		// Unlike the normal set, there is no branch for types 13 or 14 here, so the balance text
		// keeps its previous value for those types.
		if(spend__item_type_masters_id == 3) {
			StepUppossessionSpendItemNum.text = UserStatusManager.Instance.UserStatusModel.GachaPoint.ToString();
		}else if(spend__item_type_masters_id == 2) {
			StepUppossessionSpendItemNum.text = UserStatusManager.Instance.UserStoneModel.GetStoneValue().ToString();
		}else if (spend__item_type_masters_id == 12) {
			StepUppossessionSpendItemNum.text = "0";
			if (data.step_gacha_master.ev_point != null) {
				StepUppossessionSpendItemNum.text = data.step_gacha_master.ev_point.now_point.ToString();
			}
		}else if(spend__item_type_masters_id == 1) {
			StepUppossessionSpendItemNum.text = UserStatusManager.Instance.UserStatusModel.Money.ToString();
		}

		Dictionary<AW_GameDefine.GameDefine.CampaignType, int> campaigns = AW_GameInfoManager.GameInfoManager.Instance.getGachaCampaign(UserStatusManager.Instance.UserStatusModel.Level);

		//キャンペーンで無料時間がある場合
		if ( spend__item_type_masters_id == 3 && campaigns != null &&  campaigns.ContainsKey (AW_GameDefine.GameDefine.CampaignType.GachaFreePoint) ) {
			// The same half-up campaign rounding as in __DisplayNormal, applied only to the
			// current step's single price.
			int singlePointValueCampaign = (int)( (float)spendValue * (float)campaigns[AW_GameDefine.GameDefine.CampaignType.GachaFreePoint ] / 100.0f + 0.5f );
			spend_value = string.Format( "<color={0}>{1}</color>", "#FF0000",singlePointValueCampaign );
		}

		SpendValue.text = spend_value;

		// Each full-width underscore in the master text becomes a line break in the message.
		string txt = sub_data.description_text.Replace('＿','\n');
		StepUpFreeMassage.GetComponentInChildren<Text>().text = txt;
	}


	/// <summary>
	/// Fills the type 3 set. It follows the same steps and overwrite order as __DisplayNormal, but
	/// reads box_gacha_master and writes the Box-prefixed fields; play counts still come from the
	/// shared play_data.
	/// </summary>
	void __DisplayBox(GachaTopModel data)
	{
		BoxSingleGo.SetActive(true);
		BoxContinueGo.SetActive(true);
		BoxSingleFirstIcon.gameObject.SetActive(false);
		BoxContinueFirstIcon.gameObject.SetActive(false);
		BoxSingleLimit.SetActive(false);
		BoxContinueLimit.SetActive(false);
		BoxSingleLimitText.gameObject.SetActive(false);
		BoxContinueLimitText.gameObject.SetActive(false);
		BoxSingleFree.gameObject.SetActive(false);
		BoxContinueFree.gameObject.SetActive(false);

		bool isFree = false;

		string spend_value = data.box_gacha_master.spend_value.ToString();

		if (data.first_flag == 1 && data.box_gacha_master.first_time_spend_value > 0) {
			spend_value = data.box_gacha_master.first_time_spend_value.ToString();
			BoxSingleFirstIcon.gameObject.SetActive(true);
		}

		string continuity_spend_value = data.box_gacha_master.continuity_spend_value.ToString();

		if (data.continuity_first_flag == 1 && data.box_gacha_master.first_time_continuity_spend_value > 0) {
			continuity_spend_value = data.box_gacha_master.first_time_continuity_spend_value.ToString();
			BoxContinueFirstIcon.gameObject.SetActive(true);
		}

		// Chooses the icons by currency type, with item-specific icons for types 13 and 14.
		int spend__item_type_masters_id = data.box_gacha_master.resource_spend__item_type_masters_id;

		if(
			spend__item_type_masters_id == 3	//	ガチャチケット
			 || spend__item_type_masters_id == 2	//	ストーン
			|| spend__item_type_masters_id == 12 	//	ワールドポイント(EVERY)
			|| spend__item_type_masters_id == 1		//	お金
		){
			__setSpendIcon(BoxSingleSpendIcon,spend__item_type_masters_id);
			__setSpendIcon(BoxContinueSpendIcon,spend__item_type_masters_id);
			__setSpendIcon(BoxCountIcon,spend__item_type_masters_id);
		}else if( spend__item_type_masters_id == 13){	//	単発用チケット
			__setSpendIcon(BoxSingleSpendIcon,spend__item_type_masters_id,data.box_gacha_master.item_spend__item_masters_id);
			__setSpendIcon(BoxContinueSpendIcon,spend__item_type_masters_id,data.box_gacha_master.item_spend__item_masters_id);
			__setSpendIcon(BoxCountIcon,spend__item_type_masters_id,data.box_gacha_master.item_spend__item_masters_id);
		}else if( spend__item_type_masters_id == 14 ){	// 連続用チケット
			__setSpendIcon(BoxSingleSpendIcon,spend__item_type_masters_id,data.box_gacha_master.continuity_item_spend__item_masters_id);
			__setSpendIcon(BoxContinueSpendIcon,spend__item_type_masters_id,data.box_gacha_master.continuity_item_spend__item_masters_id);
			__setSpendIcon(BoxCountIcon,spend__item_type_masters_id,data.box_gacha_master.continuity_item_spend__item_masters_id);
		}



		// Shows the balance of the spend currency, falling back to "0" when the event point or
		// user item is null.
		if(spend__item_type_masters_id == 3) {
			Box_possessionSpendItemNum.text = UserStatusManager.Instance.UserStatusModel.GachaPoint.ToString();
		}else if(spend__item_type_masters_id == 2) {
			Box_possessionSpendItemNum.text = UserStatusManager.Instance.UserStoneModel.GetStoneValue().ToString();
		}else if (spend__item_type_masters_id == 12){
			Box_possessionSpendItemNum.text = "0";
			if (data.box_gacha_master.ev_point != null) {
				Box_possessionSpendItemNum.text = data.box_gacha_master.ev_point.now_point.ToString();
			}
		}else if(spend__item_type_masters_id == 1) {
			Box_possessionSpendItemNum.text = UserStatusManager.Instance.UserStatusModel.Money.ToString();
		}else if(spend__item_type_masters_id == 13){
			Box_possessionSpendItemNum.text = "0";
			if (data.box_gacha_master.single_user_item != null) {
				Box_possessionSpendItemNum.text = data.box_gacha_master.single_user_item.possession_number.ToString();
			}
			BoxContinueGo.SetActive(false);
			spend_value = data.box_gacha_master.item_spend_value.ToString();
		}else if(spend__item_type_masters_id == 14){
			Box_possessionSpendItemNum.text = "0";
			if (data.box_gacha_master.continue_user_item != null) {
				Box_possessionSpendItemNum.text = data.box_gacha_master.continue_user_item.possession_number.ToString();
			}
			BoxSingleGo.SetActive(false);
			continuity_spend_value = data.box_gacha_master.continuity_item_spend_value.ToString();
		}


		// For stone box gachas, a negative limit hides the button.
		if(spend__item_type_masters_id == 2){
			if(data.box_gacha_master.limit_count < 0){
				BoxSingleGo.SetActive(false);
			}
			if(data.box_gacha_master.continuity_limit_count < 0){
				BoxContinueGo.SetActive(false);
			}
		}


		Dictionary<AW_GameDefine.GameDefine.CampaignType, int> campaigns = AW_GameInfoManager.GameInfoManager.Instance.getGachaCampaign(UserStatusManager.Instance.UserStatusModel.Level);

		//キャンペーンで無料時間がある場合
		if ( spend__item_type_masters_id == 3 && campaigns != null &&  campaigns.ContainsKey (AW_GameDefine.GameDefine.CampaignType.GachaFreePoint) ) {
			int singlePointValueCampaign = (int)( (float)data.box_gacha_master.spend_value * (float)campaigns[AW_GameDefine.GameDefine.CampaignType.GachaFreePoint ] / 100.0f + 0.5f );
			int continuityPointValueCampaign = (int)( (float)data.box_gacha_master.continuity_spend_value * (float)campaigns[AW_GameDefine.GameDefine.CampaignType.GachaFreePoint] / 100.0f + 0.5f );
			spend_value = string.Format( "<color={0}>{1}</color>", "#FF0000",singlePointValueCampaign );
			continuity_spend_value = string.Format( "<color={0}>{1}</color>", "#FF0000" ,continuityPointValueCampaign );
		}

		//ガチャ専用チケットのほうが優先なので上書きする
		if (data.box_gacha_master.single_user_item != null &&
			data.box_gacha_master.single_user_item.possession_number >= data.box_gacha_master.item_spend_value) {
			spend_value = data.box_gacha_master.item_spend_value.ToString();
			__setSpendIcon(BoxSingleSpendIcon, data.box_gacha_master.item_spend__item_type_masters_id, data.box_gacha_master.item_spend__item_masters_id);
			BoxSingleFirstIcon.gameObject.SetActive(false);
		}

		if (data.box_gacha_master.continue_user_item != null &&
			data.box_gacha_master.continue_user_item.possession_number >= data.box_gacha_master.continuity_item_spend_value) {
			continuity_spend_value = data.box_gacha_master.continuity_item_spend_value.ToString();
			__setSpendIcon(BoxContinueSpendIcon, data.box_gacha_master.continuity_item_spend__item_type_masters_id, data.box_gacha_master.continuity_item_spend__item_masters_id);
			BoxContinueFirstIcon.gameObject.SetActive(false);
		}

		// A free daily play sets the price to 0 and later hides the multi button.
		if (data.box_gacha_master.free_count > 0) {
			int use_count = 0;
			if (data.play_data != null) {
				use_count = data.play_data.todays_use_count;
			} else {
				use_count = 0;
			}

			if (use_count < data.box_gacha_master.free_count) {
				spend_value = 0.ToString();
				BoxSingleFree.gameObject.SetActive(true);
				isFree = true;
			}
		}
		if (data.box_gacha_master.continuity_free_count > 0) {
			int continuity_use_count = 0;
			if (data.play_data != null) {
				continuity_use_count = data.play_data.todays_continuity_use_count;
			} else {
				continuity_use_count = 0;
			}

			if (continuity_use_count < data.box_gacha_master.continuity_free_count) {
				continuity_spend_value = 0.ToString();
				BoxContinueFree.gameObject.SetActive(true);
			}

		}


		Box_one_shot_stone_value.text = spend_value;
		Box_continuance_stone_value.text = continuity_spend_value;
		Box_continuance_gacha_velue.text = data.box_gacha_master.continuity_lottery_count.ToString ();

		BoxSingleGo.GetComponentInChildren<Button>().interactable = true;
		Box_one_shot_gacha_velue.color = new Color (1, 1, 1, 1.0f);
		// Remaining plays are clamped at 0, and the button is disabled at zero.
		if (data.box_gacha_master.limit_count > 0) {
			int use_count = 0;
			if ( data.play_data != null ) {
				use_count = data.play_data.use_count;
			}
			int remainCount = data.box_gacha_master.limit_count - use_count;
			if (remainCount < 0) {
				remainCount = 0;
			}
			BoxSingleLimit.SetActive (true);
			BoxSingleLimit.GetComponentInChildren<Text> ().text = remainCount.ToString ();

			if (remainCount < 1) {
				BoxSingleGo.GetComponentInChildren<Button> ().interactable = false;
				Box_one_shot_gacha_velue.color = new Color (0.78f, 0.78f, 0.78f, 0.5f);
				BoxSingleLimitText.gameObject.SetActive (true);

			}
		}


		BoxContinueGo.GetComponentInChildren<Button>().interactable = true;
		Box_continuance_gacha_velue.color = new Color (1, 1, 1, 1.0f);
		if (data.box_gacha_master.continuity_limit_count > 0) {
			int continue_use_count = 0;
			if ( data.play_data != null ) {
				continue_use_count = data.play_data.continue_use_count;
			}
			int remainCount = data.box_gacha_master.continuity_limit_count - continue_use_count;
			if (remainCount < 0) {
				remainCount = 0;
			}
			BoxContinueLimit.SetActive (true);
			BoxContinueLimit.GetComponentInChildren<Text> ().text = remainCount.ToString ();

			if (remainCount < 1) {
				BoxContinueGo.GetComponentInChildren<Button> ().interactable = false;
				Box_continuance_gacha_velue.color = new Color (0.78f, 0.78f, 0.78f, 0.5f);
				BoxContinueLimitText.gameObject.SetActive (true);

			}
		}

		// As in the normal set, a free single draw hides the multi button.
		if (isFree) {
			BoxContinueGo.SetActive (false);
		}
	}


	// バナーの表示
	public void BannerDisplay(GachaTopModel data)
	{

		// The banner sprite name is built from the gacha type and masters id. If loading fails,
		// the previous banner stays on screen.
		var loader = new AssetBundles.ChildrenAssetLoader ();
		loader.parentName = AssetBundles.Utility.GetBundleName (AssetBundles.Utility.BundleList.Gashabanner);
		loader.childrenName = CardPaths.GachaBunner(data.gacha_type_master_id,data.masters_id);

		loader.LoadCompCallbackSprite = (Sprite asset) => {
			if(asset){
				Bunner.sprite = asset;
			}
		};

		AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader);
	}


	//外注データの反映 名前、必殺、etc...
	void CardDisplayOther_ (GachaTopModel data,int index)
	{
		// The id comes from GetDisplayCardMasterId_, so it can be an evolved card's id. It indexes
		// the card master, and the card's skill and ability ids are then looked up in turn.
		var cardGasyaData = AW_MasterManager.MasterManager.Instanse.CardMaster [index];
		var skillMaster = AW_MasterManager.MasterManager.Instanse.SkillMaster [cardGasyaData.skill_id];
		var abilityMaster = AW_MasterManager.MasterManager.Instanse.AbilityMaster [cardGasyaData.ability_id];

		//名前を反映
		name.text = "【" + cardGasyaData.name01 + "】 " + cardGasyaData.name02;
		extra_name.text = skillMaster.name;
		abillity_name.text = abilityMaster.name;

		//ステータス反映
		hp.text = cardGasyaData.max_hp.ToString ();
		atk.text = cardGasyaData.max_attack.ToString ();
		def.text = cardGasyaData.max_defense.ToString ();
		spd.text = cardGasyaData.max_agility.ToString ();

		//レア度反映
		Reality.sprite = rea_image [cardGasyaData.rarity - 1];
		Reality.SetNativeSize ();
	}

	/// <summary>
	/// Full redraw for one gacha. The arrows are reset before the content is drawn, and the dots
	/// are rebuilt last, from recommendDataIndex.
	/// </summary>
	public void Display(GachaTopModel data)
    {
		// ArrowMoveの位置を保存
		if (_initArrowLeft == 0.0f || _initArrowRight == 0.0f) {
			_initArrowLeft = leftBannerArrow.transform.position.x;
			_initArrowRight = rightBannerArrow.transform.position.x;
		}

		// Restarts the bounce from the start position, moving outward.
		_bannerMoveRev = false;
		_bannerMoveWidth = 0.0f;

		// ArrowMoveの位置を初期化する
		InitArrowPosition();

        // All three sets are hidden first, so exactly one is visible for types 1–3 and none for
        // any other type.
        NormalSet.SetActive(false);
        StepUpSet.SetActive(false);
        BoxSet.SetActive(false);
        switch(data.gacha_type_master_id)
        {
            case 1:
                NormalSet.SetActive(true);
                CardDisplay(data);
                __DisplayNormal(data);
                break;
            case 2:
                StepUpSet.SetActive(true);
                CardDisplay(data);
                __DisplayStepUp(data);
                break;
            case 3:
                BoxSet.SetActive(true);
                CardDisplay(data);
                __DisplayBox(data);
                break;
            default:
                break;
        }


		BannerDisplay (data);

		// dotの表示
		DotDisplay_ (dotRoot, dotPrefab, data.recommendDataIndex
			, data.recommand_data != null ? data.recommand_data.Count : 0, ref dotList_);
	}

	/// <summary>
	/// Rebuilds the banner-list dots with one dot per item, highlighting index.
	/// </summary>
	public void DisplayDotBanner(GachaTopListModel data,int index)
	{
		DotDisplay_ (dotBannerRoot, dotPrefab, index
			, data.items.Count, ref dotBannerList_);
     }

 
    /// <summary>
    /// Switches to another recommended card in the same gacha. The caller must have already updated
    /// recommendDataIndex.
    /// </summary>
    public void DisplayTransition(GachaTopModel data)
    {
        CardDisplayTransition(data);
        ChangeDot_(ref dotList_, data.recommendDataIndex);
    }

	/**
	 * dotの表示生成
	 */
	void DotDisplay_(Transform root,Toggle prefab,int index,int length, ref List<Toggle> list)
	{
		// The list is created on first use and assigned back through ref, so the caller's field
		// keeps it.
		if (list == null) {
			list = new List<Toggle> ();
		}

		// Removes the old dot objects before clearing the list, so no stale Toggles remain. A
		// length of 0 leaves no dots.
		root.CleanChildren ();
		list.Clear ();

		for (int i = 0; i < length; i++) {
			Toggle d = prefab.Clone (root);
			list.Add (d);
		}
		ChangeDot_ (ref list, index);
	}

	/**
	 * dotのトグルの変更
	 */
	void ChangeDot_(ref List<Toggle> dotList,int index)
	{
		// Turns every dot off, then turns on the one at index. An index equal to or past the count
		// leaves all dots off.
		foreach (var s in dotList) {
			s.isOn = false;
		}
		if (dotList.Count > index) {
			dotList [index].isOn = true;
		}
	}

	/// <summary>
	/// Loads the featured card's portrait and fills its text. Nothing changes when recommand_data
	/// is null.
	/// </summary>
	public void CardDisplay(GachaTopModel data)
    {
		// カードの表示がまだの場合
		if (data.recommand_data != null) {

			var loader = new AssetBundles.ChildrenAssetLoader ();

			int index = 0;
			index = GetDisplayCardMasterId_ (data);

			// Chooses where the portrait comes from: a child of the Mypage bundle, or a bundle
			// named after the portrait path itself.
			if (AssetBundles.AssetBundleManager.LoadingDataResources) {
				loader.parentName = AssetBundles.Utility.GetBundleName (AssetBundles.Utility.BundleList.Mypage);
				loader.childrenName = CardPaths.BigPortrait (index);
			} else {
				loader.parentName = CardPaths.BigPortrait (index);
				loader.childrenName = CardPaths.BigPortrait (index);
			}
			//リソース
			loader.LoadCompCallbackSprite = (Sprite asset) => {
				if(asset){
					MainCard.sprite = asset;
				}
			};
			AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader);

			CardDisplayOther_ (data,index);
        }
    }

	/// <summary>
	/// Cross-fades the card: a copy of MainCard gets the new sprite at alpha 0, then fades in while
	/// MainCard fades out. The card arrows stay hidden and isTransition stays true until the fade
	/// finishes.
	/// </summary>
	public void CardDisplayTransition(GachaTopModel data)
	{
		// カードの表示がまだの場合
		if (data.recommand_data != null) {
			data.isTransition = true;

			SetArrowVisible (false);

			// The copy is made before the load starts, so it exists when the callback assigns the
			// sprite.
			var clone = MainCard.Clone(MainCardParent);

			var loader = new AssetBundles.ChildrenAssetLoader ();

			int index = 0;
			index = GetDisplayCardMasterId_ (data);
			if (AssetBundles.AssetBundleManager.LoadingDataResources) {
				loader.parentName = AssetBundles.Utility.GetBundleName (AssetBundles.Utility.BundleList.Mypage);
				loader.childrenName = CardPaths.BigPortrait (index);
			} else {
				loader.parentName = CardPaths.BigPortrait (index);
				loader.childrenName = CardPaths.BigPortrait (index);
			}

			//リソース
			loader.LoadCompCallbackSprite = (Sprite asset) => {
				if(asset){

					clone.sprite = asset;
					clone.color = new Color(1,1,1,0);

                    // Stored in sequence so that TransitionEnd can jump it to the end.
                    sequence = DOTween.Sequence()
                    .Insert(0, MainCard.DOFade(0,transitionDuration))
                    .Insert(0, clone.DOFade(1,transitionDuration))
                    .OnComplete(() => {
                        // On completion the new sprite moves onto MainCard, the original is
                        // restored to opaque white, the copy is destroyed, and the arrows and flag
                        // are restored.
                        MainCard.sprite = clone.sprite;
						MainCard.color = Color.white;
						Destroy(clone.gameObject);
                        clone = null;
                        data.isTransition = false;
                        sequence = null;
                        SetArrowVisible(true);
                    }).Play();

				}
			};
			AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader);

			// The text details update at once, without waiting for the fade.
			CardDisplayOther_ (data,index);

		}
	}

	/**
	 * 表示する画像識別IDの取得
	 */
	int GetDisplayCardMasterId_(GachaTopModel data)
	{
		// When the recommended card has an evolution that is marked visible, the first evolution's
		// card id is shown instead of the base card. recommendDataIndex must be a valid index.
		int index = 0;
		if (
			data.recommand_data [data.recommendDataIndex].HasEvolution ()
			&& data.recommand_data [data.recommendDataIndex].isEvolutionVisible
		) {
			index = data.recommand_data [data.recommendDataIndex].evolutionCardMasters [0].card_masters_id;
		} else {
			index = data.recommand_data [data.recommendDataIndex].card_masters_id;
		}
		return index;
	}

	// 左右の矢印を設定
	public void SetArrowVisible(bool value)
	{
		leftArrow.SetActive (value);
		rightArrow.SetActive (value);
	}
	public void SetBannerArrowVisible(bool value)
	{
		leftBannerArrow.SetActive (value);
		rightBannerArrow.SetActive (value);
	}

	/// <summary>
	/// Runs each frame. Example with ArrowMoveVal 1 and ArrowWidth 10: the arrows move 1 apart per
	/// frame, and on the tenth frame the width reaches 10, resets to 0, and the direction reverses.
	/// </summary>
	public void Update()
	{
		// スクロール中は左右の移動を止める
		if (_isSlide) {
			return;
		}
		Vector3 v3 = leftBannerArrow.transform.position;
		Vector3 v4 = rightBannerArrow.transform.position;

		float x = ArrowMoveVal;
		if (_bannerMoveRev) {
			v3.x += x;
			v4.x -= x;
		} else {
			v3.x -= x;
			v4.x += x;
		}

		_bannerMoveWidth += x;
		if (ArrowWidth <= _bannerMoveWidth) {
			_bannerMoveWidth = 0.0f;
			_bannerMoveRev = !_bannerMoveRev;
		}

		leftBannerArrow.transform.position = v3;
		rightBannerArrow.transform.position = v4;
	}

	/**
	 * 矢印の位置を初期化する
	 */
	public void InitArrowPosition()
	{
		// Only x is restored; y and z keep their current values.
		Vector3 v3 = leftBannerArrow.transform.position;
		v3.x = _initArrowLeft;
		leftBannerArrow.transform.position = v3;

		v3 = rightBannerArrow.transform.position;
		v3.x = _initArrowRight;
		rightBannerArrow.transform.position = v3;
	}
	/**
	 * カードスライドのアニメーション
	 */
	public void GachaMainSlide(GachaTopModel slideInData,bool isToRight, int index,System.Action callback = null)
    {
		// Slides to another gacha. The copy keeps showing the old content while GachaMain is
		// refilled, starts half a screen to the side it enters from, and slides back to its
		// original x. The copy slides half a screen the other way.
		_isSlide = true;
		// 複製して作る
		var clone = Instantiate(GachaMain.gameObject).GetComponent<Transform>();
		clone.transform.SetParent(Root, false);
		clone.name = GachaMain.name;

		var trans = GachaMain.transform.position;

		float x = 0.0f;
		// With isToRight, GachaMain starts at x + half the screen width, and the copy moves to x −
		// half the screen width; the other direction mirrors this.
		if (isToRight) {
			GachaMain.transform.position = new Vector3 (trans.x + Screen.width * 0.5f, trans.y, trans.z);
			x = trans.x - Screen.width * 0.5f;
		} else {
			GachaMain.transform.position = new Vector3 (trans.x - Screen.width * 0.5f, trans.y, trans.z);
			x = trans.x + Screen.width * 0.5f;
		}

		// Display runs after the panel is moved, so the new content is drawn off-screen. It also
		// resets the arrow positions and the bounce.
		Display(slideInData);



		slideInData.SlideStart();

		// 移動中は左右の矢印消す
		SetArrowVisible(false);
		SetBannerArrowVisible(false);
		Footer.gameObject.SetActive(false);

		ChangeDot_(ref dotBannerList_, index);

		Ease type = Ease.OutCubic;

		DOTween.Sequence()
		.Insert(0, GachaMain.DOMoveX(trans.x, slideDuration).SetEase(type))
		.Insert(0, clone.DOMoveX(x, slideDuration).SetEase(type))
		.OnComplete(() => {
			if( callback != null ){
				callback ();
			}
			// バナーのdot再表示
			DotDisplay_ (dotRoot, dotPrefab, slideInData.recommendDataIndex
				, slideInData.recommand_data != null ? slideInData.recommand_data.Count : 0, ref dotList_);

			slideInData.SlideEnd();

			// ArrowMoveの位置を表示
			InitArrowPosition();

			SetArrowVisible(true);
			SetBannerArrowVisible(true);
			Footer.gameObject.SetActive(true);

			Destroy(clone.gameObject);
			_isSlide = false;
		}).Play();

		return;
    }

	private void __setSpendIcon(Image target , int type , int mastersId = 0)
	{
		// The icon stays hidden until its sprite loads, so a failed load leaves it hidden rather
		// than showing a stale sprite.
		target.gameObject.SetActive(false);
		var loader = new AssetBundles.ChildrenAssetLoader ();

		loader.parentName = AssetBundles.Utility.GetBundleName (AssetBundles.Utility.BundleList.Items);
		// Currency types 1, 2, 3 and 12 always load the sprite ending in _0, whatever mastersId
		// is. Other types include mastersId, so type 13 with id 5 loads gasha_13_5.
		if(
			type == 1
			 || type == 2
			 || type == 3
			 || type == 12
		){
			loader.childrenName = string.Format("gasha_{0}_0",type,mastersId);
		}else{
			loader.childrenName = string.Format("gasha_{0}_{1}",type,mastersId);
		}
		//リソース
		loader.LoadCompCallbackSprite = (Sprite asset) => {
			if (asset != null) {
				target.sprite = asset;
				target.gameObject.SetActive(true);
			}
		};
		AssetBundles.AssetBundleManager.Instance.LoadAssetAsyncStorage(loader);
	}

    /// <summary>
    /// Finishing the sequence runs its OnComplete at once, which swaps the sprite, destroys the
    /// copy and clears sequence.
    /// </summary>
    public void TransitionEnd()
    {
        if (sequence != null)
        {
            sequence.Complete();
        }
    }
	#endregion
}
