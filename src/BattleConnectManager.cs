/*
 * Drives one quest battle through a chain of server calls on a single shared instance: a start
 * call (fresh, or resumed from a saved blob), one change-wave call per wave, optional continue
 * calls, a result call and an optional friend request. Each step runs as a coroutine that queues
 * requests on the API manager and polls until they finish. It then parses the responses into the
 * nested data classes and hands the outcome to the battle engine through tbc_exchange_manager. The
 * fields err, loadId, current_key, wave_part and mission_start_post_data carry state from one step
 * to the next, so the steps must run in that order on the same instance. Leaving the battle loads
 * the main scene, discards the instance and routes to quest selection or the ending scenario.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using MelnoZa;
using AssetBundles;

/// <summary>
/// Lazily created singleton whose whole battle state lives in instance fields. Calling Destroy and
/// then Instance therefore yields a fresh object with every flag, list and post record back at its
/// initial value.
/// </summary>
public class BattleConnectManager
{
	private static BattleConnectManager instance;
	/// <summary>
	/// Symbolic slots for loadId: each request queued in a batch is stored under one of these
	/// values cast to int, so its response can be found again by id once the batch has finished.
	/// </summary>
	private enum loadApi
	{
		mission_start,
		update_wave,
		wave_result,
		temporary_data,
		battle_lose,
		friend_request,
		helper_deck_info,
		helper_status_info,
		abnormal_master,
		continue_info,
		stone_info,
		user_info,
		req_fre
	}
	private bool load_flg = false;
	/// <summary>
	/// Status of the latest server step: 0 is success, any other value is the API manager's error
	/// code, and the callbacks also write 998 when the takeover check fails. Callbacks and Process
	/// read it after a coroutine ends, so each coroutine sets it back to 0 before checking its
	/// responses.
	/// </summary>
	private int err = 0;
	/// <summary>
	/// Set true only by CallBackConnectResult on a win, and reset by InitMissionData and
	/// SuspendBattleStart. SceneChange reads it to choose between quest selection and the ending
	/// scenario.
	/// </summary>
	public bool stage_clear = false;
	/// <summary>
	/// Battle-side receiver of every outcome. It also hosts the next-wave, result, continue and
	/// friend-request coroutines, so it must be assigned before NextWaveConnect or FriendRequest is
	/// called.
	/// </summary>
	public MelnoZa.TBCExchangeManager tbc_exchange_manager = null;
	/// <summary>
	/// Maps a loadApi value to the request id that CallStack returned for the current batch. It is
	/// cleared before each batch because Dictionary.Add throws on a key that is already present.
	/// </summary>
	private Dictionary<int, int> loadId = new Dictionary<int, int>();
	/// <summary>
	/// Engine exchange record; FriendRequest takes the helper's user id from its friendChara.
	/// </summary>
	public MelnoZa.BattleExchangeData exchangeData = new MelnoZa.BattleExchangeData();
	/// <summary>
	/// Copied from the login manager when a suspended battle is resumed. When true, SceneChange
	/// goes to quest selection even after a clear.
	/// </summary>
	public bool chapter_clear_flag = false;
	/// <summary>
	/// Copied into the recovery record as friend_flag when a fresh battle is built.
	/// </summary>
	public bool is_freiend = false;
	/// <summary>
	/// Recomputed after every result call. It is true when current friends plus pending requests
	/// reach the friend limit, and then FriendRequest skips the server call.
	/// </summary>
	public bool reqest_max = false;
	/// <summary>
	/// Source of the three clear flags written into the recovery record; when it is null, all three
	/// are sent as 0.
	/// </summary>
	public UserMissionModel.MissionInfo mission_info = null;
	private MelnoZa.BattleExchangeData.PlayerData player_data;
	public string load_scene_str;
	/// <summary>
	/// Last request from the battle engine, saved by NextWaveConnect so the wave, result and
	/// continue coroutines can read its blob, call type, task list, skill finish flag and continue
	/// count.
	/// </summary>
	private MelnoZa.ExchangeCallData exchange_call_data;

	/// <summary>
	/// Private, so the only way to obtain an object is through Instance.
	/// </summary>
	private BattleConnectManager()
	{
	}

	public static BattleConnectManager Instance
	{
		get
		{
			if (instance == null)
				instance = new BattleConnectManager();
			return instance;
		}
	}
	/// <summary>
	/// Drops the shared reference only. Code that already holds this object, such as a running
	/// coroutine, keeps using it, while the next Instance access builds a new one.
	/// </summary>
	public void Destroy()
	{
		if (instance != null)
			instance = null;
	}

	/// <summary>
	/// Parameters for the start call. A caller fills them before BattleStartConnect, or
	/// CallbackSuspendBattleStart fills them from the saved battle. The helper_user_* fields are
	/// read only on a fresh start, for the helper deck request and the helper's level.
	/// </summary>
	public class MissionStartPostData
	{
		public AW_API_PostCreate.PostCreate.MissionType mission_type;
		public int mission_masters_id;
		public int deck_no;
		public int helper_user_cards_id;
		/// <summary>
		/// Wave to restart from; on a resume it is set from the saved battle's current wave.
		/// </summary>
		public int resume_wave_no;
		public int time_limited_mission_group_masters_id;
		public int time_limited_mission_term_masters_id;

		public int helper_user_master_id;
		public int helper_user_select_deck;
		public int helper_user_level;
	}

	/// <summary>
	/// Shared by the start, change-wave and result calls, which all branch on mission_type and read
	/// mission_masters_id from here.
	/// </summary>
	public MissionStartPostData mission_start_post_data = new MissionStartPostData();
	/// <summary>
	/// SceneChange builds the ending scenario's asset path from this text and takes the
	/// quest-selection branch when it is empty.
	/// </summary>
	public string ending_scenario_masters_id = string.Empty;
	/// <summary>
	/// Mission definition from the start response, filled by InitMissionData; its spend_stamina
	/// value is charged to the user status there.
	/// </summary>
	public class MissionData
	{
		public int mission_group_masters_id;				        // ミッショングループマスタID
		public int within_number;					                // 章情報内での並び順
		public string name;						                    // ミッショングループ名称
		public int difficulty;						                    // 難易度種別
		public int stage_masters_id;					            // ステージマスタID
		public int wave_total_number;					            // ウェーブ総数
		public int time_limit_seconds;					            // 実時間上限（秒）
		public int limit_turn_number;					            // ターン上限
		public int spend_stamina;					                // 消費スタミナ
		public int first_clear_reward_masters_group_id;	            // 初回クリア報酬マスタグループID
		public int task_masters_group_id;			                // タスクマスタグループID
		public int grant_exp;						                // 獲得ユーザ経験値
		public int grant_friendship_point;				            // 獲得フレンドポイント
		public int opening_scenario_masters_id;		                // オープニングシナリオマスタID
		public int ending_scenario_masters_id;			            // エンディングシナリオマスタID
		public int enemy_appearance_masters_group_id;	            // 敵出現設定マスタグループID
		public int attribute_masters_id;				            // 属性マスタID

		public string open_datetime;
		/// <summary>
		/// Every key except open_datetime must be present, because the indexer throws
		/// KeyNotFoundException on a missing key. Convert.ToInt32 accepts any boxed numeric type,
		/// so long or double values parse as well. open_datetime keeps its earlier value when the
		/// key is absent.
		/// </summary>
		public void Init(Dictionary<string, object> data)
		{
			mission_group_masters_id = System.Convert.ToInt32(data["id"]);
			within_number = System.Convert.ToInt32(data["within_number"]);
			name = (string)data["name"];
			difficulty = System.Convert.ToInt32(data["difficulty"]);
			stage_masters_id = System.Convert.ToInt32(data["stage_masters_id"]);
			wave_total_number = System.Convert.ToInt32(data["wave_total_number"]);
			limit_turn_number = System.Convert.ToInt32(data["limit_turn_number"]);
			spend_stamina = System.Convert.ToInt32(data["spend_stamina"]);
			first_clear_reward_masters_group_id = System.Convert.ToInt32(data["first_clear_reward_masters_group_id"]);
			task_masters_group_id = System.Convert.ToInt32(data["task_masters_group_id"]);
			grant_exp = System.Convert.ToInt32(data["grant_exp"]);
			grant_friendship_point = System.Convert.ToInt32(data["grant_friendship_point"]);
			opening_scenario_masters_id = System.Convert.ToInt32(data["opening_scenario_masters_id"]);
			ending_scenario_masters_id = System.Convert.ToInt32(data["ending_scenario_masters_id"]);
			enemy_appearance_masters_group_id = System.Convert.ToInt32(data["enemy_appearance_masters_group_id"]);
			attribute_masters_id = System.Convert.ToInt32(data["attribute_masters_id"]);
			if(data.ContainsKey("open_datetime")) open_datetime = (string)data["open_datetime"];

		}
	}
	/// <summary>
	/// Replaced in place on each successful start; only one mission is held at a time.
	/// </summary>
	public MissionData mission_data = new MissionData();

	/// <summary>
	/// Task definition from the start response. ResultApiRequest matches the engine's task outcomes
	/// to these rows by mission_task_type_masters_id and reports them to the server by id.
	/// </summary>
	public class MissionTask
	{
		public int id;									            // ID
		public int group_id;							            // グループID
		public int mission_task_type_masters_id;		            // ミッションタスク種類マスタID
		public int designated_value;					            // 指定値
		public int display_number;						            // 表示用番号
		public int mission_task_reward_masters_group_id;	        // ミッションタスク報酬マスタグループID
		/// <summary>
		/// All six keys are required; a missing one throws before the task is added to the list.
		/// </summary>
		public void init(Dictionary<string, object> data)
		{
			id = System.Convert.ToInt32(data["id"]);
			group_id = System.Convert.ToInt32(data["group_id"]);
			mission_task_type_masters_id = System.Convert.ToInt32(data["mission_task_type_masters_id"]);
			designated_value = System.Convert.ToInt32(data["designated_value"]);
			display_number = System.Convert.ToInt32(data["display_number"]);
			mission_task_reward_masters_group_id = System.Convert.ToInt32(data["mission_task_reward_masters_group_id"]);
		}
	}
	/// <summary>
	/// Cleared and refilled by InitMissionData on each start, so it always holds the current
	/// mission's tasks.
	/// </summary>
	public List<MissionTask> mission_task_list = new List<MissionTask>();

	/// <summary>
	/// Enemies of one wave: filled by the start response, replaced after each change-wave call, and
	/// turned into engine data by CreateBattleWaveData.
	/// </summary>
	public class WavePartData
	{
		public int wave_no;
		public List<EnemiesData> enemies_data = new List<EnemiesData>();
		/// <summary>
		/// Clears the list first, so calling init again on the same object leaves only the new
		/// wave. The enemies value must be a list, because the as cast yields null for anything
		/// else and the foreach would then throw.
		/// </summary>
		public void init(Dictionary<string, object> data)
		{
			enemies_data.Clear();
			wave_no = System.Convert.ToInt32(data["wave_no"]);
			List<object> l = data["enemies"] as List<object>;
			foreach(var t in l)
			{
				EnemiesData tmp = new EnemiesData();
				tmp.init(t as Dictionary<string, object>);
				enemies_data.Add(tmp);
			}
		}
	}
	/// <summary>
	/// Current wave. CreateBattleWaveData reads only from here, so it must hold the wave the engine
	/// is about to fight.
	/// </summary>
	public WavePartData wave_part = new WavePartData();

	/// <summary>
	/// One enemy slot of a wave with its base stats and per-mille growth rates, as parsed from the
	/// server; CreateBattleWaveData derives the engine's levelled stats from it.
	/// </summary>
	public class EnemiesData
	{
		public int enemy_group_masters_id;                          // 敵グループマスタID
		public int item_drop_flag;							        // アイテムドロップ設定フラグ
		public int enemy_masters_id;                                // 敵マスタID
		public int level;                                           // レベル
		public int boss_flag;                                       // ボスフラグ
		public int mission_drop_item_masters_group_id;              // ミッションドロップアイテムマスタグループID
		public int grant_exp;                                       // 獲得経験値
		public int grant_money;                                     // 獲得お金
		public int target_type_masters_id;                          // ターゲット種別マスタID
		public int attack_wait;                                     // 攻撃待機時間（秒）
		public int normal_attack_add_wait;                          // 通常攻撃時追加待機時間（秒）
		public int add_wait_correction_value;                       // 追加待機補正値（万分率）
		public int card_ability_masters_id;                         // 敵カードアビリティマスタID
		public int card_skill_masters_id;                           // 敵カードスキルマスタID
		public int skill_store_turn_number;                         // 敵スキルチャージターン数
		public int skill_store_rate;                                // 敵スキル発動率
		public int defense_rate;                                    // 防御率
		public int avatar_masters_id;                               // アバターマスタID
		public int attribute_type_masters_id;                       // 属性タイプマスタID
		public int initial_hp;                                      // 初期ＨＰ
		public int initial_attack;                                  // 初期攻撃力
		public int initial_defense;                                 // 初期防御力
		public int initial_agility;                                 // 初期敏捷
		public int climb_rate_hp;                                   // HP成長率（千分率）
		public int climb_rate_attack;                               // 攻撃力成長率（千分率）
		public int climb_rate_defense;                              // 防御力成長率（千分率）
		public int climb_rate_agility;                              // 敏捷成長率（千分率）
		public List<DropItemData> drop_item_list = new List<DropItemData>();
		/// <summary>
		/// Reads every stat key strictly. get_item is a single object, not a list, so
		/// drop_item_list ends with zero or one entry. The key itself must exist, but a null or
		/// non-object value leaves the list empty because of the as cast.
		/// </summary>
		public void init(Dictionary<string, object> data)
		{
			drop_item_list.Clear();

			enemy_group_masters_id = System.Convert.ToInt32(data["enemy_group_masters_id"]);
			item_drop_flag = System.Convert.ToInt32(data["item_drop_flag"]);
			enemy_masters_id = System.Convert.ToInt32(data["enemy_masters_id"]);
			level = System.Convert.ToInt32(data["level"]);
			boss_flag = System.Convert.ToInt32(data["boss_flag"]);
			grant_exp = System.Convert.ToInt32(data["grant_exp"]);
			grant_money = System.Convert.ToInt32(data["grant_money"]);
			target_type_masters_id = System.Convert.ToInt32(data["target_type_masters_id"]);
			attack_wait = System.Convert.ToInt32(data["attack_wait"]);
			normal_attack_add_wait = System.Convert.ToInt32(data["normal_attack_add_wait"]);
			add_wait_correction_value = System.Convert.ToInt32(data["add_wait_correction_value"]);
			card_ability_masters_id = System.Convert.ToInt32(data["card_ability_masters_id"]);
			card_skill_masters_id = System.Convert.ToInt32(data["card_skill_masters_id"]);
			skill_store_turn_number = System.Convert.ToInt32(data["skill_store_turn_number"]);
			skill_store_rate = System.Convert.ToInt32(data["skill_store_rate"]);
			defense_rate = System.Convert.ToInt32(data["defense_rate"]);
			avatar_masters_id = System.Convert.ToInt32(data["avatar_masters_id"]);
			attribute_type_masters_id = System.Convert.ToInt32(data["attribute_type_masters_id"]);
			initial_hp = System.Convert.ToInt32(data["initial_hp"]);
			initial_attack = System.Convert.ToInt32(data["initial_attack"]);
			initial_defense = System.Convert.ToInt32(data["initial_defense"]);
			initial_agility = System.Convert.ToInt32(data["initial_agility"]);
			climb_rate_hp = System.Convert.ToInt32(data["climb_rate_hp"]);
			climb_rate_attack = System.Convert.ToInt32(data["climb_rate_attack"]);
			climb_rate_defense = System.Convert.ToInt32(data["climb_rate_defense"]);
			climb_rate_agility = System.Convert.ToInt32(data["climb_rate_agility"]);
			Dictionary<string, object> l = data["get_item"] as Dictionary<string, object>;
			if(l != null)
			{
				DropItemData tmp = new DropItemData();
				tmp.init(l);
				drop_item_list.Add(tmp);
			}
		}
	}
	public List<EnemiesData> enemies_data = new List<EnemiesData>();

	/// <summary>
	/// One reward item, used both for a single enemy's drop and for the result's item list.
	/// </summary>
	public class DropItemData
	{
		public int item_type_masters_id;                            // アイテム化する種別マスタID
		public int masters_id;		                                // 各アイテム種別のマスタID
		public int quantity;		                                // 数量
		/// <summary>
		/// Item type, item id and quantity are all required keys.
		/// </summary>
		public void init(Dictionary<string, object> data)
		{
			item_type_masters_id = System.Convert.ToInt32(data["item_type_masters_id"]);
			masters_id = System.Convert.ToInt32(data["masters_id"]);
			quantity = System.Convert.ToInt32(data["quantity"]);
		}
	}

	/// <summary>
	/// Parsed result response, later copied field by field into the engine's result object by
	/// CallBackConnectResult.
	/// </summary>
	public class BattleResultData
	{
		public int get_money;
		public int get_event_point;
		public int event_raid_boss_summaries_id = 0;
		public List<UserCardsModel> user_cards_model = new List<UserCardsModel>();
		public List<DropItemData> drop_item_list = new List<DropItemData>();
		/// <summary>
		/// Clears both lists so the object can be reused across battles. It also refreshes the
		/// shared user status from user_status, so the level and exp read afterwards already
		/// include this battle.
		/// </summary>
		public void init(Dictionary<string, object> data)
		{
			user_cards_model.Clear();
			drop_item_list.Clear();

			UserStatusManager.Instance.UserStatusModel.init(data["user_status"] as Dictionary<string, object>);

			// user_cards and get_items must both be lists; each element becomes one card model or
			// one drop item, in server order.
			List<object> l = data["user_cards"] as List<object>;
			foreach(var t in l)
			{
				UserCardsModel tmp_model = new UserCardsModel();
				tmp_model.init(t as Dictionary<string, object>);
				user_cards_model.Add(tmp_model);
			}
			get_money = System.Convert.ToInt32(data["get_money"]);
			get_event_point = System.Convert.ToInt32(data["get_event_point"]);

			List<object> l2 = data["get_items"] as List<object>;
			foreach(var t in l2)
			{
				DropItemData tmp = new DropItemData();
				tmp.init(t as Dictionary<string, object>);
				drop_item_list.Add(tmp);
			}
			// Overwritten only when the key is present; otherwise the value from an earlier parse
			// on this instance stays.
			if(data.ContainsKey("event_raid_boss_summaries_id")) event_raid_boss_summaries_id = System.Convert.ToInt32(data["event_raid_boss_summaries_id"]);
		}
	}
	/// <summary>
	/// Filled by ResultApiRequest and read by CallBackConnectResult in the same frame chain.
	/// </summary>
	public BattleResultData battle_result_data = new BattleResultData();

	/// <summary>
	/// Helper's deck detail from the first request of a fresh start. Only the first slot is used,
	/// to build the helper entry in the recovery record.
	/// </summary>
	public DeckInfoDetailData helper_detail_data = new DeckInfoDetailData();

	/// <summary>
	/// Saved state of an interrupted battle from the interrupt-fetch call. is_suspend_flag tells
	/// the next BattleStartApiRequest to reuse return_information_blob instead of building a new
	/// one. BattleStartApiRequest clears the flag on every exit path.
	/// </summary>
	public class TemporaryData
	{
		public bool is_suspend_flag = false;
		public int mission_type_masters_id;
		public int mission_masters_id;
		public int current_wave_no;
		public string return_information_blob;
		public MelnoZa.ExchangeRecoveryData exchange_recovery_data;
		public string friend_name;
		public int time_limited_mission_group_masters_id;
		public int time_limited_mission_term_masters_id;

		/// <summary>
		/// The time-limited ids come from the keys mission_group_masters_id and
		/// mission_term_masters_id. The blob is parsed right away, so exchange_recovery_data is
		/// ready both for the helper profile lookup and for CallbackSuspendBattleStart.
		/// </summary>
		public void init(Dictionary<string, object> data)
		{
			mission_type_masters_id = System.Convert.ToInt32(data["mission_type_masters_id"]);
			mission_masters_id = System.Convert.ToInt32(data["mission_masters_id"]);
			current_wave_no = System.Convert.ToInt32(data["current_wave_no"]);
			return_information_blob = (string)data["return_information_blob"];
			time_limited_mission_group_masters_id = System.Convert.ToInt32(data["mission_group_masters_id"]);
			time_limited_mission_term_masters_id = System.Convert.ToInt32(data["mission_term_masters_id"]);


			exchange_recovery_data = new MelnoZa.ExchangeRecoveryData();
			exchange_recovery_data.Load(return_information_blob);

			// Set last, after parsing succeeded, so an exception earlier in init leaves the flag
			// as it was.
			is_suspend_flag = true;
		}
	}
	public TemporaryData temporary_data = new TemporaryData();

	/// <summary>
	/// One status-effect row from the abnormal master call, kept in abnormalMaster for the battle.
	/// </summary>
	public class AbnormalMaster
	{
		public int id;
		public string name;
		public int type;
		public int eff_x;
		public int eff_y;
		public int eff_time;
		/// <summary>
		/// The name is taken through ToString, so any non-null value is accepted but a null value
		/// throws. The type comes from state_abnormal_type_masters_id and the duration from
		/// effect_time_millisecond.
		/// </summary>
		public AbnormalMaster(Dictionary<string, object> data)
		{
			id = System.Convert.ToInt32(data["id"]);
			name = data["name"].ToString();
			type = System.Convert.ToInt32(data["state_abnormal_type_masters_id"]);
			eff_x = System.Convert.ToInt32(data["effect_x_value"]);
			eff_y = System.Convert.ToInt32(data["effect_y_value"]);
			eff_time = System.Convert.ToInt32(data["effect_time_millisecond"]);
		}
	}
	/// <summary>
	/// Replaced by a new list on each successful start.
	/// </summary>
	public List<AbnormalMaster> abnormalMaster = new List<AbnormalMaster>();

	/// <summary>
	/// Key from the start response. Every change-wave and result request sends it back, so it must
	/// come from the start of the same battle.
	/// </summary>
	public string current_key;

	/// <summary>
	/// Runs on UISceneManager's coroutine host, because this class cannot start coroutines itself.
	/// The callback receives err: 0 on success, or the failing request's code.
	/// </summary>
	public void BattleStartConnect(Action<int> callback)
	{
		UISceneManager.Instance.StartCoroutine(BattleStartApiRequest(callback));
	}

	/// <summary>
	/// Two batches. On a fresh start the first fetches the helper deck detail, which the second
	/// needs because its data goes into the blob. The second batch queues the mission start and the
	/// abnormal master together. On a resume the first batch queues nothing and the saved blob is
	/// sent unchanged.
	/// </summary>
	IEnumerator BattleStartApiRequest( Action<int> callback = null)
	{
		load_flg = false;
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;

		// Each batch follows the same pattern: init, one CallStack per request with its id saved
		// in loadId, CallRun, a wait on isFinish, and then isErr and getData read by id.
		QuavoVio.APIManager.Instance.init();
		loadId.Clear();

		// Only a fresh start fetches the helper's deck; a resume takes the helper from the saved
		// blob.
		if(temporary_data.is_suspend_flag == false)
		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostDeckDetail(user_id, uuid, mission_start_post_data.helper_user_master_id, mission_start_post_data.helper_user_select_deck);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_DECK_DETAIL, postData, null);
			loadId.Add((int)loadApi.helper_deck_info, id);
		}

		QuavoVio.APIManager.Instance.CallRun(null);

		// Polling yields once per frame, so the game keeps updating while requests are in flight.
		while(!QuavoVio.APIManager.Instance.isFinish())
			yield return null;

		err = 0;

		int apiErr = 0;

		// Any failure ends the coroutine after clearing is_suspend_flag and calling back with the
		// code, so the next start is treated as fresh.
		if(temporary_data.is_suspend_flag == false)
		{
			apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.helper_deck_info]);
			if(apiErr == 0)
			{
				Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.helper_deck_info]);
				List<object> l = data["deck_list"] as List<object>;
				// Only the first deck of deck_list is used; an empty list would throw on index 0.
				helper_detail_data.init(l[0] as Dictionary<string, object>);
			}
			else
			{
				load_flg = true;
				err = apiErr;
				temporary_data.is_suspend_flag = false;
				if(callback != null)
					callback(err);
				yield break;
			}
		}

		string blob = string.Empty;
		if( temporary_data.is_suspend_flag == false)
		{
			ExchangeRecoveryData recov_data = new ExchangeRecoveryData();
			ExchangeRecoveryData.ExchangeRecovery recovery_data = new ExchangeRecoveryData.ExchangeRecovery();

			int[] clear_flag;
			// The three clear flags come from mission_info in the order ssv1, ssv2, ssv3; with no
			// mission_info, new int[3] gives three zeros.
			if(mission_info != null)
			{
				clear_flag = new int[]{mission_info.mission_info_ssv1, mission_info.mission_info_ssv2, mission_info.mission_info_ssv3};
			}
			else
			{
				clear_flag = new int[3];
			}

			// The deck number is stored in the record so that a resume can read it back;
			// CallbackSuspendBattleStart restores deck_no from it.
			recovery_data.userDeckNumber = mission_start_post_data.deck_no;
			recovery_data.usermission_1 = clear_flag[0];
			recovery_data.usermission_2 = clear_flag[1];
			recovery_data.usermission_3 = clear_flag[2];

			// Reads through Instance, which is this same object while the singleton is alive.
			DeckInfoDetailData.SlotData friend_slot_data = BattleConnectManager.Instance.helper_detail_data.slot_data[0];
			recovery_data.useFriend = true;
			recovery_data.friend_characterCardId = friend_slot_data.main_user_card.card_masters_id;
			// The helper's user card id and user id are stored as well; on a resume they become
			// helper_user_cards_id and the target of the helper profile lookup.
			recovery_data.friend_friendUserCardId = friend_slot_data.main_user_card.id;
			recovery_data.friend_friendUserId = friend_slot_data.main_user_card.user_masters_id;
			recovery_data.friend_friendUserLevel = mission_start_post_data.helper_user_level;
			recovery_data.friend_charaData_exp = friend_slot_data.main_user_card.exp;
			// Derived stats of the helper's main card. Index 1 is used as HP, 2 as attack, 3 as
			// defense, 4 as speed and 5 as level; index 0 is not read here.
			var param = CardUtils.CalculateAvaterParameSlotData(friend_slot_data);
			recovery_data.friend_charaData_level = param[5];
			recovery_data.friend_charaData_hp = param[1];
			// SP starts at a fixed 100, the same value CreateBattleWaveData gives every enemy.
			recovery_data.friend_charaData_sp = 100;
			recovery_data.friend_charaData_atk = param[2];
			recovery_data.friend_charaData_def = param[3];
			recovery_data.friend_charaData_vel = param[4];
			recovery_data.friend_charaData_nomal_attack_AddWp = friend_slot_data.main_card_master.normal_attack_add_wait;
			recovery_data.friend_flag = is_freiend;

			// The skill level is derived from the card's skill exp only when the main card has a
			// skill master; otherwise useSkill stays false and friend_skillLevel is not written.
			recovery_data.useSkill = false;
			if(friend_slot_data.main_card_skill_master != null)
			{
				recovery_data.useSkill = true;
				recovery_data.friend_skillLevel = AW_MasterManager.MasterManager.Instanse.geLevelCardSkill(friend_slot_data.main_user_card.card_skill_exp);
			}

			// Armor is filled only when the helper slot has enhanced data. Its level comes from
			// the armor's exp, and the X and Y values come from CalculationEnhancedArmamentValue
			// using the base value, its per-level variation and that level.
			recovery_data.useFriendArmor = false;
			if(friend_slot_data.enhanced_data != null)
			{
				recovery_data.useFriendArmor = true;
				recovery_data.friend_Armor.enhancedArmorMasterId = friend_slot_data.enhanced_data.enhanced_armament_masters_id;
				recovery_data.friend_Armor.enhancedArmorId = friend_slot_data.enhanced_master.main_effect_type_masters_id;
				recovery_data.friend_Armor.enhancedArmorKindId = friend_slot_data.enhanced_master.enhanced_armament_type_masters_id;
				recovery_data.friend_Armor.enhancedArmorName = friend_slot_data.enhanced_master.name;
				int lv = AW_MasterManager.MasterManager.Instanse.geLeveEA(friend_slot_data.enhanced_data.exp);
				recovery_data.friend_Armor.enhancedArmorLevel = lv;
				recovery_data.friend_Armor.enhancedArmorSPGauge = friend_slot_data.enhanced_master.card_skill_gauge_spend_value;
				recovery_data.friend_Armor.enhancedArmorType = friend_slot_data.enhanced_master.effect_target_type_masters_id;
				recovery_data.friend_Armor.enhancedArmorValueX = GameUtils.CalculationEnhancedArmamentValue(friend_slot_data.enhanced_master.main_effect_x_value, friend_slot_data.enhanced_master.main_effect_x_variation_value, lv);
				recovery_data.friend_Armor.enhancedArmorValueY = GameUtils.CalculationEnhancedArmamentValue(friend_slot_data.enhanced_master.main_effect_y_value, friend_slot_data.enhanced_master.main_effect_y_variation_value, lv);
				recovery_data.friend_Armor.enhancedArmorJamId = friend_slot_data.enhanced_master.state_abnormal_type_masters_id;
				recovery_data.friend_Armor.enhancedArmorDescription = friend_slot_data.enhanced_master.description_text;
				// Cleared before filling so the list holds only this helper's sub effects.
				recovery_data.friend_Armor.subArmorList.Clear();
				MelnoZa.BattleExchangeData.ArmorData.SubArmor subArmor = null;
				// Each of the five sub-effect slots is added only when its type id is above 0, so
				// the list holds zero to five entries in slot order.
				if(friend_slot_data.enhanced_data.first__sub_effect_type_masters_id > 0)
				{
					subArmor = new MelnoZa.BattleExchangeData.ArmorData.SubArmor();
					subArmor.subArmorId = friend_slot_data.enhanced_data.first__sub_effect_type_masters_id;
					subArmor.subArmorValue = friend_slot_data.enhanced_data.first_sub_effect_value;
					recovery_data.friend_Armor.subArmorList.Add(subArmor);
				}
				if(friend_slot_data.enhanced_data.second__sub_effect_type_masters_id > 0)
				{
					subArmor = new MelnoZa.BattleExchangeData.ArmorData.SubArmor();
					subArmor.subArmorId = friend_slot_data.enhanced_data.second__sub_effect_type_masters_id;
					subArmor.subArmorValue = friend_slot_data.enhanced_data.second_sub_effect_value;
					recovery_data.friend_Armor.subArmorList.Add(subArmor);
				}
				if(friend_slot_data.enhanced_data.third__sub_effect_type_masters_id > 0)
				{
					subArmor = new MelnoZa.BattleExchangeData.ArmorData.SubArmor();
					subArmor.subArmorId = friend_slot_data.enhanced_data.third__sub_effect_type_masters_id;
					subArmor.subArmorValue = friend_slot_data.enhanced_data.third_sub_effect_value;
					recovery_data.friend_Armor.subArmorList.Add(subArmor);
				}
				if(friend_slot_data.enhanced_data.fourth__sub_effect_type_masters_id > 0)
				{
					subArmor = new MelnoZa.BattleExchangeData.ArmorData.SubArmor();
					subArmor.subArmorId = friend_slot_data.enhanced_data.fourth__sub_effect_type_masters_id;
					subArmor.subArmorValue = friend_slot_data.enhanced_data.fourth_sub_effect_value;
					recovery_data.friend_Armor.subArmorList.Add(subArmor);
				}
				if(friend_slot_data.enhanced_data.fifth__sub_effect_type_masters_id > 0)
				{
					subArmor = new MelnoZa.BattleExchangeData.ArmorData.SubArmor();
					subArmor.subArmorId = friend_slot_data.enhanced_data.fifth__sub_effect_type_masters_id;
					subArmor.subArmorValue = friend_slot_data.enhanced_data.fifth_sub_effect_value;
					recovery_data.friend_Armor.subArmorList.Add(subArmor);
				}
			}

			// useJamData is true only when there is at least one status-effect entry. Each entry's
			// effect_time_millisecond is copied into the turn field unchanged.
			recovery_data.useJamData = false;
			if(friend_slot_data.abnormal_master_data.Count > 0)
				recovery_data.useJamData = true;
			foreach( var key in friend_slot_data.abnormal_master_data.Keys)
			{
				MelnoZa.BattleJamManager.JamBaseData jam_data = new MelnoZa.BattleJamManager.JamBaseData();
				DeckInfoDetailData.StateAbnormalMasterData jam_ability_data = friend_slot_data.abnormal_master_data[key];
				jam_data.id = jam_ability_data.id;
				jam_data.effectId = jam_ability_data.state_abnormal_type_masters_id;
				jam_data.effectX = jam_ability_data.effect_x_value;
				jam_data.effectY = jam_ability_data.effect_y_value;
				jam_data.turn = jam_ability_data.effect_time_millisecond;
				recovery_data.friendJamMasterData.Add(jam_data);
			}

			// InitialBattleStart loads the filled record, and Save then turns it into the text
			// sent as the blob with the start request.
			recov_data.InitialBattleStart(recovery_data);
			blob = recov_data.Save();
		}
		else
		{
			// On a resume the blob is the one the server returned, so the battle restarts from its
			// saved state.
			blob = temporary_data.return_information_blob;
		}

		// Second batch: the start call for the mission type plus the abnormal master, run
		// together.
		QuavoVio.APIManager.Instance.init();
		loadId.Clear();

		// Each mission type has its own post builder and API id. Only the Period type also sends
		// the time-limited group and term ids; every type sends resume_wave_no and the blob.
		if(mission_start_post_data.mission_type == AW_API_PostCreate.PostCreate.MissionType.Main)
		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostMissionMainStart(
					user_id, uuid
				, mission_start_post_data.mission_masters_id
				, mission_start_post_data.deck_no
				, mission_start_post_data.helper_user_cards_id
				, mission_start_post_data.resume_wave_no
				, blob);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MISSION_MAIN_START, postData, null);
		}
		else if(mission_start_post_data.mission_type == AW_API_PostCreate.PostCreate.MissionType.Character)
		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostMissionCharacterStart(
					user_id, uuid
				, mission_start_post_data.mission_masters_id
				, mission_start_post_data.deck_no
				, mission_start_post_data.helper_user_cards_id
				, mission_start_post_data.resume_wave_no
				, blob);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MISSION_CHARACTER_START, postData, null);
		}
		else if(mission_start_post_data.mission_type == AW_API_PostCreate.PostCreate.MissionType.Weekday)
		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostMissionWeekdayStart(
					user_id, uuid
				, mission_start_post_data.mission_masters_id
				, mission_start_post_data.deck_no
				, mission_start_post_data.helper_user_cards_id
				, mission_start_post_data.resume_wave_no
				, blob);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MISSION_WEEKDAY_START, postData, null);
		}
		else if (mission_start_post_data.mission_type == AW_API_PostCreate.PostCreate.MissionType.Period)
		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostMissionTimeLimitedStart(
					user_id, uuid
					, mission_start_post_data.mission_masters_id
					, mission_start_post_data.deck_no
					, mission_start_post_data.helper_user_cards_id
					, mission_start_post_data.time_limited_mission_group_masters_id
					, mission_start_post_data.time_limited_mission_term_masters_id
					, mission_start_post_data.resume_wave_no
					, blob);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MISSION_TIMELIMITED_START, postData, null);
		}
		else if (mission_start_post_data.mission_type == AW_API_PostCreate.PostCreate.MissionType.DropType)
		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostEventDropMissionStart(
				user_id, uuid
				, mission_start_post_data.mission_masters_id
				, mission_start_post_data.deck_no
				, mission_start_post_data.helper_user_cards_id
				, mission_start_post_data.resume_wave_no
				, blob);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EV_DROP_MISSION_START, postData, null);
		}
		else if (mission_start_post_data.mission_type == AW_API_PostCreate.PostCreate.MissionType.PointType)
		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostEventPointMissionStart(
				user_id, uuid
				, mission_start_post_data.mission_masters_id
				, mission_start_post_data.deck_no
				, mission_start_post_data.helper_user_cards_id
				, mission_start_post_data.resume_wave_no
				, blob);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EV_POINT_MISSION_START, postData, null);
		}

		loadId.Add((int)loadApi.mission_start, id);

		{
			// Queued in the same batch as the start call, so both finish before either response is
			// checked.
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MST_ABNORMAL, postData, null);
			loadId.Add((int)loadApi.abnormal_master, id);
		}

		QuavoVio.APIManager.Instance.CallRun(null);

		while(!QuavoVio.APIManager.Instance.isFinish())
			yield return null;

		err = 0;
		// The start response is checked first; if it failed, the abnormal master response is never
		// read.
		apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.mission_start]);
		if(apiErr == 0)
		{
			Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.mission_start]);

			InitMissionData(data);

		}
		else
		{
			load_flg = true;
			err = apiErr;
			temporary_data.is_suspend_flag = false;
			if(callback != null)
				callback(err);
			yield break;
		}


		apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.abnormal_master]);
		if(apiErr == 0)
		{
			var data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.abnormal_master]);
			List<object> tmpList = data["state_abnormal_masters"] as List<object>;

			// A new list replaces the old one, so status effects from an earlier battle do not
			// carry over.
			abnormalMaster = new List<AbnormalMaster>();
			foreach(var tmp in tmpList)
			{
				AbnormalMaster tmpAbnormal = new AbnormalMaster(tmp as Dictionary<string, object>); 
				abnormalMaster.Add(tmpAbnormal);
			}
		}
		else
		{
			load_flg = true;
			err = apiErr;
			temporary_data.is_suspend_flag = false;
			if(callback != null)
				callback(err);
			yield break;
		}

		// Success path: err is still 0 here, is_suspend_flag is cleared, and the callback receives
		// 0.
		load_flg = true;
		temporary_data.is_suspend_flag = false;
		if(callback != null)
			callback(err);
	}

	/// <summary>
	/// Stores current_key, the mission, its task list and the first wave from the start response.
	/// It then charges stamina and applies the response's refresh data to the user status.
	/// stage_clear is reset here so every new battle starts uncleared.
	/// </summary>
	private void InitMissionData(Dictionary<string, object> data)
	{
		current_key = data["current_key"] as string;

		mission_data.Init(data["mission"] as Dictionary<string, object>);
		List<object> l2 = data["mission_task_list"] as List<object>;
		mission_task_list.Clear();
		foreach(var t in l2)
		{
			MissionTask tmp = new MissionTask();
			tmp.init(t as Dictionary<string, object>);
			mission_task_list.Add(tmp);
		}

		Dictionary<string, object> wave = data["wave_part"] as Dictionary<string, object>;
		wave_part.init(wave);

		stage_clear = false;

		UserStatusManager.Instance.UpdateRecoverForBattle(mission_data.spend_stamina);
		UserStatusManager.Instance.UpdateRefreshForAPI(data);

	}

	/// <summary>
	/// Entry point from the engine for every mid-battle server step. The call type picks the
	/// coroutine: value 0 asks for the next wave, ResultWin and ResultLose both go to the result
	/// call, and any other type is handled as a continue.
	/// </summary>
	public void NextWaveConnect(MelnoZa.ExchangeCallData callData)
	{
		exchange_call_data = callData;
		if((int)callData.calltype == 0)
			tbc_exchange_manager.StartCoroutine(NextWaveApiRequest(CallBackConnectNextWaveEnd));
		else
			if(callData.calltype == MelnoZa.ExchangeCallData.CallType.ResultWin)
			tbc_exchange_manager.StartCoroutine(ResultApiRequest(CallBackConnectResult));
		else
			if(callData.calltype == MelnoZa.ExchangeCallData.CallType.ResultLose)
			tbc_exchange_manager.StartCoroutine(ResultApiRequest(CallBackConnectResult));
		else
			tbc_exchange_manager.StartCoroutine(ContinueApiRequest(CallBackContinue));
	}

	/// <summary>
	/// Sends the engine's current blob with current_key so the server records progress, then loads
	/// the next wave. The callback runs on both success and failure; err tells them apart.
	/// </summary>
	IEnumerator NextWaveApiRequest( Action callback = null)
	{
		load_flg = false;
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;

		QuavoVio.APIManager.Instance.init();
		loadId.Clear();


		// An empty blob is replaced with fixed non-empty text before it is posted.
		if(exchange_call_data.returnInfomationBlob == string.Empty) exchange_call_data.returnInfomationBlob = "test";
		// Main and Character also send the mission id; the other types identify the battle only by
		// current_key.
		if(mission_start_post_data.mission_type == AW_API_PostCreate.PostCreate.MissionType.Main)
		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostMissionMainChangeWave(user_id, uuid
				, mission_start_post_data.mission_masters_id, current_key, exchange_call_data.returnInfomationBlob);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MISSION_MAIN_CHANGE_WAVE, postData, null);
		}
		else
			if(mission_start_post_data.mission_type == AW_API_PostCreate.PostCreate.MissionType.Character)
		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostMissionCharacterChangeWave(user_id, uuid
				, mission_start_post_data.mission_masters_id, current_key, exchange_call_data.returnInfomationBlob);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MISSION_CHARACTER_CHANGE_WAVE, postData, null);
		}
		else
			if(mission_start_post_data.mission_type == AW_API_PostCreate.PostCreate.MissionType.Weekday)
		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostMissionWeekdayChangeWave(
				user_id, uuid
				, current_key, exchange_call_data.returnInfomationBlob);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MISSION_WEEKDAY_CHANGE_WAVE, postData, null);
		}
		else if (mission_start_post_data.mission_type == AW_API_PostCreate.PostCreate.MissionType.Period)
		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostMissionTimeLimitedChangeWave(
				user_id, uuid
				, current_key, exchange_call_data.returnInfomationBlob);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MISSION_TIMELIMITED_CHANGE_WAVE, postData, null);
		}
		else if (mission_start_post_data.mission_type == AW_API_PostCreate.PostCreate.MissionType.DropType)
		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostEventDropMissionChangeWave(
				user_id, uuid
				, current_key, exchange_call_data.returnInfomationBlob);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EV_DROP_MISSION_CHANGE_WAVE, postData, null);
		}
		else if (mission_start_post_data.mission_type == AW_API_PostCreate.PostCreate.MissionType.PointType)
		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostEventPointMissionChangeWave(
				user_id, uuid
				, current_key, exchange_call_data.returnInfomationBlob);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EV_POINT_MISSION_CHANGE_WAVE, postData, null);
		}


		loadId.Add((int)loadApi.update_wave, id);

		QuavoVio.APIManager.Instance.CallRun(null);

		while(!QuavoVio.APIManager.Instance.isFinish())
			yield return null;

		err = 0;
		int apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.update_wave]);
		// On failure wave_part is left unchanged.
		if(apiErr == 0)
		{
			Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.update_wave]);
			InitNextWavePart(data);
		}
		else
		{
			load_flg = true;
			err = apiErr;
		}
		if(callback != null)
			callback();
	}
	/// <summary>
	/// Builds a new WavePartData rather than reusing the old one, so any earlier reference to the
	/// previous wave keeps its data.
	/// </summary>
	private void InitNextWavePart(Dictionary<string, object> data)
	{
		wave_part = new WavePartData();
		wave_part.init(data["wave_part"] as Dictionary<string, object>);
	}

	/// <summary>
	/// Always builds wave data from wave_part, even when the request failed, in which case it still
	/// holds the previous wave. The code for DoNextWave is chosen in order: 999 when the master
	/// manager needs an update and its popup flag is set, then 998 when the login manager's
	/// takeover id is non-empty and differs from the API manager's, else err. Continue and result
	/// use the same order.
	/// </summary>
	private void CallBackConnectNextWaveEnd()
	{
		MelnoZa.BattleExchangeData.BattleWaveData battleWaveData = new MelnoZa.BattleExchangeData.BattleWaveData();
		CreateBattleWaveData(battleWaveData);

		if(AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup == true)
		{
			tbc_exchange_manager.DoNextWave(battleWaveData, 999);
		}
		else if(UserLoginManager.Instance.TakeoverID != string.Empty && (UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str))
		{
			tbc_exchange_manager.DoNextWave(battleWaveData, 998);
			// Only the 998 branch also stores the code in err, so Process later takes its error
			// path.
			err = 998;
		}
		else
		{
			tbc_exchange_manager.DoNextWave(battleWaveData, err);
		}
	}

	/// <summary>
	/// Posts the continue count and the blob, then in a second batch fetches the user profile and
	/// refreshes the stone model from it. The callback runs once, on success or on the first
	/// failure.
	/// </summary>
	IEnumerator ContinueApiRequest( Action callback = null)
	{
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;



		QuavoVio.APIManager.Instance.init();
		loadId.Clear();

		Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostBattleContinue(user_id, uuid, exchange_call_data.continueCount, exchange_call_data.returnInfomationBlob);
		id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.BATTLE_CONTINUE, postData, null);

		loadId.Add((int)loadApi.continue_info, id);

		QuavoVio.APIManager.Instance.CallRun(null);
		
		while(!QuavoVio.APIManager.Instance.isFinish())
			yield return null;

		err = 0;
		int apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.continue_info]);
		if(apiErr == 0)
		{
			Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.continue_info]);
		}
		else
		{
			load_flg = true;
			err = apiErr;
			if(callback != null)
				callback();
			yield break;
		}

		QuavoVio.APIManager.Instance.init();
		loadId.Clear();
		//stone
		//USER_PROFILE
		postData = AW_API_PostCreate.PostCreate.PostUserProfile(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid, 0);
		id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_PROFILE, postData, null);
		loadId.Add((int)loadApi.stone_info, id);
		QuavoVio.APIManager.Instance.CallRun(null);

		while(!QuavoVio.APIManager.Instance.isFinish())
			yield return null;

		err = 0;
		apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.stone_info]);
		if(apiErr == 0)
		{
			Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.stone_info]);
			Dictionary<string, object> user_stone = data["user_stone"] as Dictionary<string, object>;
			// Only the user_stone part of the profile is used.
			UserStatusManager.Instance.UserStoneModel.init(user_stone);
		}
		else
		{
			load_flg = true;
			err = apiErr;
			if(callback != null)
				callback();
			yield break;
		}

		while(!QuavoVio.APIManager.Instance.isFinish())
			yield return null;

		err = 0;
		if(callback != null)
			callback();
	}
	/// <summary>
	/// Reports the continue outcome to the engine using the same 999, 998, err order. The first
	/// argument to DoContinue is always false here.
	/// </summary>
	private void CallBackContinue()
	{
		if(AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup == true)
		{
			tbc_exchange_manager.DoContinue(false, 999);
		}
		else if(UserLoginManager.Instance.TakeoverID != string.Empty && (UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str))
		{
			tbc_exchange_manager.DoContinue(false, 998);
			err = 998;
		}
		else if(err == 0)
			tbc_exchange_manager.DoContinue(false, err);
		else
		{
			tbc_exchange_manager.DoContinue(false, err);
		}
	}

	/// <summary>
	/// Friend count, friend limit and number of pending requests from the last result call. If
	/// those requests fail, they keep 0 or the values from an earlier call.
	/// </summary>
	private int now_friend = 0;
	private int max_friend = 0;
	private int req_friend = 0;
	/// <summary>
	/// Queues one batch of three requests: the result, the user profile for friend counts, and the
	/// friend request list. Only a failed result call aborts; the other two are checked afterwards
	/// and skipped on error.
	/// </summary>
	IEnumerator ResultApiRequest(Action callback = null)
	{
		bool stageWin = false;
		if(exchange_call_data.calltype == MelnoZa.ExchangeCallData.CallType.ResultWin)
			stageWin = true;

		load_flg = false;
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;


		QuavoVio.APIManager.Instance.init();

		loadId.Clear();

		// Maps each mission task id to 1 if the engine reports that task cleared, else 0. Example:
		// engine entries for type 5 (cleared) and type 7 (not cleared), with task id 101 of type 5
		// and id 102 of type 7, give {101: 1, 102: 0}.
		Dictionary<int, int> taskPakcage = new Dictionary<int, int>();
		if(stageWin)
		{
			foreach(var t in exchange_call_data.missionTaskList)
			{
				// Matches on the task type, not the task id, and Find returns the first task in
				// list order with that type.
				MissionTask tmp = mission_task_list.Find(new System.Predicate<MissionTask>( (MissionTask task)=>{
					return (task.mission_task_type_masters_id == t.missionTaskId);
				} ));

				taskPakcage.Add(tmp.id, t.isMissionClear == true ? 1 : 0);
			}
			// With no tasks, or after a loss, the package is a single 0 → 0 pair, so it always
			// holds at least one entry.
			if(taskPakcage.Count == 0) 
				taskPakcage.Add(0,0);
		}
		else
		{			
			taskPakcage.Add(0,0);
		}

		// The win or loss state sent to the server follows the engine's call type.
		AW_API_PostCreate.PostCreate.ResultType battle_state = stageWin == true ? AW_API_PostCreate.PostCreate.ResultType.WIN : AW_API_PostCreate.PostCreate.ResultType.LOSE;
		// Character results send no task package; Main and Character also send the mission id.
		// Every type sends skillFinishFlag as a bool that is true only when the flag equals 1.
		if(mission_start_post_data.mission_type == AW_API_PostCreate.PostCreate.MissionType.Main)
		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostMissionMainResult(user_id, uuid
				, mission_start_post_data.mission_masters_id, battle_state, taskPakcage, exchange_call_data.skillFinishFlag == 1, current_key);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MISSION_MAIN_RESULT, postData, null);
		}
		else if(mission_start_post_data.mission_type == AW_API_PostCreate.PostCreate.MissionType.Character)
		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostMissionCharacterResult(user_id, uuid
				, mission_start_post_data.mission_masters_id, battle_state, exchange_call_data.skillFinishFlag == 1, current_key);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MISSION_CHARACTER_RESULT, postData, null);
		}
		else if(mission_start_post_data.mission_type == AW_API_PostCreate.PostCreate.MissionType.Weekday)
		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostMissionWeekdayResult(
				user_id, uuid
				, battle_state, taskPakcage, exchange_call_data.skillFinishFlag == 1, current_key);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MISSION_WEEKDAY_RESULT, postData, null);
		}
		else if (mission_start_post_data.mission_type == AW_API_PostCreate.PostCreate.MissionType.Period)
		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostMissionTimeLimitedResult(
				user_id, uuid
				, battle_state, taskPakcage, exchange_call_data.skillFinishFlag == 1, current_key);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MISSION_TIMELIMITED_RESULT, postData, null);
		}
		else if (mission_start_post_data.mission_type == AW_API_PostCreate.PostCreate.MissionType.DropType)
		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostEventDropMissionResult(
				user_id, uuid
				, battle_state, taskPakcage, exchange_call_data.skillFinishFlag == 1, current_key);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EV_DROP_MISSION_RESULT, postData, null);
		}
		else if (mission_start_post_data.mission_type == AW_API_PostCreate.PostCreate.MissionType.PointType)
		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostEventPointMissionResult(
				user_id, uuid
				, battle_state, taskPakcage, exchange_call_data.skillFinishFlag == 1, current_key);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EV_POINT_MISSION_RESULT, postData, null);
		}


		loadId.Add((int)loadApi.wave_result, id);


		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUserProfile(user_id, uuid, 0);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_PROFILE, postData, null);
			loadId.Add((int)loadApi.user_info, id);
		}

		{
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_FRIEND_REQUEST_LIST, postData, null);
			loadId.Add((int)loadApi.req_fre, id);
		}


		QuavoVio.APIManager.Instance.CallRun(null);

		while(!QuavoVio.APIManager.Instance.isFinish())
			yield return null;

		err = 0;
		int apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.wave_result]);
		if(apiErr == 0)
		{
			Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.wave_result]);
			battle_result_data.init(data);

			// RecovQuestName is cleared only after the server has accepted the result.
			UserLoginManager.Instance.RecovQuestName = string.Empty;
		}
		else
		{
			load_flg = true;
			err = apiErr;
			if(callback != null)
				callback();
			yield break;
		}

		// These checks use apiErr, so err stays 0 and a failure here only skips updating the
		// friend counts.
		apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.user_info]);
		if(apiErr == 0)
		{
			var data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.user_info]);
			var user_info = data["user_detail_info"] as Dictionary<string, object>;

			// Both counts come from user_detail_info in the profile response.
			now_friend = System.Convert.ToInt32(user_info["friend_count"]);
			max_friend = System.Convert.ToInt32(user_info["friend_limit"]);
		}
		apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.req_fre]);
		if(apiErr == 0)
		{
			var data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.req_fre]);
			if(data.ContainsKey("user_info_list"))
			{
				List<object> resp_list = data["user_info_list"] as List<object>;
				// req_friend is only updated when the list key is present.
				req_friend = resp_list.Count;
			}

		}


		if(callback != null)
			callback();
	}

	/// <summary>
	/// Copies the parsed result into the engine's result object: money, event point, drops, the
	/// refreshed user level and exp, per-card exp and friendship, and the raid boss id.
	/// </summary>
	private void CallBackConnectResult()
	{
		bool stageWin = false;
		if(exchange_call_data.calltype == MelnoZa.ExchangeCallData.CallType.ResultWin)
			stageWin = true;

		MelnoZa.BattleExchangeResultData resultData = new MelnoZa.BattleExchangeResultData();
		resultData.getMoney = battle_result_data.get_money;
		resultData.getEventPoint = battle_result_data.get_event_point;

		resultData.dropItems = new List<MelnoZa.BattleExchangeResultData.DropItem>();
		foreach(var t in battle_result_data.drop_item_list)
		{
			var drop = new MelnoZa.BattleExchangeResultData.DropItem();
			drop.dropItemTypeId = t.item_type_masters_id;
			drop.dropItemId = t.masters_id;
			drop.quantity = t.quantity;
			resultData.dropItems.Add(drop);
		}

		resultData.userData = new MelnoZa.BattleExchangeData.UserData();
		resultData.userData.userExp = UserStatusManager.Instance.UserStatusModel.exp;
		resultData.userData.userLevel = UserStatusManager.Instance.UserStatusModel.level;

		resultData.resultChara = new List<MelnoZa.BattleExchangeResultData.ResultChara>();
		foreach(var t in battle_result_data.user_cards_model)
		{
			var chara = new MelnoZa.BattleExchangeResultData.ResultChara();
			chara.characterCardId = t.id;
			chara.fixExp = t.exp;
			chara.fixFriendShip = t.friendship_point;
			resultData.resultChara.Add(chara);
		}
		
		resultData.raidBossId = battle_result_data.event_raid_boss_summaries_id;

		// userFriendMax is true when the friend count has reached the limit; reqest_max also
		// counts pending requests. Example: with a limit of 50, 48 friends and 2 pending,
		// userFriendMax is false and reqest_max is true.
		resultData.userFriendMax = max_friend <= now_friend;
		reqest_max = max_friend <= (now_friend + req_friend);

		// A win sets stage_clear and passes the built result; a loss passes null, so after a
		// defeat the engine receives only the code.
		if(stageWin)
		{
			stage_clear = true;
			if(AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup == true)
			{
				tbc_exchange_manager.DoResult(resultData, 999);
			}
			else if(UserLoginManager.Instance.TakeoverID != string.Empty && (UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str))
			{
				tbc_exchange_manager.DoResult(resultData, 998);
				err = 998;
			}
			else
			{
				tbc_exchange_manager.DoResult(resultData, err);
			}
		}
		else
		{
			if(AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup == true)
			{
				tbc_exchange_manager.DoResult(null, 999);
			}
			else if(UserLoginManager.Instance.TakeoverID != string.Empty && (UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str))
			{
				tbc_exchange_manager.DoResult(null, 998);
				err = 998;
			}
			else
			{
				tbc_exchange_manager.DoResult(null, err);
			}
		}

	}

	/// <summary>
	/// Replaces the caller's reference. A nonzero skill_id yields a new SkillData built from
	/// SkillMaster; an id of 0 yields null.
	/// </summary>
	public void SetSkillData(ref MelnoZa.BattleExchangeData.SkillData data, int skill_level, int skill_id)
	{
		if(skill_id != 0)
		{
			data = new MelnoZa.BattleExchangeData.SkillData();
			AW_MasterManager.SkillMaster masterData = AW_MasterManager.MasterManager.Instanse.SkillMaster[skill_id];
			data.skillId = masterData.skill_id;
			data.skillName = masterData.name;
			// Drops the last two digits and keeps the next three. Example: 1234567 / 100 = 12345,
			// and 12345 % 1000 = 345.
			data.skillIndex = masterData.skill_id / 100 % 1000;
			data.skillLevel = skill_level;
			data.skillSPGauge = masterData.use_gage;
			data.skillRangeId = masterData.range;
			data.skillEffectiveId = masterData.effect_id;
			// The X and Y effects scale with skill level through CalculationSkillValue, from each
			// base value and its per-level rise.
			data.skillEffectiveValueX = GameUtils.CalculationSkillValue(masterData.effect_x, masterData.effect_rise_x, skill_level);
			data.skillEffectiveValueY = GameUtils.CalculationSkillValue(masterData.effect_y, masterData.effect_rise_y, skill_level);
			data.skillEffectiveJamId = masterData.abnormal_id;
			data.skillEffectiveAddWP = masterData.wait;
			data.skillEffectiveDescription = masterData.description_text;
		}
		else
		{
			data = null;
		}
	}

	/// <summary>
	/// Fills a caller-supplied object in place from a deck skill master when its id is nonzero,
	/// mapping the deck master's field names onto the same SkillData fields as the other overload.
	/// </summary>
	public void SetSkillData(MelnoZa.BattleExchangeData.SkillData data, int skill_level, DeckInfoDetailData.MainCardSkillMasterData skill_master)
	{
		if( skill_master.id != 0)
		{
			data.skillId = skill_master.id;
			data.skillName = skill_master.name;
			data.skillIndex = skill_master.id / 100 % 1000;
			data.skillLevel = skill_level;
			data.skillSPGauge = skill_master.spend_gauge_value;
			data.skillRangeId = skill_master.card_skill_range_type_masters_id;
			data.skillEffectiveId = skill_master.card_skill_effect_type_masters_id;
			data.skillEffectiveValueX = GameUtils.CalculationSkillValue(skill_master.effect_x_value, skill_master.effect_up_x_value, skill_level);
			data.skillEffectiveValueY = GameUtils.CalculationSkillValue(skill_master.effect_y_value, skill_master.effect_up_y_value, skill_level);
			data.skillEffectiveJamId = skill_master.state_abnormal_masters_id;
			data.skillEffectiveAddWP = skill_master.card_skill_wait_time;
			data.skillEffectiveDescription = skill_master.description_text;
		}
		else
		{
			{
				data = null;
			}
		}
	}

	/// <summary>
	/// Appends one engine enemy per entry of wave_part, in order. It does not clear data.enemies,
	/// so callers pass a new BattleWaveData.
	/// </summary>
	public void CreateBattleWaveData(MelnoZa.BattleExchangeData.BattleWaveData data)
	{
		foreach(var t in wave_part.enemies_data)
		{
			var enemy = new MelnoZa.BattleExchangeData.EnemyData();
			enemy.normalAttackWP = t.attack_wait;
			// The wait correction value is what fills resNockbackWP.
			enemy.resNockbackWP = t.add_wait_correction_value;
			enemy.skillAttackChargeTurn = t.skill_store_turn_number;
			enemy.chargeRate = t.skill_store_rate;
			enemy.defenceRate = t.defense_rate;
			// A target type of 0 is sent to the engine as 1.
			enemy.actionTypeId = t.target_type_masters_id == 0 ? 1 : t.target_type_masters_id;
			enemy.bossFlag = t.boss_flag == 1;

			// Only the first drop item is used. With none, dropFlag stays false and the drop type,
			// id and count are all -1.
			enemy.dropFlag = false;
			if(t.drop_item_list.Count > 0)
			{
				enemy.dropItemTypeId = t.drop_item_list[0].item_type_masters_id;
				enemy.dropItemId = t.drop_item_list[0].masters_id;
				enemy.dropItemCount = t.drop_item_list[0].quantity;
				enemy.dropFlag = true;
			}
			else
			{
				enemy.dropItemTypeId =  - 1;
				enemy.dropItemId = - 1;
				enemy.dropItemCount = - 1;
			}

			enemy.charaData = new MelnoZa.BattleExchangeData.CharaData();
			enemy.charaData.avaterId = t.avatar_masters_id;
			enemy.charaData.attributeId = t.attribute_type_masters_id;
			enemy.charaData.exp = t.grant_exp;
			enemy.charaData.level = t.level;
			// Levelled stat = base + (level − 1) × base × rate / 1000, truncated to int. Example:
			// HP 1000, rate 50, level 11 gives 10 × 1000 × 0.05 = 500, so 1500. At level 1 the
			// stat is the base value.
			enemy.charaData.calcHp = t.initial_hp + (int)( (t.level - 1) * (t.initial_hp * ((float)t.climb_rate_hp / 1000.0f) ) );
			enemy.charaData.calcSp = 100;
			enemy.charaData.calcAtk = t.initial_attack + (int)( (t.level - 1) * (t.initial_attack * ((float)t.climb_rate_attack / 1000.0f) ) );
			enemy.charaData.calcDef = t.initial_defense + (int)( (t.level - 1) * (t.initial_defense * ((float)t.climb_rate_defense / 1000.0f) ) );
			enemy.charaData.calcVel = t.initial_agility + (int)( (t.level - 1) * (t.initial_agility * ((float)t.climb_rate_agility / 1000.0f) ) );
			enemy.charaData.normalAttackAddWP = t.normal_attack_add_wait;

			// Enemy skills always use level 1; a skill id of 0 leaves skillData null.
			SetSkillData(ref enemy.charaData.skillData, 1, t.card_skill_masters_id); 

			enemy.charaData.abilityData = new MelnoZa.BattleExchangeData.AbilityData();
			// Ability fields come from AbilityMaster when it holds the id. An unknown id gives -1
			// for both ids and zero or empty values for the rest.
			if(AW_MasterManager.MasterManager.Instanse.AbilityMaster.ContainsKey(t.card_ability_masters_id))
			{
				enemy.charaData.abilityData.enhancedAbilityMasterId = t.card_ability_masters_id;
				enemy.charaData.abilityData.enhancedAbilityId = AW_MasterManager.MasterManager.Instanse.AbilityMaster[t.card_ability_masters_id].effect_id;						//エンハンスアビリティマスタクエリ
				enemy.charaData.abilityData.enhancedAbilityName = AW_MasterManager.MasterManager.Instanse.AbilityMaster[t.card_ability_masters_id].name;						//エンハンスアビリティマスタクエリ
				enemy.charaData.abilityData.enhancedAbilityPlayId = AW_MasterManager.MasterManager.Instanse.AbilityMaster[t.card_ability_masters_id].trigger_id;					//エンハンスアビリティマスタクエリ
				enemy.charaData.abilityData.enhancedAbilityPlayValue = AW_MasterManager.MasterManager.Instanse.AbilityMaster[t.card_ability_masters_id].trigger_value;				//エンハンスアビリティマスタクエリ
				enemy.charaData.abilityData.enhancedAbilityType = AW_MasterManager.MasterManager.Instanse.AbilityMaster[t.card_ability_masters_id].effect_target;					//エンハンスアビリティマスタクエリ
				enemy.charaData.abilityData.enhancedAbilityValueX = AW_MasterManager.MasterManager.Instanse.AbilityMaster[t.card_ability_masters_id].effect_x;					//エンハンスアビリティマスタクエリ
				enemy.charaData.abilityData.enhancedAbilityValueY = AW_MasterManager.MasterManager.Instanse.AbilityMaster[t.card_ability_masters_id].effect_y;					//エンハンスアビリティマスタクエリ
				enemy.charaData.abilityData.enhancedAbilityJamId = AW_MasterManager.MasterManager.Instanse.AbilityMaster[t.card_ability_masters_id].abnormal_id;					//エンハンスアビリティマスタクエリ
				enemy.charaData.abilityData.enhancedAbilityDescription = AW_MasterManager.MasterManager.Instanse.AbilityMaster[t.card_ability_masters_id].description_text;			//エンハンスアビリティマスタクエリ
			}
			else
			{
				enemy.charaData.abilityData.enhancedAbilityMasterId = - 1;
				enemy.charaData.abilityData.enhancedAbilityId = - 1;
				enemy.charaData.abilityData.enhancedAbilityName = string.Empty;
				enemy.charaData.abilityData.enhancedAbilityPlayId = 0;
				enemy.charaData.abilityData.enhancedAbilityPlayValue = 0;
				enemy.charaData.abilityData.enhancedAbilityType = 0;
				enemy.charaData.abilityData.enhancedAbilityValueX = 0;
				enemy.charaData.abilityData.enhancedAbilityValueY = 0;
				enemy.charaData.abilityData.enhancedAbilityJamId = 0;
				enemy.charaData.abilityData.enhancedAbilityDescription = string.Empty;
			}
			// Enemies carry no armor: the armor record gets -1 ids, empty text and zero values,
			// and one zeroed sub armor is appended.
			enemy.charaData.armorData = new MelnoZa.BattleExchangeData.ArmorData();
			enemy.charaData.armorData.enhancedArmorMasterId = - 1;
			enemy.charaData.armorData.enhancedArmorId = - 1;
			enemy.charaData.armorData.enhancedArmorName = string.Empty;
			enemy.charaData.armorData.enhancedArmorLevel = 0;
			enemy.charaData.armorData.enhancedArmorType = 0;
			enemy.charaData.armorData.enhancedArmorValueX = 0;
			enemy.charaData.armorData.enhancedArmorValueY = 0;
			enemy.charaData.armorData.enhancedArmorJamId = 0;
			enemy.charaData.armorData.enhancedArmorDescription = string.Empty;
			MelnoZa.BattleExchangeData.ArmorData.SubArmor subArmor = new MelnoZa.BattleExchangeData.ArmorData.SubArmor();
			subArmor.subArmorId = 0;
			subArmor.subArmorValue = 0;
			enemy.charaData.armorData.subArmorList.Add(subArmor);
			data.enemies.Add(enemy);
		}
	}

	/// <summary>
	/// Leaves the battle without any server call: it goes straight to CallBackBattleLose, which
	/// loads the main scene.
	/// </summary>
	public void BattleResultConnect()
	{
		CallBackBattleLose();
	}

	IEnumerator BattleLoseApiRequest( Action callback = null)
	{
		yield return null;
		if(stage_clear == false)
		{
			load_flg = false;
			int id = -1;
			int user_id = UserLoginManager.Instance.UserId;
			string uuid = UserLoginManager.Instance.UUid;

			QuavoVio.APIManager.Instance.init();
			loadId.Clear();
			Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MISSION_CANCEL_INTERRPUT, postData, null);

			loadId.Add((int)loadApi.battle_lose, id);

			QuavoVio.APIManager.Instance.CallRun(null);

			while(!QuavoVio.APIManager.Instance.isFinish())
				yield return null;

			err = 0;
			int apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.battle_lose]);
			if(apiErr == 0)
			{

				Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.battle_lose]);
				UserLoginManager.Instance.RecovQuestName = string.Empty;
			}
			else
			{
				load_flg = true;
				err = apiErr;
			}
		}

		if(callback != null)
			callback();
	}

	/// <summary>
	/// Fades to black at once, applies the game scene state, and loads the main scene in single
	/// mode. It then waits for that load in Process on AssetBundleManager's coroutine host, since
	/// this object cannot host coroutines.
	/// </summary>
	private void CallBackBattleLose()
	{
		GameSceneManager.Instance.OnFadeOut(false, GameSceneManager.FadeColor.Black, 0.0f);
		GameSceneManager.Instance.CheckAndApplyScene();
		AssetBundleManager.Instance.LoadScene("main", "main", LoadSceneMode.Single);
		AssetBundleManager.Instance.StartCoroutine(Process());
	}

	/// <summary>
	/// Waits for the scene load and for at least one UI scene. A nonzero err left by the last
	/// server step makes it fade in and discard the instance without navigating. Otherwise it moves
	/// the UI to Main and continues in SceneChange.
	/// </summary>
	IEnumerator Process()
	{
		while(!AssetBundleManager.Instance.SceneLoadDone)
		{
			yield return new WaitForEndOfFrame();
		}

		while(UISceneManager.Instance.currentScenes.Count == 0)
		{
			yield return null;
		}

		if(err != 0)
		{
			GameSceneManager.Instance.CheckAndApplyScene();
			GameSceneManager.Instance.OnFadeIn(true, GameSceneManager.FadeColor.Black, 0.5f);
			BattleConnectManager.Instance.Destroy();
			// KillAll(true) completes running tweens before killing them, then unused assets are
			// released.
			DOTween.KillAll(true);
			Resources.UnloadUnusedAssets();

		}
		else
		{
			// StartConnectRecov here is paired with EndConnectRecov in SceneChange's second
			// listener.
			UISceneManager.Instance.StartConnectRecov();
			UISceneManager.Instance.Transition(UIScene.Id.Main);

			AssetBundleManager.Instance.StartCoroutine(SceneChange());
		}
	}

	/// <summary>
	/// Runs in two stages, each waiting for a transition to end through a one-shot listener that
	/// removes all OnTransitionEnd listeners when it fires. After the first stage the singleton is
	/// discarded, but this coroutine keeps reading stage_clear, chapter_clear_flag and the other
	/// fields from its own object.
	/// </summary>
	IEnumerator SceneChange()
	{
		GameSceneManager.Instance.CheckScene();

		var next = false;
		UISceneManager.Instance.OnTransitionEnd.AddListener((UIScene s)=>{
			UISceneManager.Instance.OnTransitionEnd.RemoveAllListeners();
			next = true;
		});

		while(!next)
		{
			yield return null;
		}

		next = false;

		BattleConnectManager.Instance.Destroy();
		DOTween.KillAll(true);
		Resources.UnloadUnusedAssets();

		// Registered before the second transition starts, so its end event is caught. It also ends
		// the recovery connection and sets isUpdatePopup.
		UISceneManager.Instance.OnTransitionEnd.AddListener((UIScene s)=>{
			UISceneManager.Instance.OnTransitionEnd.RemoveAllListeners();
			UISceneManager.Instance.EndConnectRecov();
			next = true;
			AW_MasterManager.MasterManager.Instanse.isUpdatePopup = true;
		});
	    // Quest selection is shown after a loss, when chapter_clear_flag is set, or when no ending
	    // scenario id is set. Only a clear with the flag unset and a scenario id plays the ending
	    // scenario.
	    if(stage_clear == false || chapter_clear_flag == true || ending_scenario_masters_id == string.Empty)
		{
	    	// Caps the mission type's integer value at 3, subtracts 1 and floors the result at 0.
	    	// Values 0 and 1 give 0, 2 gives 1, and 3 or higher gives 2; the result is passed as
	    	// text to the selection screen.
	    	int missionType = Math.Max(0, Math.Min(3, (int)mission_start_post_data.mission_type) - 1);
			UISceneManager.Instance.Transition(UIScene.Id.MainQuestSelection, null, true, missionType.ToString());
		}
		else
		{
			BattleLoadModel b_model = new BattleLoadModel();
			b_model.select_deck_no = 0;
			b_model.quest_confirmation_model = null;
			ScenarioModel s_model = new ScenarioModel();
			AssetBundles.ChildrenAssetLoader loader = new AssetBundles.ChildrenAssetLoader();
			// The parent name gets an extra adv/ folder prefix when LoadingDataResources is true;
			// the child name is always the bare id.
			if(AssetBundles.AssetBundleManager.LoadingDataResources == true)
				loader.parentName = "adv/ADV_" + ending_scenario_masters_id;
			else
				loader.parentName = "ADV_" + ending_scenario_masters_id;
			loader.childrenName = ending_scenario_masters_id;
			// The load callback fills s_model.source, which is the same object handed to the
			// scenario screen below.
			loader.LoadCompCallbackAsset = new Action<UnityEngine.Object>((UnityEngine.Object asset)=>{
				s_model.source = (TextAsset)asset;
			});
			AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader);
			b_model.scenario_model = s_model;
			b_model.is_battle_end_script = true;
			UserStatusManager.Instance.RefreshDisplay();
			UISceneManager.Instance.LocalTransition(UIScene.Id.Scenario, b_model);
		}

		while(!next) yield return null;
		// Runs only after the second transition has ended. It clears the login manager's mission
		// clear flag, which SuspendBattleStart had copied into chapter_clear_flag.
		UserLoginManager.Instance.DeleteMissionClearFlg();
		GameSceneManager.Instance.OnFadeIn(true, GameSceneManager.FadeColor.Black, 0.5f);
	}

	private void CallBackSceneChangeEnd(UIScene s)
	{
		UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackSceneChangeEnd);
		try
		{
			List<GameObject> temp = new List<GameObject>(SceneManager.GetActiveScene().GetRootGameObjects());
			foreach(var t in temp)
			{
				if(t.name == "Camera")
				{
					t.SetActive(true);
				}
			}

		}
		catch(Exception)
		{

		}
	}



	private int current_wave_no;
	/// <summary>
	/// Caller's callback for a resume, kept across two coroutines. It receives the error if
	/// fetching the saved battle fails; otherwise it is passed on to BattleStartConnect.
	/// </summary>
	private Action<int> ResumeEndCallBack = null;

	/// <summary>
	/// Resumes an interrupted battle: it fetches the saved state and the helper's name, then
	/// restarts through the normal start path with the saved blob.
	/// </summary>
	public void SuspendBattleStart(Action<int> Callback)
	{
		ResumeEndCallBack = Callback;
		// Reset so SceneChange cannot see a clear left over from an earlier battle on this
		// instance.
		stage_clear = false;

		chapter_clear_flag = UserLoginManager.Instance.GetMissionClearFlg();
		UISceneManager.Instance.StartCoroutine(SuspendBattleStartApiRequest(CallbackSuspendBattleStart));
	}

	/// <summary>
	/// Two sequential batches. The second asks for the helper's profile using the user id from the
	/// parsed blob, so it depends on temporary_data.init having succeeded in the first.
	/// </summary>
	IEnumerator SuspendBattleStartApiRequest(Action callback = null)
	{
		load_flg = false;
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;

		QuavoVio.APIManager.Instance.init();
		loadId.Clear();

		Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
		id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MISSION_GET_INTERRUPT, postData, null);

		loadId.Add((int)loadApi.temporary_data, id);

		QuavoVio.APIManager.Instance.CallRun(null);

		while(!QuavoVio.APIManager.Instance.isFinish())
			yield return null;

		err = 0;
		int apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.temporary_data]);
		if(apiErr == 0)
		{
			Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.temporary_data]);
			temporary_data.init(data);
		}
		else
		{
			load_flg = true;
			err = apiErr;
			if(callback != null)
				callback();
			yield break;
		}

		QuavoVio.APIManager.Instance.init();
		loadId.Clear();
		postData = AW_API_PostCreate.PostCreate.PostUserProfile(user_id, uuid, temporary_data.exchange_recovery_data.exchangeRecovery.friend_friendUserId);
		id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_PROFILE, postData, null);
		loadId.Add((int)loadApi.helper_status_info, id);
		QuavoVio.APIManager.Instance.CallRun(null);

		while(!QuavoVio.APIManager.Instance.isFinish())
			yield return null;

		err = 0;
		apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.helper_status_info]);
		if(apiErr == 0)
		{
			Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.helper_status_info]);
			Dictionary<string, object> user_info = data["user_detail_info"] as Dictionary<string, object>;
			// Only the helper's name is kept from the profile.
			temporary_data.friend_name = (string)user_info["name"];
		}
		else
		{
			load_flg = true;
			err = apiErr;
			if(callback != null)
				callback();
			yield break;
		}

		if(callback != null)
			callback();
	}
	/// <summary>
	/// Copies the saved battle into mission_start_post_data and casts mission_type_masters_id
	/// straight to MissionType, so the stored number must match the enum's values.
	/// BattleStartApiRequest then finds is_suspend_flag set by temporary_data.init and sends the
	/// saved blob.
	/// </summary>
	private void CallbackSuspendBattleStart()
	{
		if(err == 0)
		{
			mission_start_post_data.mission_masters_id = temporary_data.mission_masters_id;
			mission_start_post_data.mission_type = (AW_API_PostCreate.PostCreate.MissionType)temporary_data.mission_type_masters_id;
			mission_start_post_data.deck_no = temporary_data.exchange_recovery_data.exchangeRecovery.userDeckNumber;
			mission_start_post_data.helper_user_cards_id = temporary_data.exchange_recovery_data.exchangeRecovery.friend_friendUserCardId;
			mission_start_post_data.resume_wave_no = temporary_data.current_wave_no;
			mission_start_post_data.time_limited_mission_group_masters_id = temporary_data.time_limited_mission_group_masters_id;
			mission_start_post_data.time_limited_mission_term_masters_id = temporary_data.time_limited_mission_term_masters_id;
			BattleStartConnect(ResumeEndCallBack);
		}
		else
		{
			// ResumeEndCallBack is called here without a null check, so SuspendBattleStart must
			// receive a callback.
			ResumeEndCallBack(err);
		}
	}

	/// <summary>
	/// Skips the server when reqest_max is set and reports the limit outcome directly.
	/// </summary>
	public void FriendRequest()
	{
		if(reqest_max == false)
			tbc_exchange_manager.StartCoroutine(FriendRequestApiRequest(CallBackFriendRequest));
		else
			CallBackFriendRequest();
	}

	IEnumerator FriendRequestApiRequest(Action callback = null)
	{
		load_flg = false;
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;

		QuavoVio.APIManager.Instance.init();
		loadId.Clear();

		// The target is the helper taken from exchangeData.friendChara, not from
		// helper_detail_data.
		Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostTargetUser(user_id, uuid, exchangeData.friendChara.friendUserId);
		id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.FRIEND_REQUEST, postData, null);

		loadId.Add((int)loadApi.friend_request, id);

		QuavoVio.APIManager.Instance.CallRun(null);

		while(!QuavoVio.APIManager.Instance.isFinish())
			yield return null;

		err = 0;
		int apiErr = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.friend_request]);
		if(apiErr == 0)
		{
			Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.friend_request]);
		}
		else
		{
			load_flg = true;
			err = apiErr;
		}
		if(callback != null)
			callback();
	}

	/// <summary>
	/// Maps the outcome to the engine's error type, checked in order: the local limit flag first;
	/// then 99, 999 and 998 give AnyError, 80 FriendCurret, 81 NowSelfFriendRequest, 82
	/// NowFriendRequest, 84 UserFriendRequestMax and 0 Success; any other code gives AnyError.
	/// </summary>
	private void CallBackFriendRequest()
	{
		MelnoZa.BattleExchangeFriendResultData resultData = new MelnoZa.BattleExchangeFriendResultData();

		int isError = 0;
		if(reqest_max == true)
		{
			resultData.errorType = MelnoZa.BattleExchangeFriendResultData.ErrorType.UserFriendRequestMax;
		}
		else if(err == 99
			|| err == 999
			|| err == 998)
		{
			resultData.errorType = MelnoZa.BattleExchangeFriendResultData.ErrorType.AnyError;
		}
		else if(err == 80)
		{
			resultData.errorType = MelnoZa.BattleExchangeFriendResultData.ErrorType.FriendCurret;
		}
		else if(err == 81)
		{
			resultData.errorType = MelnoZa.BattleExchangeFriendResultData.ErrorType.NowSelfFriendRequest;
		}
		else if(err == 82)
		{
			resultData.errorType = MelnoZa.BattleExchangeFriendResultData.ErrorType.NowFriendRequest;
		}
		else if(err == 84)
		{
			resultData.errorType = MelnoZa.BattleExchangeFriendResultData.ErrorType.UserFriendRequestMax;
		}
		else if (err == 0)
		{
			resultData.errorType = MelnoZa.BattleExchangeFriendResultData.ErrorType.Success;
		}
		else
		{
			resultData.errorType = MelnoZa.BattleExchangeFriendResultData.ErrorType.AnyError;
		}

		// err is reset so the friend step leaves no code for later steps; the value passed as
		// isError is always 0.
		err = 0;
		tbc_exchange_manager.DoFriendResult(resultData, isError);
	}

}
