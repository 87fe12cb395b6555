/*
 * Drives the server calls for a team-event battle through a lazily created singleton that keeps
 * everything it fetches in its fields between calls. A battle starts through BattleStartConnect,
 * or through SuspendBattleStart, which first reads the saved temporary record and copies its ids
 * into the fields that the start request posts. Both routes run coroutines on UISceneManager. Each
 * coroutine stacks requests on the shared APIManager, waits for isFinish, then reads each result
 * by the id kept in loadId. The battle side then calls CreateBattleWaveData to build enemies and
 * NextWaveConnect to post the outcome, and BattleResultConnect loads the main scene and opens the
 * result screen. The field err carries the last API error code across these coroutines, and a
 * target_user_master_id of -1 selects the extra-deck path everywhere.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using DG.Tweening;


/// <summary>
/// レギオンバトル用接続マネージャ
/// 通信・データ保管を行う
/// ※ゲームマネージャから以降しておきたいので、単独クラスとしてる
/// </summary>
public class LegionBattleConnectManager
{
    // API呼び出し
    enum loadApi : int
    {
        /// <summary>
        /// These values serve only as keys in loadId, so each request stacked in one batch needs
        /// its own member; two requests under the same member would throw on Dictionary.Add.
        /// </summary>
        start,
        get_event_top,
        event_info,
        event_list,
        cancel_mission_temporary,
        targetdeck,
        temporary_data,
        target_name_search,
        abnormal_master
    }

    /// <summary>
    /// Created on the first read of Instance and cleared by Destroy, so every field below lives
    /// until Destroy runs, and the next Instance read starts again from default values.
    /// </summary>
    private static LegionBattleConnectManager instance;

    // 選択デッキ
    public int select_deck;
    // 選択デッキ名
    public string name;
    // 選択されたレギオンID
    public int legion_evemt_id;
    // 選択されたヤツのマスターID
    public int target_user_master_id;
    /// <summary>
    /// Stays empty unless the resume path finds a user opponent and its name search succeeds; it is
    /// passed to the result screen unchanged.
    /// </summary>
    public string target_user_name = string.Empty;
    // 相手のデッキデータ
    public DeckInfoDetailData target_deck_data = new DeckInfoDetailData();
    // 相手のデッキのインデックス
    public int select_deck_index;

    //====================================================
    // API
    //====================================================
    public LegionBattleResult legion_result_data = new LegionBattleResult();

    /// <summary>
    /// Group and legion ids for the extra-deck battle; the resume path copies them from the
    /// temporary record, where 0 has become -1, and the extra-deck start request posts them.
    /// </summary>
    public int event_team_extra_deck_masters_group_id;
    public int event_team_extra_legion_masters_id;
    /// <summary>
    /// Set in InitMissionExtraData from the start response's group id field and posted as the
    /// opponent id of the extra-deck result request.
    /// </summary>
    public int event_team_extra_deck_masters_id;
    // API
    //userDeck情報
    public DeckInfo[] user_deck_info;
    // 対戦相手(2つ以上想定)
    public DeckInfo[] target_deck_info;
    // 周年限定情報
    public ExtraDeckInfo[] extra_deck_info;
    // userデータ
    public AW_DataClasses.UserDeck user_deck;
    public AW_DataClasses.UserCardList user_card_list;
    public AW_DataClasses.UserEnhancedArmament user_ea;

    /// <summary>
    /// Starts at 1 and is overwritten only when the event list has an entry whose id equals
    /// legion_evemt_id; otherwise the previous value remains.
    /// </summary>
    public int stage_type_masters_id = 1;
    // == 1 : 勝利 == 0 : 負け
    private int battle_result_win = 0;
    /// <summary>
    /// Replaced by a new list on each successful abnormal-master load, so entries never pile up
    /// across battles.
    /// </summary>
    public List<AbnormalMaster> abnormalMaster = new List<AbnormalMaster>();
    public class AbnormalMaster
    {
        public int id;                              // ID
        public string name;                         // 名前
        public int type;                            // タイプ
        public int eff_x;
        public int eff_y;
        public int eff_time;

        /// <summary>
        /// Every key is read with the indexer, so a row missing any of these keys throws
        /// KeyNotFoundException. Convert.ToInt32 accepts boxed long, double or numeric string
        /// values alike.
        /// </summary>
        public AbnormalMaster(Dictionary<string, object> data)
        {
            id = Convert.ToInt32(data["id"]);                   // ID
            name = data["name"].ToString();                     // 名前
            type = Convert.ToInt32(data["state_abnormal_type_masters_id"]);// タイプ
            eff_x = Convert.ToInt32(data["effect_x_value"]);
            eff_y = Convert.ToInt32(data["effect_y_value"]);
            eff_time = Convert.ToInt32(data["effect_time_millisecond"]);
        }
    }

    // バトル開始用データ
    public TemporaryData temporary_data;

    // ====================================================
    // 引き継ぎフロー用処理
    // ====================================================
    System.Action<int> ResumeEndCallBack;
    /// <summary>
    /// Entry point for resuming a saved battle. The callback is kept in a field because it has to
    /// survive two coroutine hops before it is handed to BattleStartConnect, which finally invokes
    /// it with the error code.
    /// </summary>
    public void SuspendBattleStart(System.Action<int> Callback)
    {
        ResumeEndCallBack = Callback;
        UISceneManager.Instance.StartCoroutine(SuspendBattleStartApiRequest(CallbackSuspendBattleStart));
    }
    IEnumerator SuspendBattleStartApiRequest(System.Action callback = null)
    {
        // Marks loading as in progress; the error exits below set it back to true.
        load_flg = false;
        int id = -1;
        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        //イベント探索状態の取得
        QuavoVio.APIManager.Instance.init(false);
        loadId.Clear();
        {
            //イベント探索状態
            var postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
            id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EV_LEGION_TEMPORARY, postData);
            loadId.Add((int)loadApi.temporary_data, id);
        }
        QuavoVio.APIManager.Instance.CallRun();
        // Yielding null resumes the coroutine on the next frame, so the wait is spread over frames
        // instead of blocking the main thread.
        while (!QuavoVio.APIManager.Instance.isFinish())
        {
            yield return null;
        }

        err = 0;

        // isErr returns 0 on success. Any other code is stored in err, and the callback still runs
        // so that CallbackSuspendBattleStart can read err.
        var api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.temporary_data]);
        if (api_err == 0)
        {
            // ここからエラー通信処理
            Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.temporary_data]);

            temporary_data = new TemporaryData();
            // init maps absent ids (0) to -1, which the check below and every later path rely on.
            temporary_data.init(data);
        }
        else
        {
            // エラー表示終了処理
            load_flg = true;
            err = api_err;
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        //ユーザー名の取得
        if (temporary_data.target_user_masters_id != -1)
        {
            // Only a saved battle against a real user needs this second batch, which looks up the
            // opponent's display name.
            QuavoVio.APIManager.Instance.init(false);
            loadId.Clear();
            {
                //イベント探索状態
                var postData = AW_API_PostCreate.PostCreate.PostTargetUser(user_id, uuid, temporary_data.target_user_masters_id);
                id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.SEARCH_USER, postData);
                loadId.Add((int)loadApi.target_name_search, id);
            }
            QuavoVio.APIManager.Instance.CallRun();
            while (!QuavoVio.APIManager.Instance.isFinish())
            {
                yield return null;
            }

            err = 0;

            api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.target_name_search]);
            if (api_err == 0)
            {
                // ここからエラー通信処理
                Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.target_name_search]);

                // Takes the first row of user_info; an empty list would throw
                // ArgumentOutOfRangeException here.
                List<object> tmpArray = (List<object>)data["user_info"];
                Dictionary<string, object> dic = (Dictionary<string, object>)tmpArray[0];
                target_user_name = (string)dic["name"];
            }
            else
            {
                // エラー表示終了処理
                load_flg = true;
                // A failed name lookup leaves err non-zero, so CallbackSuspendBattleStart skips
                // the battle start even though the temporary data itself loaded.
                err = api_err;
            }
        }

        // Reached after the name lookup, whether it succeeded or failed, and also when no lookup
        // was needed.
        if (callback != null)
            callback();
    }
    /// <summary>
    /// Continues the resume only when err is 0. It copies the saved ids into the fields that
    /// LegionBattleStart_ posts, then runs the normal start sequence with the callback stored by
    /// SuspendBattleStart. When err is non-zero, the stored callback is invoked with err.
    /// </summary>
    void CallbackSuspendBattleStart()
    {
        if (err == 0)
        {
            legion_evemt_id = temporary_data.event_team_masters_id;
            target_user_master_id = temporary_data.target_user_masters_id;
            event_team_extra_deck_masters_group_id = temporary_data.event_team_extra_deck_masters_group_id;
            event_team_extra_legion_masters_id = temporary_data.event_team_extra_legion_masters_id;

            //バトル情報の取得
            BattleStartConnect(ResumeEndCallBack);
        }
        else
        {
            // 引き継ぎデータ取得エラー
            if (ResumeEndCallBack != null)
            {
                ResumeEndCallBack(err);
            }
        }
    }

	/// <summary>
	/// Saved battle record returned by the temporary-data request; CallbackSuspendBattleStart
	/// copies its ids into the manager's fields.
	/// </summary>
	public class TemporaryData{
		public int event_team_masters_id;		// レギオンID
		public int target_user_masters_id;		//対戦相手のユーザーID(空であれば野良)
		public int event_team_extra_deck_masters_group_id;// 周年用レギオンジングループ
		public int event_team_extra_legion_masters_id;	// 周年用レギオンザコ
		public string return_information_blob;  // バトルロジック
		public TemporaryData() { }
		public void init(Dictionary<string, object> data){
			event_team_masters_id = Convert.ToInt32(data["event_team_masters_id"]);
			target_user_masters_id = Convert.ToInt32(data["target_user_masters_id"]);
			return_information_blob = (string)data["return_information_blob"];
			event_team_extra_deck_masters_group_id = Convert.ToInt32(data["event_team_extra_deck_masters_group_id"]);
			event_team_extra_legion_masters_id = Convert.ToInt32(data["event_team_extra_legion_masters_id"]);

            // The server sends 0 for an absent id, and mapping it to -1 lets callers use the
            // single test id != -1. For example, a target of 0 becomes -1, so the resume runs the
            // extra-deck start with the two extra ids mapped the same way.
            target_user_masters_id = target_user_masters_id == 0 ? -1 : target_user_masters_id;
            event_team_extra_deck_masters_group_id = event_team_extra_deck_masters_group_id == 0 ? -1 : event_team_extra_deck_masters_group_id;
            event_team_extra_legion_masters_id = event_team_extra_legion_masters_id == 0 ? -1 : event_team_extra_legion_masters_id;
		}
	}

    // ステージ情報
    public class StageData
    {
        public int id;
        public int stage_type_masters_id;
        public string name;                             // ステージ名称
        public int stage_effect_type_masters_id;        // 補正値を付与する対象
        public int attribute_type_masters_id;           // 補正値を増やす元の属性
        public int effect_value;                        // 補正値
        public string description_text;                 // 説明文
        public int random_flag;                         // ランダム補正を行うかどうか

        /// <summary>
        /// Reads every key with the indexer and casts the strings directly, so a missing key throws
        /// KeyNotFoundException and a non-string value throws InvalidCastException.
        /// </summary>
        public void init(Dictionary<string, object> data)
        {
            id = Convert.ToInt32(data["id"]);
            stage_type_masters_id = Convert.ToInt32(data["stage_type_masters_id"]);                     // 作戦種別マスターID
            name = (string)data["name"];                                                        // ステージ名称
            stage_effect_type_masters_id = Convert.ToInt32(data["stage_effect_type_masters_id"]);       // 補正値を付与する対象
            attribute_type_masters_id = Convert.ToInt32(data["attribute_type_masters_id"]);             // 補正値を増やす元の属性
            effect_value = Convert.ToInt32(data["effect_value"]);                                       // 補正値
            description_text = (string)data["description_text"];                                       // 説明文
            random_flag = Convert.ToInt32(data["random_flag"]);                                         // ランダム補正を行うかどうか
        }
    }List<StageData> stage_list;        // ステージリスト
    /// <summary>
    /// Picked at random from stage_list after each successful start response; stage_list itself is
    /// private and rebuilt every time.
    /// </summary>
    public StageData stage_data;        // ステージ

    /// <summary>
    /// Cleared when a request sequence begins and set to true on error exits and at the end of
    /// BattleStartApiRequest.
    /// </summary>
    bool load_flg = false;
    /// <summary>
    /// Last API error code, where 0 means success. All coroutines share it, so a caller reads a
    /// nested coroutine's failure after the yield; for example, BattleStartApiRequest stops when
    /// LegionBattleStart_ leaves err non-zero.
    /// </summary>
    int err = 0;

    /// <summary>
    /// Maps a loadApi value to the id that CallStack returned in the current batch. It is cleared
    /// before every batch, so a key can only be read within the batch that added it.
    /// </summary>
    Dictionary<int, int> loadId = new Dictionary<int, int>();
    #region シングルトン
    /// <summary>
    /// The private constructor leaves Instance as the only way to obtain an object.
    /// </summary>
    private LegionBattleConnectManager()
    {
    }
    //インスタンスを取得するプロパティ
    public static LegionBattleConnectManager Instance
    {
        get
        {
            //もしインスタンスが存在しなければ、自分自身の
            //インスタンスを作成する
            if (instance == null) instance = new LegionBattleConnectManager();//自分自身のインスタンスを生成                        
            return instance;
        }
    }
    #endregion
    //このDestroy()を実行することで、自らインスタンスを破棄する。
    public void Destroy()
    {
        // Drops only the static reference. The next Instance read builds a fresh object, while a
        // coroutine that is still running keeps working on the old one.
        if (instance != null) instance = null;
    }

    public void BattleStartConnect(System.Action<int> callback)
    {
        // Coroutines run on UISceneManager because this class is not a MonoBehaviour and cannot
        // start them itself.
        UISceneManager.Instance.StartCoroutine(BattleStartApiRequest(callback));
    }

    /// <summary>
    /// Sends the start request and fills the deck and stage data. The opponent id picks the
    /// request: a user id posts that target, while -1 posts the extra group and legion ids. Codes
    /// 301 and 302 make it cancel the saved temporary data and then call itself again, so the whole
    /// start repeats once the cancel succeeds. It never resets err itself.
    /// </summary>
    IEnumerator LegionBattleStart_(System.Action<int> callback = null)
    {
        int id = -1;
        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        // 通信処理開始
        QuavoVio.APIManager.Instance.init(false);
        loadId.Clear();
        {
            // スタート
            Dictionary<string, string> postData;
            if (target_user_master_id != -1)
            {
                postData = AW_API_PostCreate.PostCreate.PostEventLegionTargetUser(user_id, uuid, legion_evemt_id, target_user_master_id, select_deck.ToString());
                id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EV_LEGION_BATTLE_START, postData);
            }
            else {
                postData = AW_API_PostCreate.PostCreate.PostEventLegionExTarget(user_id, uuid, legion_evemt_id, event_team_extra_deck_masters_group_id, event_team_extra_legion_masters_id,
                                     select_deck.ToString());
                id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EV_LEGION_BATTLE_EX_START, postData);
            }
            loadId.Add((int)loadApi.start, id);
        }
        QuavoVio.APIManager.Instance.CallRun();
        while (!QuavoVio.APIManager.Instance.isFinish())
        {
            yield return null;
        }

        // On success, InitMissionData or InitMissionExtraData parses the response. The two
        // UserStatusManager calls then update the user's status from the same response.
        int api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.start]);
        if (api_err == 0)
        {
            // ここからエラー通信処理
            Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.start]);

            // バトル開始情報初期化
            if (target_user_master_id != -1) { InitMissionData(data); }
            else { InitMissionExtraData(data); }
            // スタミナ回復処理
            UserStatusManager.Instance.UpdateRecoverForBattle(1, false);

            //Refresh処理
            UserStatusManager.Instance.UpdateRefreshForAPI(data);
        }
        else if (api_err == 301 ||
                api_err == 302) {

            // 既に引き継ぎデータが存在している場合
            yield return UISceneManager.Instance.StartCoroutine( CancelLegionTemporary_(callback));

            // The cancel coroutine has already stored its error and invoked callback, so returning
            // here keeps the callback from running a second time.
            if (err != 0)
            {
                yield break;
            }
            //成功してたらバトルスタートを再リクエスト
            yield return UISceneManager.Instance.StartCoroutine(LegionBattleStart_(callback));
        }
        else
        {
            // エラー表示終了処理
            load_flg = true;
            // For other codes, callback gets the code directly and err keeps it, so
            // BattleStartApiRequest returns right after its yield without calling back again.
            err = api_err;
            if (callback != null)
            {
                callback(err);
            }
            yield break;
        }
    }

    /// <summary>
    /// Deletes the saved temporary battle on the server and, on success, clears RecovQuestName
    /// locally. On failure it stores err and invokes callback itself, so callers must check err and
    /// must not invoke callback again.
    /// </summary>
    IEnumerator CancelLegionTemporary_(System.Action<int> callback = null)
    {
        int id = -1;
        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;
        // 初期化
        QuavoVio.APIManager.Instance.init(false);
        loadId.Clear();
        {
            var postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
            id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EV_LEGION_CANCEL_TEMPORARY, postData);
            loadId.Add((int)loadApi.cancel_mission_temporary, id);
        }
        QuavoVio.APIManager.Instance.CallRun();
        while (!QuavoVio.APIManager.Instance.isFinish())
        {
            yield return null;
        }

        // err is reset only after the wait, so the caller's check sees just this request's
        // outcome.
        err = 0;
        int api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.cancel_mission_temporary]);
        if (api_err == 0)
        {
            // ここからエラー通信処理
            Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.cancel_mission_temporary]);
            // 引き継ぎステータス削除
            UserLoginManager.Instance.RecovQuestName = string.Empty;
        }
        else
        {
            load_flg = true;
            err = api_err;

            if (callback != null)
            {
                callback(err);
            }
            yield break;
        }
    }


    /// <summary>
    /// Runs the full start sequence. First LegionBattleStart_, then one batch of three requests
    /// (event description, event list and abnormal master), then, for a user opponent only, the
    /// opponent's deck detail. Along every path, callback is invoked exactly once, either here or
    /// inside the nested coroutines.
    /// </summary>
    IEnumerator BattleStartApiRequest(System.Action<int> callback = null)
    {
        load_flg = false;
        // Reset here because LegionBattleStart_ never clears err; a leftover code would end the
        // sequence at the check below.
        err = 0;
        yield return UISceneManager.Instance.StartCoroutine(LegionBattleStart_(callback));

        // The nested coroutine already invoked callback on this exit, so it returns without
        // calling it.
        if (err != 0)
        {
            yield break;
        }
        // 初期化
        QuavoVio.APIManager.Instance.init(false);
        loadId.Clear();
        {
            int id = -1;
            int user_id = UserLoginManager.Instance.UserId;
            string uuid = UserLoginManager.Instance.UUid;
            // 準備
            var postData = AW_API_PostCreate.PostCreate.PostEventTeamMasters(user_id, uuid, legion_evemt_id);
            id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EV_LEGION_DESCRIPTION, postData);
            loadId.Add((int)loadApi.event_info, id);

            // マスタ取得
            postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
            id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EV_LIST, postData);
            loadId.Add((int)loadApi.event_list, id);

            postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
            id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MST_ABNORMAL, postData);
            loadId.Add((int)loadApi.abnormal_master, id);
        }
        QuavoVio.APIManager.Instance.CallRun();
        while (!QuavoVio.APIManager.Instance.isFinish())
        {
            yield return null;
        }
        // A failed description request only stores err. The sequence carries on with name
        // unchanged, and that code reaches callback at the end unless a later failure replaces it.
        int api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.event_info]);
        if (api_err == 0)
        {
            // ここからエラー通信処理
            Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.event_info]);
            name = (string)data["name"];
        }
        else
        {
            // エラー表示終了処理
            load_flg = true;
            err = api_err;
        }
        //作戦種別情報ゲット
        api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.event_list]);
        if (api_err == 0)
        {
            Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.event_list]);
            // The as cast lets a null or non-list value skip the search. For example, with
            // legion_evemt_id 7 and entries whose ids are 5 and 7, the loop stops at the second
            // entry and stores its stage group id.
            List<object> team_data = data["event_team_masters"] as List<object>;
            if (team_data != null)
            {
                for (int i = 0; i < team_data.Count; i++)
                {
                    int event_id = Convert.ToInt32(((Dictionary<string, object>)team_data[i])["id"]);
                    if (event_id == legion_evemt_id)
                    {
                        stage_type_masters_id = Convert.ToInt32(((Dictionary<string, object>)team_data[i])["event_team_stage_masters_group_id"]);
                        break;
                    }
                }
            }
        }
        else
        {
            load_flg = true;
            err = api_err;
            if (callback != null)
            {
                callback(err);
            }
            yield break;
        }

        //状態異常マスタ取得
        api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.abnormal_master]);
        if (api_err == 0)
        {
            // ここからエラー通信処理
            Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.abnormal_master]);
            // The cast and AbnormalMaster's indexers throw if the list or any of its keys is
            // missing; the previous list is replaced only after the cast succeeds.
            List<object> tmpList = (List<object>)data["state_abnormal_masters"];
            abnormalMaster = new List<AbnormalMaster>();
            foreach (object tmp in tmpList)
            {
                AbnormalMaster tmpAbnormal = new AbnormalMaster((Dictionary<string, object>)tmp);
                abnormalMaster.Add(tmpAbnormal);
            }
        }
        else
        {
            // エラー表示終了処理
            load_flg = true;
            err = api_err;
            if (callback != null)
            {
                callback(err);
            }
            yield break;
        }

        // Extra-deck battles need no opponent deck detail, so the sequence ends here with load_flg
        // set and callback(err).
        if (target_user_master_id == -1) { load_flg = true; if (callback != null) { callback(err); } yield break; }
        if (target_user_master_id != -1)
        {
            // 初期化
            QuavoVio.APIManager.Instance.init(false);
            loadId.Clear();
            {
                int id = -1;
                int user_id = UserLoginManager.Instance.UserId;
                string uuid = UserLoginManager.Instance.UUid;

                // target_deck_info[0] was filled by InitMissionData during the start step on this
                // path, and its deck_no selects which of the opponent's decks to fetch.
                var postData = AW_API_PostCreate.PostCreate.PostDeckDetail(user_id, uuid, target_user_master_id, target_deck_info[0].deck_no);
                id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_DECK_DETAIL, postData);
                loadId.Add((int)loadApi.targetdeck, id);
            }
            QuavoVio.APIManager.Instance.CallRun();
            while (!QuavoVio.APIManager.Instance.isFinish())
            {
                yield return null;
            }

            api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.targetdeck]);
            if (api_err == 0)
            {
                // ここからエラー通信処理
                Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.targetdeck]);
                // Only the first row of deck_list is used; CreateBattleWaveData later turns its
                // slot_data into enemies.
                List<object> deck_list = (List<object>)data["deck_list"];
                target_deck_data.init((Dictionary<string, object>)deck_list[0]);
            }
            else
            {
                // エラー表示終了処理
                load_flg = true;
                err = api_err;
                if (callback != null)
                {
                    callback(err);
                }
                yield break;
            }
        }
        
        // Normal end of the user-opponent path. err may still hold a code from the description
        // request here.
        load_flg = true;
        if (callback != null)
        {
            callback(err);
        }
    }

    // バトル開始後にずっと一緒な数値
    void InitMissionData(Dictionary<string, object> data)
    {
        // DeckInfo
        user_deck_info = new DeckInfo[1];
        // On this path the player's and the opponent's deck arrays each hold one entry, built from
        // the start response.
        user_deck_info[0] = new DeckInfo();
        user_deck_info[0].init((Dictionary<string, object>)data["deck_info"]);

        // ターゲットDeck情報
        target_deck_info = new DeckInfo[1];
        target_deck_info[0] = new DeckInfo();
        target_deck_info[0].init((Dictionary<string, object>)data["target_deck_info"]);
        // Replaces the requested opponent id with the one the server returned; the result request
        // and the result screen then use this value.
        target_user_master_id = Convert.ToInt32(data["target_user_masters_id"]);

        // ステージリスト
        List<object> tmpStageList = (List<object>)data["stage_masters"];
        stage_list = new List<StageData>();
        foreach (object tmpData in tmpStageList)
        {
            StageData tmpStage = new StageData();
            tmpStage.init((Dictionary<string, object>)tmpData);
            stage_list.Add(tmpStage);
        }

        // ランダムでステージ選択
        int stageIndex = UnityEngine.Random.Range(0, stage_list.Count);
        // Random.Range with int bounds excludes the upper bound, so 3 stages give index 0, 1 or 2.
        // An empty stage_masters list gives index 0, and the lookup throws.
        stage_data = stage_list[stageIndex];
    }

    /// <summary>
    /// Extra-deck counterpart of InitMissionData. It builds one ExtraDeckInfo per row of
    /// extra_deck_info_list, and these rows later become the enemies; it also builds the player's
    /// single deck and picks the stage.
    /// </summary>
    void InitMissionExtraData(Dictionary<string, object> data)
    {
        // ターゲットDeck情報
        List<object> tmpInfoArray = (List<object>)data["extra_deck_info_list"];
        extra_deck_info = new ExtraDeckInfo[tmpInfoArray.Count];
        for (int i = 0; i < extra_deck_info.Length; ++i)
        {
            extra_deck_info[i] = new ExtraDeckInfo();
            extra_deck_info[i].init((Dictionary<string, object>)tmpInfoArray[i]);
        }

        // DeckInfo
        Dictionary<string, object> tmpDeck = (Dictionary<string, object>)data["deck_info"];
        user_deck_info = new DeckInfo[1];
        user_deck_info[0] = new DeckInfo();
        user_deck_info[0].init(tmpDeck);
        // Read from the group id field of the response; ResultApiRequest posts this value on the
        // extra-deck path.
        event_team_extra_deck_masters_id = Convert.ToInt32(data["event_team_extra_deck_masters_group_id"]);
        // ステージリスト
        tmpInfoArray = (List<object>)data["stage_masters"];
        stage_list = new List<StageData>();
        foreach (object tmpData in tmpInfoArray)
        {
            StageData tmpStage = new StageData();
            tmpStage.init((Dictionary<string, object>)tmpData);
            stage_list.Add(tmpStage);
        }

        // ランダムでステージ選択
        int stageIndex = UnityEngine.Random.Range(0, stage_list.Count);
        // Same exclusive-bound pick as in InitMissionData, with the same throw on an empty stage
        // list.
        stage_data = stage_list[stageIndex];
    }

    /// <summary>
    /// Must be assigned before NextWaveConnect reports a result, because both the result coroutine
    /// and its callback run on it.
    /// </summary>
    public MelnoZa.TBCExchangeManager tbc_exchange_manager;
    public string load_scene_str;
    MelnoZa.ExchangeCallData exchange_call_data;
    public MelnoZa.BattleExchangeData exchangeData = new MelnoZa.BattleExchangeData();
    /// <summary>
    /// Exchange calls need no server round trip. A win or a loss sets battle_result_win to 1 or 0
    /// and posts the outcome, and any other call type is ignored.
    /// </summary>
    public void NextWaveConnect(MelnoZa.ExchangeCallData callData)
    {
        exchange_call_data = callData;
        if (callData.calltype == MelnoZa.ExchangeCallData.CallType.Exchange)
        {
            // なにもしない
        }
        else if (callData.calltype == MelnoZa.ExchangeCallData.CallType.ResultWin)
        {
            battle_result_win = 1;
            tbc_exchange_manager.StartCoroutine(ResultApiRequest(CallBackConnectResult));
        }
        else if (callData.calltype == MelnoZa.ExchangeCallData.CallType.ResultLose)
        {
            battle_result_win = 0;
            tbc_exchange_manager.StartCoroutine(ResultApiRequest(CallBackConnectResult));
        }
    }

    /// <summary>
    /// Posts the outcome. The user path sends target_user_master_id and the extra path sends
    /// event_team_extra_deck_masters_id, through the same post builder but under different API ids.
    /// Only one request is stacked, so the raw id is used without going through loadId.
    /// </summary>
    IEnumerator ResultApiRequest(System.Action callback = null)
    {
        load_flg = false;
        int id = -1;
        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        // 通信処理開始
        QuavoVio.APIManager.Instance.init(false);
        loadId.Clear();
        Dictionary<string, string> postData;
        if (target_user_master_id != -1)
        {
            postData = AW_API_PostCreate.PostCreate.
                                         PostEventLegionBattleResult(user_id, uuid, legion_evemt_id,
                                                                     target_user_master_id,
                                                                     battle_result_win);
            id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EV_LEGION_BATTLE_RESULT, postData);
        }
        else {
            postData = AW_API_PostCreate.PostCreate.
                                         PostEventLegionBattleResult(user_id, uuid, legion_evemt_id,
                                                                     event_team_extra_deck_masters_id,
                                                                     battle_result_win);
            id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EV_LEGION_BATTLE_EX_RESULT, postData);
        }
        QuavoVio.APIManager.Instance.CallRun();

        while (!QuavoVio.APIManager.Instance.isFinish())
        {
            yield return null;
        }

        // Reset after the wait, so CallBackConnectResult sees only this request's outcome.
        err = 0;

        int api_err = QuavoVio.APIManager.Instance.isErr(id);
        if (api_err == 0)
        {
            // ここからエラー通信処理
            Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(id);

            // Stores the server's result; SceneChange later reads get_point from it for the result
            // screen.
            legion_result_data.init(data);

            // 引き継ぎステータス削除
            UserLoginManager.Instance.RecovQuestName = string.Empty;
        }
        else
        {
            // エラー表示終了処理
            load_flg = true;

            err = api_err;
        }

        if (callback != null)
            callback();
    }

    /// <summary>
    /// Chooses the code passed to DoResult. It passes 999 when the master manager reports both
    /// needUpdate and isUpdatePopup. It passes 998 when the stored TakeoverID is non-empty and
    /// differs from takeover_id_str. Otherwise it passes the request's err. Only the 998 case also
    /// writes err, which makes Process take its error branch later.
    /// </summary>
    void CallBackConnectResult()
    {
        if (AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup)
        {
            tbc_exchange_manager.DoResult(null, 999);
        }
        else if (UserLoginManager.Instance.TakeoverID != "" && UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str)
        {
            tbc_exchange_manager.DoResult(null, 998);
            err = 998;
        }
        else
        {
            tbc_exchange_manager.DoResult(null, err);
        }
    }

    // スキルデータ作成（Nullだって持ってけや！！）====================================================================================
    public void SetSkillData(ref MelnoZa.BattleExchangeData.SkillData data, int skill_level, int skill_id)
    {
        // A skill id of 0 means no skill: the ref target is set to null instead of to a new
        // object.
        if (skill_id != 0)
        {
            data = new MelnoZa.BattleExchangeData.SkillData();

            AW_MasterManager.SkillMaster sd = AW_MasterManager.MasterManager.Instanse.SkillMaster[skill_id];

            data.skillId = sd.skill_id;
            data.skillName = sd.name;
            // Takes the three digits above the last two: for example, 1234567 / 100 = 12345, and
            // 12345 % 1000 = 345.
            data.skillIndex = ((sd.skill_id / 100) % 1000);
            data.skillLevel = skill_level;
            data.skillSPGauge = sd.use_gage;
            data.skillRangeId = sd.range;
            data.skillEffectiveId = sd.effect_id;
            // The X and Y values come from base and rise values at the given level through
            // GameUtils.CalculationSkillValue; every caller here passes level 1.
            data.skillEffectiveValueX = GameUtils.CalculationSkillValue(sd.effect_x, sd.effect_rise_x, skill_level);
            data.skillEffectiveValueY = GameUtils.CalculationSkillValue(sd.effect_y, sd.effect_rise_y, skill_level);
            data.skillEffectiveJamId = sd.abnormal_id;
            data.skillEffectiveAddWP = sd.wait;
            data.skillEffectiveDescription = sd.description_text;
        }
        else
        {
            data = null;
        }
    }

    //　周年レギオン用
    public void SetSkillData(MelnoZa.BattleExchangeData.SkillData data, int skill_level, DeckInfoDetailData.MainCardSkillMasterData skill_master)
    {
    }

    /// <summary>
    /// Appends one EnemyData per opponent slot to data.enemies and never clears the list first. The
    /// user path uses fixed wait and rate constants with stats from CardUtils; the extra path takes
    /// every combat value from the ExtraDeckInfo row.
    /// </summary>
    public void CreateBattleWaveData(MelnoZa.BattleExchangeData.BattleWaveData data)
    {
        if (target_user_master_id != -1)
        {
            //仕様では jamが0の場合は行動キュー0
            for (int i = 0; i < target_deck_data.slot_data.Count; ++i)
            {
                MelnoZa.BattleExchangeData.EnemyData data2 = new MelnoZa.BattleExchangeData.EnemyData();

                // Player decks carry no enemy tuning, so fixed values fill in: the player
                // normal-attack wait constant, 1000 for knockback wait, a one-turn skill charge
                // and zero rates.
                data2.normalAttackWP       = GameUtils.WP_PLAYER_NORMAL_ATTACK;
                data2.resNockbackWP        = 1000;
                data2.skillAttackChargeTurn = 1;
                data2.chargeRate           = 0;
                data2.defenceRate          = 0;
                data2.actionTypeId         = 1;
                data2.bossFlag             = false;
                data2.dropFlag             = false;

                //データ格納========================================================================================================
                data2.charaData                     = new MelnoZa.BattleExchangeData.CharaData();
                data2.charaData.avaterId            = target_deck_data.slot_data[i].main_card_master.avatar_type_masters_id;
                data2.charaData.attributeId         = target_deck_data.slot_data[i].main_card_master.attribute_type_masters_id;
                data2.charaData.exp                 = 0;
                // The level is derived from the card's exp, while the exp passed to battle stays
                // 0.
                int level                       = AW_MasterManager.MasterManager.Instanse.geLevelCard(target_deck_data.slot_data[i].main_user_card.exp);
                data2.charaData.level               = level;
                // 各データは超えてる可能性があるので計算してから
                DeckInfoDetailData.SlotData tmp = Instance.target_deck_data.slot_data[i];
                // The result is keyed 1 to 4 and mapped below to HP, attack, defence and speed; SP
                // is fixed at 100.
                Dictionary<int, int> averMutiple = CardUtils.CalculateAvaterParameSlotData(tmp);
                data2.charaData.calcHp              = averMutiple[1];
                data2.charaData.calcSp              = 100;
                data2.charaData.calcAtk             = averMutiple[2];
                data2.charaData.calcDef             = averMutiple[3];
                data2.charaData.calcVel             = averMutiple[4];
                data2.charaData.normalAttackAddWP   = target_deck_data.slot_data[i].main_card_master.normal_attack_add_wait;
                
                // スキル
                SetSkillData(ref data2.charaData.skillData, 1, target_deck_data.slot_data[i].main_card_master.card_skill_masters_id);
                
                // アビリティ
                data2.charaData.abilityData = new MelnoZa.BattleExchangeData.AbilityData();
                // A card whose ability id is missing from AbilityMaster gets placeholder data: -1
                // for both ids, empty texts and zeros elsewhere.
                if (AW_MasterManager.MasterManager.Instanse.AbilityMaster.ContainsKey(target_deck_data.slot_data[i].main_card_master.card_ability_masters_id))
                {
                    AW_MasterManager.AbilityMaster ab = AW_MasterManager.MasterManager.Instanse.AbilityMaster[target_deck_data.slot_data[i].main_card_master.card_ability_masters_id];

                    data2.charaData.abilityData.enhancedAbilityMasterId   = ab.ability_id;
                    data2.charaData.abilityData.enhancedAbilityId         = ab.effect_id;
                    data2.charaData.abilityData.enhancedAbilityName       = ab.name;
                    data2.charaData.abilityData.enhancedAbilityPlayId     = ab.trigger_id;
                    data2.charaData.abilityData.enhancedAbilityPlayValue  = ab.trigger_value;
                    data2.charaData.abilityData.enhancedAbilityType       = ab.effect_target;
                    data2.charaData.abilityData.enhancedAbilityValueX     = ab.effect_x;
                    data2.charaData.abilityData.enhancedAbilityValueY     = ab.effect_y;
                    data2.charaData.abilityData.enhancedAbilityJamId      = ab.abnormal_id;
                    data2.charaData.abilityData.enhancedAbilityDescription = ab.description_text;
                }
                else
                {
                    data2.charaData.abilityData.enhancedAbilityMasterId    = -1;
                    data2.charaData.abilityData.enhancedAbilityId          = -1;
                    data2.charaData.abilityData.enhancedAbilityName        = string.Empty;
                    data2.charaData.abilityData.enhancedAbilityPlayId      = 0;
                    data2.charaData.abilityData.enhancedAbilityPlayValue   = 0;
                    data2.charaData.abilityData.enhancedAbilityType        = 0;
                    data2.charaData.abilityData.enhancedAbilityValueX      = 0;
                    data2.charaData.abilityData.enhancedAbilityValueY      = 0;
                    data2.charaData.abilityData.enhancedAbilityJamId       = 0;
                    data2.charaData.abilityData.enhancedAbilityDescription = string.Empty;
                }

                // Enemies are appended in slot order, so their index in the list matches the slot
                // index.
                data.enemies.Add(data2);
            }
        }
        else {
            // Extra path: one enemy per ExtraDeckInfo row, in the order the start response listed
            // them.
            for (int i = 0; i < extra_deck_info.Length; ++i)
            {
                MelnoZa.BattleExchangeData.EnemyData data2 = new MelnoZa.BattleExchangeData.EnemyData();

                data2.normalAttackWP = extra_deck_info[i].attack_wait;
                data2.resNockbackWP = extra_deck_info[i].add_wait_correction_value;
                data2.skillAttackChargeTurn = extra_deck_info[i].skill_store_turn_number;
                data2.chargeRate = extra_deck_info[i].skill_store_rate;
                data2.defenceRate = extra_deck_info[i].defense_rate;
                // A target type of 0 falls back to action type 1, the value the user path always
                // uses.
                data2.actionTypeId = (extra_deck_info[i].targert_type_masters_id == 0) ? 1 : extra_deck_info[i].targert_type_masters_id;
                data2.bossFlag = false;
                data2.dropFlag = false;

                //データ格納========================================================================================================
                data2.charaData = new MelnoZa.BattleExchangeData.CharaData();
                // The card master supplies only avatar, attribute, skill and ability; the stats
                // below come from the row itself.
                AW_MasterManager.CardMaster cmaster = AW_MasterManager.MasterManager.Instanse.CardMaster[extra_deck_info[i].card_masters_id];
                data2.charaData.avaterId = cmaster.avater;
                data2.charaData.attributeId = cmaster.attribute;
                data2.charaData.exp = 0;
                // Extra enemies are always level 1, with stats copied straight from the row rather
                // than computed from the card.
                data2.charaData.level = 1;
                data2.charaData.calcHp = extra_deck_info[i].hp;
                data2.charaData.calcSp = 100;
                data2.charaData.calcAtk = extra_deck_info[i].attack;
                data2.charaData.calcDef = extra_deck_info[i].defense;
                data2.charaData.calcVel = extra_deck_info[i].agility;
                data2.charaData.normalAttackAddWP = extra_deck_info[i].normal_attack_add_wait;

                // スキル
                SetSkillData(ref data2.charaData.skillData, 1, cmaster.skill_id);
                
                // アビリティ
                data2.charaData.abilityData = new MelnoZa.BattleExchangeData.AbilityData();
                if (AW_MasterManager.MasterManager.Instanse.AbilityMaster.ContainsKey(cmaster.ability_id))
                {
                    AW_MasterManager.AbilityMaster ab = AW_MasterManager.MasterManager.Instanse.AbilityMaster[cmaster.ability_id];

                    data2.charaData.abilityData.enhancedAbilityMasterId = ab.ability_id;
                    data2.charaData.abilityData.enhancedAbilityId = ab.effect_id;
                    data2.charaData.abilityData.enhancedAbilityName = ab.name;
                    data2.charaData.abilityData.enhancedAbilityPlayId = ab.trigger_id;
                    data2.charaData.abilityData.enhancedAbilityPlayValue = ab.trigger_value;
                    data2.charaData.abilityData.enhancedAbilityType = ab.effect_target;
                    data2.charaData.abilityData.enhancedAbilityValueX = ab.effect_x;
                    data2.charaData.abilityData.enhancedAbilityValueY = ab.effect_y;
                    data2.charaData.abilityData.enhancedAbilityJamId = ab.abnormal_id;
                    data2.charaData.abilityData.enhancedAbilityDescription = ab.description_text;
                }
                else
                {
                    data2.charaData.abilityData.enhancedAbilityMasterId = -1;
                    data2.charaData.abilityData.enhancedAbilityId = -1;
                    data2.charaData.abilityData.enhancedAbilityName = string.Empty;
                    data2.charaData.abilityData.enhancedAbilityPlayId = 0;
                    data2.charaData.abilityData.enhancedAbilityPlayValue = 0;
                    data2.charaData.abilityData.enhancedAbilityType = 0;
                    data2.charaData.abilityData.enhancedAbilityValueX = 0;
                    data2.charaData.abilityData.enhancedAbilityValueY = 0;
                    data2.charaData.abilityData.enhancedAbilityJamId = 0;
                    data2.charaData.abilityData.enhancedAbilityDescription = string.Empty;
                }

                data.enemies.Add(data2);
            }
        }
    }

    // バトルリザルトへ
    public void BattleResultConnect()
    {
        // Runs the same way whatever battle_result_win holds.
        CallBackBattleLose();
    }

    void CallBackBattleLose()
    {
        // Fades out with a zero duration, then loads main as the only scene. Process waits on
        // AssetBundleManager because this class cannot run coroutines.
        GameSceneManager.Instance.OnFadeOut(false, GameSceneManager.FadeColor.Black, 0.0f);
        GameSceneManager.Instance.CheckAndApplyScene();

        // 遷移先のメインをロード
        AssetBundles.AssetBundleManager.Instance.LoadScene("main", "main", LoadSceneMode.Single);
        AssetBundles.AssetBundleManager.Instance.StartCoroutine(Process());
    }

    /// <summary>
    /// Waits for the scene load flag, then for UISceneManager to register a scene. With a non-zero
    /// err it only fades in and releases battle state, skipping the result screen. Otherwise it
    /// starts connection recovery, transitions to Main and hands off to SceneChange.
    /// </summary>
    private IEnumerator Process()
    {
        while (!AssetBundles.AssetBundleManager.Instance.SceneLoadDone)
        {
            yield return new WaitForEndOfFrame();
        }

        while (UISceneManager.Instance.currentScenes.Count == 0)
        {
            yield return null;
        }

        //エラー発生時はフェードイン、中止
        if (err != 0)
        {
            GameSceneManager.Instance.CheckAndApplyScene();
            GameSceneManager.Instance.OnFadeIn(true, GameSceneManager.FadeColor.Black, 0.5f);
            //イベントクエストのバトル用初期化処理
            BattleConnectManager.Instance.Destroy();

            //アニメーション停止して、アセット破棄しておく
            DOTween.KillAll(true);
            // KillAll(true) completes tweens before killing them, and unloading afterwards frees
            // assets the battle scene held.
            Resources.UnloadUnusedAssets();
            yield break;
        }

        UISceneManager.Instance.StartConnectRecov(1.0f);
        UISceneManager.Instance.Transition(UIScene.Id.Main);

        AssetBundles.AssetBundleManager.Instance.StartCoroutine(SceneChange());
    }

    /// <summary>
    /// Waits twice on OnTransitionEnd: first for the Main transition, then for the local transition
    /// to the result screen. Each listener removes all listeners when it fires, so each wait ends
    /// on exactly one event. The second listener is added before LocalTransition, so its event
    /// cannot be missed.
    /// </summary>
    IEnumerator SceneChange()
    {
        GameSceneManager.Instance.CheckScene();

        //2重起動を抜けるまで処理を止める
        bool next = false;
        UISceneManager.Instance.OnTransitionEnd.AddListener(
            (scene) =>{
                UISceneManager.Instance.OnTransitionEnd.RemoveAllListeners();
                next = true;
            }
        );
        while(!next)
        {
            yield return null;
        }
    
        //フェードインが終わるまで処理を止める
        next = false;

        //イベントクエストのバトル用初期化処理
        BattleConnectManager.Instance.Destroy();

        //アニメーション停止して、アセット破棄しておく
        DOTween.KillAll(true);
        Resources.UnloadUnusedAssets();

        UISceneManager.Instance.OnTransitionEnd.AddListener(
             (scene) => {
                 UISceneManager.Instance.OnTransitionEnd.RemoveAllListeners();
                 UISceneManager.Instance.EndConnectRecov();
                 next = true;
             }
        );

        // The model carries both deck arrays, and only the one filled by the chosen path holds
        // data for this battle.
        LegionEventBattleResultModel m = new LegionEventBattleResultModel();

        m.legion_event_id = legion_evemt_id;
        m.extra_deck_info = extra_deck_info;
        m.target_deck_info = target_deck_info;
        m.target_user_master_id = target_user_master_id;
        m.target_user_name = target_user_name;
        m.get_point = legion_result_data.get_point;
        // Win only when NextWaveConnect recorded a ResultWin call.
        m.is_win = (battle_result_win == 1);

        UISceneManager.Instance.LocalTransition(UIScene.Id.LegionEventBattleResult, m);

        while (!next)
        {
            yield return null;
        }

        //フェードイン
        GameSceneManager.Instance.OnFadeIn(true, GameSceneManager.FadeColor.Black, 0.5f);

    }

    /// <summary>
    /// Removes itself first so it runs once per registration, then activates every root object
    /// named Camera in the active scene. Any exception from the scan is swallowed.
    /// </summary>
    void CallBackSceneChangeEnd(UIScene s)
    {
        UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackSceneChangeEnd);

        try
        {
            // Cameraを有効化する
            foreach (GameObject go in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                if (go.name == "Camera")
                {
                    go.SetActive(true);
                }
            }
        }
        catch(Exception)
        {

        }
    }
}
