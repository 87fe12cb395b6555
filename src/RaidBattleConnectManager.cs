/*
 * Runs one raid boss battle through the server as a lazily created singleton. BattleStartConnect
 * sends the battle-start and abnormal-state master requests together and stores the boss, stage,
 * summary and abnormal data; SuspendBattleStart first fetches the suspended record and then runs
 * the same start with its summary ID. During battle, NextWaveConnect sends the total damage on a
 * win or loss and passes an error code to the exchange manager, while CreateBattleWaveData builds
 * the boss from the stored masters. BattleResultConnect then loads the main scene and, if the
 * shared err is zero, shows the result screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using QuavoVio;
using ItemUseWindows_Defines;
using Raid_Event_Defines;
using AW_MasterManager;
using DG.Tweening;

public class RaidBattleConnectManager
{
    /// <summary>
    /// Created on first Instance access; Destroy only clears this reference, so the next access
    /// builds a fresh manager with empty state.
    /// </summary>
    private static RaidBattleConnectManager instance;
    public static RaidBattleConnectManager Instance
    {
        get
        {
            if (instance == null) { instance = new RaidBattleConnectManager(); }
            return instance;
        }
    }

    /// <summary>
    /// Keys into loadId, naming which stacked request an APIManager call ID belongs to.
    /// </summary>
    private enum loadApi
    {
        get_raid_temporary = 0,  // レイド一時中断APIの取得
        battle_start,           // バトル開始API
        abnormal_master,        // 状態異常マスタ取得
    }

    public class AbnormalMaster
    {
        public int id;
        public string name;
        public int type;

        public int eff_x;
        public int eff_y;
        public int eff_time;

        /// <summary>
        /// Every listed key must be present; a missing key throws KeyNotFoundException and a
        /// non-numeric value makes Convert.ToInt32 throw.
        /// </summary>
        public AbnormalMaster(Dictionary<string, object> data)
        {
            id = Convert.ToInt32(data["id"]);
            name = data["name"].ToString();
            type = Convert.ToInt32(data["state_abnormal_type_masters_id"]);

            eff_x = Convert.ToInt32(data["effect_x_value"]);
            eff_y = Convert.ToInt32(data["effect_y_value"]);
            eff_time = Convert.ToInt32(data["effect_time_millisecond"]);
        }
    }

    /// <summary>
    /// レイド挑戦サマリー
    /// </summary>
    public Raid_Event_Defines.SUMMARY Summary { get; protected set; }
    /// <summary>
    /// レイドボスマスタ
    /// </summary>
    public Raid_Event_Defines.MASTER Master { get; protected set; }
    /// <summary>
    /// レイドボスグループマスタ
    /// </summary>
    public Raid_Event_Defines.RAID_BOSS_MASTER RaidBossMaster { get; protected set; }
    /// <summary>
    /// レイドボスステージマスタ
    /// </summary>
    public Raid_Event_Defines.RAID_STAGE_MASTER StageMaster { get; protected set; }
    /// <summary>
    /// レイド報酬
    /// </summary>
    public Raid_Event_Defines.RAID_REWARD Reward { get; protected set; }
    /// <summary>
    /// MVP報酬
    /// </summary>
    public Raid_Event_Defines.RAID_REWARD Reward_MVP { get; protected set; }
    /// <summary>
    /// 発見報酬
    /// </summary>
    public Raid_Event_Defines.RAID_REWARD Reward_Discovery { get; protected set; }

    public List<AbnormalMaster> abnormalMaster = new List<AbnormalMaster>();

    /// <summary>
    /// Maps a loadApi key to the call ID returned by APIManager.CallStack; cleared at the start of
    /// every batch so Add never meets a duplicate key.
    /// </summary>
    private Dictionary<int, int> loadId = new Dictionary<int, int>();
    /// <summary>
    /// Identifies the raid boss summary sent to the start and result requests; a resume overwrites
    /// it from the suspended record.
    /// </summary>
    public int boss_summary_id;

    public TemporaryData temporary_data;

    /// <summary>
    /// Held between SuspendBattleStart and the follow-up start request, which receives it as its
    /// completion callback.
    /// </summary>
    private System.Action<int> ResumeEndCallBack;

    /// <summary>
    /// Copied from the result response's result_flag and passed on as the result screen's
    /// success_flag.
    /// </summary>
    public int result_falg;
    public int select_deck;

    private bool load_flg = false;
    /// <summary>
    /// Last error code shared by all flows: reset to 0 after each batch finishes, set from a
    /// failing request or to 998 by CallBackConnectResult, and read later by Process and
    /// CallbackSuspendBattleStart.
    /// </summary>
    private int err = 0;
    public MelnoZa.TBCExchangeManager tbc_exchange_manager;
    public MelnoZa.BattleExchangeData exchangeData = new MelnoZa.BattleExchangeData();
    public string load_scene_str;
    /// <summary>
    /// Call data from the latest NextWaveConnect; ResultApiRequest reads its damageAll when
    /// building the result post.
    /// </summary>
    private MelnoZa.ExchangeCallData exchange_call_data;

    private RaidBattleConnectManager() { }

    /// <summary>
    /// Only drops the static reference; anything still holding the old object keeps using it.
    /// </summary>
    public void Destroy()
    {
        if (instance != null) { instance = null; }
    }

    /// <summary>
    /// Runs on UISceneManager's coroutine host because this class is not a MonoBehaviour.
    /// </summary>
    public void BattleStartConnect(System.Action<int> callback)
    {
        UISceneManager.Instance.StartCoroutine(BattleStartApiRequest(callback));
    }

    private IEnumerator BattleStartApiRequest(System.Action<int> callback = null)
    {
        load_flg = false;
        int id = -1;
        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        APIManager.Instance.init(false);
        // loadId is cleared so keys from an earlier batch cannot clash with the Add calls below.
        loadId.Clear();

        // マスタ取得
        Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostEventRaidTarget(user_id, uuid, boss_summary_id, select_deck.ToString());
        // Both calls are stacked first and started together by CallRun; the loop then yields every
        // frame until isFinish is true.
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_RAID_BATTLE_START, postData);
        loadId.Add((int)loadApi.battle_start, id);

        postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.MST_ABNORMAL, postData);
        loadId.Add((int)loadApi.abnormal_master, id);

        APIManager.Instance.CallRun();
        while (!APIManager.Instance.isFinish()) { yield return null; }
        err = 0;

        // The battle-start result is checked first; if it failed, the abnormal master result is
        // never read and callback receives that error code.
        int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.battle_start]);
        if (api_err == 0)
        {
            Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.battle_start]);
            // InitMissionData creates the master objects that InitResultData and
            // CreateBattleWaveData later reuse, so a successful start must come before either.
            InitMissionData(data);
            UserStatusManager.Instance.UpdateRecoverForBattle();
            UserStatusManager.Instance.UpdateRefreshForAPI(data);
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

        api_err = APIManager.Instance.isErr(loadId[(int)loadApi.abnormal_master]);
        if (api_err == 0)
        {
            Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.abnormal_master]);

            //状態異常取得
            List<object> tmpList = (List<object>)(data["state_abnormal_masters"]);
            // A new list replaces the previous one, so abnormal masters never accumulate across
            // battles.
            abnormalMaster = new List<AbnormalMaster>();
            foreach (object tmp in tmpList)
            {
                AbnormalMaster tmpAbnormal = new AbnormalMaster((Dictionary<string, object>)tmp);
                abnormalMaster.Add(tmpAbnormal);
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

        // On full success err is still 0, so callback(0) signals success.
        load_flg = true;

        if (callback != null)
        {
            callback(err);
        }
    }

    private void InitMissionData(Dictionary<string, object> data)
    {
        Dictionary<string, object> tmpSummary = (Dictionary<string, object>)data["event_raid_boss_group_master"];
        RAID_BOSS_MASTER tmpData = new RAID_BOSS_MASTER();
        tmpData.Init(tmpSummary);
        this.RaidBossMaster = tmpData;

        Dictionary<string, object> tmpMaster = (Dictionary<string, object>)data["event_raid_boss_master"];
        MASTER tmpData02 = new MASTER();
        tmpData02.Init(tmpMaster);
        this.Master = tmpData02;

        // Only the first stage master in the list is kept; an empty list leaves StageMaster at its
        // previous value, null on a fresh instance.
        List<object> tmpList = (List<object>)data["event_raid_stage_masters"];
        foreach (object tmpCount in tmpList)
        {
            Dictionary<string, object> tmpStageMaster = (Dictionary<string, object>)tmpCount;
            RAID_STAGE_MASTER tmpData03 = new RAID_STAGE_MASTER();
            tmpData03.Init(tmpStageMaster);
            this.StageMaster = tmpData03;
            break;
        }

        Dictionary<string, object> tmpSummary02 = (Dictionary<string, object>)data["event_raid_boss_summary"];
        SUMMARY tmpData04 = new SUMMARY();
        tmpData04.Init(tmpSummary02);
        this.Summary = tmpData04;
    }

    /// <summary>
    /// 次のWAVEのゲーム処理セット
    /// </summary>
    /// <param name="callData"></param>
    public void NextWaveConnect(MelnoZa.ExchangeCallData callData)
    {
        exchange_call_data = callData;
        // The None call type does nothing; win and lose take the identical path of one result
        // request followed by CallBackConnectResult.
        if (callData.calltype == MelnoZa.ExchangeCallData.CallType.None)
        {
        }
        else if (callData.calltype == MelnoZa.ExchangeCallData.CallType.ResultWin)//脳筋撃破後
        {
            tbc_exchange_manager.StartCoroutine(ResultApiRequest(CallBackConnectResult));
        }
        else if (callData.calltype == MelnoZa.ExchangeCallData.CallType.ResultLose)//自爆後
        {
            tbc_exchange_manager.StartCoroutine(ResultApiRequest(CallBackConnectResult));
        }
    }

    /// <summary>
    /// Unlike the start flow, the single call ID stays in a local instead of loadId, and the
    /// callback runs whether or not the request failed.
    /// </summary>
    private IEnumerator ResultApiRequest(System.Action callback = null)
    {
        load_flg = false;
        int id = -1;
        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        APIManager.Instance.init(false);
        loadId.Clear();

        // Sends the damageAll of the latest call data together with boss_summary_id.
        Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostEventRaidBattleResult(user_id, uuid, boss_summary_id, exchange_call_data.damageAll);
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_RAID_BATTLE_RESULT, postData);

        APIManager.Instance.CallRun();
        while (!APIManager.Instance.isFinish()) { yield return null; }
        err = 0;

        int api_err = APIManager.Instance.isErr(id);
        if (api_err == 0)
        {
            Dictionary<string, object> data = APIManager.Instance.getData(id);
            InitResultData(data);
        }
        else
        {
            load_flg = true;
            err = api_err;
        }

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Refreshes the group master, boss master and summary in place by calling Init on the objects
    /// created at battle start, so those must already exist or this throws.
    /// </summary>
    private void InitResultData(Dictionary<string, object> data)
    {
        // result_flag is required; a missing key throws before any master is refreshed.
        result_falg = Convert.ToInt32(data["result_flag"]);

        Dictionary<string, object> tmpSummary = (Dictionary<string, object>)data["event_raid_boss_group_master"];
        this.RaidBossMaster.Init(tmpSummary);

        Dictionary<string, object> tmpMaster = (Dictionary<string, object>)data["event_raid_boss_master"];
        this.Master.Init(tmpMaster);

        Dictionary<string, object> tmpSummary02 = (Dictionary<string, object>)data["event_raid_boss_summary"];
        this.Summary.Init(tmpSummary02);

        // The reward keys must exist, but a value that is not a dictionary, such as null, sets
        // that reward to null instead of throwing.
        Dictionary<string, object> tmpMaster03 = data["reward"] as Dictionary<string, object>;
        if (tmpMaster03 == null)
            this.Reward = null;
        else
        {
            this.Reward = new RAID_REWARD();
            this.Reward.Init(tmpMaster03);
        }

        Dictionary<string, object> tmpMaster04 = data["reward_mvp"] as Dictionary<string, object>;
        if (tmpMaster04 == null)
            this.Reward_MVP = null;
        else
        {
            this.Reward_MVP = new RAID_REWARD();
            this.Reward_MVP.Init(tmpMaster04);
        }

        Dictionary<string, object> tmpMaster05 = data["reward_discovery"] as Dictionary<string, object>;
        if (tmpMaster05 == null)
            this.Reward_Discovery = null;
        else
        {
            this.Reward_Discovery = new RAID_REWARD();
            this.Reward_Discovery.Init(tmpMaster05);
        }
    }

    private void CallBackConnectResult()
    {
        // Chooses the code handed to DoResult: 999 when the master manager needs an update with a
        // popup, 998 when a non-empty stored takeover ID differs from the API's, otherwise the
        // request's err.
        if (MasterManager.Instanse.needUpdate && MasterManager.Instanse.isUpdatePopup)
        {
            //マスターのバージョンが古い場合
            tbc_exchange_manager.DoResult(null, 999);
        }
        else if (UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != APIManager.Instance.takeover_id_str)
        {
            //巻き戻り検出
            tbc_exchange_manager.DoResult(null, 998);
            // Only the 998 case writes back to err, so a later Process takes its error branch; the
            // 999 case leaves err as the request set it.
            err = 998;
        }
        else
        {
            tbc_exchange_manager.DoResult(null, err);
        }
    }

    /// <summary>
    /// スキル設定
    /// </summary>
    public void SetSkillData(ref MelnoZa.BattleExchangeData.SkillData data, int skill_level, int skill_id)
    {
        // Skill ID 0 means no skill and sets the ref target to null; any other ID replaces it with
        // a new object filled from the skill master.
        if (skill_id != 0)
        {
            data = new MelnoZa.BattleExchangeData.SkillData();

            SkillMaster tmpMasterData = MasterManager.Instanse.SkillMaster[skill_id];

            data.skillId = tmpMasterData.skill_id;
            data.skillName = tmpMasterData.name;
            // The index is cut from the skill ID: for 1234567, 1234567 / 100 = 12345 and 12345 %
            // 1000 = 345.
            data.skillIndex = tmpMasterData.skill_id / 100 % 1000;
            data.skillLevel = skill_level;
            data.skillSPGauge = tmpMasterData.use_gage;
            data.skillRangeId = tmpMasterData.range;
            data.skillEffectiveId = tmpMasterData.effect_id;
            // Effect values are scaled to the given level by GameUtils.CalculationSkillValue from
            // the base and rise values.
            data.skillEffectiveValueX = GameUtils.CalculationSkillValue(tmpMasterData.effect_x, tmpMasterData.effect_rise_x, skill_level);
            data.skillEffectiveValueY = GameUtils.CalculationSkillValue(tmpMasterData.effect_y, tmpMasterData.effect_rise_y, skill_level);
            data.skillEffectiveJamId = tmpMasterData.abnormal_id;
            data.skillEffectiveAddWP = tmpMasterData.wait;
            data.skillEffectiveDescription = tmpMasterData.description_text;
        }
        else
        {
            data = null;
        }
    }

    public void SetSkillData(MelnoZa.BattleExchangeData.SkillData data, int skill_level, DeckInfoDetailData.MainCardSkillMasterData skill_master)
    {
    }

    /// <summary>
    /// 次のWAVEのパラメータセット
    /// </summary>
    public void CreateBattleWaveData(MelnoZa.BattleExchangeData.BattleWaveData data)
    {
        // Builds a single boss enemy from Master and RaidBossMaster, so a successful battle start
        // must have filled them; the enemy is appended to data.enemies rather than replacing its
        // contents.
        MelnoZa.BattleExchangeData.EnemyData tmpData = new MelnoZa.BattleExchangeData.EnemyData();
        tmpData.normalAttackWP = this.Master.attack_wait;
        tmpData.resNockbackWP = this.Master.add_wait_correction_value;
        tmpData.skillAttackChargeTurn = this.Master.skill_store_turn_number;
        tmpData.chargeRate = this.Master.skill_store_rate;
        tmpData.defenceRate = this.Master.defense_rate;
        // Fixed boss settings are action type 1, boss flag set, no drop, zero experience and SP
        // 100; everything else comes from the boss master.
        tmpData.actionTypeId = 1;
        tmpData.bossFlag = true;
        tmpData.dropFlag = false;
        tmpData.charaData = new MelnoZa.BattleExchangeData.CharaData();
        tmpData.charaData.avaterId = this.RaidBossMaster.avatar_type_masters_id;
        tmpData.charaData.attributeId = this.RaidBossMaster.attribute_type_masters_id;
        tmpData.charaData.exp = 0;
        tmpData.charaData.level = Master.level;
        tmpData.charaData.calcHp = Master.hp;
        tmpData.charaData.calcSp = 100;
        tmpData.charaData.calcAtk = Master.attack;
        tmpData.charaData.calcDef = Master.defense;
        tmpData.charaData.calcVel = Master.agility;
        tmpData.charaData.normalAttackAddWP = Master.normal_attack_add_wait;

        // The boss skill is always built at level 1; a zero card_skill_masters_id leaves skillData
        // null.
        SetSkillData(ref tmpData.charaData.skillData, 1, this.Master.card_skill_masters_id);

        tmpData.charaData.abilityData = new MelnoZa.BattleExchangeData.AbilityData();
        // The ability lookup is guarded with ContainsKey; a missing ID fills placeholder values of
        // -1, 0 and empty strings instead.
        if (MasterManager.Instanse.AbilityMaster.ContainsKey(this.Master.card_ability_masters_id))
        {
            AbilityMaster abilityMaster = MasterManager.Instanse.AbilityMaster[this.Master.card_ability_masters_id];
            tmpData.charaData.abilityData.enhancedAbilityMasterId = abilityMaster.ability_id;
            tmpData.charaData.abilityData.enhancedAbilityId = abilityMaster.effect_id;
            tmpData.charaData.abilityData.enhancedAbilityName = abilityMaster.name;
            tmpData.charaData.abilityData.enhancedAbilityPlayId = abilityMaster.trigger_id;
            tmpData.charaData.abilityData.enhancedAbilityPlayValue = abilityMaster.trigger_value;
            tmpData.charaData.abilityData.enhancedAbilityType = abilityMaster.effect_target;
            tmpData.charaData.abilityData.enhancedAbilityValueX = abilityMaster.effect_x;
            tmpData.charaData.abilityData.enhancedAbilityValueY = abilityMaster.effect_y;
            tmpData.charaData.abilityData.enhancedAbilityJamId = abilityMaster.abnormal_id;
            tmpData.charaData.abilityData.enhancedAbilityDescription = abilityMaster.description_text;
        }
        else
        {
            tmpData.charaData.abilityData.enhancedAbilityMasterId = -1;
            tmpData.charaData.abilityData.enhancedAbilityId = -1;
            tmpData.charaData.abilityData.enhancedAbilityName = string.Empty;
            tmpData.charaData.abilityData.enhancedAbilityPlayId = 0;
            tmpData.charaData.abilityData.enhancedAbilityPlayValue = 0;
            tmpData.charaData.abilityData.enhancedAbilityType = 0;
            tmpData.charaData.abilityData.enhancedAbilityValueX = 0;
            tmpData.charaData.abilityData.enhancedAbilityValueY = 0;
            tmpData.charaData.abilityData.enhancedAbilityJamId = 0;
            tmpData.charaData.abilityData.enhancedAbilityDescription = string.Empty;
        }
        // Armor is always the placeholder set with IDs of -1, plus one sub-armor entry whose ID
        // and value are 0.
        tmpData.charaData.armorData = new MelnoZa.BattleExchangeData.ArmorData();
        tmpData.charaData.armorData.enhancedArmorMasterId = -1;
        tmpData.charaData.armorData.enhancedArmorId = -1;
        tmpData.charaData.armorData.enhancedArmorName = string.Empty;
        tmpData.charaData.armorData.enhancedArmorLevel = 0;
        tmpData.charaData.armorData.enhancedArmorType = 0;
        tmpData.charaData.armorData.enhancedArmorValueX = 0;
        tmpData.charaData.armorData.enhancedArmorValueY = 0;
        tmpData.charaData.armorData.enhancedArmorJamId = 0;
        tmpData.charaData.armorData.enhancedArmorDescription = string.Empty;

        MelnoZa.BattleExchangeData.ArmorData.SubArmor tmpSubArmor = new MelnoZa.BattleExchangeData.ArmorData.SubArmor();
        tmpSubArmor.subArmorId = 0;
        tmpSubArmor.subArmorValue = 0;
        tmpData.charaData.armorData.subArmorList.Add(tmpSubArmor);

        data.enemies.Add(tmpData);
    }

    /// <summary>
    /// バトル結果の通信まわり
    /// </summary>
    public void BattleResultConnect()
    {
        // Every result, win or lose, goes through the same scene return; which screen follows
        // depends on err.
        CallBackBattleLose();
    }

    private void CallBackBattleLose()
    {
        // Fades to black with zero duration, loads the main scene as the only scene, then waits
        // for it in Process on the asset bundle manager's coroutine host.
        GameSceneManager.Instance.OnFadeOut(false, GameSceneManager.FadeColor.Black, 0, null);
        GameSceneManager.Instance.CheckAndApplyScene();

        AssetBundles.AssetBundleManager.Instance.LoadScene("main", "main", LoadSceneMode.Single);

        AssetBundles.AssetBundleManager.Instance.StartCoroutine(Process());
    }

    IEnumerator Process()
    {
        // Waits until the bundle manager reports the scene loaded and then until at least one UI
        // scene is current, before any UI transition is requested.
        while (AssetBundles.AssetBundleManager.Instance.SceneLoadDone == false)
        {
            yield return new WaitForEndOfFrame();
        }

        while (UISceneManager.Instance.currentScenes.Count == 0)
        {
            yield return null;
        }

        // On a non-zero err the result screen is skipped: the main scene is faded in and battle
        // resources are released right away.
        if (err != 0)
        {
            GameSceneManager.Instance.CheckAndApplyScene();
            GameSceneManager.Instance.OnFadeIn(true, GameSceneManager.FadeColor.Black, 0.5f);

            //リソースデータのデストロイ処理
            BattleConnectManager.Instance.Destroy();
            DOTween.KillAll(true);
            Resources.UnloadUnusedAssets();
        }
        else
        {
            // On success, connection recovery starts here and is ended in SceneChange once the
            // result screen's transition completes.
            UISceneManager.Instance.StartConnectRecov();
            UISceneManager.Instance.Transition(UIScene.Id.Main, null);
            AssetBundles.AssetBundleManager.Instance.StartCoroutine(this.SceneChange());
        }
    }

    IEnumerator SceneChange()
    {
        GameSceneManager.Instance.CheckScene();
        bool next = false;
        // Each listener removes all OnTransitionEnd listeners, including any others, then sets
        // next; this first one waits for the Main transition started in Process.
        UISceneManager.Instance.OnTransitionEnd.AddListener((s) =>
        {
            UISceneManager.Instance.OnTransitionEnd.RemoveAllListeners();
            next = true;
        });
        while (next == false)
        {
            yield return null;
        }
        next = false;

        //リソースデータのデストロイ処理
        BattleConnectManager.Instance.Destroy();
        // KillAll(true) completes running tweens before killing them, and unused assets are
        // unloaded between the two screens.
        DOTween.KillAll(true);
        Resources.UnloadUnusedAssets();

        // This listener is added before the transition it waits for is started, and it ends the
        // connection recovery begun in Process.
        UISceneManager.Instance.OnTransitionEnd.AddListener
            ((s) =>
            {
                UISceneManager.Instance.OnTransitionEnd.RemoveAllListeners();
                UISceneManager.Instance.EndConnectRecov();
                next = true;
            });

        // Fills the result screen model from result_falg and the masters and rewards stored by the
        // start and result requests.
        RaidEventResultModel data = new RaidEventResultModel();

        data.success_flag = result_falg;

        data.Summary = Summary;
        data.Master = Master;
        data.RaidBossMaster = RaidBossMaster;
        data.StageMaster = StageMaster;
        data.Reward = Reward;
        data.Reward_MVP = Reward_MVP;
        data.Reward_Discovery = Reward_Discovery;
        UISceneManager.Instance.Transition(UIScene.Id.RaidEventResult, data);

        while (next == false)
        {
            yield return null;
        }

        // The final fade-in runs only after the result screen's transition has ended.
        GameSceneManager.Instance.OnFadeIn(true, GameSceneManager.FadeColor.Black, 0.5f);
    }

    private void CallBackSceneChangeEnd(UIScene s)
    {
        // Unregisters itself, then activates every root object named "Camera" in the active scene;
        // any exception while searching is swallowed.
        UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackSceneChangeEnd);

        try
        {
            var roots = SceneManager.GetActiveScene().GetRootGameObjects();
            foreach (var root in roots)
            {
                if (root.name == "Camera")
                {
                    root.SetActive(true);
                }
            }
        }
        catch (System.Exception)
        {
        }
    }

    public void SuspendBattleStart(System.Action<int> Callback)
    {
        // The caller's callback is stored and handed to the start request only after the suspended
        // record is fetched.
        ResumeEndCallBack = Callback;
        UISceneManager.Instance.StartCoroutine(SuspendBattleStartApiRequest(CallbackSuspendBattleStart));
    }

    private IEnumerator SuspendBattleStartApiRequest(System.Action callback = null)
    {
        load_flg = false;
        int id = -1;
        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        APIManager.Instance.init(false);
        loadId.Clear();

        // Only the suspended-record request is sent; its result fills temporary_data.
        Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_RAID_TEMPORARY, postData);
        loadId.Add((int)loadApi.get_raid_temporary, id);

        APIManager.Instance.CallRun();
        while (!APIManager.Instance.isFinish()) { yield return null; }
        err = 0;

        int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.get_raid_temporary]);
        if (api_err == 0)
        {
            Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.get_raid_temporary]);
            temporary_data = new TemporaryData();
            temporary_data.init(data);
        }
        else
        {
            load_flg = true;
            err = api_err;

            // The callback runs on failure too; CallbackSuspendBattleStart then sees the non-zero
            // err.
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        if (callback != null)
        {
            callback();
        }
    }

    private void CallbackSuspendBattleStart()
    {
        // On success, copies the suspended summary ID into boss_summary_id and starts the battle
        // with the stored callback; on error it passes err to that callback and returns.
        if (err == 0)
        {
            this.boss_summary_id = temporary_data.event_raid_boss_summaries_id;
            BattleStartConnect(ResumeEndCallBack);
        }
        else
        {
            if (ResumeEndCallBack != null)
            {
                ResumeEndCallBack(err);
            }
            return;
        }
    }
}
