/*
 * Drives the gacha top screen: it shows one gacha at a time from a list model, rotates its
 * recommended-card carousel on a timer, and runs the draw flow. A draw button first checks the
 * card-storage limit. It then checks payment in order: free daily plays, then tickets, then
 * currency. If payment passes, it stores the API call in gashaAction and fills the confirmation
 * popup, and only the popup's OK button runs that action. The API callback records single or multi
 * mode and opens the production scene, and Update opens the matching result scene from
 * result_model. Regular, step-up and box gachas each have their own payment check and
 * confirm-dialog filler, which read gacha_master, step_gacha_master or box_gacha_master.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Acts as both controller and view for GachaTopListModel. The draw handlers read
/// temp_data.items[index] while the dialog fillers read currentGachaTopModel, so both rely on
/// Display and DisplaySlide_ keeping the two pointing at the same entry.
/// </summary>
public class GachaTopController : Controller<GachaTopListModel>, IView<GachaTopListModel> {
    /// <summary>
    /// Selects which result scene Update opens: a single play goes to GachaResult, every other play
    /// type (continuous and step-up) goes to GachaResult10, and RT_NONE opens nothing.
    /// </summary>
    private enum RESULT_TYPE
    {
        RT_NONE,
        RT_ONE_SHOT,
        RT_CONTINUANCE
    }

    /// <summary>
    /// Item type ids compared against a master's resource_spend__item_type_masters_id. They pick
    /// which balance the payment check reads and which label and unit the confirm popup shows.
    /// </summary>
    private const int ITEM_TYPE_MONEY = 1;
    private const int ITEM_TYPE_STONE = 2;
    private const int ITEM_TYPE_POINT = 3;
    private const int ITEM_TYPE_EV_POINT = 12;
    private const int ITEM_TYPE_USER_ITEM = 13;
    private const int ITEM_TYPE_USER_ITEM_CONTINUE = 14;

    /// <summary>
    /// Confirmation popup and its labels. The SetConfirmDialog variants fill them, while Dispatch
    /// and both confirm buttons hide the popup again.
    /// </summary>
    [SerializeField]
	public GameObject confirmDialog;
    [SerializeField]
    public Text confirmName;
    [SerializeField]
	public Text confirmText;
	[SerializeField]
	public Text confirmSpendItem;
	[SerializeField]
	public Text confirmPossession;
	/// <summary>
	/// Pending draw, built by a button handler only after its payment check passes.
	/// OnClickConfirmOkButton runs it once and clears it, and cancel drops it, so no request is
	/// sent without an explicit confirmation.
	/// </summary>
	private System.Action gashaAction;

    /// <summary>
    /// Last list dispatched; index selects its current entry. Its user_card_value is the owned-card
    /// count read by IsOverCardMaxNumber and refreshed from each successful draw.
    /// </summary>
    public GachaTopListModel temp_data;
    /// <summary>
    /// Item count cached by Dispatch. It is the modulus for wrapping index and decides whether
    /// banner arrows are shown.
    /// </summary>
    private int gacha_value;

    public GachaTopView view;

    /// <summary>
    /// Mode of the latest successful draw, set in CallBackGachaGet and read by Update to choose the
    /// result scene.
    /// </summary>
    private RESULT_TYPE result_type;
    /// <summary>
    /// Model of the latest draw. The pending action creates it, its API request fills it, and
    /// Update watches its isDisplay and back_result flags.
    /// </summary>
    private GachaResultListModel result_model;
    private GachaTopModel currentGachaTopModel;
    /// <summary>
    /// Position in temp_data.items. Dispatch keeps the previous value unless the list model
    /// supplies ShowDefaultIndex.
    /// </summary>
    private int index;

    /// <summary>
    /// Navigation-bar button cached by OnEnable and used by the stone-shortage popup to switch to
    /// the shop.
    /// </summary>
    private NavigateTo shopToggle_ = null;

    private void OnEnable() {
        // The lookup by full hierarchy path runs only while nothing is cached. If the object is
        // not found the field stays null and the lookup repeats on the next enable.
        if (shopToggle_ == null)
        {
            GameObject navgameObject = GameObject.Find("_GAMEUI/Canvas/UISceneManager/Navigation bar/GameObject/Button 5");
            if (navgameObject != null)
            {
                shopToggle_ = navgameObject.GetComponent<NavigateTo>();
            }
        }
    }

    /// <summary>
    /// Runs every frame and does two jobs: auto-advancing the recommended-card carousel, and
    /// opening result scenes for result_model when its flags ask for it.
    /// </summary>
    private void Update() {
        // Acts when the recommend timer reports due and no transition is running. If a main slide
        // is in progress, the change is postponed by restarting the timer instead of starting a
        // transition on top of the slide.
        if(currentGachaTopModel != null && currentGachaTopModel.UpdataRecommendDataTimer() && currentGachaTopModel.isTransition == false) {
            if(currentGachaTopModel.IsSlide() == false) {
                view.DisplayTransition(currentGachaTopModel);
            } else {
                currentGachaTopModel.ResetRecommendTimer();
            }
        }
        // Opens the result scene for a result not yet marked displayed. Setting isDisplay
        // afterwards stops the same transition from firing again on the next frame.
        if (result_model != null && result_model.isDisplay == false) {
            if (result_type == RESULT_TYPE.RT_ONE_SHOT) {

            	UISceneManager.Instance.LocalTransition(UIScene.Id.GachaResult, result_model);
            } else if(result_type == RESULT_TYPE.RT_CONTINUANCE) {
            	UISceneManager.Instance.LocalTransition(UIScene.Id.GachaResult10, result_model);
            }
            result_model.isDisplay = true;
        }
        // back_result asks for the result scene to be reopened, but only once the top of the scene
        // stack is the gacha screen again. Clearing the flag afterwards makes the reopen happen
        // once.
        if(result_model != null && result_model.back_result == true && UISceneManager.Instance.currentScenes.Peek() == UIScene.Id.Gacha) {
            if (result_type == RESULT_TYPE.RT_ONE_SHOT) {
                UISceneManager.Instance.LocalTransition(UIScene.Id.GachaResult, result_model);
            } else if (result_type == RESULT_TYPE.RT_CONTINUANCE) {
                UISceneManager.Instance.LocalTransition(UIScene.Id.GachaResult10, result_model);
            }
            result_model.back_result = false;
        }
    }

    /// <summary>
    /// Entry point when the screen receives its list. It hides any leftover confirm popup, caches
    /// the list and its count, applies ShowDefaultIndex when it is 0 or more (-1 or lower keeps the
    /// current index), and renders.
    /// </summary>
    public override void Dispatch(GachaTopListModel data) {
        confirmDialog.SetActive(false);    // ガチャ確認時に使用するpopupを非アクティブ
		temp_data = data;
        gacha_value = temp_data.items.Count;

		if(data.ShowDefaultIndex > -1) {
			index = data.ShowDefaultIndex;
		}

        Display(data);
    }

    /// <summary>
    /// Renders the gacha at index in full: it restarts that gacha's recommend data, draws the main
    /// view and the dot indicator, and toggles the arrows. Example: with a single gacha,
    /// gacha_value is 1 and the arrows are hidden.
    /// </summary>
    public void Display(GachaTopListModel data) {
        currentGachaTopModel = data.items[index];
        currentGachaTopModel.ResetRecommendData();
        view.Display(currentGachaTopModel);
        view.DisplayDotBanner(data, index);
        view.SetBannerArrowVisible(gacha_value >= 2);
    }

    /// <summary>
    /// Refreshes spend counts on every gacha master in the list, passing null and skipping null
    /// entries or masters. It does nothing before the first Dispatch.
    /// </summary>
    public void UpdateSpendValueCount() {
        if (temp_data == null) {
            return;
        }

        for (int i = 0; i < temp_data.items.Count; ++i) {
            var item = temp_data.items[i];
            if (item == null || item.gacha_master == null) {
                continue;
            }

            item.gacha_master.UpdateSpendValueCount(null);
        }
    }
        
    /// <summary>
    /// Unlike Display, this only re-points currentGachaTopModel and animates the slide. Recommend
    /// data is not reset here.
    /// </summary>
    private void DisplaySlide_(GachaTopListModel data, bool isToRight)
    {
        currentGachaTopModel = data.items[index];
        view.GachaMainSlide(currentGachaTopModel, isToRight, index, null);
    }

    /// <summary>
    /// Moves index by direction (+1 or -1) with wraparound and slides to the new gacha. It is
    /// ignored when nothing is shown or a slide is already running, and a running recommend
    /// transition is ended first so it does not overlap the slide.
    /// </summary>
    private void GashaChange_(int direction) {
        if(currentGachaTopModel == null) {
            return;
        }

        if(currentGachaTopModel.IsSlide() == true) {
            return;
        }

        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotSlide();

        if (currentGachaTopModel.isTransition == true) {
            view.TransitionEnd();
        }
        
        // C# % keeps the sign of the left operand, so stepping back from 0 yields -1, which the
        // next check maps to the last entry. Example with 3 gachas: index 2 + 1 gives 3 % 3 = 0,
        // and index 0 - 1 gives -1, which becomes 2.
        index = (index + direction) % gacha_value;
        if(index == -1) {
            index = gacha_value - 1;
        }

        // Forward steps animate to the right and backward steps to the left.
        bool isToRight = true;
        if(direction == -1) {
            isToRight = false;
        }
        DisplaySlide_(temp_data, isToRight);
    }    

    //ガシャ画像右矢印ボタン
    public void OnClickRightArrow() {
        GashaChange_(1);
    }
    //ガシャ画像左矢印ボタン
    public void OnClickLeftArrow() {
        GashaChange_(-1);
    }
    //右スワイプ
    public void OnSwipeRight() {
        // A right swipe reveals the previous gacha like the left arrow, and a left swipe matches
        // the right arrow.
        GashaChange_(-1);
    }
    //左スワイプ
    public void OnSwipeLeft() {
        GashaChange_(1);
    }

    //ガシャバナー
	public void OnClickBanner() {
        // Nothing happens when no gacha is shown or while a slide runs. A running recommend
        // transition is ended before the screen is left for the news page.
        if (currentGachaTopModel == null) {
            return;
        }

        if(currentGachaTopModel.gacha_type_master_id == 1 && currentGachaTopModel.id <= 3) {
            // プレミアムガシャは全ガシャ共通のお知らせ以外は不要とのことで処理しない

            return;
        }

        if (currentGachaTopModel.IsSlide() == true) {
            return;
        }

        if (currentGachaTopModel.isTransition == true) {
            view.TransitionEnd();
        }

        UISceneManager.Instance.SetCheckpoint();
        NewsModel newsModel = new NewsModel();
        // The page path is built from the gacha type and id. Example: type 2, id 15 gives
        // gasha/html/gasha_2_15.html.
        string url = string.Format("gasha/html/gasha_{0}_{1}.html", currentGachaTopModel.gacha_type_master_id, currentGachaTopModel.id);
        newsModel.target = url;
        newsModel.back = false;
        UISceneManager.Instance.Transition(UIScene.Id.NewsDetails, newsModel);
    }
    /// <summary>
    /// Shared handler for the recommended-card carousel. By default it steps the recommended entry
    /// forward or back; with isEvolusionVisible it instead toggles the current card between its
    /// normal and evolved form. Input is ignored during a main slide or a recommend transition.
    /// After a change it restarts the auto-advance timer and redraws, so a manual change gets a
    /// full interval before the next automatic one.
    /// </summary>
    private void RecommendChange_(bool isRight, bool isEvolusionVisible = false) {
        if(currentGachaTopModel == null) {
            return;
        }

        if(currentGachaTopModel.IsSlide() == true) {
            return;
        }
        if(currentGachaTopModel.isTransition == true) {
            return;
        }

        if(isEvolusionVisible == false) {
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotSlide();

            if (isRight == true) {
                currentGachaTopModel.AdvanceRecommendData();
            }
            else {
                currentGachaTopModel.RetreatRecommendData();
            }
        }
        else {
            // A tap only counts when recommend data exists and the current card has an evolution.
            // Otherwise the method returns before the timer reset and redraw, leaving the carousel
            // unchanged.
            if (currentGachaTopModel.recommand_data != null && currentGachaTopModel.recommand_data[currentGachaTopModel.recommendDataIndex].HasEvolution() == true) {
                Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotSlide();
                currentGachaTopModel.recommand_data[currentGachaTopModel.recommendDataIndex].ChangeEvolutionVisible();
            }
            else {
                return;
            }
        }

        currentGachaTopModel.ResetRecommendTimer();
        view.DisplayTransition(currentGachaTopModel);
    }
    //おすすめカード右矢印ボタン
    public void OnClickRightArrowRecommend() {
        RecommendChange_(true);
    }
    //おすすめカード左矢印ボタン
    public void OnClickLeftArrowRecommend() {
        RecommendChange_(false);
    }
    //右スワイプ
    public void OnSwipeRightRecommend() { 
        // Swipe directions mirror the arrows in the same way as the main banner.
        RecommendChange_(false);
    }
    //左スワイプ
    public void OnSwipeLeftRecommend() {
        RecommendChange_(true);
    }

    public void OnTapRecommend() {
        // In evolution mode the direction argument is not used.
        RecommendChange_(false, true);
    }
    /// <summary>
    /// Opens character details for the card currently shown in the carousel. If the evolved form is
    /// visible it uses the first evolution card's master id, otherwise the card's own master id.
    /// </summary>
    public void OnLongTapRecommend() {
        if (currentGachaTopModel == null || currentGachaTopModel.recommand_data == null) {
            return;
        }
        int masterId = -1;
        if(currentGachaTopModel.recommand_data[currentGachaTopModel.recommendDataIndex].HasEvolution() == true && currentGachaTopModel.recommand_data[currentGachaTopModel.recommendDataIndex].isEvolutionVisible == true) {
            masterId = currentGachaTopModel.recommand_data[currentGachaTopModel.recommendDataIndex].evolutionCardMasters[0].card_masters_id;
        }
        else {
            masterId = currentGachaTopModel.recommand_data[currentGachaTopModel.recommendDataIndex].card_masters_id;
        }
        // Uses Transition rather than LocalTransition, with the extra true argument, to reach the
        // character details scene.
        UISceneManager.Instance.Transition(UIScene.Id.CharacterDetails, new CharacterDetailsModel(true, masterId), true);
    }

    //ガシャボタン上
    public void OnClickOneShotButton() {
        // Single draw for a regular gacha. The storage-limit check runs before payment, so a full
        // card box never reaches the confirm popup.
        if (IsOverCardMaxNumber(1) == true)
        {
            ShowDialogOverCardMaxNumber();
            return;
        }

        // On success the draw is only packaged into gashaAction and the popup is filled; nothing
        // is sent until OK is pressed.
        if (__paymentCheck(temp_data.items[index], AW_API_PostCreate.PostCreate.GashPlayType.Single) == true) {
            gashaAction = () => {
                if (currentGachaTopModel != null && currentGachaTopModel.isTransition == true) {
                    view.TransitionEnd();
                }
                // Each draw gets a fresh result model, which replaces the one Update watches. The
                // request coroutine is started on UISceneManager, so its lifetime follows that
                // object rather than this component, and it reports back through CallBackGachaGet.
                result_model = new GachaResultListModel();
                result_model.gacha_model = temp_data.items[index];
                result_model.play_type = AW_API_PostCreate.PostCreate.GashPlayType.Single;

                UISceneManager.Instance.StartConnect(0.5f);
                UISceneManager.Instance.StartCoroutine(result_model.ApiRequest(CallBackGachaGet));
            };

            //発車確認ダイアログを表示
            SetConfirmDialog_(AW_API_PostCreate.PostCreate.GashPlayType.Single);
        }
        //残高不足
        else {
            // When payment fails, stone gachas get a popup that offers the shop, while any other
            // currency gets a close-only notice.
            int type = temp_data.items[index].gacha_master.resource_spend__item_type_masters_id;

            if(type == ITEM_TYPE_STONE) {
                ShowDialogNotEnoughSpendStone();
            }
            else {
                ShowDialogNotEnoughSpend();
            }
        }
    }

    //連続ガシャボタン
    public void OnClickContinuanceButton() {
        // Multi-draw counterpart of OnClickOneShotButton, with the same order: storage limit,
        // payment check, then the pending action and popup.
        if (IsOverCardMaxNumber(temp_data.items[index].gacha_master.continuity_lottery_count) == true)
        {
            ShowDialogOverCardMaxNumber();
            return;
        }

        if (__paymentCheck(temp_data.items[index], AW_API_PostCreate.PostCreate.GashPlayType.Continue) == true) {
            gashaAction = () => {
                if (currentGachaTopModel != null && currentGachaTopModel.isTransition == true) {
                    view.TransitionEnd();
                }

                result_model = new GachaResultListModel();
                result_model.gacha_model = temp_data.items[index];
                result_model.play_type = AW_API_PostCreate.PostCreate.GashPlayType.Continue;

                UISceneManager.Instance.StartConnect(0.5f);
                UISceneManager.Instance.StartCoroutine(result_model.ApiRequest(CallBackGachaGet));
            };

            //発車確認ダイアログを表示
            SetConfirmDialog_(AW_API_PostCreate.PostCreate.GashPlayType.Continue);
        }
        //残高不足
        else {
            int type = temp_data.items[index].gacha_master.resource_spend__item_type_masters_id;

            if(type == ITEM_TYPE_STONE) {
                ShowDialogNotEnoughSpendStone();
            }
            else {
                ShowDialogNotEnoughSpend();
            }
        }
    }


    #region ステップアップガシャ関連

    //ステップアップガシャ1回引く
    public void OnPlayStepUp() {
        // A step-up gacha picks its current step from the play count: use_count, or 0 when
        // play_data is null, selects the group data whose draw count and price apply.
        int usedCount = 0;
        if (temp_data.items[index].play_data != null) {
            usedCount = temp_data.items[index].play_data.use_count;
        }

        var groupMaster = temp_data.items[index].step_gacha_master.getGachaGroupData(usedCount);
        // Missing step data is reported as an internal data error and the draw is abandoned before
        // any popup appears.
        if (groupMaster == null) {
            GameUtils.Error(AW_Game.GameError.INTERNAL_DATA);
            return;
        }

        if (IsOverCardMaxNumber(groupMaster.continuity_lottery_count) == true)
        {
            ShowDialogOverCardMaxNumber();
            return;
        }

        //支払えるか
        if (__paymentCheckStepUp(temp_data.items[index]) == true) {
            gashaAction = () => {
                if (currentGachaTopModel != null && currentGachaTopModel.isTransition == true) {
                    view.TransitionEnd();
                }

                result_model = new GachaResultListModel();
                result_model.gacha_model = temp_data.items[index];
                // Step-up results are sent as a continuous play, so CallBackGachaGet marks them
                // RT_CONTINUANCE and Update opens the multi-result scene.
                result_model.play_type = AW_API_PostCreate.PostCreate.GashPlayType.Continue;

                UISceneManager.Instance.StartConnect(0.5f);
                UISceneManager.Instance.StartCoroutine(result_model.ApiRequest(CallBackGachaGet));
            };

            //確認ダイアログを表示
            __SetConfirmDialogStepUp();
        }
        //残高不足
        else {
            int type = temp_data.items[index].step_gacha_master.resource_spend__item_type_masters_id;

            if(type == ITEM_TYPE_STONE) {
                ShowDialogNotEnoughSpendStone();
            }
            else {
                ShowDialogNotEnoughSpend();
            }
        }
    }

    #endregion


    #region BOXガシャ関連

    //ガシャボタン上
    public void OnClickOneShotButtonBox() {
        // Box gacha single draw. The flow matches the regular one, but every check and label reads
        // box_gacha_master.
        if (IsOverCardMaxNumber(1) == true)
        {
            ShowDialogOverCardMaxNumber();
            return;
        }

        if (__paymentCheckBox(temp_data.items[index], AW_API_PostCreate.PostCreate.GashPlayType.Single) == true) {
            gashaAction = () => {
                if (currentGachaTopModel != null && currentGachaTopModel.isTransition == true) {
                    view.TransitionEnd();
                }
                result_model = new GachaResultListModel();
                result_model.gacha_model = temp_data.items[index];
                result_model.play_type = AW_API_PostCreate.PostCreate.GashPlayType.Single;

                UISceneManager.Instance.StartConnect(0.5f);
                UISceneManager.Instance.StartCoroutine(result_model.ApiRequest(CallBackGachaGet));
            };

            //発車確認ダイアログを表示
            __SetConfirmDialogBox(AW_API_PostCreate.PostCreate.GashPlayType.Single);
        }
        //残高不足
        else {
            int type = temp_data.items[index].box_gacha_master.resource_spend__item_type_masters_id;

            if(type == ITEM_TYPE_STONE) {
                ShowDialogNotEnoughSpendStone();
            }
            else {
                ShowDialogNotEnoughSpend();
            }
        }
    }

    //連続ガシャボタン
    public void OnClickContinuanceButtonBox() {
        // Box gacha multi draw; same order as OnClickContinuanceButton, using box_gacha_master.
        if (IsOverCardMaxNumber(temp_data.items[index].box_gacha_master.continuity_lottery_count) == true)
        {
            ShowDialogOverCardMaxNumber();
            return;
        }

        if (__paymentCheckBox(temp_data.items[index], AW_API_PostCreate.PostCreate.GashPlayType.Continue) == true) {
            gashaAction = () => {
                if (currentGachaTopModel != null && currentGachaTopModel.isTransition == true) {
                    view.TransitionEnd();
                }

                result_model = new GachaResultListModel();
                result_model.gacha_model = temp_data.items[index];
                result_model.play_type = AW_API_PostCreate.PostCreate.GashPlayType.Continue;

                UISceneManager.Instance.StartConnect(0.5f);
                UISceneManager.Instance.StartCoroutine(result_model.ApiRequest(CallBackGachaGet));
            };

            //発車確認ダイアログを表示
            __SetConfirmDialogBox(AW_API_PostCreate.PostCreate.GashPlayType.Continue);
        }
        //残高不足
        else {
            int type = temp_data.items[index].box_gacha_master.resource_spend__item_type_masters_id;

            if(type == ITEM_TYPE_STONE) {
                ShowDialogNotEnoughSpendStone();
            }
            else {
                ShowDialogNotEnoughSpend();
            }
        }
    }

    #endregion



    /// <summary>
    /// Fills the confirm popup for a regular gacha and previews the balance before and after. It
    /// computes the cost in the same steps as __paymentCheck: base or first-time price, then the
    /// friend-point campaign discount, then free daily plays. The popup is activated first, so it
    /// is already visible while its labels are set.
    /// </summary>
    private void SetConfirmDialog_(AW_API_PostCreate.PostCreate.GashPlayType type) {
		confirmDialog.SetActive(true);  // ガシャ確認用popupをアクティブ

		int currencyIndex = currentGachaTopModel.gacha_master.resource_spend__item_type_masters_id;

        Dictionary<AW_GameDefine.GameDefine.CampaignType, int> campaignDic = AW_GameInfoManager.GameInfoManager.Instance.getGachaCampaign(UserStatusManager.Instance.UserStatusModel.Level);

        int after_val = 0;
		int before = 0;
        int consume = 0;
        
        // A first-time price replaces the normal one only when the matching first flag is 1 and
        // the first-time value is positive.
        if(type == AW_API_PostCreate.PostCreate.GashPlayType.Single) {
            confirmText.text = "ガシャを1回引きますか？";
            consume = currentGachaTopModel.gacha_master.spend_value;
            if (currentGachaTopModel.first_flag == 1 && currentGachaTopModel.gacha_master.first_time_spend_value > 0) {
                consume = currentGachaTopModel.gacha_master.first_time_spend_value;
            }
        }
        else {
            confirmText.text = string.Format("{0}連ガシャを引きますか？", currentGachaTopModel.gacha_master.continuity_lottery_count);
            consume = currentGachaTopModel.gacha_master.continuity_spend_value;
            if (currentGachaTopModel.continuity_first_flag == 1 && currentGachaTopModel.gacha_master.first_time_continuity_spend_value > 0) {
                consume = currentGachaTopModel.gacha_master.first_time_continuity_spend_value;
            }
        }

        //フレンドポイント割引
        if (currentGachaTopModel.gacha_master.resource_spend__item_type_masters_id == ITEM_TYPE_POINT && campaignDic != null && campaignDic.ContainsKey(AW_GameDefine.GameDefine.CampaignType.GachaFreePoint)) {
            // The campaign value scales the price as a percentage, rounded to the nearest integer
            // and never below 1. Example: 300 points at 80 gives 240 + 0.5, which truncates to
            // 240; 3 points at 10 gives 0.3 + 0.5 = 0.8, which truncates to 0 and is raised to 1.
            consume = (int)(consume * campaignDic[AW_GameDefine.GameDefine.CampaignType.GachaFreePoint] / 100f + 0.5f);
            if (consume < 1) {
                consume = 1;
            }
        }

        // Free plays override the price computed above. Example: with free_count 1 and
        // todays_use_count 0 the cost becomes 0, and a null play_data counts as no plays today.
        if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single) {
            if (currentGachaTopModel.gacha_master.free_count > 0) {
                if (currentGachaTopModel.play_data != null) {
                    if(currentGachaTopModel.play_data.todays_use_count < currentGachaTopModel.gacha_master.free_count) {
                        consume = 0;
                    }
                } else {
                        consume = 0;
                    }
            }
        }
        else {
            if (currentGachaTopModel.gacha_master.continuity_free_count > 0) {
                if (currentGachaTopModel.play_data != null) {
                    if(currentGachaTopModel.play_data.todays_continuity_use_count < currentGachaTopModel.gacha_master.continuity_free_count) {
                        consume = 0;
                    }
                } else {
                        consume = 0;
                }
            }
        }
  
		// Picks the balance source and unit text for the currency. before and after_val are
		// display values only; no balance is changed here.
		if(currencyIndex == ITEM_TYPE_POINT) {
			before = UserStatusManager.Instance.UserStatusModel.GachaPoint;
			after_val = before - consume;
			confirmSpendItem.text = string.Format("所持フレンドポイント");
			confirmPossession.text = string.Format("{0}ポイント ⇒ {1}ポイント", before, after_val);
        }
        else if(currencyIndex == ITEM_TYPE_MONEY) {
            before = UserStatusManager.Instance.UserStatusModel.Money;
            after_val = before - consume;
            confirmSpendItem.text = string.Format("所持リンクコイン");
            confirmPossession.text = string.Format("{0} ⇒ {1}", before, after_val);
        }
		else if(currencyIndex == ITEM_TYPE_STONE) {
			before = UserStatusManager.Instance.UserStoneModel.GetStoneValue();
			after_val = before - consume;
			confirmSpendItem.text = string.Format("所持星屑石");
			confirmPossession.text = string.Format("{0}個 ⇒ {1}個", before, after_val);
		}
        else if (currencyIndex == ITEM_TYPE_EV_POINT)
        {
            before = currentGachaTopModel.gacha_master.ev_point.now_point;
            after_val = before - consume;
            confirmSpendItem.text = string.Format("所持イベントポイント");
            confirmPossession.text = string.Format("{0}個 ⇒ {1}個", before, after_val);
        }
        else if (currencyIndex == ITEM_TYPE_USER_ITEM)
        {
            // A null ticket record is shown as holding 0.
            if(currentGachaTopModel.gacha_master.single_user_item != null)
            {
                before = currentGachaTopModel.gacha_master.single_user_item.possession_number;
            }
            else
            {
                before = 0;
            }

            after_val = before - consume;
            confirmSpendItem.text = string.Format("所持ガシャチケット");
            confirmPossession.text = string.Format("{0}枚 ⇒ {1}枚", before, after_val);
        }
        else if (currencyIndex == ITEM_TYPE_USER_ITEM_CONTINUE)
        {
            if (currentGachaTopModel.gacha_master.continue_user_item != null)
            {
                before = currentGachaTopModel.gacha_master.continue_user_item.possession_number;
            }
            else
            {
                before = 0;
            }

            after_val = before - consume;
            confirmSpendItem.text = string.Format("所持ガシャチケット");
            confirmPossession.text = string.Format("{0}枚 ⇒ {1}枚", before, after_val);
        }

        // If enough tickets for this play type are held, the ticket balance replaces whatever
        // currency preview was set above. This mirrors __paymentCheck, which accepts tickets
        // before looking at currency.
        if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single)
        {
            if (currentGachaTopModel.gacha_master.single_user_item != null && currentGachaTopModel.gacha_master.single_user_item.possession_number >= currentGachaTopModel.gacha_master.item_spend_value)
            {
                before = currentGachaTopModel.gacha_master.single_user_item.possession_number;

                after_val = before - currentGachaTopModel.gacha_master.item_spend_value;
                confirmSpendItem.text = string.Format("所持チケット");
                confirmPossession.text = string.Format("{0}個 ⇒ {1}個", before, after_val);
            }
        }
        else
        {
            if (currentGachaTopModel.gacha_master.continue_user_item != null && currentGachaTopModel.gacha_master.continue_user_item.possession_number >= currentGachaTopModel.gacha_master.continuity_item_spend_value)
            {
                before = currentGachaTopModel.gacha_master.continue_user_item.possession_number;

                after_val = before - currentGachaTopModel.gacha_master.continuity_item_spend_value;
                confirmSpendItem.text = string.Format("所持チケット");
                confirmPossession.text = string.Format("{0}個 ⇒ {1}個", before, after_val);
            }
        }

        confirmName.text = currentGachaTopModel.gacha_master.name;
    }

    /// <summary>
    /// ステップアップガチャ。確認ダイアログ
    /// </summary>
    private void __SetConfirmDialogStepUp() {
        // Step-up confirm popup. The cost comes from the current step's group data, and only the
        // friend-point campaign discount is applied to it.
        int after_val = 0;
        int before = 0;
        int consume = 0;
        int currencyIndex = currentGachaTopModel.step_gacha_master.resource_spend__item_type_masters_id;
        Dictionary<AW_GameDefine.GameDefine.CampaignType, int> campaignDic = AW_GameInfoManager.GameInfoManager.Instance.getGachaCampaign(UserStatusManager.Instance.UserStatusModel.Level);

        //割引取得
        int gachaUsedCount = 0;
        if (currentGachaTopModel.play_data != null) {
            gachaUsedCount = currentGachaTopModel.play_data.use_count;
        }
        // The step is chosen from use_count exactly as in OnPlayStepUp and __paymentCheckStepUp,
        // so all three agree on the same group data.
        var groupData = currentGachaTopModel.step_gacha_master.getGachaGroupData(gachaUsedCount);
        if (groupData == null) {
            GameUtils.Error(AW_Game.GameError.INTERNAL_DATA);
            // This popup is activated only at the end, so returning here on missing step data
            // leaves it hidden.
            return;
        }

        // The step number shown comes from groupData.gacha_count.
        confirmText.text = string.Format("ステップアップガシャを{0}回目を引きますか？", groupData.gacha_count);
        consume = groupData.spend_value;

        //フレンドポイント割引
        if (currencyIndex == ITEM_TYPE_POINT && campaignDic != null && campaignDic.ContainsKey(AW_GameDefine.GameDefine.CampaignType.GachaFreePoint)) {
            // Uses the same percentage rounding as the regular dialog. Example: 50 points at 50
            // gives 25 + 0.5, which truncates to 25.
            consume = (int)(consume * campaignDic[AW_GameDefine.GameDefine.CampaignType.GachaFreePoint] / 100f + 0.5f);
        }

        if(currencyIndex == ITEM_TYPE_POINT) {
            before = UserStatusManager.Instance.UserStatusModel.GachaPoint;
            after_val = before - consume;
            confirmSpendItem.text = string.Format("所持フレンドポイント");
            confirmPossession.text = string.Format("{0}ポイント ⇒ {1}ポイント", before, after_val);
        }
        else if(currencyIndex == ITEM_TYPE_MONEY) {
            before = UserStatusManager.Instance.UserStatusModel.Money;
            after_val = before - consume;
            confirmSpendItem.text = string.Format("所持リンクコイン");
            confirmPossession.text = string.Format("{0} ⇒ {1}", before, after_val);
        }
		else if(currencyIndex == ITEM_TYPE_STONE) {
			before = UserStatusManager.Instance.UserStoneModel.GetStoneValue();
			after_val = before - consume;
			confirmSpendItem.text = string.Format("所持星屑石");
			confirmPossession.text = string.Format("{0}個 ⇒ {1}個", before, after_val);
		}
        else if (currencyIndex == ITEM_TYPE_EV_POINT)
        {
            before = currentGachaTopModel.step_gacha_master.ev_point.now_point;
            after_val = before - consume;
            confirmSpendItem.text = string.Format("所持イベントポイント");
            confirmPossession.text = string.Format("{0}個 ⇒ {1}個", before, after_val);
        }

        confirmName.text = currentGachaTopModel.step_gacha_master.name;
        confirmDialog.SetActive(true);  // ガシャ確認用popupをアクティブ
    }

    /// <summary>
    /// BOXガチャ。確認ダイアログ
    /// </summary>
    private void __SetConfirmDialogBox(AW_API_PostCreate.PostCreate.GashPlayType type) {
		// Box counterpart of SetConfirmDialog_. It follows the same cost order (first-time price,
		// discount, free plays, ticket override) but reads box_gacha_master.
		confirmDialog.SetActive(true);  // ガシャ確認用popupをアクティブ

		int currencyIndex = currentGachaTopModel.box_gacha_master.resource_spend__item_type_masters_id;

        Dictionary<AW_GameDefine.GameDefine.CampaignType, int> campaignDic = AW_GameInfoManager.GameInfoManager.Instance.getGachaCampaign(UserStatusManager.Instance.UserStatusModel.Level);

        int after_val = 0;
		int before = 0;
        int consume = 0;
        
        if(type == AW_API_PostCreate.PostCreate.GashPlayType.Single) {
            confirmText.text = "ガシャを1回引きますか？";
            consume = currentGachaTopModel.box_gacha_master.spend_value;
            if (currentGachaTopModel.first_flag == 1 && currentGachaTopModel.box_gacha_master.first_time_spend_value > 0) {
                consume = currentGachaTopModel.box_gacha_master.first_time_spend_value;
            }
        }
        else {
            confirmText.text = string.Format("{0}連ガシャを引きますか？", currentGachaTopModel.box_gacha_master.continuity_lottery_count);
            consume = currentGachaTopModel.box_gacha_master.continuity_spend_value;
            if (currentGachaTopModel.continuity_first_flag == 1 && currentGachaTopModel.box_gacha_master.first_time_continuity_spend_value > 0) {
                consume = currentGachaTopModel.box_gacha_master.first_time_continuity_spend_value;
            }
        }

        //フレンドポイント割引
        if (currentGachaTopModel.box_gacha_master.resource_spend__item_type_masters_id == ITEM_TYPE_POINT && campaignDic != null && campaignDic.ContainsKey(AW_GameDefine.GameDefine.CampaignType.GachaFreePoint)) {
            consume = (int)(consume * campaignDic[AW_GameDefine.GameDefine.CampaignType.GachaFreePoint] / 100f + 0.5f);
            if (consume < 1) {
                consume = 1;
            }
        }

        // As in the regular dialog, free daily plays set the previewed cost to 0, including when
        // play_data is null.
        if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single) {
            if (currentGachaTopModel.box_gacha_master.free_count > 0) {
                if (currentGachaTopModel.play_data != null) {
                    if(currentGachaTopModel.play_data.todays_use_count < currentGachaTopModel.box_gacha_master.free_count) {
                        consume = 0;
                    }
                } else {
                        consume = 0;
                    }
            }
        }
        else {
            if (currentGachaTopModel.box_gacha_master.continuity_free_count > 0) {
                if (currentGachaTopModel.play_data != null) {
                    if(currentGachaTopModel.play_data.todays_continuity_use_count < currentGachaTopModel.box_gacha_master.continuity_free_count) {
                        consume = 0;
                    }
                } else {
                        consume = 0;
                }
            }
        }
  
		if(currencyIndex == ITEM_TYPE_POINT) {
			before = UserStatusManager.Instance.UserStatusModel.GachaPoint;
			after_val = before - consume;
			confirmSpendItem.text = string.Format("所持フレンドポイント");
			confirmPossession.text = string.Format("{0}ポイント ⇒ {1}ポイント", before, after_val);
        }
		else if(currencyIndex == ITEM_TYPE_STONE) {
			before = UserStatusManager.Instance.UserStoneModel.GetStoneValue();
			after_val = before - consume;
			confirmSpendItem.text = string.Format("所持星屑石");
			confirmPossession.text = string.Format("{0}個 ⇒ {1}個", before, after_val);
		}
        else if (currencyIndex == ITEM_TYPE_EV_POINT)
        {
            before = currentGachaTopModel.box_gacha_master.ev_point.now_point;
            after_val = before - consume;
            confirmSpendItem.text = string.Format("所持イベントポイント");
            confirmPossession.text = string.Format("{0}個 ⇒ {1}個", before, after_val);
        }
        else if (currencyIndex == ITEM_TYPE_USER_ITEM)
        {
            if (currentGachaTopModel.box_gacha_master.single_user_item != null)
            {
                before = currentGachaTopModel.box_gacha_master.single_user_item.possession_number;
            }
            else
            {
                before = 0;
            }

            after_val = before - consume;
            confirmSpendItem.text = string.Format("所持ガシャチケット");
            confirmPossession.text = string.Format("{0}枚 ⇒ {1}枚", before, after_val);
        }
        else if (currencyIndex == ITEM_TYPE_USER_ITEM_CONTINUE)
        {
            if (currentGachaTopModel.box_gacha_master.continue_user_item != null)
            {
                before = currentGachaTopModel.box_gacha_master.continue_user_item.possession_number;
            }
            else
            {
                before = 0;
            }

            after_val = before - consume;
            confirmSpendItem.text = string.Format("所持ガシャチケット");
            confirmPossession.text = string.Format("{0}枚 ⇒ {1}枚", before, after_val);
        }

        // A sufficient ticket holding replaces the currency preview, matching the ticket path of
        // __paymentCheckBox.
        if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single)
        {
            if (currentGachaTopModel.box_gacha_master.single_user_item != null && currentGachaTopModel.box_gacha_master.single_user_item.possession_number >= currentGachaTopModel.box_gacha_master.item_spend_value)
            {
                before = currentGachaTopModel.box_gacha_master.single_user_item.possession_number;

                after_val = before - currentGachaTopModel.box_gacha_master.item_spend_value;
                confirmSpendItem.text = string.Format("所持チケット");
                confirmPossession.text = string.Format("{0}個 ⇒ {1}個", before, after_val);
            }
        }
        else
        {
            if (currentGachaTopModel.box_gacha_master.continue_user_item != null && currentGachaTopModel.box_gacha_master.continue_user_item.possession_number >= currentGachaTopModel.box_gacha_master.continuity_item_spend_value)
            {
                before = currentGachaTopModel.box_gacha_master.continue_user_item.possession_number;

                after_val = before - currentGachaTopModel.box_gacha_master.continuity_item_spend_value;
                confirmSpendItem.text = string.Format("所持チケット");
                confirmPossession.text = string.Format("{0}個 ⇒ {1}個", before, after_val);
            }
        }

        confirmName.text = currentGachaTopModel.box_gacha_master.name;
	}

    /// <summary>
    /// Dropping the pending action means a later OK press does nothing until a draw button builds a
    /// new one.
    /// </summary>
    public void OnClickConfirmCancelButton() {
        confirmDialog.SetActive(false);
        gashaAction = null;
    }
    /// <summary>
    /// Hides the popup, then checks the gacha's close time again right before drawing, because time
    /// may have passed while the popup was open.
    /// </summary>
    public void OnClickConfirmOkButton() {
        confirmDialog.SetActive(false);

        DateTime timeoutDatetime;
        // If close_datetime cannot be parsed, TryParse leaves timeoutDatetime at
        // default(DateTime), and that value is what EventEndCheck receives.
        DateTime.TryParse(currentGachaTopModel.close_datetime, out timeoutDatetime);

        //ガチャ期間外チェック
        if (AW_GameTimeManager.GameTimeManager.Instance.EventEndCheck(timeoutDatetime) == true)
        {
            //期間外ならメインに戻す
            ShowDialogOutPeriod();
            // When the gacha is out of period the pending action is not run, and the notice's
            // close button reloads the gacha screen.
            return;
        }

        //期間内ならガチャる
        if (gashaAction != null) {
            // The action runs at most once, because the field is cleared right after it.
            gashaAction();
            gashaAction = null;
        }
    }

    //カード所持数上限ダイアログ
    private void ShowDialogOverCardMaxNumber()
    {
        // Close-only popup whose button just pops itself via Back.
        UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessageClose, new PopupModel(PopupModel.TitleLabel.TEXT_A,
            "カード所持数が最大です\nガシャを引けません",
            " ", new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
            {
                {
                    PopupModel.ComponentLabel.CloseBt,
                    (PopupController c, PopupModel.Payload p) => {
                        UISceneManager.Instance.Back();
                    }
                }
            }));
    }
    
    //不足ダイアログ
    private void ShowDialogNotEnoughSpend()
    {
        UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessageClose, new PopupModel(PopupModel.TitleLabel.TEXT_A,
            "必要数に達していません",
            " ", new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
            {
                {
                    PopupModel.ComponentLabel.CloseBt,
                    (PopupController c, PopupModel.Payload p) => {
                        UISceneManager.Instance.Back();
                    }
                }
            }));
    }

    //不足ダイアログ
    private void ShowDialogNotEnoughSpendStone()
    {
        // Two-button popup. OK pops the popup, sets a checkpoint and switches the navigation bar
        // to the shop purchase scene through the cached shopToggle_; Cancel only pops the popup.
        UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessageQuestion, new PopupModel(PopupModel.TitleLabel.TEXT_A,
            "必要数に達していません",
            "ショップに移動しますか？", new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
            {
                {
                    PopupModel.ComponentLabel.OkBt,
                    (PopupController c, PopupModel.Payload p) => {
                        UISceneManager.Instance.Back();
                        UISceneManager.Instance.SetCheckpoint();
                        shopToggle_.ToggleNavigateSwitchToggleFromScript(UIScene.Id.ShopBuyItem, null, true, string.Empty, true);
                    }
                },
                {
                    PopupModel.ComponentLabel.CancelBt,
                    (PopupController c, PopupModel.Payload p) => {
                        UISceneManager.Instance.Back();
                    }
                }
            }));
    }

    //期間外ダイアログ
    private void ShowDialogOutPeriod()
    {
        // Closing pops the popup and then transitions to the gacha scene with null data.
        UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessageClose, new PopupModel(PopupModel.TitleLabel.TEXT_A,
            "期間外です",
            " ", new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
            {
                {
                    PopupModel.ComponentLabel.CloseBt,
                    (PopupController c, PopupModel.Payload p) => {
                        UISceneManager.Instance.Back();
                        UISceneManager.Instance.Transition(UIScene.Id.Gacha, null);
                    }
                }
            }));
    }

    void InitGachaResultData() {
    }

    /// <summary>
    /// Completion callback for every draw type. On error it shows the message for result_model.err
    /// from CONNECT_ERROR_STRING, formatted with the error value, and its OK button moves to the
    /// splash scene.
    /// </summary>
    public void CallBackGachaGet() {
        if(result_model.err != AW_Game.GameError.NONE) {
			UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessage, new PopupModel(PopupModel.TitleLabel.TEXT_A,
				string.Format(AW_GameDefine.GameDefine.CONNECT_ERROR_STRING[result_model.err], result_model.err),
				string.Empty, new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
				{
					{
						PopupModel.ComponentLabel.OkBt,
						(PopupController controller, PopupModel.Payload payload) => {
							UISceneManager.Instance.LocalTransition(UIScene.Id.Splash, null);
						}
					}
				}));
        }
        else {
            UISceneManager.Instance.EndConnect();

            // Any play type other than Single, including step-up, maps to RT_CONTINUANCE.
            if(result_model.play_type == AW_API_PostCreate.PostCreate.GashPlayType.Single) {
                result_type = RESULT_TYPE.RT_ONE_SHOT;
            }
            else {
                result_type = RESULT_TYPE.RT_CONTINUANCE;
            }

			// Stores the count of user_cards returned by the draw as the owned-card count, so the
			// next storage-limit check sees the new total.
			temp_data.user_card_value = result_model.user_cards.Count;

            // The production scene receives result_model. The result scenes themselves are opened
            // from Update according to result_model's flags and result_type.
            UISceneManager.Instance.LocalTransition(UIScene.Id.GachaProduction, result_model);
        }
    }

    public void OnClickDisclamier() {
        string url = string.Empty;

        // The static URL helper turns the file name into the address that the TEXT_E popup
        // displays.
        url = QuavoVio.APIManager.Instance.GetAWSStaticURL("tokusyo.html");

        UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessageClose, new PopupModel(PopupModel.TitleLabel.TEXT_E, url, 
            new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>
        {
            {
                PopupModel.ComponentLabel.CloseBt,
                (PopupController controller, PopupModel.Payload payload) => {
                    UISceneManager.Instance.Back();
                }
            }
        }), false);
    }

    public void OnClickGachaCardOverview() {
        // Gachas of type 2 show their news page through OnClickBanner instead of the card
        // overview; every other type opens GachaOverview for its id.
        if(temp_data.items[index].gacha_type_master_id == 2) {
            OnClickBanner();
        }
        else {
            UISceneManager.Instance.Transition(UIScene.Id.GachaOverview, new GachaOverviewListModel(temp_data.items[index].id));
        }
    }

    /// <summary>
    /// Returns true when a regular gacha can be drawn. It checks in order: free daily plays left
    /// for this play type, enough tickets for this play type, then the currency balance against the
    /// computed price.
    /// </summary>
    private bool __paymentCheck(GachaTopModel data, AW_API_PostCreate.PostCreate.GashPlayType type) {
        bool freeFlag = false;

        if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single) {
            if (data.gacha_master.free_count > 0) {
                if (data.play_data != null) {
                    if(data.play_data.todays_use_count < data.gacha_master.free_count) {
                        freeFlag = true;
                    }
                } else {
                        freeFlag = true;
                    }
            }
        }
        else {
            if (data.gacha_master.continuity_free_count > 0) {
                if (data.play_data != null) {
                    if(data.play_data.todays_continuity_use_count < data.gacha_master.continuity_free_count) {
                        freeFlag = true;
                    }
                } else {
                        freeFlag = true;
                    }
            }
        }
        
        if (freeFlag == true) {
            //無料回数あれば
            return true;
        }

        //ガシャチケットあるか
        if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single)
        {
            if (data.gacha_master.single_user_item != null && data.gacha_master.single_user_item.possession_number >= data.gacha_master.item_spend_value)
            {
                return true;
            }
        }
        else
        {
            if (data.gacha_master.continue_user_item != null && data.gacha_master.continue_user_item.possession_number >= data.gacha_master.continuity_item_spend_value)
            {
                return true;
            }
        }


        Dictionary<AW_GameDefine.GameDefine.CampaignType, int> campaignDic = AW_GameInfoManager.GameInfoManager.Instance.getGachaCampaign(UserStatusManager.Instance.UserStatusModel.Level);

        int currencyIndex = data.gacha_master.resource_spend__item_type_masters_id;
        int requireVal = 0;
        
        if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single) {
            // -1 marks "no first-time price chosen". Example: first_flag 1 with
            // first_time_spend_value 0 leaves it at -1, so spend_value is used instead.
            requireVal = - 1;
            if (data.first_flag == 1 && data.gacha_master.first_time_spend_value > 0) {
                requireVal = data.gacha_master.first_time_spend_value;
            }
            if (requireVal < 0) {
                requireVal = data.gacha_master.spend_value;
            }
        }
        else {
            requireVal = - 1;
            if (data.continuity_first_flag == 1 && data.gacha_master.first_time_continuity_spend_value > 0) {
                requireVal = data.gacha_master.first_time_continuity_spend_value;
            }
            if (requireVal < 0) {
                requireVal = data.gacha_master.continuity_spend_value;
            }
        }

        //フレンドポイント割引
        if (data.gacha_master.resource_spend__item_type_masters_id == ITEM_TYPE_POINT && campaignDic != null && campaignDic.ContainsKey(AW_GameDefine.GameDefine.CampaignType.GachaFreePoint)) {
            // Same discount rounding and floor of 1 as the confirm dialog, so the price checked
            // matches the price shown.
            requireVal = (int)(requireVal * campaignDic[AW_GameDefine.GameDefine.CampaignType.GachaFreePoint] / 100f + 0.5f);
            if (requireVal < 1) {
                requireVal = 1;
            }
        }

        int userCurrentValue = 0;
        // Stones count free plus paid stones. Currency ids without a case here, such as the ticket
        // types 13 and 14, leave the balance at 0, so they pass only when the price is 0 or less.
        switch (currencyIndex) {
        	case ITEM_TYPE_MONEY :
            userCurrentValue = UserStatusManager.Instance.UserStatusModel.Money;
            		break;
        	case ITEM_TYPE_STONE :
            userCurrentValue = UserStatusManager.Instance.UserStoneModel.freeStone + UserStatusManager.Instance.UserStoneModel.paidStone;
            		break;
        	case ITEM_TYPE_POINT :
            userCurrentValue = UserStatusManager.Instance.UserStatusModel.gacha_point;
            		break;
			case ITEM_TYPE_EV_POINT :
                if (data.gacha_master.ev_point != null)
                {
                    userCurrentValue = data.gacha_master.ev_point.now_point;
                }
                else
                {
                    userCurrentValue = 0;
                }
			break;
        }

        // The check passes when the balance equals the price, so spending down to exactly 0 is
        // allowed.
        if ( userCurrentValue >= requireVal) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// ステップアップガチャの支払いチェック
    /// </summary>
    /// <returns></returns>
    private bool __paymentCheckStepUp(GachaTopModel data) {
        // Step-up payment check. No free plays, tickets or campaign discount are considered; the
        // current step group's spend_value is compared with the balance in the master's currency.
        Dictionary<AW_GameDefine.GameDefine.CampaignType, int> campaignDic = AW_GameInfoManager.GameInfoManager.Instance.getGachaCampaign(UserStatusManager.Instance.UserStatusModel.Level);

        int gachaUsedCount = 0;
        if (data.play_data != null) {
            gachaUsedCount = data.play_data.use_count;
        }

        //ステップガチャデータを取得
        var groupData = data.step_gacha_master.getGachaGroupData(gachaUsedCount);
        // Missing step data reports an internal error and counts as not payable.
        if (groupData == null) {
            GameUtils.Error(AW_Game.GameError.INTERNAL_DATA);
            return false;
        }

        int currencyIndex = data.step_gacha_master.resource_spend__item_type_masters_id;
        int requireVal = groupData.spend_value;

        int userCurrentValue = 0;
        // The same balance sources as __paymentCheck, read from step_gacha_master for event
        // points.
        switch (currencyIndex) {
        	case ITEM_TYPE_MONEY :
            userCurrentValue = UserStatusManager.Instance.UserStatusModel.Money;
            		break;
        	case ITEM_TYPE_STONE :
            userCurrentValue = UserStatusManager.Instance.UserStoneModel.freeStone + UserStatusManager.Instance.UserStoneModel.paidStone;
            		break;
        	case ITEM_TYPE_POINT :
            userCurrentValue = UserStatusManager.Instance.UserStatusModel.gacha_point;
            		break;
			case ITEM_TYPE_EV_POINT :
                if (data.step_gacha_master.ev_point != null)
                {
                    userCurrentValue = data.step_gacha_master.ev_point.now_point;
                }
                else
                {
                    userCurrentValue = 0;
                }
            		break;
        }

        if ( userCurrentValue >= requireVal) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// ボックスガチャの支払いチェック
    /// </summary>
    /// <returns></returns>
    private bool __paymentCheckBox(GachaTopModel data, AW_API_PostCreate.PostCreate.GashPlayType type) {
        // Same order and price rules as __paymentCheck (free plays, tickets, first-time price,
        // discount, balance), reading box_gacha_master throughout.
        bool freeFlag = false;

        if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single) {
            if (data.box_gacha_master.free_count > 0) {
                if (data.play_data != null) {
                    if(data.play_data.todays_use_count < data.box_gacha_master.free_count) {
                        freeFlag = true;
                    }
                } else {
                        freeFlag = true;
                    }
            }
        }
        else {
            if (data.box_gacha_master.continuity_free_count > 0) {
                if (data.play_data != null) {
                    if(data.play_data.todays_continuity_use_count < data.box_gacha_master.continuity_free_count) {
                        freeFlag = true;
                    }
                } else {
                        freeFlag = true;
                    }
            }
        }
        
        if (freeFlag == true) {
            //無料回数あれば
            return true;
        }

        if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single)
        {
            if (data.box_gacha_master.single_user_item != null && data.box_gacha_master.single_user_item.possession_number >= data.box_gacha_master.item_spend_value)
            {
                return true;
            }
        }
        else
        {
            if (data.box_gacha_master.continue_user_item != null && data.box_gacha_master.continue_user_item.possession_number >= data.box_gacha_master.continuity_item_spend_value)
            {
                return true;
            }
        }


        Dictionary<AW_GameDefine.GameDefine.CampaignType, int> campaignDic = AW_GameInfoManager.GameInfoManager.Instance.getGachaCampaign(UserStatusManager.Instance.UserStatusModel.Level);

        int currencyIndex = data.box_gacha_master.resource_spend__item_type_masters_id;
        int requireVal = 0;
        
        if (type == AW_API_PostCreate.PostCreate.GashPlayType.Single) {
            requireVal = - 1;
            if (data.first_flag == 1 && data.box_gacha_master.first_time_spend_value > 0) {
                requireVal = data.box_gacha_master.first_time_spend_value;
            }
            if (requireVal < 0) {
                requireVal = data.box_gacha_master.spend_value;
            }
        }
        else {
            requireVal = - 1;
            if (data.continuity_first_flag == 1 && data.box_gacha_master.first_time_continuity_spend_value > 0) {
                requireVal = data.box_gacha_master.first_time_continuity_spend_value;
            }
            if (requireVal < 0) {
                requireVal = data.box_gacha_master.continuity_spend_value;
            }
        }

        //フレンドポイント割引
        if (data.box_gacha_master.resource_spend__item_type_masters_id == ITEM_TYPE_POINT && campaignDic != null && campaignDic.ContainsKey(AW_GameDefine.GameDefine.CampaignType.GachaFreePoint)) {
            // Same rounding as the regular check. Example: 200 points at 75 gives 150 + 0.5, which
            // truncates to 150, with a floor of 1.
            requireVal = (int)(requireVal * campaignDic[AW_GameDefine.GameDefine.CampaignType.GachaFreePoint] / 100f + 0.5f);
            if (requireVal < 1) {
                requireVal = 1;
            }
        }

        int userCurrentValue = 0;
        switch (currencyIndex) {
        	case ITEM_TYPE_MONEY :
            userCurrentValue = UserStatusManager.Instance.UserStatusModel.Money;
            		break;
        	case ITEM_TYPE_STONE :
            userCurrentValue = UserStatusManager.Instance.UserStoneModel.freeStone + UserStatusManager.Instance.UserStoneModel.paidStone;
            		break;
        	case ITEM_TYPE_POINT :
            userCurrentValue = UserStatusManager.Instance.UserStatusModel.gacha_point;
            		break;
			case ITEM_TYPE_EV_POINT :
                if (data.box_gacha_master.ev_point != null)
                {
                    userCurrentValue = data.box_gacha_master.ev_point.now_point;
                }
                else
                {
                    userCurrentValue = 0;
                }
                
			break;
        }

        if ( userCurrentValue >= requireVal) {
            return true;
        }

        return false;
    }

    //カード所持数が上限に達しているか
    private bool IsOverCardMaxNumber(int pullNum) {
        // True once the owned-card count reaches CardMaxNumber. Example: 300 cards owned with a
        // maximum of 300 blocks any draw, while 299 allows it.
        if (temp_data.user_card_value >= UserStatusManager.Instance.UserStatusModel.CardMaxNumber) {
            return true;
        }

        return false;
    }
}
