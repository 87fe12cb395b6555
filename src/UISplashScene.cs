/*
 * Runs the splash screen: Load shows the app version and the user ID, then either walks a
 * first-launch chain of popups or goes straight to StartTransition. RequestScene checks the
 * endpoint and then calls ConnectCheckComplete, which prepares asset bundles and the local master
 * DB version. If a UUid exists, ConnectCheckComplete first runs ApiRequest, which batches a
 * version update and a client version query, waits for both, and may queue a store-update popup.
 * The end of loading is marked by setting LoadCompleteFlag. Popup handlers pass control to each
 * other through UISceneManager's OnScenePushEnd and OnTransitionEnd events, so listeners are added
 * before the Back or push that fires them.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using Audio;
using GameFramework.ExceptionHandling;
using Cute;
using UnityEngine.Assertions;
using AW_MasterManager;
using AW_MasterMissionManager;
using AW_SaveLoadManager;
using GP.Metrics;
using ELMERIA.Util;
using GP.Web.Request.JsonRequest;
using GP.Web.Response.JsonClasses;
using QuavoVio;
using AssetBundles;
using Prime31;

// スプラッシュページ
// 素材ロード入り
public class UISplashScene : UIScene
{
	public Image                    img;
    /// <summary>
    /// Shown and hidden together with user_id; it is hidden for unregistered users and again by
    /// ClearUserIdText.
    /// </summary>
    public Image                     user_id_text;
    public Text user_id;
    public Text app_version;
    [SerializeField]
    public float riseTime;
    [SerializeField]
    public Button StartButton;
    [SerializeField]
    public Text end_point;
    /// <summary>
    /// Holds the last nonzero API error code found by ApiRequest; it is reset to 0 before the
    /// results are read, and the app version result wins if both calls fail.
    /// </summary>
    private int err = 0;
    //StartButton
    private ELMERIA.Util.DeltaTimer start_timer = new ELMERIA.Util.DeltaTimer();
    
    /// <summary>
    /// Starts true and is set back to true on every OnEnable; while it is false, StartTransition
    /// returns without doing anything.
    /// </summary>
    private bool isTransition_ = true;

    [SerializeField]
    public Image image_overlay;

    [SerializeField]
    public SplashAnim splash_anim;

    public bool IsTransition
    {
        set
        {
            isTransition_ = value;
        }
        get
        {
            return isTransition_;
        }
    }


    // 通信ID管理
    private enum loadApi
    {
        update_version,
        app_version,
        takeover_info,
    }
    /// <summary>
    /// Maps a loadApi key to the ID returned by CallStack; it is cleared at the start of each
    /// ApiRequest so that Add does not throw on a repeated key.
    /// </summary>
    private Dictionary<int, int> loadId = new Dictionary<int, int>();

    /// <summary>
    /// Carries the data needed to resume a mission, filled from server dictionaries; RaidInit and
    /// LegionInit add event-specific fields on top of init.
    /// </summary>
    public class MissionTemporaryData : Model
    {
        public bool is_resume_battle;
        public int mission_type_masters_id;
        public int mission_masters_id;
        public int current_wave_no;
        public string return_information_blob;
        public int event_raid_boss_summaries_id;
        public int event_team_masters_id;
        public int target_user_masters_id;
        public int event_team_extra_deck_masters_group_id;
        public int event_team_extra_legion_masters_id;

        /// <summary>
        /// Sets every field back to zero, false or an empty blob, so no data from an earlier
        /// mission stays behind.
        /// </summary>
        public void Clear()
        {
            is_resume_battle = false;
            mission_type_masters_id = 0;
            mission_masters_id = 0;
            current_wave_no = 0;
            return_information_blob = string.Empty;
            event_raid_boss_summaries_id = 0;
            event_team_masters_id = 0;
            target_user_masters_id = 0;
            event_team_extra_deck_masters_group_id = 0;
            event_team_extra_legion_masters_id = 0;
        }

        /// <summary>
        /// Each key must be present, or the indexer throws; Convert.ToInt32 accepts any numeric
        /// boxed type, such as long or double from a JSON parser. is_resume_battle is left
        /// unchanged here.
        /// </summary>
        public override void init(Dictionary<string, object> data)
        {
            mission_type_masters_id = Convert.ToInt32(data["mission_type_masters_id"]);
            mission_masters_id = Convert.ToInt32(data["mission_masters_id"]);
            current_wave_no = Convert.ToInt32(data["current_wave_no"]);
            return_information_blob = (string)data["return_information_blob"];

        }
        public void RaidInit(Dictionary<string, object> data)
        {
            event_raid_boss_summaries_id = Convert.ToInt32(data["event_raid_boss_summaries_id"]);
            // A zero ID means no raid is in progress, so the blob keeps whatever value init or
            // Clear gave it.
            if (event_raid_boss_summaries_id != 0)
            {
                return_information_blob = (string)data["return_information_blob"];
            }
        }
        public void LegionInit(Dictionary<string, object> data)
        {
            event_team_masters_id = Convert.ToInt32( data["event_team_masters_id"] );
            // Only a nonzero team ID reads the remaining keys; with zero they are not needed and
            // keep their earlier values.
            if (event_team_masters_id != 0)
            {
                target_user_masters_id = Convert.ToInt32(data["target_user_masters_id"]);
                return_information_blob = (string)data["return_information_blob"];
                event_team_extra_deck_masters_group_id = Convert.ToInt32(data["event_team_extra_deck_masters_group_id"]);
                event_team_extra_legion_masters_id = Convert.ToInt32(data["event_team_extra_legion_masters_id"]);
            }
        }
    }

    // マスター管理
    private class ClientVersionMaster
    {
        private const string KEY_VERSION = "version";
        private const string KEY_URL = "url";
        private const string KEY_MESSAGE = "message";
        private const string KEY_PRIMARY_FLAG = "primary_flag";
        private const string KEY_DESCRIPTION = "description";
        public string Version { get; private set; }
        public string Url { get; private set; }
        public string Message { get; private set; }
        public int PrimaryFlag { get; private set; }
        public string Description { get; private set; }

        /// <summary>
        /// All five keys are required; a missing key throws, and a null value fails at ToString.
        /// </summary>
        public ClientVersionMaster(Dictionary<string, object> data)
        {
            Version = data[KEY_VERSION].ToString();
            Url = data[KEY_URL].ToString();
            Message = data[KEY_MESSAGE].ToString();
            PrimaryFlag = Convert.ToInt32(data[KEY_PRIMARY_FLAG]);
            Description = data[KEY_DESCRIPTION].ToString();
            
        }
    }


    private void Awake()
    {
    }
    
    /// <summary>
    /// Runs on each enable: it hides the navigation UI and resets both flags, so a re-shown splash
    /// starts with transition allowed and loading not complete.
    /// </summary>
    private void OnEnable()
    {

        if (UISceneManager.Instance != null) UISceneManager.Instance.NavigationUI(false);
        isTransition_ = true;
        LoadCompleteFlag = false;
        
        
    }
    
    public override void Load(IModel data)
    {
        //ロゴ読み込みのため削除
        Resources.UnloadUnusedAssets();
        // Applies the stored volume settings before any BGM or logo voice is played.
        Audio.SimpleAudioPlayer.Instance.ConfigVolume();
        
        // The same literal is sent with the server version check in ApiRequest, so the two should
        // be changed together.
        app_version.text = "1.0.8";
        if (!UserLoginManager.Instance.IsUserRegistered())
        {

            user_id_text.gameObject.SetActive(false);
            user_id.gameObject.SetActive(false);

        }
        else
        {

            user_id_text.gameObject.SetActive(true);
            user_id.gameObject.SetActive(true);
            // Pads to seven digits, for example 1234 becomes "0001234"; longer IDs are shown in
            // full, not cut.
            user_id.text = UserLoginManager.Instance.getUserID().ToString().PadLeft(7, '0');

        }
        end_point.gameObject.SetActive(false);

        
        // Start_Up is set true the first time, so the attention popup is wired up only once per
        // run; later loads of this scene go straight to StartTransition.
        if(UserLoginManager.Instance.Start_Up == false)
		{
			UserLoginManager.Instance.Start_Up = true;

            // The first attention popup waits until this scene's push has finished before it
            // opens.
            UISceneManager.Instance.OnScenePushEnd.AddListener(this.OnTransitionFirstAttention);
            start_timer.Set(0f, 1f, 0.5f);
    		}
		else
		{
			StartTransition();
		}
        
    }

	/// <summary>
	/// Waits one frame and then plays the title BGM; StartTransition runs it on UISceneManager.
	/// </summary>
	public IEnumerator PlayBgm()
	{
		yield return null;
		SystemBgmAudioHandler.Instance.PlayBgm (SystemBgmAudioHandler.Sfx.TITLE);
	}

    void Update()
    {
        // Advances the timer by the frame's delta time, so the EndConnect interval follows real
        // time.
        start_timer.Update(Time.deltaTime);
        //StartButton
        if (start_timer.IsEnd())
        {
            UISceneManager.Instance.EndConnect();
            start_timer.Set(0f, 1f, 0.5f);
        }
    }
    
    
    /// <summary>
    /// RemoveAllListeners clears every OnScenePushEnd subscriber, including this one, so the popup
    /// opens once. On OK, an empty FirstStartUp sends the user to the policy confirmation;
    /// otherwise the popup closes and the transition starts.
    /// </summary>
    public void OnTransitionFirstAttention(UIScene s)
    {
        UISceneManager.Instance.OnScenePushEnd.RemoveAllListeners();
        UISceneManager.Instance.SetCheckpoint();
        UISceneManager.Instance.LocalTransition(UIScene.Id.PopupFirstAttention,
           new PopupModel(
            PopupModel.TitleLabel.STANDARD,
            string.Empty,
            " ",
             new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>()
             {
                 {
                PopupModel.ComponentLabel.OkBt,
                 (controller, payload) =>
                 {                      
                     if(UserLoginManager.Instance.FirstStartUp == string.Empty)
                     {
                         // The listener is added before Back, so the transition end that Back
                         // causes opens the policy confirmation.
                         UISceneManager.Instance.OnTransitionEnd.AddListener(this.OnTransitionFirstPolicyConf);
                         UISceneManager.Instance.Back(true);
                     }
                     else
                     {
                         UISceneManager.Instance.Back(true);
                         
                         StartTransition();
                     }
                 }
                }
                 
             }), true);
        // Starts a connect indicator while the popup opens; the timer below is reset so that
        // Update later calls EndConnect.
        UISceneManager.Instance.StartConnect(0.5f);
        start_timer.Set(0f, 1f, 0.5f, true);
        
    }
    
    
    /// <summary>
    /// On OK, FirstStartUp is set to "1", so on later launches the attention popup's OK starts the
    /// transition directly. Cancel opens the policy text, and closing that returns here, so the
    /// loop ends only on OK.
    /// </summary>
    public void OnTransitionFirstPolicyConf(UIScene s)
    {
        UISceneManager.Instance.OnTransitionEnd.RemoveAllListeners();
        UISceneManager.Instance.LocalTransition(UIScene.Id.PopupFirstPolicyConf,
        new PopupModel(
           PopupModel.TitleLabel.STANDARD,
            string.Empty,
            " ",
            new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>()
             {
               {
                   PopupModel.ComponentLabel.OkBt,
                   (controller, payload) =>
                   {
                       
                       UserLoginManager.Instance.FirstStartUp = "1";
                       UISceneManager.Instance.Back(true);
                       
                       StartTransition();
                   }
               },
               {
                   PopupModel.ComponentLabel.CancelBt,
                   (controller, payload) =>
                   {

                       UISceneManager.Instance.OnTransitionEnd.AddListener(this.OnTransitionPolicy);
                       UISceneManager.Instance.Back(true);

                   }
               }
           }), true);
    }
    /// <summary>
    /// Shows the use-policy text; its close button adds a listener before Back, so the confirmation
    /// popup opens again.
    /// </summary>
    public void OnTransitionPolicy(UIScene s)
    {
        UISceneManager.Instance.OnTransitionEnd.RemoveAllListeners();
        UISceneManager.Instance.LocalTransition(UIScene.Id.PopupUsePolicy,
        new PopupModel(
           PopupModel.TitleLabel.STANDARD,
           string.Empty,
            " ",
             new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>()
             {
                 {
                PopupModel.ComponentLabel.CloseBt,
                 (controller, payload) =>
                 {                     
                         UISceneManager.Instance.OnTransitionEnd.AddListener(this.OnTransitionFirstPolicyConf);
                         UISceneManager.Instance.Back(true);
                 }
                 }
             }), true);
        
    }
    
    public override void RequestScene(IModel data)
    {
        // 暗号化ファイルがなければ生成する
        APIManager.Instance.checkEnctyptionFile();

        // Runs on UISceneManager instead of this scene; ConnectCheckComplete is called when the
        // endpoint check is done.
        UISceneManager.Instance.StartCoroutine(APIManager.Instance.CheckEndPoint(ConnectCheckComplete));
    }
    


    /// <summary>
    /// Initializes asset bundles and loads the stored DB version before any API call. An empty UUid
    /// means there is no registered user, so the requests are skipped and loading ends at once.
    /// </summary>
    public void ConnectCheckComplete()
    {
        //ロード時にAB初期化
        AssetBundleManager.Instance.Init();
        
        MasterManager.Instanse.loadLocal(SaveLoadManager.saveList.MST_DBVERSION);

        if (UserLoginManager.Instance.UUid != string.Empty)
        {
            UISceneManager.Instance.StartCoroutine(ApiRequest(OnLoadComplete));
        }
        else
        {
            OnLoadComplete();
        }
    }

    // API呼び出し
    public IEnumerator ApiRequest(Action callback = null)
    {
        // Both requests are stacked first and then run as one batch; the IDs that CallStack
        // returns are kept in loadId and used afterwards with isErr and getData.
        int id = -1;
        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;
        
        APIManager.Instance.init();
        loadId.Clear();

        Dictionary<string, string> postData;
        
        // 端末のバージョンと、サーバーのバージョンチェック
        postData = AW_API_PostCreate.PostCreate.PostVersion(user_id, uuid, "1.0.8");
        id = APIManager.Instance.CallStack(global::QuavoVio.APIDefine.API_IDS.UPDATE_CLIENT_VERSION, postData);
        loadId.Add((int)loadApi.update_version, id);
        
        // アプリバージョン取得
        postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
        id = APIManager.Instance.CallStack(global::QuavoVio.APIDefine.API_IDS.SYS_CLIENT_VERSION, postData);
        loadId.Add((int)loadApi.app_version, id);
        
        // リクエスト実行
        APIManager.Instance.CallRun(null, true, true);
        
        // Yields once per frame until the batch reports finished; the results are only read after
        // this loop.
        while (APIManager.Instance.isFinish() == false)
        {
            yield return null;
        }
        
        

        // ========== ========== ========== ========== ==========  //
        // 結果確認

        err = 0;


        int api_err;
        

        // バージョンチェック
        api_err = APIManager.Instance.isErr(loadId[(int)loadApi.update_version]);
        // Any nonzero code from the version update is kept in err; a failure of the next call
        // overwrites it.
        if (api_err == 0)
        {
        }
        else
        {
            err = api_err;
        }
        

        // アプリバージョンチェック
        api_err = APIManager.Instance.isErr(loadId[(int)loadApi.app_version]);
        if(api_err == 0)
        {
            Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.app_version]);
            
            // The response must hold a client_version_master dictionary; ClientVersionMaster
            // throws if any of its keys are missing.
            ClientVersionMaster client_version = new ClientVersionMaster((Dictionary<string, object>)data["client_version_master"]);
            // When the check returns true, a one-time OnScenePushEnd listener is added; it shows
            // the update popup after the next scene push.
            if (MasterManager.Instanse.updateCheckClientVersion(client_version.Version))
            {
                UnityAction<UIScene> OpenStoreUrl = (scene) =>
                {
                    string market_url = string.Empty;
                    // アプリケーション更新のポップアップを表示する
                    string str = "新しいバージョンがあります。\nアップデートを行ってください。";
                    // Platforms other than these two keep the generic message and an empty URL, so
                    // OK on the popup opens nothing.
                    switch (Application.platform)
                    {
                        case RuntimePlatform.Android:
                            str = string.Format( "新しいバージョンがあります。\nGoogle Playで、\nアップデートを行ってください。" );
                            market_url = "https://play.google.com/store/apps/details?id=com.seltaria.accelworld";
                            break;
                        case RuntimePlatform.IPhonePlayer:
                            str = string.Format( "新しいバージョンがあります。\nApp Storeで、\nアップデートを行ってください。" );
                            market_url = "https://itunes.apple.com/jp/app/akuseru-warudo-endoobubasuto/id1159249519?mt=8";
                            break;
                    }
                    Debug.Log("open url = " + market_url);
                    UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessage,
                        new PopupModel(
                                PopupModel.TitleLabel.UPDATE,
                                str,
                                string.Empty,
                            new Dictionary<PopupModel.ComponentLabel, Action<PopupController, PopupModel.Payload>>()
                            {
                                {
                                    PopupModel.ComponentLabel.OkBt,
                                    (controller, payload) =>
                                    {
                                        // アプリケーションのストアへ移動させる
                                        if (market_url != string.Empty)
                                        {
                                            Application.OpenURL(market_url);
                                        }
                                    }
                                }
                            }), true);
                    // Clears all push listeners, this lambda included, so the update popup is
                    // queued only once.
                    UISceneManager.Instance.OnScenePushEnd.RemoveAllListeners();
                };
                UISceneManager.Instance.OnScenePushEnd.AddListener(OpenStoreUrl);
            }
        }
        else
        {
            err = api_err;
        }
        
        // Hands the hiding of the ID text to the splash animation, which can call it when it
        // chooses.
        splash_anim.ClearUserId = ClearUserIdText;

        // The callback is optional; ConnectCheckComplete passes OnLoadComplete.
        if (callback != null) callback();

    }

    public override void OnLoadComplete()
    {
        // Marks loading as done; OnEnable sets it back to false.
        LoadCompleteFlag = true;
    }

    public void ClearUserIdText()
    {
        user_id_text.gameObject.SetActive(false);
        user_id.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Proceeds only when IsTransition is true and CheckAndApplyScene returns true. It then fades
    /// in from black with PlayLogoVoice as the callback and starts the title BGM on UISceneManager.
    /// </summary>
    public void StartTransition()
    {
        if (IsTransition == false)
        {
            return;
        }

        if (GameSceneManager.Instance.CheckAndApplyScene())
        {
            GameSceneManager.Instance.OnFadeIn(true, GameSceneManager.FadeColor.Black, 1.0f,splash_anim.PlayLogoVoice);
			UISceneManager.Instance.StartCoroutine(this.PlayBgm());
        }
    }
}
