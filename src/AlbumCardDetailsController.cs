/*
 * Shows an album card's details and its scenario missions, animating mission tags sliding in and
 * out and the card image growing and shrinking, with DeltaTimer values applied each frame in
 * Update. Tapping the tag of a cleared mission asks for confirmation. OK runs ResultApiRequest to
 * look up the opening and ending scenario file names, and CallBackLoadFinish then loads those
 * scenario assets and opens the Scenario scene. The movement flags block new animations until the
 * running one ends, and each finished animation flips its matching state flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

using QuavoVio;
using static QuavoVio.APIDefine;
using AW_API_PostCreate;

using ELMERIA.Util;

public class AlbumCardDetailsController : Controller<AlbumCardDetailsModel>
{
    /// <summary>
    /// True while the card is shown at the enlarged size; it flips only when a scale animation
    /// ends.
    /// </summary>
    private bool        is_big;
    /// <summary>
    /// True while the mission tags are in view; it flips when a tag slide ends and is reset to
    /// false by Dispatch.
    /// </summary>
    private bool        is_scenario_tag;
    private bool        is_scenario_tag_move;
    private bool        is_card_scale_move;

    public AlbumCardDetailsView view;

    /// <summary>
    /// Model from the last Dispatch; Update and the click handlers read its mission list.
    /// </summary>
    private AlbumCardDetailsModel   temp_model;

    private int     err;
    private bool    load_flg;

    public GameObject ConfPopup;
    public Text       ConfText;

    private DeltaTimer  tag_timer   = new DeltaTimer();
    private DeltaTimer  card_w_timer    = new DeltaTimer();
    private DeltaTimer  card_h_timer    = new DeltaTimer();
    private DeltaTimer  card_y_timer    = new DeltaTimer();

    /// <summary>
    /// Maps loadApi keys to API request ids for the scenario-name requests; only requests actually
    /// queued get an entry.
    /// </summary>
    Dictionary<int, int> loadId = new Dictionary<int, int>();

    /// <summary>
    /// Filled by ResultApiRequest; a name stays empty when the mission has no such scenario.
    /// </summary>
    public string   opening_scenario_name = string.Empty;
    public string   ending_scenario_name = string.Empty;

    /// <summary>
    /// Index into mission_list of the tag confirmed in the popup, later read by ResultApiRequest.
    /// </summary>
    int select_index = -1;

    public AlbumCardDetailsController()
    {
        this.is_scenario_tag = true;
    }
    
    public override void Dispatch(AlbumCardDetailsModel data)
    {
        this.temp_model = data;

        this.view.Display(data);

        // シナリオタグすべてを画面外に戻してから起動中CVタグ状態取得
        this.tag_timer.Set(-8f, 0f, 0.3f, false);
        // Zero-length, non-running card timers, so Update has nothing to apply until OnTapCard.
        this.card_w_timer.Set(0, 0, 0f, false);
        this.card_h_timer.Set(0, 0, 0f, false);
        this.card_y_timer.Set(0, 0, 0f, false);
        this.is_scenario_tag_move = false;
        this.is_scenario_tag = false;

        // Hides every strip, then shows one per mission at the off-screen x, so the tags start
        // hidden to match is_scenario_tag being false.
        for(int i = 0; i < this.view.GrayStrip.Length; i++)
            this.view.GrayStrip[i].gameObject.SetActive(false);

        for(int i = 0; i < data.mission_list.Count; i++)
        {
            this.view.GrayStrip[i].gameObject.SetActive(true);
            this.view.GrayStrip[i].gameObject.transform.position = new Vector3(this.view.out_position.transform.position.x, this.view.GrayStrip[i].transform.position.y ,this.view.GrayStrip[i].transform.position.z);
        }

        this.is_big = false;
        this.ConfPopup.SetActive(false);
    }

    /// <summary>
    /// Advances the timers each frame. Tag strips take only their x from tag_timer, and the card
    /// image takes its y, width and height from the three card timers. The end of the card
    /// animation is read from the width timer, which has the same 0.3 s duration as the other two.
    /// </summary>
    void Update()
    {
        this.tag_timer.Update(Time.deltaTime);
        if(this.is_scenario_tag_move)
        {
            for(int i = 0; i < this.temp_model.mission_list.Count; i++)
                this.view.GrayStrip[i].gameObject.transform.position = new Vector3(this.tag_timer.GetCurrentValue(), this.view.GrayStrip[i].transform.position.y ,this.view.GrayStrip[i].transform.position.z);
        }

        if(this.is_scenario_tag_move && this.tag_timer.IsEnd())
        {
            this.is_scenario_tag_move = false;
            this.is_scenario_tag = !this.is_scenario_tag;
        }

        this.card_w_timer.Update(Time.deltaTime);
        this.card_h_timer.Update(Time.deltaTime);
        this.card_y_timer.Update(Time.deltaTime);
        if(this.is_card_scale_move)
        {
            this.view.CardImage.rectTransform.position = new Vector3(this.view.CardImage.transform.position.x, this.card_y_timer.GetCurrentValue() ,this.view.CardImage.transform.position.z);
            this.view.CardImage.rectTransform.sizeDelta = new Vector2(this.card_w_timer.GetCurrentValue(), this.card_h_timer.GetCurrentValue());
        }

        // Once the card is back at normal size, CardBigEnd closes the enlarged state that
        // OnTapCard opened with CardBigStart.
        if(this.is_card_scale_move && this.card_w_timer.IsEnd())
        {
            this.is_card_scale_move = false;
            this.is_big = !this.is_big;

            /* 収まったら戻す */
            if(!this.is_big)
                this.view.CardBigEnd();
        }
    }

    /// <summary>
    /// A mission whose id is in charMissionClearId counts as cleared and opens the confirmation
    /// popup with its name; any other mission sends the player to main quest selection with
    /// argument "1".
    /// </summary>
    public void OnClickScenarioTag(int index)
    {
        if(this.temp_model.charMissionClearId.ContainsKey(this.temp_model.mission_list[index].id))
        {
            this.select_index = index;
            this.ConfText.text = this.temp_model.mission_list[index].name;
            this.ConfPopup.SetActive(true);
        }
        else
        {
            UISceneManager.Instance.Transition(UIScene.Id.MainQuestSelection, null, true, "1");
        }
    }

    /// <summary>
    /// Runs IndexClearFunc before leaving, then goes back, clears the checkpoint and removes every
    /// OnTransitionEnd listener.
    /// </summary>
    public void OnClickBackButton()
    {
        /* api発行時に選択したくごいんでっくすを削除 */
        OnBackClearIndex();
        
        UISceneManager.Instance.Back(true);
        
        UISceneManager.Instance.ClearCheckpoint();
        UISceneManager.Instance.OnTransitionEnd.RemoveAllListeners();        
    }

    public void OnClickOkButton()
    {
        this.ConfPopup.SetActive(false);
        CallbackEndTransition();
    }

    public void OnClickCancelButton()
    {
        this.ConfPopup.SetActive(false);
    }

    /// <summary>
    /// IndexTempFunc runs before the requests start. The coroutine runs on UISceneManager, so its
    /// lifetime is tied to that object rather than to this controller.
    /// </summary>
    private void CallbackEndTransition()
    {
        if(this.temp_model.IndexTempFunc != null)
        {
            this.temp_model.IndexTempFunc();
        }

        // データ一括取得
        UISceneManager.Instance.StartCoroutine(this.ResultApiRequest(CallBackLoadFinish));
    }

    /// <summary>
    /// Queues one USER_ALBUM_ADV_NAME request for each non-zero scenario id of the selected
    /// mission, runs them together and waits. The opening result is read first, and an error there
    /// stops before the ending result is read. With neither id set, nothing is queued, api_err
    /// stays 0 and both names stay empty. StartConnect here is matched by EndConnect in
    /// CallBackLoadFinish.
    /// </summary>
    private IEnumerator ResultApiRequest(Action callback = null)
    {
        UISceneManager.Instance.StartConnect();

        load_flg = false;
        int id = -1;

        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        APIManager.Instance.init(false);
        // Cleared on each run so keys from an earlier selection are neither added twice nor read
        // again.
        loadId.Clear();
        opening_scenario_name = ending_scenario_name = string.Empty;

        // シナリオ取得
        int index = 0;
        index = this.temp_model.mission_list[this.select_index].opening_scenario_masters_id;
        // 存在する場合のみAPIを飛ばす
        if(index != 0)
        {
            // （ album adv名 ）
            Dictionary<string, string> postData = PostCreate.PostAlbumAdvName(user_id, uuid, PostCreate.ScenarioType.Character, PostCreate.ScenarioFlg.Opening, index, PostCreate.EventFlg.NotEvent);
            id = APIManager.Instance.CallStack(API_IDS.USER_ALBUM_ADV_NAME, postData);
            loadId.Add((int)loadApi.opening_scenario_info, id);
        }
        index = this.temp_model.mission_list[this.select_index].ending_scenario_masters_id;
        // 存在する場合のみAPIを飛ばす
        if(index != 0)
        {
            Dictionary<string, string> postData = PostCreate.PostAlbumAdvName(user_id, uuid, PostCreate.ScenarioType.Character, PostCreate.ScenarioFlg.Ending, index, PostCreate.EventFlg.NotEvent);
            id = APIManager.Instance.CallStack(API_IDS.USER_ALBUM_ADV_NAME, postData);
            loadId.Add((int)loadApi.ending_scenario_info, id);
        }
        // Run前に全処理をStackしておく
        APIManager.Instance.CallRun(null, true, true);

        // Api通信が終わるまで待つ
        while(!APIManager.Instance.isFinish()){ yield return null; }
        err = 0;

        int api_err = 0;

        if(loadId.ContainsKey((int)loadApi.opening_scenario_info))
        {
            api_err = APIManager.Instance.isErr(loadId[(int)loadApi.opening_scenario_info]);
            if(api_err == 0){
                Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.opening_scenario_info]);
                this.opening_scenario_name = (string)data["scenario_file_name"];
            }
            else
            {
                load_flg = true;
                err = api_err;
                if(callback != null)
                    callback();
                yield break;
            }
        }
        if(loadId.ContainsKey((int)loadApi.ending_scenario_info))
        {
            api_err = APIManager.Instance.isErr(loadId[(int)loadApi.ending_scenario_info]);
            if(api_err == 0){
                Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.ending_scenario_info]);
                this.ending_scenario_name = (string)data["scenario_file_name"];
            }
            else
            {
                load_flg = true;
                err = api_err;
                if(callback != null)
                    callback();
                yield break;
            }
        }

        // On success this is the last code read, which is 0.
        load_flg = true;
        err = api_err;

        if(callback != null)
            callback();
    }

    /// <summary>
    /// Checks run in the same order as the other API callbacks: master-data update, takeover
    /// mismatch, then err 0 loads the scenarios, 99 means maintenance and any other value shows an
    /// error dialog.
    /// </summary>
    private void CallBackLoadFinish()
    {
        // 通信中くるくる非表示
        UISceneManager.Instance.EndConnect();
        // マスターｓデータ更新がかかっている場合は更新後にTopにとぶようにする
        if (AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup) {
            GameUtils.showUpdate();
            // データ引き継ぎチェック
        } else if (UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != APIManager.Instance.takeover_id_str) {
            GameUtils.TakeOverUpdate();
            // エラー無
        }else if(this.err == 0){

            BattleLoadModel model = new BattleLoadModel();
            model.scenario_model = new ScenarioModel();

            AssetBundles.ChildrenAssetLoader loader = new AssetBundles.ChildrenAssetLoader();

            // The bundle path depends on the loading mode: for a name X the parent is "adv/ADV_X"
            // when LoadingDataResources is set, otherwise "ADV_X"; the child name is X itself.
            if (AssetBundles.AssetBundleManager.LoadingDataResources) {
                loader.parentName = "adv/ADV_" + this.opening_scenario_name;
            } else {
                loader.parentName = "ADV_" + this.opening_scenario_name;
            }

            loader.childrenName = this.opening_scenario_name;
            // ロードが完了し次第、呼び出されるコールバック
            loader.LoadCompCallbackAsset = (asset)=>{
                model.scenario_model.source = asset as TextAsset; // オープニングシナリオをセット
            };
            AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader);


            // A new loader is used for the ending scenario so its names and callback stay separate
            // from the opening loader.
            loader = new AssetBundles.ChildrenAssetLoader();

            if (AssetBundles.AssetBundleManager.LoadingDataResources) {
                loader.parentName = "adv/ADV_" + this.ending_scenario_name;
            } else {
                loader.parentName = "ADV_" + this.ending_scenario_name;
            }

            loader.childrenName = this.ending_scenario_name;
            // ロードが完了し次第、呼び出されるコールバック
            loader.LoadCompCallbackAsset = (asset)=>{
                model.scenario_model.end_source = asset as TextAsset; // エンディングシナリオをセット
            };
            AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader);

            // If at this point only the ending text is set, it is moved into source so the
            // scenario scene has a first script to play.
            if(model.scenario_model.source == null && model.scenario_model.end_source != null)
            {
                model.scenario_model.source = model.scenario_model.end_source;
                model.scenario_model.end_source = null;
            }

            UISceneManager.Instance.LocalTransition(UIScene.Id.Scenario, model, true, string.Empty);
        }
        // メンテナンス
        else if(this.err == 99){
            GameUtils.Maintenance();
        }
        // エラー発生
        else{

            GameUtils.Error(this.err);
        }
    }

    /// <summary>
    /// Ignored while a slide is running. The timer runs from the strip's current x to out_position
    /// when the tags are shown, or to in_position when they are hidden; Update applies it and flips
    /// is_scenario_tag when it ends.
    /// </summary>
    public void OnClickScenarioButton()
    {
        if(this.is_scenario_tag_move)
            return;

        if(this.is_scenario_tag)
        {
            for(int i = 0; i < this.temp_model.mission_list.Count; i++)
                this.tag_timer.Set(this.view.GrayStrip[i].transform.position.x, this.view.out_position.transform.position.x ,0.3f, true);

        }
        else
        {
            for(int i = 0; i < this.temp_model.mission_list.Count; i++)
                this.tag_timer.Set(this.view.GrayStrip[i].transform.position.x, this.view.in_position.transform.position.x ,0.3f, true);
        }

        this.is_scenario_tag_move = true;
    }

    /// <summary>
    /// Ignored while scaling. Enlarging targets big_card_position and calls CardBigStart first;
    /// shrinking targets normal_card_position, and Update calls CardBigEnd once it finishes.
    /// </summary>
    public void OnTapCard()
    {
        if(this.is_card_scale_move)
            return;

        if(this.is_big)
        {
            this.card_w_timer.Set(this.view.CardImage.rectTransform.sizeDelta.x, this.view.normal_card_position.rectTransform.sizeDelta.x, 0.3f, true);
            this.card_h_timer.Set(this.view.CardImage.rectTransform.sizeDelta.y, this.view.normal_card_position.rectTransform.sizeDelta.y, 0.3f, true);
            this.card_y_timer.Set(this.view.CardImage.rectTransform.position.y,  this.view.normal_card_position.rectTransform.position.y,  0.3f, true);
        }
        else
        {
            this.card_w_timer.Set(this.view.CardImage.rectTransform.sizeDelta.x, this.view.big_card_position.rectTransform.sizeDelta.x, 0.3f, true);
            this.card_h_timer.Set(this.view.CardImage.rectTransform.sizeDelta.y, this.view.big_card_position.rectTransform.sizeDelta.y, 0.3f, true);
            this.card_y_timer.Set(this.view.CardImage.rectTransform.position.y,  this.view.big_card_position.rectTransform.position.y,  0.3f, true);

            this.view.CardBigStart();
        }

        this.is_card_scale_move = true;
    }

    /// <summary>
    /// Calls the model's IndexClearFunc only if one was set.
    /// </summary>
    public void OnBackClearIndex()
    {
        if(this.temp_model.IndexClearFunc != null)
        {
            this.temp_model.IndexClearFunc();
        }
    }

    /// <summary>
    /// Keys into loadId: opening is 0 and ending is 1.
    /// </summary>
    enum loadApi
    {
        opening_scenario_info = 0,
        ending_scenario_info,
    }
}
