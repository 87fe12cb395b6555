/*
 * Shows the profile screen from a ProfileModel and lets the player edit their name or
 * self-introduction. Dispatch stores the model and calls Display. Display fills the texts and bars
 * and starts asynchronous sprite loads for the main and sub cards. Update then refreshes the
 * stamina timers, stamina text and stamina bars every frame from UserStatusManager. An edit runs
 * from OnClickProfileChangeButton to an input popup, then to onChangeStrings for validation, then
 * to the RequestProfileChange coroutine, which posts the change, waits on APIManager and shows a
 * result popup. Dispatch must run before the back button or any edit, because it sets homeToggle_
 * and model.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// プロフィール画面
/// </summary>
public class ProfileController : Controller<ProfileModel>, IView<ProfileModel>
{
    /// <summary>
    /// Shown by onChangeStrings when the input is blank after trimming: the first text in name
    /// mode, the second in self-introduction mode.
    /// </summary>
    public const string ERR_BLANK_NAME = "名前を入力してください";
    public const string ERR_BLANK_PROF = "自己紹介文を入力してください";

    [Header("UpperPanel")]
    public Text userId;
    public Text userName;
    public Text description;

    [Header("CentralPanel")]
    public Text userLevel;
    public Text paidStone;
    public Text freeStone;
    public Text coin;
    public Text gashaPoint;
    public Text friend;
    public Text group;
    public Text registrationDate;
    public Text exp;
    public Text last_time_ae;
    public Text last_time_be;
    public Text value_ae;
    public Text value_ae_slash;
    public Text value_ae_max;
    public Slider sliderExp;
    public Slider sliderAe;
    public Slider sliderBe;
    public Slider sliderAeExcess;
    public Slider sliderBeExcess;

    [Header("BottomPanel")]
    public Image mainImage;
    public Text mainLevel;
    public Text mainName1;
    public Text mainName2;
    public Text mainHp;
    public Text mainAtk;
    public Text mainDef;
    public Text mainAgi;
    public Text mainAbility;
    public Text mainSpecialMove;

    public GameObject SubCard1;
    public Image sub1Card;
    public Text sub1Level;
    
    public GameObject SubCard2;
    public Image sub2Card;
    public Text sub2Level;

    /// <summary>
    /// Set by Dispatch and null until then. The edit flow reads the current name and comment from
    /// it, and RequestProfileChange writes the server's values back into it.
    /// </summary>
    private ProfileModel model;
    /// <summary>
    /// Looked up once by hierarchy path in Dispatch and cached. OnClickBackButton uses it to return
    /// to the main screen.
    /// </summary>
    private NavigateTo homeToggle_;

    /// <summary>
    /// Maps a loadApi value to the request id returned by CallStack. It is cleared at the start of
    /// each change request, so Add never meets a duplicate key.
    /// </summary>
    private Dictionary<int, int> loadId = new Dictionary<int, int>();

    public ProfileController() : base ()
    {
    }

    /// <summary>
    /// The sprite references are cleared first so that Resources.UnloadUnusedAssets can free card
    /// textures that nothing else still references.
    /// </summary>
    private void OnDisable()
    {
        // 画像解放
        this.mainImage.sprite = null;
        this.sub1Card.sprite = null;
        this.sub2Card.sprite = null;
        Resources.UnloadUnusedAssets();
    }

    public override void Dispatch(ProfileModel data)
    {
        if (homeToggle_ == null)
        {
            // Found by its full hierarchy path, so renaming or moving that object breaks this
            // lookup.
            homeToggle_ = GameObject.Find("_GAMEUI/Canvas/UISceneManager/Navigation bar/GameObject/Button 1").GetComponent<NavigateTo>();
        }

        model = data;
        Display(data);
    }

    public void Display(ProfileModel data)
    {
        // The id is left-padded with zeros to 7 digits, e.g. 1234 becomes "0001234". Longer ids
        // are shown unchanged.
        userId.text = UserLoginManager.Instance.UserId.ToString().PadLeft(7, '0');
        userName.text = data.user_info.userName;
        description.text = data.user_info.introductionComment;

        userLevel.text = data.user_info.userLevel.ToString();
        paidStone.text = data.stone.paidStone.ToString();
        freeStone.text = data.stone.freeStone.ToString();
        coin.text = data.user_info.money.ToString();
        gashaPoint.text = data.user_info.gashaPoint.ToString();
        // Shown as count/limit, e.g. 12 friends with a limit of 50 gives "12/50".
        friend.text = data.user_info.friendCount.ToString() + "/" + data.user_info.friendLimit.ToString();
        group.text = data.user_info.group.ToString();

        // Keeps only the text before the first space, i.e. the date part of the registration
        // datetime, and replaces '-' with '/'.
        var time = data.user_info.registrationData.Split(new[] { ' ' });
        registrationDate.text = time[0].Replace('-', '/');

        // Remaining exp is clamped at zero, e.g. expNeed 500 and exp 320 gives "あと180exp", while
        // an exp above expNeed shows 0 rather than a negative number.
        int expValue = Mathf.Max(0, data.user_info.expNeed - data.user_info.exp);
        exp.text = string.Format("あと{0}exp", expValue);

        var userStatus = UserStatusManager.Instance.UserStatusModel;
        // The remaining time is split by 60 into two zero-padded fields, e.g. 125 gives "02:05".
        // PadLeft only pads, so a first field above 99 shows three digits.
        last_time_ae.text = "あと " + Mathf.FloorToInt(userStatus.RestStaminaTime / 60).ToString().PadLeft(2, '0') + ":" + (userStatus.RestStaminaTime % 60).ToString().PadLeft(2, '0');
        last_time_be.text = "あと " + Mathf.FloorToInt(userStatus.RestBattleStaminaTime / 60).ToString().PadLeft(2, '0') + ":" + (userStatus.RestBattleStaminaTime % 60).ToString().PadLeft(2, '0');

        value_ae.text = userStatus.ingame_now_stamina.ToString();
        value_ae_max.text = userStatus.max_stamina.ToString();
        // The stamina value is white normally and yellow once current stamina reaches or passes
        // the maximum. Both literals are valid HTML colours, so TryParseHtmlString succeeds.
        string colorCodeStr = "#FFFFFF";
        if (userStatus.ingame_now_stamina >= userStatus.max_stamina)
        {
            colorCodeStr = "#FFFF00"; // 黄色
        }
        Color color;
        if (ColorUtility.TryParseHtmlString(colorCodeStr, out color))
        {
            value_ae.color = color;
        }

        // These fill fractions use the maximums from the model's user_info, whereas Update uses
        // the maximums from UserStatusManager.
        float ae = (float)UserStatusManager.Instance.UserStatusModel.IngameNowStamina / (float)data.user_info.staminaMax;
        float be = (float)UserStatusManager.Instance.UserStatusModel.IngameNowBattleStamina / (float)data.user_info.battleStaminaMax;

        // txp_min is the master exp value at the current level, so the bar shows progress within
        // the level. For example, txp_min 100, expNeed 300 and exp 200 gives (200-100)/(300-100) =
        // 0.5.
        int txp_min = AW_MasterManager.MasterManager.Instanse.UserExp[data.user_info.userLevel];
        this.sliderExp.value = (data.user_info.exp - txp_min) / (float)(data.user_info.expNeed - txp_min);
        this.sliderAe.value = ae;
        this.sliderBe.value = be;

        // The excess bar shows only the part above full. For example, stamina 130 of 100 gives ae
        // = 1.3 and an excess of 0.3; any value at or below full gives 0.
        float ae_excess = ae - 1.0f;
        ae_excess = ae_excess < 0f ? 0f : ae_excess;
        this.sliderAeExcess.value = ae_excess;

        float be_excess = be - 1.0f;
        be_excess = be_excess < 0f ? 0f : be_excess;
        this.sliderBeExcess.value = be_excess;

        // The main card's large image is requested from its bundle. The sprite is assigned only in
        // the completion callback, so mainImage keeps its previous sprite until the load finishes.
        ChildrenAssetLoader info = new ChildrenAssetLoader();
        info.parentName = Utility.GetBigCardsBundlePath(data.main_card.card_masters_id);
        info.childrenName = CardPaths.BigCard(data.main_card.card_masters_id);
        info.LoadCompCallbackSprite = delegate (Sprite asset)
        {
            this.mainImage.sprite = asset;
        };
        AssetBundleManager.Instance.LoadAssetStorage(info);
        mainLevel.text = data.main_card.cardLevel.ToString();
        mainName1.text = data.main_card.name1;
        mainName2.text = data.main_card.name2;
        mainHp.text = data.main_card.hp.ToString();
        mainAtk.text = data.main_card.atk.ToString();
        mainDef.text = data.main_card.def.ToString();
        mainAgi.text = data.main_card.spd.ToString();
        mainAbility.text = string.Format("           {0}", data.main_card.ability_name);
        mainSpecialMove.text = string.Format("Lv {0}    {1}", data.main_card.skillLevel, data.main_card.skill_name);

        // Both sub card panels are hidden first; the bundle callback re-enables only the slots it
        // finds in sub_card.
        SubCard1.gameObject.SetActive(false);
        SubCard2.gameObject.SetActive(false);
        if (data.sub_card.Count> 0)
        {
            // The same loader object is reused with the shared card bundle and an empty child
            // name. The bundle callback then loads each sub card's sprite by name itself.
            info.parentName = Utility.GetBundlePath(Utility.PathList.CARD_PATH);
            info.childrenName = string.Empty;
            info.LoadCompCallbackAssetBundle = delegate (AssetBundleOperation bundle)
            {
                for(int i = 0; i< data.sub_card.Count; i++)
                {
                    Sprite sprite = bundle.LoadSprite(CardPaths.WholeCard(data.sub_card[i].card_masters_id));
                    // Slot 2 fills the first sub panel and slot 3 fills the second; entries with
                    // any other slot number are not shown.
                    if (data.sub_card[i].slotNo == 2)
                    {
                        sub1Card.sprite = sprite;
                        sub1Level.text = "Lv " + data.sub_card[i].cardLevel.ToString();
                        SubCard1.gameObject.SetActive(true);
                    }
                    else if (data.sub_card[i].slotNo == 3)
                    {
                        sub2Card.sprite = sprite;
                        sub2Level.text = "Lv " + data.sub_card[i].cardLevel.ToString();
                        SubCard2.gameObject.SetActive(true);
                    }

                    // Stops after the second entry, so at most two sub cards are processed.
                    if(i == 1)
                    {
                        break;
                    }
                }
            };
            AssetBundleManager.Instance.LoadAssetStorage(info);
        }
    }

    /// <summary>
    /// Refreshes the countdowns, stamina text, stamina colour and stamina bars every frame. Update
    /// reads only UserStatusManager, including its maximums, so it does not depend on model; the
    /// exp bar is set only in Display.
    /// </summary>
    private void Update()
    {
        var userStatus = UserStatusManager.Instance.UserStatusModel;
        last_time_ae.text = "あと " + Mathf.FloorToInt(userStatus.RestStaminaTime / 60).ToString().PadLeft(2, '0') + ":" + (userStatus.RestStaminaTime % 60).ToString().PadLeft(2, '0');
        last_time_be.text = "あと " + Mathf.FloorToInt(userStatus.RestBattleStaminaTime / 60).ToString().PadLeft(2, '0') + ":" + (userStatus.RestBattleStaminaTime % 60).ToString().PadLeft(2, '0');

        value_ae.text = userStatus.ingame_now_stamina.ToString();
        value_ae_max.text = userStatus.max_stamina.ToString();
        string colorCodeStr = "#FFFFFF";
        if (userStatus.ingame_now_stamina >= userStatus.max_stamina)
        {
            colorCodeStr = "#FFFF00"; // 黄色
        }
        Color color;
        if (ColorUtility.TryParseHtmlString(colorCodeStr, out color))
        {
            value_ae.color = color;
        }

        float ae = (float)UserStatusManager.Instance.UserStatusModel.IngameNowStamina / (float)userStatus.max_stamina;
        float be = (float)UserStatusManager.Instance.UserStatusModel.IngameNowBattleStamina / (float)userStatus.max_battle_stamina;
        this.sliderAe.value = ae;
        this.sliderBe.value = be;

        float ae_excess = ae - 1.0f;
        ae_excess = ae_excess < 0f ? 0f : ae_excess;
        this.sliderAeExcess.value = ae_excess;

        float be_excess = be - 1.0f;
        be_excess = be_excess < 0f ? 0f : be_excess;
        this.sliderBeExcess.value = be_excess;
    }

    /// <summary>
    /// 戻るボタン
    /// </summary>
    public void OnClickBackButton()
    {
        // Relies on homeToggle_ having been cached by Dispatch.
        homeToggle_.ToggleNavigateSwitchToggleFromScript(UIScene.Id.Main, null, true);
    }

    /// <summary>
    /// プロフィール変更ボタン
    /// </summary>
    public void OnClickProfileChangeButton(bool isNameChange)
    {
        UISceneManager.Instance.SetCheckpoint();

        // Defaults are for name mode. When isNameChange is false, the prefilled content, the
        // question and the title switch to the self-introduction.
        string content = model.user_info.userName;
        PopupModel.TitleLabel label = PopupModel.TitleLabel.Profile_enter_change_name;
        string question = "名前を変更しますか？\n<size=24>※個人情報や公序良俗に反する内容は記載しないでください</size>";
        if(isNameChange == false)
        {
            content = model.user_info.introductionComment;
            question = "自己紹介を変更しますか?\n<size=24>※個人情報や公序良俗に反する内容は記載しないでください</size>";
            label = PopupModel.TitleLabel.Profile_enter_change_selfDesc;
        }

        // OK passes the same isNameChange to onChangeStrings, so validation and the request know
        // which field is being edited. Cancel goes to OnCancel_.
        PopupModel property = new PopupModel(
            label,
            content,
            question,
            new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>
            {
                { PopupModel.ComponentLabel.OkBt, (controller, payload) => { onChangeStrings(isNameChange, controller, payload); } },
                { PopupModel.ComponentLabel.CancelBt, (controller, payload) => { OnCancel_(controller, payload); } },
            });

        UISceneManager.Instance.Transition(UIScene.Id.PopupInputQuestion, property,true);
    }

    /// <summary>
    /// プロフィール変更確認
    /// </summary>
    /// <param name="controller">コントローラー</param>
    /// <param name="payload">ペイロード</param>
    public void onChangeStrings(bool isNameChange, PopupController controller, PopupModel.Payload payload)
    {
        // SurrogateToSquare runs on the input before the blank check, and Trim makes
        // whitespace-only input count as blank. The surrogate check below tests the raw
        // payload.userInput, not this converted copy.
        var userInput = payload.userInput;
        userInput = Utility.SurrogateToSquare(userInput);
        if(string.IsNullOrEmpty(userInput.Trim()) || userInput.Length == 0)
        {
            var label_txt = string.Empty;
            if (isNameChange == true){
                label_txt = ERR_BLANK_NAME;
            }
            else
            {
                label_txt = ERR_BLANK_PROF;
            }
            // Blank input shows a message popup whose OK only goes back; no request is sent.
            UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessage, new PopupModel(
                PopupModel.TitleLabel.Profile_enter_change_blankOrOut,
                label_txt,
                string.Empty,
                new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>
                {
                    { PopupModel.ComponentLabel.OkBt, (con, pay) => { UISceneManager.Instance.Back(); } },
                }
                ));
        }
        else if (Utility.IsSurrogate(payload.userInput))
        {
            // Shown when IsSurrogate reports the raw input; no request is sent.
            UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessage, new PopupModel(
                PopupModel.TitleLabel.Profile_enter_change_blankOrOut,
                "無効な文字を検出しました",
                string.Empty,
                new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>
                {
                    { PopupModel.ComponentLabel.OkBt, (con, pay) => { UISceneManager.Instance.Back(); } },
                }
                ));
        }
        else
        {
            // Only input that passed both checks reaches the server request.
            StartCoroutine(RequestProfileChange(isNameChange, controller, payload));
        }
    }

    /// <summary>
    /// プロフィール変更リクエスト
    /// </summary>
    /// <param name="controller">コントローラー</param>
    /// <param name="payload">ペイロード</param>
    /// <returns>IEnumerator</returns>
    public IEnumerator RequestProfileChange(bool isNameChange, PopupController controller, PopupModel.Payload payload)
    {
        // load_flg stays false while the request runs. It is set back to true on the success and
        // rejection paths but not on the update, takeover or maintenance paths.
        model.load_flg = false;
        loadId.Clear();

        int id = -1;
        int userId = UserLoginManager.Instance.UserId;
        string uuId = UserLoginManager.Instance.UUid;
        QuavoVio.APIManager.Instance.init(false);

        Dictionary<string, string> postData;
        if (isNameChange == true){
            // The change call always carries both fields. The field not being edited is taken from
            // the text currently on screen.
            postData = AW_API_PostCreate.PostCreate.PostProfileChange(
                userId,
                uuId,
                payload.userInput,
                this.description.text);
        }
        else {
            postData = AW_API_PostCreate.PostCreate.PostProfileChange(
                userId,
                uuId,
                this.userName.text,
                payload.userInput);
        }
        
        // CallStack queues the call and returns its id, which is stored so isErr and getData can
        // find this result. CallRun starts the queue, and the loop yields one frame at a time
        // until isFinish reports completion.
        id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.PROFILE_CHANGE, postData, null);
        loadId.Add((int)loadApi.userProfile, id);

        QuavoVio.APIManager.Instance.CallRun(null);

        while (QuavoVio.APIManager.Instance.isFinish() == false)
        {
            yield return null;
        }

        model.err = 0;
        var apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.userProfile]);
        model.err = apiErr;

        // The checks run in order: master update, then a takeover id that differs from the API's,
        // then success, then error 99, then any other error. An earlier branch wins even when
        // apiErr is 0.
        if (AW_MasterManager.MasterManager.Instanse.needUpdate == true && AW_MasterManager.MasterManager.Instanse.isUpdatePopup)
        {
            GameUtils.showUpdate();
        }
        else if (UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str)
        {
            GameUtils.TakeOverUpdate();
        }
        else if (apiErr == 0)
        {
            // The name and comment returned in user_status are written to both the model and the
            // screen, so the display shows the server's values rather than the raw input.
            Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.userProfile]);
            Dictionary<string, object> userStatus = (Dictionary<string, object>)data["user_status"];

            string username = (string)userStatus["name"];
            string introductioncomment = (string)userStatus["introduction_comment"];

            model.user_info.userName = username;
            userName.text = username;
            model.user_info.introductionComment = introductioncomment;
            description.text = introductioncomment;
            if (isNameChange == true) {
                // Only a name change is pushed into UserStatusManager; the comment is kept only in
                // the model and the screen.
                UserStatusManager.Instance.UserStatusModel.Name =  model.user_info.userName;
            }

            // The input text is cleared and the input popup closed before the result popup opens.
            controller.CleanText();
            UISceneManager.Instance.Back();

            // In name mode the message quotes the new name inside 『』; in self-introduction mode it
            // becomes a fixed sentence.
            string message = string.Format("『{0}』\n\nに変更しました。", username);
            PopupModel.TitleLabel label = PopupModel.TitleLabel.Profile_enter_change_name;
            string question = string.Empty;

            if(isNameChange == false)
            {
                message = "自己紹介を変更しました。";
                label = PopupModel.TitleLabel.Profile_enter_change_selfDesc;
            }

            PopupModel modelData = new PopupModel(
                label,
                message,
                question,
                new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>
                {
                    { PopupModel.ComponentLabel.OkBt, (c, p) => { UISceneManager.Instance.Back(); } },
                });

            UISceneManager.Instance.Transition(UIScene.Id.PopupMessage, modelData);

            model.load_flg = true;
            yield break;
        }
        else if (model.getErr() == 99) {
            GameUtils.Maintenance();
        }
        else
        {
            // Any other server error clears the input, closes the input popup and shows a
            // rejection message for the edited field.
            controller.CleanText();
            model.err = apiErr;
            model.load_flg = true;

            UISceneManager.Instance.Back();

            string message = "名前として使用できませんでした。\nもういちど入力してください。";
            if (isNameChange == false)
            {
                message = "自己紹介として使用できませんでした。\nもういちど入力してください。";
            }
            PopupModel modelData = new PopupModel(
                PopupModel.TitleLabel.Profile_enter_change_blankOrOut,
                message,
                string.Empty,
                new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>
                {
                    { PopupModel.ComponentLabel.OkBt, (controller1, payload1) => {
                        // エラー戻り
                        model.err = 0;
                        // On OK, the error is reset, the popup closed and the Profile screen
                        // re-entered with a null model. The input popup is then reopened in the
                        // same mode so the player can try again.
                        UISceneManager.Instance.Back();
                        UISceneManager.Instance.LocalTransition(UIScene.Id.Profile, null);
                        // 戻りのあと入力処理
                        OnClickProfileChangeButton(isNameChange);
                    }},
                });

            UISceneManager.Instance.Transition(UIScene.Id.PopupMessage, modelData);
            yield break;
        }
    }

    /// <summary>
    /// Cancel clears the typed text and closes the input popup without sending anything.
    /// </summary>
    private void OnCancel_(PopupController controller, PopupModel.Payload payload)
    {
        controller.CleanText();
        UISceneManager.Instance.Back();
    }

    /// <summary>
    /// Keys for loadId; this screen sends only one request.
    /// </summary>
    private enum loadApi
    {
        userProfile = 0,
    }

}
