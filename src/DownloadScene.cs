/// <summary>
/// Runs a loading screen that fetches master tables and user state from the server, downloads asset
/// bundles, and then moves on to the main menu or resumes an interrupted battle. Load calls
/// StartFunc, which queues one request for each master table that has no usable local cache, plus
/// the profile and status requests. DownloadComplete then consumes those responses in a fixed order
/// and stops at the first error. Next, either the new database version is reported first or
/// BundleDownload starts at once; when the version loader finishes, the asset version is reported
/// and saved, and FuncTransition picks the next scene. For a resumed battle, deck and
/// ending-scenario data are fetched, the stage scene is loaded additively, and one of three
/// builders fills the battle exchange data handed to the stage's exchange manager, while Update
/// drives the progress bar and rotates tips on a timer.
/// </summary>
public class DownloadScene : UIScene {
    /// <summary>
    /// Shared by every phase: Update sets it from API progress while master data loads and from the
    /// version loader during the bundle download, and Process sets it from scene-load progress when
    /// a battle resumes.
    /// </summary>
    public UnityEngine.UI.Slider bar;
    private int loadedModels;
    /// <summary>
    /// Parsed tip strings, null until InitTips fills them; InitTips returns early once this is set,
    /// so the JSON is parsed only once per instance.
    /// </summary>
    private string[] tips;
    /// <summary>
    /// JSON source for the tips; InitTips expects a top-level object whose "tips" member is a list
    /// of strings.
    /// </summary>
    public UnityEngine.TextAsset Tips;
    public UnityEngine.UI.Text TipsText;
    /// <summary>
    /// Number of requests queued by StartFunc, read from the API manager's stack count; used as the
    /// total in the "done/total" counter and as the test that decides whether Update shows API
    /// progress.
    /// </summary>
    private int load_count;
    /// <summary>
    /// Set true once the master-data phase is over, either because nothing was queued or because
    /// DownloadComplete has begun processing responses.
    /// </summary>
    private bool dl_flg;
    /// <summary>
    /// Guards BundleDownload so the version download starts at most once per StartFunc run, and
    /// also switches Update over to the version loader's progress.
    /// </summary>
    private bool dlStart;
    public UnityEngine.UI.Text listCountText;
    /// <summary>
    /// Raised every frame while the stage scene loads for a resumed battle, with the current bar
    /// value as its argument.
    /// </summary>
    public DownloadScene.OnProcessEvent OnProcess;
    /// <summary>
    /// Reset to false just before Process starts; Process sets it true after the post-load setup,
    /// so that setup body runs once per load.
    /// </summary>
    public bool load_once;
    /// <summary>
    /// False while ApiSuspedRecovConnect is waiting for its requests and true once it has finished,
    /// whether the requests succeeded or failed.
    /// </summary>
    private bool load_flg;
    /// <summary>
    /// Request id for the item master; -1 means no request is outstanding. StartFunc stores the id
    /// returned by CallStack, and DownloadComplete resets it to -1 once the response is handled.
    /// The same rule holds for the id fields below.
    /// </summary>
    private int load_item_master_id = -1;
    private int load_exp_master_id = -1;
    private int load_constant_master_id = -1;
    private int load_card_master_id = -1;
    private int load_stage_master_id = -1;
    private int load_user_prof_id = -1;
    private int load_user_status = -1;
    /// <summary>
    /// Stays -1 when the version came from local cache; in that case DownloadComplete skips it and
    /// updateDB stays false.
    /// </summary>
    private int load_db_version = -1;
    /// <summary>
    /// Id of the UPDATE_DATABASE_VERSION request that DownloadComplete queues; CompleteUpdateDb
    /// reads its error code.
    /// </summary>
    private int update_db = -1;
    /// <summary>
    /// -1 until LoadStart sets it to 0; Update shows the version loader's progress only while this
    /// is 0 and dlStart is true.
    /// </summary>
    private int assetDownload = -1;
    /// <summary>
    /// Error code of the latest resume-phase or cancel request, with 0 meaning success;
    /// CallBackSuspendBattleStart and CancelLegionTemporaryCallBack_ branch on it after their
    /// coroutines finish.
    /// </summary>
    private int err;
    /// <summary>
    /// Handed to WWWVersionDownload; Update reads its progress and counts while it downloads, and
    /// DowanloadComp reads newBundleVersion from it when it finishes.
    /// </summary>
    private AssetBundles.StorageVersionLoader versionLoader = new AssetBundles.StorageVersionLoader();
    /// <summary>
    /// Deck built from the first entry of the deck detail response; all three exchange-data
    /// builders turn its slots into player characters.
    /// </summary>
    private DeckInfoDetailData user_deck_info;
    /// <summary>
    /// Deck number chosen in ApiSuspedRecovConnect; the raid and legion builders use it as
    /// userDeckNumber, while the normal-mission builder reads the number from recovery data
    /// instead.
    /// </summary>
    private int select_deck_no;
    /// <summary>
    /// Replaced in Load by the model passed in. Which of its ids is nonzero picks the battle kind
    /// everywhere in this class: mission_masters_id is checked first, then
    /// event_raid_boss_summaries_id, then either legion id.
    /// </summary>
    public UISplashScene.MissionTemporaryData mission_temporary_data = new UISplashScene.MissionTemporaryData();
    /// <summary>
    /// True only while Load runs StartFunc and sets up the tips. If the asset-version step
    /// completes while it is still set, FuncTransition is deferred to the scene manager's
    /// transition-end event instead of being called directly.
    /// </summary>
    private bool isOnEnable;
    /// <summary>
    /// Set only when the database version arrived from the server and was applied; DownloadComplete
    /// then posts that version back before the bundle download starts.
    /// </summary>
    private bool updateDB;
    /// <summary>
    /// Navigation button found by a fixed hierarchy path in OnEnable. When present,
    /// CallBackTranstionEnd switches to News through it; otherwise it makes a plain Transition.
    /// </summary>
    private NavigateTo homeToggle_;
    /// <summary>
    /// Seconds between tip changes, limited to 1–60 in the inspector; Start passes it to tipsTimer
    /// as the timer's length.
    /// </summary>
    [UnityEngine.RangeAttribute(1f, 60f)]
    public float tipsTime = 10f;
    /// <summary>
    /// Scenario file name taken from the album response; it stays empty when the mission has no
    /// ending scenario. DoBattleStartMain hands it to BattleConnectManager for normal missions
    /// only.
    /// </summary>
    private string ending_scenario_name = string.Empty;
    /// <summary>
    /// Armed in Start; Update advances it by frame time and resets it after each tip, so tips
    /// rotate every tipsTime seconds.
    /// </summary>
    private ELMERIA.Util.DeltaTimer tipsTimer = new ELMERIA.Util.DeltaTimer();
    /// <summary>
    /// Maps a loadApi value to the request id of the current batch. It is cleared before each
    /// batch, because Add throws on a key that is already present.
    /// </summary>
    private System.Collections.Generic.Dictionary<int, int> loadId = new System.Collections.Generic.Dictionary<int, int>();
    public override void Load(IModel data) {
        // Explicit cast: a model of another type throws InvalidCastException, while null passes
        // through and leaves mission_temporary_data null, which FuncTransition checks before
        // reading it.
        this.mission_temporary_data = (UISplashScene.MissionTemporaryData)data;
        this.isOnEnable = true;
        // StartFunc queues and starts the requests; their completion callbacks carry on the flow
        // after this method returns.
        this.StartFunc();
        this.InitTips();
        this.ShowRandomTip();
        // From here on, an asset-version completion calls FuncTransition directly instead of
        // waiting for a transition to end.
        this.isOnEnable = false;
        // StartFunc hides the counter while requests are set up; it is shown again here, so
        // Update's "done/total" text becomes visible.
        this.listCountText.enabled = true;
    }
    private void Start() {
        // Starts the tip timer with tipsTime as its length; Update calls Reset after each tip, so
        // it repeats for as long as the scene runs.
        this.tipsTimer.Set(0f, 1f, this.tipsTime, true);
    }
    /// <summary>
    /// Resets the phase flags and clears the API stack, then queues one request for each master
    /// table that loadLocal could not read. Profile and status are queued on every run. The queue
    /// then runs with DownloadComplete as its callback, or, when the stack is empty, the bundle
    /// phase starts at once.
    /// </summary>
    private void StartFunc() {
        this.dl_flg = false;
        this.updateDB = false;
        this.dlStart = false;
        this.assetDownload = -1;
        this.listCountText.enabled = false;
        QuavoVio.APIManager.Instance.init(false);
        System.Collections.Generic.Dictionary<string, string> postData;
        // `!loadLocal(...) == true` is true only when loadLocal returns false, so a request goes
        // out only for a table with no usable cache. When the cache loads, its id stays -1 and
        // DownloadComplete skips it. The five blocks below follow the same rule.
        if(!AW_MasterManager.MasterManager.Instanse.loadLocal(AW_SaveLoadManager.SaveLoadManager.saveList.MST_ITEM) == true) {
            postData = AW_API_PostCreate.PostCreate.PostUserCommon(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid);
            this.load_item_master_id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MST_ITEM_LIST, postData, null);
        } else {
            UnityEngine.Debug.Log("ItemMaster: Load from Cache!");
        }
        if(!AW_MasterManager.MasterManager.Instanse.loadLocal(AW_SaveLoadManager.SaveLoadManager.saveList.MST_EXPERIENCE) == true) {
            postData = AW_API_PostCreate.PostCreate.PostUserCommon(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid);
            this.load_exp_master_id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MST_EXPERIENCE, postData, null);
        } else {
            UnityEngine.Debug.Log("ExpMaster: Load from Cache!");
        }
        if(!AW_MasterManager.MasterManager.Instanse.loadLocal(AW_SaveLoadManager.SaveLoadManager.saveList.MST_CONSTANT) == true) {
            postData = AW_API_PostCreate.PostCreate.PostUserCommon(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid);
            this.load_constant_master_id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MST_CONSTANT, postData, null);
        } else {
            UnityEngine.Debug.Log("ConstantMaster: Load from Cache!");
        }
        if(!AW_MasterManager.MasterManager.Instanse.loadLocal(AW_SaveLoadManager.SaveLoadManager.saveList.MST_CARD) == true) {
            postData = AW_API_PostCreate.PostCreate.PostUserCommon(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid);
            this.load_card_master_id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MST_CARD, postData, null);
        } else {
            UnityEngine.Debug.Log("CardMaster: Load from Cache!");
        }
        if(!AW_MasterManager.MasterManager.Instanse.loadLocal(AW_SaveLoadManager.SaveLoadManager.saveList.MST_STAGE) == true) {
            postData = AW_API_PostCreate.PostCreate.PostUserCommon(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid);
            this.load_stage_master_id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MST_STAGE, postData, null);
        } else {
            UnityEngine.Debug.Log("StagetMaster: Load from Cache!");
        }
        if(!AW_MasterManager.MasterManager.Instanse.loadLocal(AW_SaveLoadManager.SaveLoadManager.saveList.MST_DBVERSION) == true) {
            postData = AW_API_PostCreate.PostCreate.PostUserCommon(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid);
            this.load_db_version = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.SYS_DATABASE_VERSION, postData, null);
        } else {
            UnityEngine.Debug.Log("DbVersion: Load from Cache!");
        }
        // Profile and status have no cache path, so both requests are queued on every run.
        postData = AW_API_PostCreate.PostCreate.PostUserProfile(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid, 0);
        this.load_user_prof_id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_PROFILE, postData, null);
        postData = AW_API_PostCreate.PostCreate.PostUserCommon(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid);
        this.load_user_status = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_STATUS, postData, null);
        // Snapshot of the queue length before it runs. For example, with three tables cached, six
        // requests remain and the counter reads up to "6/6".
        this.load_count = QuavoVio.APIManager.Instance.stackCount;
        if(this.load_count > 0) {
            // DownloadComplete runs when the whole batch has finished; the bar starts from empty
            // and Update then follows API progress.
            QuavoVio.APIManager.Instance.CallRun(new System.Action(this.DownloadComplete), false, true);
            this.bar.value = 0f;
        } else {
            // Nothing to wait for: the bar is full and the bundle phase starts at once.
            // DownloadComplete is skipped on this path, so isDbCheck is not set here.
            this.dl_flg = true;
            this.bar.value = 1f;
            this.BundleDownload();
        }
    }
    private void OnEnable() {
        // The button is looked up only while the cached reference is null; if it is not found, the
        // lookup runs again on the next enable.
        if(this.homeToggle_ == null) {
            UnityEngine.GameObject n = UnityEngine.GameObject.Find("_GAMEUI/Canvas/UISceneManager/Navigation bar/GameObject/Button 1");
            if(n != null) {
                this.homeToggle_ = n.GetComponent<NavigateTo>();
            }
        }
    }
    private void Update() {
        // The bundle phase takes priority over API progress once LoadStart has set assetDownload
        // to 0. The download count text is updated only while the loader reports the Download
        // condition.
        if((this.dlStart == true) && (this.assetDownload == 0)) {
            this.bar.value = this.versionLoader.downloadProgress;
            if(this.versionLoader.condition == AssetBundles.StorageVersionLoader.Condition.Download) {
                this.listCountText.text = string.Concat(this.versionLoader.downloadNow.ToString(), "/", this.versionLoader.dowaloadMax.ToString());
            }
        } else if(this.load_count > 0) {
            // The done count is progress times total, truncated by the int cast. For example,
            // Progress 0.49 with load_count 8 gives 3.92, shown as "3/8".
            float n = QuavoVio.APIManager.Instance.Progress;
            this.bar.value = n;
            this.listCountText.text = string.Concat(((int)(n * ((float)(this.load_count)))).ToString(), "/", this.load_count.ToString());
        }
        // Tip rotation runs in every phase, independent of which progress source is active.
        this.tipsTimer.Update(UnityEngine.Time.deltaTime);
        if(this.tipsTimer.IsEnd() == true) {
            this.ShowRandomTip();
            this.tipsTimer.Reset();
        }
    }
    /// <summary>
    /// Runs when StartFunc's batch finishes. Responses are read in a fixed order: item, experience,
    /// constant, card, stage, database version, profile, status. Each one feeds its MasterManager
    /// or UserStatusManager initializer. The first error stops the method: code 99 goes to
    /// GameUtils.Maintenance, any other nonzero code goes to GameUtils.Error, and later responses
    /// are left unread.
    /// </summary>
    private void DownloadComplete() {
        // Checked before any response is read: a pending update popup or a takeover id that
        // differs from the server's ends the flow here, and the bundle download does not start.
        if(AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup) {
            GameUtils.showUpdate();
            return;
        }
        if((UserLoginManager.Instance.TakeoverID != string.Empty) && (UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str)) {
            GameUtils.TakeOverUpdate();
            return;
        }
        this.dl_flg = true;
        int n = -1;
        // Each block runs only when its request was queued (id above -1), so tables that were
        // loaded from cache are skipped.
        if(this.load_item_master_id > -1) {
            n = QuavoVio.APIManager.Instance.isErr(this.load_item_master_id);
            if(n == 0) {
                System.Collections.Generic.Dictionary<string, object> response = QuavoVio.APIManager.Instance.getData(this.load_item_master_id);
                AW_MasterManager.MasterManager.Instanse.initItem(response);
                this.load_item_master_id = -1;
            } else {
                // Each failing id is reset to -1 before returning, in both the maintenance and the
                // general error paths.
                if(n == 99) {
                    GameUtils.Maintenance();
                    this.load_item_master_id = -1;
                    return;
                }
                GameUtils.Error(n);
                this.load_item_master_id = -1;
                return;
            }
        }
        if(this.load_exp_master_id > -1) {
            n = QuavoVio.APIManager.Instance.isErr(this.load_exp_master_id);
            if(n == 0) {
                System.Collections.Generic.Dictionary<string, object> response = QuavoVio.APIManager.Instance.getData(this.load_exp_master_id);
                AW_MasterManager.MasterManager.Instanse.initExp(response);
                this.load_exp_master_id = -1;
            } else {
                if(n == 99) {
                    GameUtils.Maintenance();
                    this.load_exp_master_id = -1;
                    return;
                }
                GameUtils.Error(n);
                this.load_exp_master_id = -1;
                return;
            }
        }
        if(this.load_constant_master_id > -1) {
            n = QuavoVio.APIManager.Instance.isErr(this.load_constant_master_id);
            if(n == 0) {
                System.Collections.Generic.Dictionary<string, object> response = QuavoVio.APIManager.Instance.getData(this.load_constant_master_id);
                AW_MasterManager.MasterManager.Instanse.initConstant(response);
                this.load_constant_master_id = -1;
            } else {
                if(n == 99) {
                    GameUtils.Maintenance();
                    this.load_constant_master_id = -1;
                    return;
                }
                GameUtils.Error(n);
                this.load_constant_master_id = -1;
                return;
            }
        }
        if(this.load_card_master_id > -1) {
            n = QuavoVio.APIManager.Instance.isErr(this.load_card_master_id);
            if(n == 0) {
                System.Collections.Generic.Dictionary<string, object> response = QuavoVio.APIManager.Instance.getData(this.load_card_master_id);
                AW_MasterManager.MasterManager.Instanse.initCardMasters(response);
                this.load_card_master_id = -1;
            } else {
                if(n == 99) {
                    GameUtils.Maintenance();
                    this.load_card_master_id = -1;
                    return;
                }
                GameUtils.Error(n);
                this.load_card_master_id = -1;
                return;
            }
        }
        if(this.load_stage_master_id > -1) {
            n = QuavoVio.APIManager.Instance.isErr(this.load_stage_master_id);
            if(n == 0) {
                System.Collections.Generic.Dictionary<string, object> response = QuavoVio.APIManager.Instance.getData(this.load_stage_master_id);
                AW_MasterManager.MasterManager.Instanse.initStageMaster(response);
                this.load_stage_master_id = -1;
            } else {
                if(n == 99) {
                    GameUtils.Maintenance();
                    this.load_stage_master_id = -1;
                    return;
                }
                GameUtils.Error(n);
                this.load_stage_master_id = -1;
                return;
            }
        }
        if(this.load_db_version > -1) {
            n = QuavoVio.APIManager.Instance.isErr(this.load_db_version);
            if(n == 0) {
                System.Collections.Generic.Dictionary<string, object> response = QuavoVio.APIManager.Instance.getData(this.load_db_version);
                AW_MasterManager.MasterManager.Instanse.initVersion(response);
                this.load_db_version = -1;
                // Marks that a fresh database version arrived, which makes the method post it back
                // before starting bundles.
                this.updateDB = true;
            } else {
                if(n == 99) {
                    GameUtils.Maintenance();
                    this.load_db_version = -1;
                    return;
                }
                GameUtils.Error(n);
                this.load_db_version = -1;
                return;
            }
        }
        if(this.load_user_prof_id > -1) {
            n = QuavoVio.APIManager.Instance.isErr(this.load_user_prof_id);
            if(n == 0) {
                System.Collections.Generic.Dictionary<string, object> response = QuavoVio.APIManager.Instance.getData(this.load_user_prof_id);
                // The profile response must carry "user_master" and "user_stone" dictionaries.
                // register_datetime is parsed with DateTime.Parse under the current culture, and a
                // string it cannot read throws FormatException.
                System.Collections.Generic.Dictionary<string, object> userMaster = response["user_master"] as System.Collections.Generic.Dictionary<string, object>;
                System.Collections.Generic.Dictionary<string, object> userStone = response["user_stone"] as System.Collections.Generic.Dictionary<string, object>;
                UserStatusManager.Instance.UserStoneModel.init(userStone);
                UserLoginManager.Instance.EntryDateTime = System.DateTime.Parse(userMaster["register_datetime"].ToString());
                this.load_user_prof_id = -1;
            } else {
                if(n == 99) {
                    GameUtils.Maintenance();
                    this.load_user_prof_id = -1;
                    return;
                }
                GameUtils.Error(n);
                this.load_user_prof_id = -1;
                return;
            }
        }
        if(this.load_user_status > -1) {
            n = QuavoVio.APIManager.Instance.isErr(this.load_user_status);
            if(n == 0) {
                System.Collections.Generic.Dictionary<string, object> response = QuavoVio.APIManager.Instance.getData(this.load_user_status);
                // The status response must carry a "user_status" dictionary, which initializes the
                // user status model that the exchange-data builders read exp and level from.
                System.Collections.Generic.Dictionary<string, object> userStatus = response["user_status"] as System.Collections.Generic.Dictionary<string, object>;
                UserStatusManager.Instance.UserStatusModel.init(userStatus);
                this.load_user_status = -1;
            } else {
                if(n == 99) {
                    GameUtils.Maintenance();
                    this.load_user_status = -1;
                    return;
                }
                GameUtils.Error(n);
                this.load_user_status = -1;
                return;
            }
        }
        // Clears the finished batch from the API manager, as the class does before every new
        // queue.
        QuavoVio.APIManager.Instance.init(false);
        if(this.updateDB == false) {
            this.bar.value = 1f;
            // The counter ends at total over total, for example "8/8".
            this.listCountText.text = string.Concat(this.load_count.ToString(), "/", this.load_count.ToString());
            if(this.dl_flg == true) {
                // Without a new database version, the master data counts as checked and the bundle
                // phase begins directly.
                AW_MasterManager.MasterManager.Instanse.isDbCheck = true;
                this.BundleDownload();
            }
        } else {
            // Posts the database version that MasterManager now holds, and waits for
            // CompleteUpdateDb before any bundle work starts.
            System.Collections.Generic.Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUpdateDatabaseVersion(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid, AW_API_PostCreate.PostCreate.DatabaseType.Master, AW_MasterManager.MasterManager.Instanse.Version);
            this.update_db = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.UPDATE_DATABASE_VERSION, postData, null);
            QuavoVio.APIManager.Instance.CallRun(new System.Action(this.CompleteUpdateDb), false, true);
        }
    }
    /// <summary>
    /// Finishes the database-version report. Code 99 goes to the maintenance screen and any other
    /// nonzero code goes to the error screen, which leaves the bundle phase unstarted. On success,
    /// the counter is completed and BundleDownload runs.
    /// </summary>
    private void CompleteUpdateDb() {
        int n = QuavoVio.APIManager.Instance.isErr(this.update_db);
        if(n == 99) {
            GameUtils.Maintenance();
            this.update_db = -1;
            return;
        }
        if(n != 0) {
            GameUtils.Error(n);
            this.update_db = -1;
            return;
        }
        QuavoVio.APIManager.Instance.init(false);
        this.bar.value = 1f;
        this.listCountText.text = string.Concat(this.load_count.ToString(), "/", this.load_count.ToString());
        AW_MasterManager.MasterManager.Instanse.isDbCheck = true;
        this.BundleDownload();
    }
    /// <summary>
    /// Both DownloadComplete and CompleteUpdateDb lead here; dlStart makes any later call in the
    /// same run do nothing.
    /// </summary>
    private void BundleDownload() {
        if(this.dlStart == true) {
            return;
        }
        this.dlStart = true;
        this.LoadStart();
    }
    private void LoadStart() {
        // Setting this to 0 switches Update to the version loader's progress on the next frame.
        this.assetDownload = 0;
        // The completion callback is set before the download starts, so the loader holds it from
        // the first moment of the download.
        this.versionLoader.LoadCompCallback = new System.Action(this.DowanloadComp);
        AssetBundles.AssetBundleManager.Instance.WWWVersionDownload(this.versionLoader);
    }
    private void DowanloadComp() {
        // Clearing the callback detaches this scene from the loader once the download has
        // completed.
        this.versionLoader.LoadCompCallback = null;
        // Loads the bundle named "toonshading" through the bundle manager before the asset version
        // is reported.
        AssetBundles.AssetBundleManager.Instance.LoadUsingAssetBundle("toonshading");
        // The loader's new bundle version is cast to int and reported to the server, then saved
        // locally.
        this.RequestAssetChange((int)(this.versionLoader.newBundleVersion));
    }
    private void RequestAssetChange(int version) {
        this.StartCoroutine(this._RequestAssetChange(version));
    }
    /// <summary>
    /// Reports the asset version and polls isFinish once per frame until the request completes. It
    /// then saves the version under the MST_ASSETVERSION slot as a string in
    /// "asset_version_masters", without reading the response, and hands off to FuncTransition.
    /// </summary>
    private System.Collections.IEnumerator _RequestAssetChange(int version) {
        int userId = UserLoginManager.Instance.UserId;
        string uuId = UserLoginManager.Instance.UUid;
        QuavoVio.APIManager.Instance.init(false);
        System.Collections.Generic.Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostVersion(userId, uuId, version.ToString());
        QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.UPDATE_ACCET_VERSION, postData, null);
        QuavoVio.APIManager.Instance.CallRun(null, true, true);
        while(!QuavoVio.APIManager.Instance.isFinish()) {
            yield return null;
        }
        System.Collections.Generic.Dictionary<string, object> dic = new System.Collections.Generic.Dictionary<string, object>();
        dic.Add("asset_version_masters", version.ToString());
        AW_SaveLoadManager.SaveLoadManager.Save(dic, AW_SaveLoadManager.SaveLoadManager.saveList.MST_ASSETVERSION);
        // While Load is still running, the move to the next scene waits for the current UI
        // transition to end; otherwise it happens at once.
        if(this.isOnEnable == true) {
            UISceneManager.Instance.OnTransitionEnd.AddListener(new UnityEngine.Events.UnityAction<UIScene>(this.FuncTransition));
        } else {
            this.FuncTransition(null);
        }
    }
    /// <summary>
    /// Chooses the next scene. A flagged battle resume goes to the matching connect manager: normal
    /// mission, then raid, then legion. Otherwise a logged-in user may see the login bonus or
    /// comeback bonus, and everyone else goes to Main and then News. If a resume is flagged but all
    /// three ids are zero, no transition is started.
    /// </summary>
    private void FuncTransition(UIScene s) {
        // From now on, DownloadComplete and CancelLegionTemporaryCallBack_ show the update popup
        // when MasterManager reports that an update is needed.
        AW_MasterManager.MasterManager.Instanse.isUpdatePopup = true;
        // A new delegate for the same target and method compares equal, so this removes the
        // listener added in _RequestAssetChange. When no listener was added, the call has no
        // effect.
        UISceneManager.Instance.OnTransitionEnd.RemoveListener(new UnityEngine.Events.UnityAction<UIScene>(this.FuncTransition));
        if((this.mission_temporary_data != null) && (this.mission_temporary_data.is_resume_battle == true)) {
            if(this.mission_temporary_data.mission_masters_id != 0) {
                BattleConnectManager.Instance.SuspendBattleStart(new System.Action<int>(this.CallBackSuspendDataConnect));
            } else if(this.mission_temporary_data.event_raid_boss_summaries_id != 0) {
                RaidBattleConnectManager.Instance.SuspendBattleStart(new System.Action<int>(this.CallBackSuspendDataConnect));
            } else if((this.mission_temporary_data.event_team_masters_id != 0) || (this.mission_temporary_data.event_team_extra_legion_masters_id != 0)) {
                LegionBattleConnectManager.Instance.SuspendBattleStart(new System.Action<int>(this.CallBackSuspendDataConnect));
            }
        } else if(AW_GameTimeManager.GameTimeManager.Instance.isLogin() == true) {
            UserLoginManager.Instance.LoginTime = AW_GameTimeManager.GameTimeManager.Instance.Now.ToString();
            if(AW_LoginBonusManager.LoginBonusManager.Instance.isGetReward() == true) {
                UISceneManager.Instance.LocalTransition(UIScene.Id.LoginBonus, null, true, string.Empty);
            } else if((AW_LoginBonusManager.LoginBonusManager.Instance.isComback == true) && (0 < AW_LoginBonusManager.LoginBonusManager.Instance.ComebackBonus.Count)) {
                UISceneManager.Instance.LocalTransition(UIScene.Id.ComebackBonus, null, true, string.Empty);
            } else {
                // Registers before starting the transition, so CallBackTranstionEnd runs when Main
                // has finished loading and can go on to News.
                UISceneManager.Instance.OnTransitionEnd.AddListener(new UnityEngine.Events.UnityAction<UIScene>(this.CallBackTranstionEnd));
                UISceneManager.Instance.Transition(UIScene.Id.Main, null, true, string.Empty);
            }
        } else {
            UISceneManager.Instance.OnTransitionEnd.AddListener(new UnityEngine.Events.UnityAction<UIScene>(this.CallBackTranstionEnd));
            UISceneManager.Instance.Transition(UIScene.Id.Main, null, true, string.Empty);
        }
    }
    /// <summary>
    /// Runs once after the Main transition, because it removes itself first. It sets a checkpoint
    /// and moves on to News unless the scene manager reports an error return with a nonzero model
    /// error. s.model is read only when isErrorBack is true.
    /// </summary>
    private void CallBackTranstionEnd(UIScene s) {
        UISceneManager.Instance.OnTransitionEnd.RemoveListener(new UnityEngine.Events.UnityAction<UIScene>(this.CallBackTranstionEnd));
        if((UISceneManager.Instance.isErrorBack == false) || (s.model.err == 0)) {
            UISceneManager.Instance.SetCheckpoint();
            if(this.homeToggle_ != null) {
                this.homeToggle_.ToggleNavigateSwitchToggleFromScript(UIScene.Id.News, null, false, string.Empty, false, false);
            } else {
                UISceneManager.Instance.Transition(UIScene.Id.News, null, true, string.Empty);
            }
        }
    }
    /// <summary>
    /// Callback from a connect manager's SuspendBattleStart. Code 0 fetches deck and scenario data,
    /// codes 301 and 302 open the legion-specific error popup, and any other code opens the generic
    /// error popup.
    /// </summary>
    private void CallBackSuspendDataConnect(int err) {
        if(err == 0) {
            // The coroutine is started on UISceneManager instead of this scene, so its lifetime
            // follows that object.
            UISceneManager.Instance.StartCoroutine(this.ApiSuspedRecovConnect(new System.Action(this.CallBackSuspendBattleStart)));
        } else if((err == 301) || (err == 302)) {
            this.CallBackLegionSuspendDataConnectError_(err);
        } else {
            this.CallBackError(err);
        }
    }
    /// <summary>
    /// Fetches the data a resumed battle needs: deck detail always, and the ending-scenario name
    /// when the mission data names one. It stores the results in user_deck_info and
    /// ending_scenario_name, records any error in err, and calls callback exactly once, on success
    /// or on the first failure.
    /// </summary>
    private System.Collections.IEnumerator ApiSuspedRecovConnect(System.Action callback) {
        this.load_flg = false;
        int id = -1;
        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;
        QuavoVio.APIManager.Instance.init(false);
        this.loadId.Clear();
        // The deck defaults to 1. A normal mission takes it from the recovery data, while raid and
        // legion parse return_information_blob with Convert.ToInt32, which throws FormatException
        // on a non-numeric string.
        int select_deck_index = 1;
        if(this.mission_temporary_data.mission_masters_id != 0) {
            select_deck_index = BattleConnectManager.Instance.temporary_data.exchange_recovery_data.exchangeRecovery.userDeckNumber;
        } else if(this.mission_temporary_data.event_raid_boss_summaries_id != 0) {
            select_deck_index = System.Convert.ToInt32(this.mission_temporary_data.return_information_blob);
        } else if((this.mission_temporary_data.event_team_masters_id != 0) || (this.mission_temporary_data.event_team_extra_legion_masters_id != 0)) {
            select_deck_index = System.Convert.ToInt32(this.mission_temporary_data.return_information_blob);
        }
        this.select_deck_no = select_deck_index;
        System.Collections.Generic.Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostDeckDetail(user_id, uuid, user_id, select_deck_index);
        id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_DECK_DETAIL, postData, null);
        this.loadId.Add(((int)(DownloadScene.loadApi.deck_info)), id);
        // The ending-scenario request is queued only when this id is nonzero, and its key in
        // loadId exists only in that case, which is what the later ContainsKey check relies on.
        int index = BattleConnectManager.Instance.mission_data.ending_scenario_masters_id;
        if(index != 0) {
            AW_API_PostCreate.PostCreate.ScenarioType sType = AW_API_PostCreate.PostCreate.ScenarioType.Main;
            // Mission types not listed here keep the Main scenario type set just above.
            switch(BattleConnectManager.Instance.mission_start_post_data.mission_type) {
                case AW_API_PostCreate.PostCreate.MissionType.Main:
                    sType = AW_API_PostCreate.PostCreate.ScenarioType.Main;
                    break;
                case AW_API_PostCreate.PostCreate.MissionType.Character:
                    sType = AW_API_PostCreate.PostCreate.ScenarioType.Character;
                    break;
                case AW_API_PostCreate.PostCreate.MissionType.PointType:
                    sType = AW_API_PostCreate.PostCreate.ScenarioType.PointType;
                    break;
                case AW_API_PostCreate.PostCreate.MissionType.DropType:
                    sType = AW_API_PostCreate.PostCreate.ScenarioType.DropType;
                    break;
            }
            postData = AW_API_PostCreate.PostCreate.PostAlbumAdvName(user_id, uuid, sType, AW_API_PostCreate.PostCreate.ScenarioFlg.Ending, index, AW_API_PostCreate.PostCreate.EventFlg.NotEvent);
            id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_ALBUM_ADV_NAME, postData, null);
            this.loadId.Add(((int)(DownloadScene.loadApi.ending_scenario_info)), id);
        }
        QuavoVio.APIManager.Instance.CallRun(null, true, true);
        while(!QuavoVio.APIManager.Instance.isFinish()) {
            yield return null;
        }
        // err is reset before the results are read, so a stale code from an earlier batch does not
        // reach CallBackSuspendBattleStart.
        this.err = 0;
        int api_err = QuavoVio.APIManager.Instance.isErr(this.loadId[((int)(DownloadScene.loadApi.deck_info))]);
        if(api_err == 0) {
            System.Collections.Generic.Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(this.loadId[((int)(DownloadScene.loadApi.deck_info))]);
            System.Collections.Generic.List<object> deck_list = data["deck_list"] as System.Collections.Generic.List<object>;
            this.user_deck_info = new DeckInfoDetailData();
            // Only the first entry of deck_list is used; an empty list throws
            // ArgumentOutOfRangeException here.
            this.user_deck_info.init(deck_list[0] as System.Collections.Generic.Dictionary<string, object>);
        } else {
            this.load_flg = true;
            this.err = api_err;
            if(callback != null) {
                callback();
            }
            yield break;
        }
        if(this.loadId.ContainsKey(((int)(DownloadScene.loadApi.ending_scenario_info))) == true) {
            api_err = QuavoVio.APIManager.Instance.isErr(this.loadId[((int)(DownloadScene.loadApi.ending_scenario_info))]);
            if(api_err == 0) {
                System.Collections.Generic.Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(this.loadId[((int)(DownloadScene.loadApi.ending_scenario_info))]);
                // The `as string` cast leaves the name null if scenario_file_name is not a string.
                this.ending_scenario_name = data["scenario_file_name"] as string;
            } else {
                this.load_flg = true;
                this.err = api_err;
                if(callback != null) {
                    callback();
                }
                yield break;
            }
        }
        this.load_flg = true;
        if(callback != null) {
            callback();
        }
    }
    /// <summary>
    /// Runs after ApiSuspedRecovConnect. On success, it looks up the stage scene name for the
    /// active battle kind, stores it on that kind's connect manager, loads it additively, and
    /// starts Process to wait for it. A nonzero err goes to the error popup.
    /// </summary>
    private void CallBackSuspendBattleStart() {
        if(this.err == 0) {
            string next_file = string.Empty;
            if(this.mission_temporary_data.mission_masters_id != 0) {
                // Normal missions map stage_masters_id through the stage master to a stage_id,
                // which then indexes StageSceneName. Raid and legion index StageSceneName directly
                // with their stage type id.
                BattleConnectManager.Instance.load_scene_str = AW_GameDefine.GameDefine.StageSceneName[AW_MasterManager.MasterManager.Instanse.StageMaster[BattleConnectManager.Instance.mission_data.stage_masters_id].stage_id];
                next_file = BattleConnectManager.Instance.load_scene_str;
            } else if(this.mission_temporary_data.event_raid_boss_summaries_id != 0) {
                RaidBattleConnectManager.Instance.load_scene_str = AW_GameDefine.GameDefine.StageSceneName[RaidBattleConnectManager.Instance.StageMaster.stage_type_masters_id];
                next_file = RaidBattleConnectManager.Instance.load_scene_str;
            } else if((this.mission_temporary_data.event_team_masters_id != 0) || (this.mission_temporary_data.event_team_extra_legion_masters_id != 0)) {
                LegionBattleConnectManager.Instance.load_scene_str = AW_GameDefine.GameDefine.StageSceneName[LegionBattleConnectManager.Instance.stage_data.stage_type_masters_id];
                next_file = LegionBattleConnectManager.Instance.load_scene_str;
            }
            // The same name is passed as both arguments. next_file stays empty if none of the
            // three battle ids is set.
            AssetBundles.AssetBundleManager.Instance.LoadScene(next_file, next_file, UnityEngine.SceneManagement.LoadSceneMode.Additive);
            this.load_once = false;
            this.StartCoroutine(this.Process());
        } else {
            this.CallBackError(this.err);
        }
    }
    /// <summary>
    /// Polls SceneLoadDone at the end of each frame, mirroring load progress on the bar and in
    /// OnProcess. Once the scene is loaded, it tears down UI and cached resources, binds the
    /// stage's exchange manager, starts the battle, and unloads "main".
    /// </summary>
    private System.Collections.IEnumerator Process() {
        while(!AssetBundles.AssetBundleManager.Instance.SceneLoadDone) {
            this.bar.value = AssetBundles.AssetBundleManager.Instance.SceneLoadProgress;
            this.OnProcess.Invoke(this.bar.value);
            // OnProcess has already received the raw value; only the bar is snapped. For example,
            // 0.9 is passed to OnProcess as 0.9 and then shown as 1.
            if(this.bar.value > 0.89) {
                this.bar.value = 1f;
            }
            yield return new UnityEngine.WaitForEndOfFrame();
        }
        if(!this.load_once) {
            // Teardown before the battle starts: the UI scene instance is released, the bundle
            // cache is cleaned, all DOTween tweens are killed (completing them first, because of
            // the true argument), and unused assets are unloaded.
            UISceneManager.Instance.InstanceNull();
            AssetBundles.AssetBundleManager.Instance.CleanCache();
            DG.Tweening.DOTween.KillAll(true);
            UnityEngine.Resources.UnloadUnusedAssets();
            UnityEngine.GameObject stage_object = UnityEngine.GameObject.Find("TBCExchangeManager");
            // All battle start-up and the unloading of "main" happen only when an object named
            // TBCExchangeManager exists in the loaded scene.
            if(stage_object != null) {
                Audio.SystemBgmAudioHandler.Instance.StopBgm();
                MelnoZa.TBCExchangeManager manager = stage_object.GetComponent<MelnoZa.TBCExchangeManager>();
                if(this.mission_temporary_data.mission_masters_id != 0) {
                    BattleConnectManager.Instance.tbc_exchange_manager = manager;
                    // The coroutine runs on the stage's manager, so it keeps running after this
                    // scene's "main" scene is unloaded just below.
                    manager.StartCoroutine(this.DoBattleStartMain(this.CreateExchangeData()));
                } else if(this.mission_temporary_data.event_raid_boss_summaries_id != 0) {
                    RaidBattleConnectManager.Instance.tbc_exchange_manager = manager;
                    manager.StartCoroutine(this.DoBattleStartMain(this.CreateExchangeRaidData()));
                } else if((this.mission_temporary_data.event_team_masters_id != 0) || (this.mission_temporary_data.event_team_extra_legion_masters_id != 0)) {
                    LegionBattleConnectManager.Instance.tbc_exchange_manager = manager;
                    manager.StartCoroutine(this.DoBattleStartMain(this.CreateExchangeLegionData()));
                }
                UnityEngine.SceneManagement.SceneManager.UnloadScene("main");
            }
            // Set whether or not the exchange manager was found, so the teardown runs once per
            // load.
            this.load_once = true;
        }
    }
    /// <summary>
    /// Waits a quarter second, then starts the battle through the connect manager of the active
    /// kind. Only normal missions pass the ending scenario, a friend-request callback and the
    /// recovery data; raid and legion pass null for both of those last arguments.
    /// </summary>
    private System.Collections.IEnumerator DoBattleStartMain(MelnoZa.BattleExchangeData data) {
        yield return new UnityEngine.WaitForSeconds(0.25f);
        if(this.mission_temporary_data.mission_masters_id != 0) {
            BattleConnectManager.Instance.ending_scenario_masters_id = this.ending_scenario_name;
            BattleConnectManager.Instance.tbc_exchange_manager.DoBattleStart(data, new MelnoZa.OnWaveEnd(BattleConnectManager.Instance.NextWaveConnect), new System.Action(BattleConnectManager.Instance.BattleResultConnect), new System.Action(BattleConnectManager.Instance.FriendRequest), BattleConnectManager.Instance.temporary_data.exchange_recovery_data);
        } else if(this.mission_temporary_data.event_raid_boss_summaries_id != 0) {
            RaidBattleConnectManager.Instance.tbc_exchange_manager.DoBattleStart(data, new MelnoZa.OnWaveEnd(RaidBattleConnectManager.Instance.NextWaveConnect), new System.Action(RaidBattleConnectManager.Instance.BattleResultConnect), null, null);
        } else if((this.mission_temporary_data.event_team_masters_id != 0) || (this.mission_temporary_data.event_team_extra_legion_masters_id != 0)) {
            LegionBattleConnectManager.Instance.tbc_exchange_manager.DoBattleStart(data, new MelnoZa.OnWaveEnd(LegionBattleConnectManager.Instance.NextWaveConnect), new System.Action(LegionBattleConnectManager.Instance.BattleResultConnect), null, null);
        }
    }
    /// <summary>
    /// Fills BattleConnectManager's exchangeData for a resumed normal mission. It takes user data
    /// from UserStatusManager, quest and mission tasks from mission data plus saved recovery flags,
    /// the stage effect from the stage master, player characters from user_deck_info, and the
    /// friend character from recovery data.
    /// </summary>
    private MelnoZa.BattleExchangeData CreateExchangeData() {
        MelnoZa.BattleExchangeData edata = BattleConnectManager.Instance.exchangeData;
        edata.currentKey = BattleConnectManager.Instance.current_key;
        edata.userData.userExp = UserStatusManager.Instance.UserStatusModel.exp;
        edata.userData.userLevel = UserStatusManager.Instance.UserStatusModel.level;
        edata.userData.userDeckNumber = BattleConnectManager.Instance.temporary_data.exchange_recovery_data.exchangeRecovery.userDeckNumber;
        edata.questData.questType = ((MelnoZa.BattleExchangeData.QuestData.QuestType)(BattleConnectManager.Instance.temporary_data.mission_type_masters_id));
        edata.questData.battleType = MelnoZa.BattleExchangeData.QuestData.BattleType.Normal;
        edata.questData.missionMasterId = BattleConnectManager.Instance.temporary_data.mission_masters_id;
        edata.questData.questName = UserLoginManager.Instance.RecovQuestName;
        edata.questData.chapterName = BattleConnectManager.Instance.mission_data.name;
        edata.questData.limitTurnCount = BattleConnectManager.Instance.mission_data.limit_turn_number;
        edata.questData.maxWave = BattleConnectManager.Instance.mission_data.wave_total_number;
        // One saved result per mission task, in order; a task counts as cleared when its value is
        // 1. For example, {1, 0, 1} clears the first and third tasks. The index walks
        // mission_task_list in order, so a fourth task would read past this array and throw.
        int[] missionTaskResult = new int[] {
                BattleConnectManager.Instance.temporary_data.exchange_recovery_data.exchangeRecovery.usermission_1,
                BattleConnectManager.Instance.temporary_data.exchange_recovery_data.exchangeRecovery.usermission_2,
                BattleConnectManager.Instance.temporary_data.exchange_recovery_data.exchangeRecovery.usermission_3
            };
        int index = 0;
        foreach(BattleConnectManager.MissionTask task in BattleConnectManager.Instance.mission_task_list) {
            MelnoZa.BattleExchangeData.MissionTask mission_task = new MelnoZa.BattleExchangeData.MissionTask();
            mission_task.missionTaskId = task.mission_task_type_masters_id;
            mission_task.missionTaskValue = task.designated_value;
            mission_task.isMissionClear = (missionTaskResult[index++] == 1);
            // Tasks are added to whatever list questData already holds.
            edata.questData.missionTaskList.Add(mission_task);
        }
        edata.stageData.stageId = BattleConnectManager.Instance.mission_data.stage_masters_id;
        AW_MasterManager.StageMaster stage_master = AW_MasterManager.MasterManager.Instanse.StageMaster[edata.stageData.stageId];
        edata.stageData.effectTypeId = stage_master.effect_id;
        edata.stageData.stageEnhancedParam = new System.Collections.Generic.List<MelnoZa.BattleExchangeData.StageData.StageParam>();
        MelnoZa.BattleExchangeData.StageData.StageParam sparam = new MelnoZa.BattleExchangeData.StageData.StageParam();
        // Only one stage modifier is built. Its enhancedType comes from the stage's target
        // attribute cast to the battle enum.
        sparam.enhancedType = ((MelnoZa.BattleEnhancedEffectiveBase.ConstEffectiveParam)(stage_master.target_attribute));
        // Odd ids raise a rate and even ids lower it: 1/2 for ATK, 3/4 for DEF, 5/6 for VEL. For
        // example, effect_id 4 with effect_value 10 sets paramDEFrate to -10; any other id leaves
        // all three rates at their defaults.
        switch(stage_master.effect_id) {
            case 1:
                sparam.paramATKrate = stage_master.effect_value;
                break;
            case 2:
                sparam.paramATKrate = -stage_master.effect_value;
                break;
            case 3:
                sparam.paramDEFrate = stage_master.effect_value;
                break;
            case 4:
                sparam.paramDEFrate = -stage_master.effect_value;
                break;
            case 5:
                sparam.paramVELrate = stage_master.effect_value;
                break;
            case 6:
                sparam.paramVELrate = -stage_master.effect_value;
                break;
        }
        edata.stageData.stageEnhancedParam.Add(sparam);
        edata.stageData.description = stage_master.description_text;
        // The deck list is cleared and rebuilt in slot order, so a resumed battle starts from the
        // current deck and not from earlier contents.
        edata.playerDeckChara.Clear();
        for(int c = 0;c < this.user_deck_info.slot_data.Count;c++) {
            MelnoZa.BattleExchangeData.PlayerData pdata = new MelnoZa.BattleExchangeData.PlayerData();
            DeckInfoDetailData.SlotData slot = this.user_deck_info.slot_data[c];
            pdata.userCardId = slot.main_user_card.id;
            pdata.characterCardId = slot.main_user_card.card_masters_id;
            pdata.friendShip = slot.main_user_card.friendship_point;
            pdata.charaData = new MelnoZa.BattleExchangeData.CharaData();
            pdata.charaData.avaterId = slot.main_card_master.avatar_type_masters_id;
            pdata.charaData.attributeId = slot.main_card_master.attribute_type_masters_id;
            pdata.charaData.exp = slot.main_user_card.exp;
            // Card level is derived from card exp through MasterManager. HP, ATK, DEF and VEL come
            // from CardUtils keyed by GrowAP.TYPE cast to int, while SP is fixed at 100.
            int level = AW_MasterManager.MasterManager.Instanse.geLevelCard(pdata.charaData.exp);
            pdata.charaData.level = level;
            System.Collections.Generic.Dictionary<int, int> parame = CardUtils.CalculateAvaterParameSlotData(slot);
            pdata.charaData.calcHp = parame[((int)(GrowAP.TYPE.HP))];
            pdata.charaData.calcSp = 100;
            pdata.charaData.calcAtk = parame[((int)(GrowAP.TYPE.ATK))];
            pdata.charaData.calcDef = parame[((int)(GrowAP.TYPE.DEF))];
            pdata.charaData.calcVel = parame[((int)(GrowAP.TYPE.VEL))];
            pdata.charaData.normalAttackAddWP = slot.main_card_master.normal_attack_add_wait;
            // Skill level is derived from skill exp, and the skill is filled by
            // BattleConnectManager.SetSkillData; the raid and legion builders use the same helper.
            int skill_level = AW_MasterManager.MasterManager.Instanse.geLevelCardSkill(slot.main_user_card.card_skill_exp);
            pdata.charaData.skillData = new MelnoZa.BattleExchangeData.SkillData();
            BattleConnectManager.Instance.SetSkillData(ref pdata.charaData.skillData, skill_level, slot.main_card_master.card_skill_masters_id);
            // SetAbilityData replaces abilityData only when the ability id is in AbilityMaster;
            // otherwise the field keeps whatever the new CharaData holds.
            this.SetAbilityData(ref pdata.charaData.abilityData, slot.main_card_master.card_ability_masters_id);
            // Armor data is built only for slots that have enhanced_data; enhanced_master is read
            // alongside it for the names, ids and base values.
            if(slot.enhanced_data != null) {
                pdata.charaData.armorData = new MelnoZa.BattleExchangeData.ArmorData();
                pdata.charaData.armorData.enhancedArmorMasterId = slot.enhanced_data.enhanced_armament_masters_id;
                pdata.charaData.armorData.enhancedArmorId = slot.enhanced_master.main_effect_type_masters_id;
                pdata.charaData.armorData.enhancedArmorKindId = slot.enhanced_master.enhanced_armament_type_masters_id;
                pdata.charaData.armorData.enhancedArmorName = slot.enhanced_master.name;
                int enhanced_level = AW_MasterManager.MasterManager.Instanse.geLeveEA(slot.enhanced_data.exp);
                pdata.charaData.armorData.enhancedArmorLevel = enhanced_level;
                pdata.charaData.armorData.enhancedArmorSPGauge = slot.enhanced_master.card_skill_gauge_spend_value;
                pdata.charaData.armorData.enhancedArmorType = slot.enhanced_master.effect_target_type_masters_id;
                // X and Y each combine a base value and a per-level variation at the armor's level
                // through GameUtils.CalculationEnhancedArmamentValue.
                pdata.charaData.armorData.enhancedArmorValueX = GameUtils.CalculationEnhancedArmamentValue(slot.enhanced_master.main_effect_x_value, slot.enhanced_master.main_effect_x_variation_value, enhanced_level);
                pdata.charaData.armorData.enhancedArmorValueY = GameUtils.CalculationEnhancedArmamentValue(slot.enhanced_master.main_effect_y_value, slot.enhanced_master.main_effect_y_variation_value, enhanced_level);
                pdata.charaData.armorData.enhancedArmorJamId = slot.enhanced_master.state_abnormal_type_masters_id;
                pdata.charaData.armorData.enhancedArmorDescription = slot.enhanced_master.description_text;
                int[] subId = new int[] {
                        slot.enhanced_data.first__sub_effect_type_masters_id,
                        slot.enhanced_data.second__sub_effect_type_masters_id,
                        slot.enhanced_data.third__sub_effect_type_masters_id,
                        slot.enhanced_data.fourth__sub_effect_type_masters_id,
                        slot.enhanced_data.fifth__sub_effect_type_masters_id
                };
                int[] subValue = new int[] {
                        slot.enhanced_data.first_sub_effect_value,
                        slot.enhanced_data.second_sub_effect_value,
                        slot.enhanced_data.third_sub_effect_value,
                        slot.enhanced_data.fourth_sub_effect_value,
                        slot.enhanced_data.fifth_sub_effect_value
                };
                // Five fixed sub-effect slots, with each id paired to the value at the same index;
                // only ids above 0 are added. For example, ids {3, 0, 7, 0, 0} add two sub-armors.
                for(int s = 0;s < subId.Length;s++) {
                    if(0 < subId[s]) {
                        MelnoZa.BattleExchangeData.ArmorData.SubArmor sub = new MelnoZa.BattleExchangeData.ArmorData.SubArmor();
                        sub.subArmorId = subId[s];
                        sub.subArmorValue = subValue[s];
                        pdata.charaData.armorData.subArmorList.Add(sub);
                    }
                }
            }
            edata.playerDeckChara.Add(pdata);
        }
        // The friend's stats are copied as saved in the recovery data, not recomputed. Only
        // avatar, attribute and display name come from CardMaster.
        MelnoZa.ExchangeRecoveryData exchangeRecov = BattleConnectManager.Instance.temporary_data.exchange_recovery_data;
        edata.friendChara.characterCardId = exchangeRecov.exchangeRecovery.friend_characterCardId;
        edata.friendChara.userCardId = exchangeRecov.exchangeRecovery.friend_friendUserCardId;
        edata.friendChara.friendUserId = exchangeRecov.exchangeRecovery.friend_friendUserId;
        edata.friendChara.friendUserLevel = exchangeRecov.exchangeRecovery.friend_friendUserLevel;
        edata.friendChara.friendUserName = BattleConnectManager.Instance.temporary_data.friend_name;
        // The display name has the form "【name01】name02", using the friend card's two name fields.
        edata.friendChara.characterCardName = string.Format("【{0}】{1}", AW_MasterManager.MasterManager.Instanse.CardMaster[exchangeRecov.exchangeRecovery.friend_characterCardId].name01, AW_MasterManager.MasterManager.Instanse.CardMaster[exchangeRecov.exchangeRecovery.friend_characterCardId].name02);
        edata.friendChara.friendFlag = exchangeRecov.exchangeRecovery.friend_flag;
        edata.friendChara.charaData = new MelnoZa.BattleExchangeData.CharaData();
        AW_MasterManager.CardMaster friend_card_master = AW_MasterManager.MasterManager.Instanse.CardMaster[edata.friendChara.characterCardId];
        edata.friendChara.charaData.avaterId = friend_card_master.avater;
        edata.friendChara.charaData.attributeId = friend_card_master.attribute;
        edata.friendChara.charaData.exp = exchangeRecov.exchangeRecovery.friend_charaData_exp;
        edata.friendChara.charaData.level = exchangeRecov.exchangeRecovery.friend_charaData_level;
        edata.friendChara.charaData.calcHp = exchangeRecov.exchangeRecovery.friend_charaData_hp;
        edata.friendChara.charaData.calcSp = exchangeRecov.exchangeRecovery.friend_charaData_sp;
        edata.friendChara.charaData.calcAtk = exchangeRecov.exchangeRecovery.friend_charaData_atk;
        edata.friendChara.charaData.calcDef = exchangeRecov.exchangeRecovery.friend_charaData_def;
        edata.friendChara.charaData.calcVel = exchangeRecov.exchangeRecovery.friend_charaData_vel;
        edata.friendChara.charaData.normalAttackAddWP = exchangeRecov.exchangeRecovery.friend_charaData_nomal_attack_AddWp;
        // The friend's skill is added only when the recovery data says it is in use, at the saved
        // skill level.
        if(exchangeRecov.exchangeRecovery.useSkill == true) {
            edata.friendChara.charaData.skillData = new MelnoZa.BattleExchangeData.SkillData();
            BattleConnectManager.Instance.SetSkillData(ref edata.friendChara.charaData.skillData, exchangeRecov.exchangeRecovery.friend_skillLevel, friend_card_master.skill_id);
        }
        // Ability data is created only for a nonzero ability id, and SetAbilityData fills it only
        // when that id is in AbilityMaster.
        if(friend_card_master.ability_id != 0) {
            edata.friendChara.charaData.abilityData = new MelnoZa.BattleExchangeData.AbilityData();
            this.SetAbilityData(ref edata.friendChara.charaData.abilityData, friend_card_master.ability_id);
        }
        // Friend armor keeps the saved level and values; only its name and description come from
        // the EA master. Sub-armors with an id of 0 or less are dropped.
        if(exchangeRecov.exchangeRecovery.useFriendArmor == true) {
            AW_MasterManager.EnhancedArmament ea_master = AW_MasterManager.MasterManager.Instanse.EA[exchangeRecov.exchangeRecovery.friend_Armor.enhancedArmorMasterId];
            edata.friendChara.charaData.armorData = new MelnoZa.BattleExchangeData.ArmorData();
            edata.friendChara.charaData.armorData.enhancedArmorMasterId = exchangeRecov.exchangeRecovery.friend_Armor.enhancedArmorMasterId;
            edata.friendChara.charaData.armorData.enhancedArmorId = exchangeRecov.exchangeRecovery.friend_Armor.enhancedArmorId;
            edata.friendChara.charaData.armorData.enhancedArmorKindId = exchangeRecov.exchangeRecovery.friend_Armor.enhancedArmorKindId;
            edata.friendChara.charaData.armorData.enhancedArmorName = ea_master.name;
            edata.friendChara.charaData.armorData.enhancedArmorLevel = exchangeRecov.exchangeRecovery.friend_Armor.enhancedArmorLevel;
            edata.friendChara.charaData.armorData.enhancedArmorSPGauge = exchangeRecov.exchangeRecovery.friend_Armor.enhancedArmorSPGauge;
            edata.friendChara.charaData.armorData.enhancedArmorType = exchangeRecov.exchangeRecovery.friend_Armor.enhancedArmorType;
            edata.friendChara.charaData.armorData.enhancedArmorValueX = exchangeRecov.exchangeRecovery.friend_Armor.enhancedArmorValueX;
            edata.friendChara.charaData.armorData.enhancedArmorValueY = exchangeRecov.exchangeRecovery.friend_Armor.enhancedArmorValueY;
            edata.friendChara.charaData.armorData.enhancedArmorJamId = exchangeRecov.exchangeRecovery.friend_Armor.enhancedArmorJamId;
            edata.friendChara.charaData.armorData.enhancedArmorDescription = ea_master.explanation;
            edata.friendChara.charaData.armorData.subArmorList.Clear();
            foreach(MelnoZa.BattleExchangeData.ArmorData.SubArmor sub in exchangeRecov.exchangeRecovery.friend_Armor.subArmorList) {
                if(0 < sub.subArmorId) {
                    MelnoZa.BattleExchangeData.ArmorData.SubArmor subItem = new MelnoZa.BattleExchangeData.ArmorData.SubArmor();
                    subItem.subArmorId = sub.subArmorId;
                    subItem.subArmorValue = sub.subArmorValue;
                    edata.friendChara.charaData.armorData.subArmorList.Add(subItem);
                }
            }
        }
        // The jam list is created when missing or emptied when present, so jam entries never
        // accumulate across resumes.
        if(edata.jamMasterData == null) {
            edata.jamMasterData = new System.Collections.Generic.List<MelnoZa.BattleJamManager.JamBaseData>();
        } else {
            edata.jamMasterData.Clear();
        }
        // Each abnormal-state master becomes one jam entry with its id, type, X and Y effects and
        // duration in turns.
        if(BattleConnectManager.Instance.abnormalMaster != null) {
            foreach(BattleConnectManager.AbnormalMaster ab in BattleConnectManager.Instance.abnormalMaster) {
                MelnoZa.BattleJamManager.JamBaseData data = new MelnoZa.BattleJamManager.JamBaseData();
                data.id = ab.id;
                data.effectId = ab.type;
                data.effectX = ab.eff_x;
                data.effectY = ab.eff_y;
                data.turn = ab.eff_time;
                edata.jamMasterData.Add(data);
            }
        }
        // A fresh wave object is filled by the connect manager, so no wave data carries over from
        // an earlier battle.
        edata.battleWave = new MelnoZa.BattleExchangeData.BattleWaveData();
        BattleConnectManager.Instance.CreateBattleWaveData(edata.battleWave);
        return edata;
    }
    /// <summary>
    /// Fills RaidBattleConnectManager's exchangeData for a resumed raid, using the same player-deck
    /// and jam steps as the normal builder. It differs in its fixed quest fields: the Event and
    /// Raid types, one wave, and no mission tasks. It also takes the boss HP from the raid summary,
    /// reads the stage from the raid stage master, and builds no friend character.
    /// </summary>
    private MelnoZa.BattleExchangeData CreateExchangeRaidData() {
        MelnoZa.BattleExchangeData edata = RaidBattleConnectManager.Instance.exchangeData;
        edata.userData.userExp = UserStatusManager.Instance.UserStatusModel.exp;
        edata.userData.userLevel = UserStatusManager.Instance.UserStatusModel.level;
        // Uses the deck number parsed from return_information_blob, not the one in recovery data.
        edata.userData.userDeckNumber = this.select_deck_no;
        edata.questData.questType = MelnoZa.BattleExchangeData.QuestData.QuestType.Event;
        edata.questData.battleType = MelnoZa.BattleExchangeData.QuestData.BattleType.Raid;
        // For example, a level 30 boss named X is labelled "Lv.30 X".
        string label = string.Format("Lv.{0} {1}", RaidBattleConnectManager.Instance.Master.level, RaidBattleConnectManager.Instance.RaidBossMaster.name);
        edata.questData.questName = label;
        edata.questData.chapterName = string.Empty;
        // The boss's time_limit_seconds fills the turn-limit field.
        edata.questData.limitTurnCount = RaidBattleConnectManager.Instance.RaidBossMaster.time_limit_seconds;
        edata.questData.maxWave = 1;
        edata.questData.missionTaskList = new System.Collections.Generic.List<MelnoZa.BattleExchangeData.MissionTask>();
        edata.questData.raidBossHp = RaidBattleConnectManager.Instance.Summary.now_hp;
        edata.stageData.stageId = RaidBattleConnectManager.Instance.StageMaster.stage_type_masters_id;
        edata.stageData.effectTypeId = RaidBattleConnectManager.Instance.StageMaster.stage_effect_type_masters_id;
        edata.stageData.stageEnhancedParam = new System.Collections.Generic.List<MelnoZa.BattleExchangeData.StageData.StageParam>();
        MelnoZa.BattleExchangeData.StageData.StageParam sparam = new MelnoZa.BattleExchangeData.StageData.StageParam();
        sparam.enhancedType = ((MelnoZa.BattleEnhancedEffectiveBase.ConstEffectiveParam)(RaidBattleConnectManager.Instance.StageMaster.attribute_type_masters_id));
        // Same sign rule as the normal builder: ids 1/2, 3/4 and 5/6 raise or lower ATK, DEF and
        // VEL, and other ids leave the rates unchanged.
        switch(RaidBattleConnectManager.Instance.StageMaster.stage_effect_type_masters_id) {
            case 1:
                sparam.paramATKrate = RaidBattleConnectManager.Instance.StageMaster.effect_value;
                break;
            case 2:
                sparam.paramATKrate = -RaidBattleConnectManager.Instance.StageMaster.effect_value;
                break;
            case 3:
                sparam.paramDEFrate = RaidBattleConnectManager.Instance.StageMaster.effect_value;
                break;
            case 4:
                sparam.paramDEFrate = -RaidBattleConnectManager.Instance.StageMaster.effect_value;
                break;
            case 5:
                sparam.paramVELrate = RaidBattleConnectManager.Instance.StageMaster.effect_value;
                break;
            case 6:
                sparam.paramVELrate = -RaidBattleConnectManager.Instance.StageMaster.effect_value;
                break;
        }
        edata.stageData.stageEnhancedParam.Add(sparam);
        edata.stageData.description = RaidBattleConnectManager.Instance.StageMaster.description_text;
        edata.playerDeckChara.Clear();
        for(int c = 0;c < this.user_deck_info.slot_data.Count;c++) {
            MelnoZa.BattleExchangeData.PlayerData pdata = new MelnoZa.BattleExchangeData.PlayerData();
            DeckInfoDetailData.SlotData slot = this.user_deck_info.slot_data[c];
            pdata.userCardId = slot.main_user_card.id;
            pdata.characterCardId = slot.main_user_card.card_masters_id;
            pdata.friendShip = slot.main_user_card.friendship_point;
            pdata.charaData = new MelnoZa.BattleExchangeData.CharaData();
            pdata.charaData.avaterId = slot.main_card_master.avatar_type_masters_id;
            pdata.charaData.attributeId = slot.main_card_master.attribute_type_masters_id;
            pdata.charaData.exp = slot.main_user_card.exp;
            int level = AW_MasterManager.MasterManager.Instanse.geLevelCard(pdata.charaData.exp);
            pdata.charaData.level = level;
            System.Collections.Generic.Dictionary<int, int> parame = CardUtils.CalculateAvaterParameSlotData(slot);
            pdata.charaData.calcHp = parame[((int)(GrowAP.TYPE.HP))];
            pdata.charaData.calcSp = 100;
            pdata.charaData.calcAtk = parame[((int)(GrowAP.TYPE.ATK))];
            pdata.charaData.calcDef = parame[((int)(GrowAP.TYPE.DEF))];
            pdata.charaData.calcVel = parame[((int)(GrowAP.TYPE.VEL))];
            pdata.charaData.normalAttackAddWP = slot.main_card_master.normal_attack_add_wait;
            int skill_level = AW_MasterManager.MasterManager.Instanse.geLevelCardSkill(slot.main_user_card.card_skill_exp);
            pdata.charaData.skillData = new MelnoZa.BattleExchangeData.SkillData();
            // Skill data goes through BattleConnectManager's helper even on the raid path.
            BattleConnectManager.Instance.SetSkillData(ref pdata.charaData.skillData, skill_level, slot.main_card_master.card_skill_masters_id);
            this.SetAbilityData(ref pdata.charaData.abilityData, slot.main_card_master.card_ability_masters_id);
            if(slot.enhanced_data != null) {
                pdata.charaData.armorData = new MelnoZa.BattleExchangeData.ArmorData();
                pdata.charaData.armorData.enhancedArmorMasterId = slot.enhanced_data.enhanced_armament_masters_id;
                pdata.charaData.armorData.enhancedArmorId = slot.enhanced_master.main_effect_type_masters_id;
                pdata.charaData.armorData.enhancedArmorKindId = slot.enhanced_master.enhanced_armament_type_masters_id;
                pdata.charaData.armorData.enhancedArmorName = slot.enhanced_master.name;
                int enhanced_level = AW_MasterManager.MasterManager.Instanse.geLeveEA(slot.enhanced_data.exp);
                pdata.charaData.armorData.enhancedArmorLevel = enhanced_level;
                pdata.charaData.armorData.enhancedArmorSPGauge = slot.enhanced_master.card_skill_gauge_spend_value;
                pdata.charaData.armorData.enhancedArmorType = slot.enhanced_master.effect_target_type_masters_id;
                pdata.charaData.armorData.enhancedArmorValueX = GameUtils.CalculationEnhancedArmamentValue(slot.enhanced_master.main_effect_x_value, slot.enhanced_master.main_effect_x_variation_value, enhanced_level);
                pdata.charaData.armorData.enhancedArmorValueY = GameUtils.CalculationEnhancedArmamentValue(slot.enhanced_master.main_effect_y_value, slot.enhanced_master.main_effect_y_variation_value, enhanced_level);
                pdata.charaData.armorData.enhancedArmorJamId = slot.enhanced_master.state_abnormal_type_masters_id;
                pdata.charaData.armorData.enhancedArmorDescription = slot.enhanced_master.description_text;
                int[] subId = new int[] {
                        slot.enhanced_data.first__sub_effect_type_masters_id,
                        slot.enhanced_data.second__sub_effect_type_masters_id,
                        slot.enhanced_data.third__sub_effect_type_masters_id,
                        slot.enhanced_data.fourth__sub_effect_type_masters_id,
                        slot.enhanced_data.fifth__sub_effect_type_masters_id
                };
                int[] subValue = new int[] {
                        slot.enhanced_data.first_sub_effect_value,
                        slot.enhanced_data.second_sub_effect_value,
                        slot.enhanced_data.third_sub_effect_value,
                        slot.enhanced_data.fourth_sub_effect_value,
                        slot.enhanced_data.fifth_sub_effect_value
                };
                for(int s = 0;s < subId.Length;s++) {
                    if(0 < subId[s]) {
                        MelnoZa.BattleExchangeData.ArmorData.SubArmor sub = new MelnoZa.BattleExchangeData.ArmorData.SubArmor();
                        sub.subArmorId = subId[s];
                        sub.subArmorValue = subValue[s];
                        pdata.charaData.armorData.subArmorList.Add(sub);
                    }
                }
            }
            edata.playerDeckChara.Add(pdata);
        }
        if(edata.jamMasterData == null) {
            edata.jamMasterData = new System.Collections.Generic.List<MelnoZa.BattleJamManager.JamBaseData>();
        } else {
            edata.jamMasterData.Clear();
        }
        // Jam entries come from the raid manager's own abnormal-state list.
        if(RaidBattleConnectManager.Instance.abnormalMaster != null) {
            foreach(RaidBattleConnectManager.AbnormalMaster ab in RaidBattleConnectManager.Instance.abnormalMaster) {
                MelnoZa.BattleJamManager.JamBaseData data = new MelnoZa.BattleJamManager.JamBaseData();
                data.id = ab.id;
                data.effectId = ab.type;
                data.effectX = ab.eff_x;
                data.effectY = ab.eff_y;
                data.turn = ab.eff_time;
                edata.jamMasterData.Add(data);
            }
        }
        edata.battleWave = new MelnoZa.BattleExchangeData.BattleWaveData();
        RaidBattleConnectManager.Instance.CreateBattleWaveData(edata.battleWave);
        return edata;
    }
    /// <summary>
    /// Fills LegionBattleConnectManager's exchangeData for a resumed legion battle, with the same
    /// deck, armor and jam steps as the other builders. It sets the Event and Legion types, a turn
    /// limit of -1, one wave and no mission tasks, reads the stage from the legion manager's
    /// stage_data, and builds no friend character.
    /// </summary>
    private MelnoZa.BattleExchangeData CreateExchangeLegionData() {
        MelnoZa.BattleExchangeData edata = LegionBattleConnectManager.Instance.exchangeData;
        edata.userData.userExp = UserStatusManager.Instance.UserStatusModel.exp;
        edata.userData.userLevel = UserStatusManager.Instance.UserStatusModel.level;
        edata.userData.userDeckNumber = this.select_deck_no;
        edata.questData.questType = MelnoZa.BattleExchangeData.QuestData.QuestType.Event;
        edata.questData.battleType = MelnoZa.BattleExchangeData.QuestData.BattleType.Legion;
        // A saved quest name is reused. Otherwise the manager's name is used and saved back, so a
        // later resume shows the same name.
        if(UserLoginManager.Instance.RecovQuestName != string.Empty) {
            edata.questData.questName = UserLoginManager.Instance.RecovQuestName;
        } else {
            string label = LegionBattleConnectManager.Instance.name;
            edata.questData.questName = label;
            UserLoginManager.Instance.RecovQuestName = edata.questData.questName;
        }
        edata.questData.chapterName = string.Empty;
        edata.questData.limitTurnCount = -1;
        edata.questData.maxWave = 1;
        edata.questData.missionTaskList = new System.Collections.Generic.List<MelnoZa.BattleExchangeData.MissionTask>();
        LegionBattleConnectManager.StageData master = LegionBattleConnectManager.Instance.stage_data;
        edata.stageData.stageId = master.stage_type_masters_id;
        edata.stageData.effectTypeId = master.stage_effect_type_masters_id;
        edata.stageData.stageEnhancedParam = new System.Collections.Generic.List<MelnoZa.BattleExchangeData.StageData.StageParam>();
        MelnoZa.BattleExchangeData.StageData.StageParam sparam = new MelnoZa.BattleExchangeData.StageData.StageParam();
        sparam.enhancedType = ((MelnoZa.BattleEnhancedEffectiveBase.ConstEffectiveParam)(master.attribute_type_masters_id));
        // Same sign rule as the other builders, reading the effect id and value from the legion
        // stage data.
        switch(master.stage_effect_type_masters_id) {
            case 1:
                sparam.paramATKrate = master.effect_value;
                break;
            case 2:
                sparam.paramATKrate = -master.effect_value;
                break;
            case 3:
                sparam.paramDEFrate = master.effect_value;
                break;
            case 4:
                sparam.paramDEFrate = -master.effect_value;
                break;
            case 5:
                sparam.paramVELrate = master.effect_value;
                break;
            case 6:
                sparam.paramVELrate = -master.effect_value;
                break;
        }
        edata.stageData.stageEnhancedParam.Add(sparam);
        edata.stageData.description = master.description_text;
        edata.playerDeckChara.Clear();
        for(int c = 0;c < this.user_deck_info.slot_data.Count;c++) {
            MelnoZa.BattleExchangeData.PlayerData pdata = new MelnoZa.BattleExchangeData.PlayerData();
            DeckInfoDetailData.SlotData slot = this.user_deck_info.slot_data[c];
            pdata.userCardId = slot.main_user_card.id;
            pdata.characterCardId = slot.main_user_card.card_masters_id;
            pdata.friendShip = slot.main_user_card.friendship_point;
            pdata.charaData = new MelnoZa.BattleExchangeData.CharaData();
            pdata.charaData.avaterId = slot.main_card_master.avatar_type_masters_id;
            pdata.charaData.attributeId = slot.main_card_master.attribute_type_masters_id;
            pdata.charaData.exp = slot.main_user_card.exp;
            int level = AW_MasterManager.MasterManager.Instanse.geLevelCard(pdata.charaData.exp);
            pdata.charaData.level = level;
            System.Collections.Generic.Dictionary<int, int> parame = CardUtils.CalculateAvaterParameSlotData(slot);
            pdata.charaData.calcHp = parame[((int)(GrowAP.TYPE.HP))];
            pdata.charaData.calcSp = 100;
            pdata.charaData.calcAtk = parame[((int)(GrowAP.TYPE.ATK))];
            pdata.charaData.calcDef = parame[((int)(GrowAP.TYPE.DEF))];
            pdata.charaData.calcVel = parame[((int)(GrowAP.TYPE.VEL))];
            pdata.charaData.normalAttackAddWP = slot.main_card_master.normal_attack_add_wait;
            int skill_level = AW_MasterManager.MasterManager.Instanse.geLevelCardSkill(slot.main_user_card.card_skill_exp);
            pdata.charaData.skillData = new MelnoZa.BattleExchangeData.SkillData();
            // Skill data also comes from BattleConnectManager's helper on the legion path.
            BattleConnectManager.Instance.SetSkillData(ref pdata.charaData.skillData, skill_level, slot.main_card_master.card_skill_masters_id);
            this.SetAbilityData(ref pdata.charaData.abilityData, slot.main_card_master.card_ability_masters_id);
            if(slot.enhanced_data != null) {
                pdata.charaData.armorData = new MelnoZa.BattleExchangeData.ArmorData();
                pdata.charaData.armorData.enhancedArmorMasterId = slot.enhanced_data.enhanced_armament_masters_id;
                pdata.charaData.armorData.enhancedArmorId = slot.enhanced_master.main_effect_type_masters_id;
                pdata.charaData.armorData.enhancedArmorKindId = slot.enhanced_master.enhanced_armament_type_masters_id;
                pdata.charaData.armorData.enhancedArmorName = slot.enhanced_master.name;
                int enhanced_level = AW_MasterManager.MasterManager.Instanse.geLeveEA(slot.enhanced_data.exp);
                pdata.charaData.armorData.enhancedArmorLevel = enhanced_level;
                pdata.charaData.armorData.enhancedArmorSPGauge = slot.enhanced_master.card_skill_gauge_spend_value;
                pdata.charaData.armorData.enhancedArmorType = slot.enhanced_master.effect_target_type_masters_id;
                pdata.charaData.armorData.enhancedArmorValueX = GameUtils.CalculationEnhancedArmamentValue(slot.enhanced_master.main_effect_x_value, slot.enhanced_master.main_effect_x_variation_value, enhanced_level);
                pdata.charaData.armorData.enhancedArmorValueY = GameUtils.CalculationEnhancedArmamentValue(slot.enhanced_master.main_effect_y_value, slot.enhanced_master.main_effect_y_variation_value, enhanced_level);
                pdata.charaData.armorData.enhancedArmorJamId = slot.enhanced_master.state_abnormal_type_masters_id;
                pdata.charaData.armorData.enhancedArmorDescription = slot.enhanced_master.description_text;
                int[] subId = new int[] {
                        slot.enhanced_data.first__sub_effect_type_masters_id,
                        slot.enhanced_data.second__sub_effect_type_masters_id,
                        slot.enhanced_data.third__sub_effect_type_masters_id,
                        slot.enhanced_data.fourth__sub_effect_type_masters_id,
                        slot.enhanced_data.fifth__sub_effect_type_masters_id
                };
                int[] subValue = new int[] {
                        slot.enhanced_data.first_sub_effect_value,
                        slot.enhanced_data.second_sub_effect_value,
                        slot.enhanced_data.third_sub_effect_value,
                        slot.enhanced_data.fourth_sub_effect_value,
                        slot.enhanced_data.fifth_sub_effect_value
                };
                for(int s = 0;s < subId.Length;s++) {
                    if(0 < subId[s]) {
                        MelnoZa.BattleExchangeData.ArmorData.SubArmor sub = new MelnoZa.BattleExchangeData.ArmorData.SubArmor();
                        sub.subArmorId = subId[s];
                        sub.subArmorValue = subValue[s];
                        pdata.charaData.armorData.subArmorList.Add(sub);
                    }
                }
            }
            edata.playerDeckChara.Add(pdata);
        }
        if(edata.jamMasterData == null) {
            edata.jamMasterData = new System.Collections.Generic.List<MelnoZa.BattleJamManager.JamBaseData>();
        } else {
            edata.jamMasterData.Clear();
        }
        // Jam entries come from the legion manager's abnormal-state list.
        if(LegionBattleConnectManager.Instance.abnormalMaster != null) {
            foreach(LegionBattleConnectManager.AbnormalMaster ab in LegionBattleConnectManager.Instance.abnormalMaster) {
                MelnoZa.BattleJamManager.JamBaseData data = new MelnoZa.BattleJamManager.JamBaseData();
                data.id = ab.id;
                data.effectId = ab.type;
                data.effectX = ab.eff_x;
                data.effectY = ab.eff_y;
                data.turn = ab.eff_time;
                edata.jamMasterData.Add(data);
            }
        }
        edata.battleWave = new MelnoZa.BattleExchangeData.BattleWaveData();
        LegionBattleConnectManager.Instance.CreateBattleWaveData(edata.battleWave);
        return edata;
    }
    /// <summary>
    /// Replaces the caller's ability field through ref only when the id exists in AbilityMaster.
    /// For an unknown id, including 0, the field is left exactly as passed.
    /// </summary>
    private void SetAbilityData(ref MelnoZa.BattleExchangeData.AbilityData data, int id) {
        if(AW_MasterManager.MasterManager.Instanse.AbilityMaster.ContainsKey(id)) {
            data = new MelnoZa.BattleExchangeData.AbilityData();
            AW_MasterManager.AbilityMaster master = AW_MasterManager.MasterManager.Instanse.AbilityMaster[id];
            data.enhancedAbilityMasterId = master.ability_id;
            data.enhancedAbilityId = master.effect_id;
            data.enhancedAbilityName = master.name;
            data.enhancedAbilityPlayId = master.trigger_id;
            data.enhancedAbilityPlayValue = master.trigger_value;
            data.enhancedAbilityType = master.effect_target;
            data.enhancedAbilityValueX = master.effect_x;
            data.enhancedAbilityValueY = master.effect_y;
            data.enhancedAbilityJamId = master.abnormal_id;
            data.enhancedAbilityDescription = master.description_text;
        }
    }
    private void ShowRandomTip() {
        // Random.Range with int bounds excludes the upper bound, so the index runs from 0 to
        // Length-1. With an empty tips array, Range(0, 0) returns 0 and the indexing throws.
        this.TipsText.text = GameUtils.NormalizeCarriageReturns(this.tips[UnityEngine.Random.Range(0, this.tips.Length)]);
    }
    private void InitTips() {
        if(this.tips != null) {
            return;
        }
        // Parses the text asset once; a missing "tips" key or non-string entries fail in fsData's
        // accessors.
        FullSerializer.fsData data = FullSerializer.fsJsonParser.Parse(this.Tips.text);
        System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
        System.Collections.Generic.List<FullSerializer.fsData> tipList = data.AsDictionary["tips"].AsList;
        for(int i = 0;i < tipList.Count;i++) {
            FullSerializer.fsData d = tipList[i];
            list.Add(d.AsString);
        }
        this.tips = list.ToArray();
    }
    /// <summary>
    /// Shows the generic connection-error popup and stores the code in err. The message comes from
    /// CONNECT_ERROR_STRING indexed by the code, with the code also filling {0}. Its OK button
    /// clears the checkpoint and returns to the Splash scene.
    /// </summary>
    public void CallBackError(int error) {
        this.err = error;
        UISceneManager sceneManager = UISceneManager.Instance;
        // Both values are cast to the scene id and title label enums when the popup is opened
        // below.
        int type = 50;
        int titlelabel = 37;
        string description = string.Format(AW_GameDefine.GameDefine.CONNECT_ERROR_STRING[this.err], this.err);
        string eventId = string.Empty;
        System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> buttonActions = new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>();
        buttonActions.Add(PopupModel.ComponentLabel.OkBt, (PopupController controller, PopupModel.Payload payload) => {
            UISceneManager.Instance.ClearCheckpoint();
            UISceneManager.Instance.LocalTransition(UIScene.Id.Splash, null, true, string.Empty);
            return;
        });
        sceneManager.LocalTransition(((UIScene.Id)(type)), new PopupModel(((PopupModel.TitleLabel)(titlelabel)), description, eventId, buttonActions), true, string.Empty);
    }
    /// <summary>
    /// Popup for error codes 301 and 302 from the resume request. A checkpoint is set before it
    /// opens; OK goes back, then asks the server to cancel the temporary legion state and lets
    /// CancelLegionTemporaryCallBack_ decide where to go.
    /// </summary>
    private void CallBackLegionSuspendDataConnectError_(int error) {
        UISceneManager.Instance.SetCheckpoint();
        int titlelabel = 37;
        string description = string.Format(AW_GameDefine.GameDefine.CONNECT_ERROR_STRING[error], error);
        string eventId = string.Empty;
        PopupModel popupModel;
        System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> buttonActions = new System.Collections.Generic.Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>();
        buttonActions.Add(PopupModel.ComponentLabel.OkBt, (PopupController controller, PopupModel.Payload payload) => {
            UISceneManager.Instance.Back(true);
            // Runs on UISceneManager so the cancel request continues after Back has moved away
            // from this scene.
            UISceneManager.Instance.StartCoroutine(this.CancelLegionTemporary_(new System.Action(this.CancelLegionTemporaryCallBack_)));
            return;
        });
        popupModel = new PopupModel(((PopupModel.TitleLabel)(titlelabel)), description, eventId, buttonActions);
        UISceneManager.Instance.LocalTransition(UIScene.Id.PopupMessage, popupModel, true, string.Empty);
    }
    /// <summary>
    /// Sends one cancel request and polls each frame until it finishes. It stores any error code in
    /// err (0 on success) and calls callback in both cases.
    /// </summary>
    private System.Collections.IEnumerator CancelLegionTemporary_(System.Action callback) {
        int id = -1;
        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;
        QuavoVio.APIManager.Instance.init(false);
        this.loadId.Clear();
        System.Collections.Generic.Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
        id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EV_LEGION_CANCEL_TEMPORARY, postData, null);
        this.loadId.Add(((int)(DownloadScene.loadApi.cancel_mission_temporary)), id);
        QuavoVio.APIManager.Instance.CallRun(null, true, true);
        while(!QuavoVio.APIManager.Instance.isFinish()) {
            yield return null;
        }
        this.err = 0;
        int api_err = QuavoVio.APIManager.Instance.isErr(this.loadId[((int)(DownloadScene.loadApi.cancel_mission_temporary))]);
        if(api_err == 0) {
            System.Collections.Generic.Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(this.loadId[((int)(DownloadScene.loadApi.cancel_mission_temporary))]);
        } else {
            this.err = api_err;
        }
        if(callback != null) {
            callback();
        }
    }
    /// <summary>
    /// After the cancel request, this first repeats DownloadComplete's update-popup and takeover
    /// checks. On success, it clears the saved quest name and temporary battle data, re-applies the
    /// game scene, fades in from black over 0.5 seconds and restarts at Splash. Code 99 goes to
    /// maintenance; other codes go to the error screen.
    /// </summary>
    private void CancelLegionTemporaryCallBack_() {
        if(AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup) {
            GameUtils.showUpdate();
        } else if((UserLoginManager.Instance.TakeoverID != string.Empty) && (UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str)) {
            GameUtils.TakeOverUpdate();
        } else if(this.err == 0) {
            UserLoginManager.Instance.RecovQuestName = string.Empty;
            this.mission_temporary_data.Clear();
            GameSceneManager.Instance.CheckAndApplyScene();
            GameSceneManager.Instance.OnFadeIn(true, GameSceneManager.FadeColor.Black, 0.5f, null);
            UISceneManager.Instance.ClearCheckpoint();
            UISceneManager.Instance.Transition(UIScene.Id.Splash, null, true, string.Empty);
        } else if(this.err == 99) {
            GameUtils.Maintenance();
        } else {
            GameUtils.Error(this.err);
        }
    }
    /// <summary>
    /// UnityEvent carrying the load progress as a float; Serializable lets it be set up in the
    /// inspector for OnProcess.
    /// </summary>
    [System.Serializable]
    public class OnProcessEvent : UnityEngine.Events.UnityEvent<float> {
        public OnProcessEvent() : base() {
        }
    }
    /// <summary>
    /// Keys into loadId. deck_info and ending_scenario_info belong to the resume fetch and
    /// cancel_mission_temporary to the legion cancel; each fetch clears loadId first, so they never
    /// share a batch.
    /// </summary>
    private enum loadApi {
        deck_info = 0,
        ending_scenario_info = 1,
        cancel_mission_temporary = 2,
    }
}
