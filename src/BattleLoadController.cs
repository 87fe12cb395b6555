/*
 * Runs the loading screen that sits between choosing a battle and the battle scene starting.
 * BattleStart picks one of three modes from the model: raid when raid_boss_summary_id is set,
 * otherwise legion when legion_evemt_id is set, otherwise a normal quest. Every later step repeats
 * that same check in the same order. The chosen connect manager's start call reports back to
 * CallBackDeckInfoConnect, which runs ApiDeckInfoConnect to fetch the selected deck.
 * CallBackConnectEnd then loads the stage scene additively, and Process drives the progress bar
 * until the scene is loaded. Process then builds a BattleExchangeData for the mode and hands it to
 * the stage's TBCExchangeManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using AW_API_PostCreate;
using AW_MasterManager;
using MelnoZa;
using Audio;
using AssetBundles;
using QuavoVio;
using AW_GameDefine;


/// <summary>
/// Shares state across callbacks and coroutines: model is set in BattleStart, err and
/// user_deck_info in ApiDeckInfoConnect, and load_once in CallBackConnectEnd and Process. The
/// methods must therefore run in the order BattleStart, deck fetch, scene load, exchange build.
/// </summary>
public class BattleLoadController : Controller<BattleLoadModel>
{
	/// <summary>
	/// Process writes the scene load progress into this slider each frame, and BattleStart resets
	/// it to 0.
	/// </summary>
	public Slider			bar;
	[Serializable]
	public class OnProcessEvent : UnityEvent<float> {}
	/// <summary>
	/// Invoked once per frame while the scene loads, with the slider value set just before the
	/// near-complete snap to 1.0 in Process.
	/// </summary>
	public OnProcessEvent	OnProcess;
	public UnityEvent		OnNavigate;
	/// <summary>
	/// Assigned in BattleStart and read by every later step to choose the raid, legion or quest
	/// branch; nothing else sets it.
	/// </summary>
	private BattleLoadModel	model;
	/// <summary>
	/// Guards the post-load setup in Process so it runs once per load. CallBackConnectEnd sets it
	/// to false just before starting Process, and Process sets it to true after the setup.
	/// </summary>
	public	bool			load_once = false;

	///////////////////////////////////////////////////
	/// API更新
	///////////////////////////////////////////////////
	
	private enum loadApi{
		deck_info,
	}

	/// <summary>
	/// Set false when the deck request starts and true once it has finished, whether it succeeded
	/// or failed.
	/// </summary>
	private bool load_flg = false;
	/// <summary>
	/// API error code of the last deck request, where 0 means success. CallBackConnectEnd reads it
	/// after ApiDeckInfoConnect has set it.
	/// </summary>
	private int  err = 0;
	/// <summary>
	/// Maps a local slot (only key 0 is used) to the request id returned by APIManager.CallStack,
	/// so the response can be looked up after the run.
	/// </summary>
	private Dictionary<int, int> loadId = new Dictionary<int, int>();
	/// <summary>
	/// First deck parsed from the deck detail response. All three Create methods read its slot_data
	/// to build the player's party, so it must be filled before Process runs.
	/// </summary>
	private DeckInfoDetailData user_deck_info;


	public override void Dispatch(BattleLoadModel data) {

	}

	/// <summary>
	/// Hides the sibling "Top bar" and "Navigation bar" objects under this object's parent while
	/// the loading screen is active. Transform.Find with a plain name searches only the parent's
	/// direct children and returns null when absent, so a missing bar is skipped.
	/// </summary>
	private void OnEnable()
	{

		Transform top_bar = transform.parent.transform.Find("Top bar");

		if(null != top_bar)
		{
			GameObject top_bar_obj = top_bar.gameObject;
			if (null != top_bar_obj)
			{
				top_bar_obj.SetActive(false);
			}
		}

		Transform navigation_bar = transform.parent.transform.Find("Navigation bar");

		if(null != navigation_bar)
		{
			GameObject navigation_bar_obj = navigation_bar.gameObject;
			if (null != navigation_bar_obj)
			{
				navigation_bar_obj.SetActive(false);
			}
		}
	}



	/// <summary>
	/// Stores the model, resets the bar and starts the mode-specific battle start request. Raid
	/// takes precedence: if both raid_boss_summary_id and legion_evemt_id differ from -1, the raid
	/// branch runs. Each manager later calls CallBackDeckInfoConnect with an error code.
	/// </summary>
	public void BattleStart(BattleLoadModel data) {
		model = data;
		bar.value = 0.0f;

		if( data.raid_boss_summary_id != -1 )
		{
			RaidBattleConnectManager.Instance.boss_summary_id	= data.raid_boss_summary_id;
			RaidBattleConnectManager.Instance.select_deck		= data.select_deck_no;
			RaidBattleConnectManager.Instance.BattleStartConnect( CallBackDeckInfoConnect );
		}
		else if( data.legion_evemt_id != -1 )
		{
			// Copies the legion target into the singleton. Which target fields are set depends on
			// whether an extra deck group is given.
			LegionBattleConnectManager.Instance.legion_evemt_id		= data.legion_evemt_id;
			LegionBattleConnectManager.Instance.select_deck			= data.select_deck_no;
			LegionBattleConnectManager.Instance.target_user_name	= data.target_user_name;

			// When no extra deck group is given (-1), the target is a user master id. Otherwise
			// target_user_master_id is forced to -1 and the extra deck group and extra legion
			// master ids are passed instead.
			if( data.event_team_extra_deck_masters_group_id == -1 )
			{
				LegionBattleConnectManager.Instance.target_user_master_id = data.target_user_master_id;
			}
			else
			{
			 	LegionBattleConnectManager.Instance.target_user_master_id = -1;
				LegionBattleConnectManager.Instance.event_team_extra_deck_masters_group_id = data.event_team_extra_deck_masters_group_id;
				LegionBattleConnectManager.Instance.event_team_extra_legion_masters_id     = data.event_team_extra_legion_masters_id;
			}
			LegionBattleConnectManager.Instance.BattleStartConnect( CallBackDeckInfoConnect );
		}
		else
		{
			// Normal quests take the mission info and the friend flag from the quest confirmation
			// model. quest_confirmation_model and its selectedChapterModel and friend_model must
			// therefore be non-null in this branch.
			BattleConnectManager.Instance.mission_info	= model.quest_confirmation_model.selectedChapterModel.mission_info;
			BattleConnectManager.Instance.is_freiend	= model.quest_confirmation_model.friend_model.is_friend;
			BattleConnectManager.Instance.BattleStartConnect( CallBackDeckInfoConnect );
		}
	}

	/// <summary>
	/// Receives the result of the battle start request. A required master update popup takes
	/// precedence over a takeover mismatch, and both take precedence over the error code itself. A
	/// mismatch means the stored TakeoverID is non-empty and differs from the API manager's
	/// takeover_id_str.
	/// </summary>
	private void CallBackDeckInfoConnect( int load_err )
	{
		if( AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup )
		{
			GameUtils.showUpdate();
		}
		else if ( UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str )
		{
			GameUtils.TakeOverUpdate();
		}
		else
		{
			// Code 0 continues to the deck fetch, 99 goes to GameUtils.Maintenance, and 6 in raid
			// mode goes to the raid boss popup. Any other code, including 6 outside raid mode,
			// shows the generic error popup.
			if( load_err == 0 )
			{
				// The coroutine runs on UISceneManager rather than on this component, so
				// deactivating this controller's GameObject does not stop the deck fetch.
				UISceneManager.Instance.StartCoroutine( ApiDeckInfoConnect( CallBackConnectEnd ) );
			}
			else if( load_err == 99 )
			{
				GameUtils.Maintenance();
			}
			else if( model.raid_boss_summary_id != -1 && load_err == 6 )
			{
				CallBackRaidBossError();
			}
			else
			{
				CallBackError( load_err );
			}
		}
	}

	/// <summary>
	/// Fetches the selected deck's detail through APIManager and parses the first deck into
	/// user_deck_info. It always ends by invoking the callback with err set, and the callback
	/// decides what to do on failure.
	/// </summary>
	private IEnumerator ApiDeckInfoConnect( Action callback )
	{
		load_flg = false;

		int id      = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;

		// Resets the API manager before this request is queued.
		APIManager.Instance.init (false);

		loadId.Clear ();

		int delect_deck_index = model.select_deck_no;

		// The logged-in user id is passed in both user id positions, together with the deck number
		// from the model.
		Dictionary<string, string> postData = PostCreate.PostDeckDetail( user_id, uuid, user_id, delect_deck_index );
		// CallStack only queues the request and returns its id; nothing is sent until CallRun.
		id = APIManager.Instance.CallStack( APIDefine.API_IDS.USER_DECK_DETAIL, postData, null );
		loadId.Add (0, id);
		APIManager.Instance.CallRun( null, true, true );

		// ローディングループ
		while (!APIManager.Instance.isFinish ()) {
			// Polls once per frame until the API manager reports that the queued call has
			// finished.
			yield return null;
		}

		// err is reset before the result is read, so a failure from an earlier load cannot carry
		// over into this one.
		err = 0;
		// API　応答確認
		int api_err = APIManager.Instance.isErr( loadId[0] );

		// isErr returns 0 on success. Only then is the response read. Only deck_list[0] is used,
		// and the cast assumes the response holds a list of dictionaries under "deck_list".
		if( api_err == 0 )
		{
			Dictionary<string,object> data = APIManager.Instance.getData( loadId[0] );

			List<object> deck_list = (List<object>)data ["deck_list"];
			user_deck_info = new DeckInfoDetailData();
			user_deck_info.init( (Dictionary<string, object>)deck_list[0]);
		}
		else
		{
			// On failure the error is stored in err before the callback runs, because
			// CallBackConnectEnd reads err rather than taking a parameter.
			load_flg = true;
			err		 = api_err;
			if( callback != null )
			{
				callback();
			}
			yield break;
		}

		load_flg = true;
		if( callback != null )
		{
			callback();
		}
	}

	/// <summary>
	/// Runs after the deck fetch. It repeats the update and takeover checks, then resolves the
	/// stage scene name, starts its additive load and starts Process to watch it.
	/// </summary>
	private void CallBackConnectEnd()
	{
		if( AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup )
		{
			GameUtils.showUpdate();
		}
		else if ( UserLoginManager.Instance.TakeoverID != string.Empty && UserLoginManager.Instance.TakeoverID != QuavoVio.APIManager.Instance.takeover_id_str )
		{
			GameUtils.TakeOverUpdate();
		}
		else
		{
			// Error handling mirrors CallBackDeckInfoConnect, with one difference: there is no
			// raid-specific code 6 case here, so every nonzero code other than 99 shows the
			// generic error popup.
			if( err == 0 )
			{
				string load_scene_str = string.Empty;

				// The scene name is looked up in GameDefine.StageSceneName. Raid and legion
				// battles use the stage type id. Quests go through StageMaster to a stage_id. The
				// name is also stored on the connect manager.
				if( model.raid_boss_summary_id != -1 )
				{
					RaidBattleConnectManager.Instance.load_scene_str	= GameDefine.StageSceneName[RaidBattleConnectManager.Instance.StageMaster.stage_type_masters_id];
					load_scene_str	= RaidBattleConnectManager.Instance.load_scene_str;
				}
				else if( model.legion_evemt_id != -1 )
				{
					LegionBattleConnectManager.Instance.load_scene_str	= GameDefine.StageSceneName[LegionBattleConnectManager.Instance.stage_data.stage_type_masters_id];
					load_scene_str	= LegionBattleConnectManager.Instance.load_scene_str;
				}
				else
				{
					// Quest stage lookup: stage_masters_id on the selected chapter is the key into
					// MasterManager.StageMaster, and that record's stage_id is the key into
					// StageSceneName.
					BattleConnectManager.Instance.load_scene_str = GameDefine.StageSceneName[ MasterManager.Instanse.StageMaster[model.quest_confirmation_model.selectedChapterModel.stage_masters_id].stage_id ];
					load_scene_str = BattleConnectManager.Instance.load_scene_str;
				}

				// The same string is passed as both the asset bundle name and the scene name.
				// Additive mode keeps "main" loaded until Process unloads it.
				AssetBundleManager.Instance.LoadScene( load_scene_str, load_scene_str, LoadSceneMode.Additive);
				// Reset before Process starts so that the one-time setup in Process runs for this
				// load.
				load_once = false;
				UISceneManager.Instance.StartCoroutine( Process() );
			}
			else if( err == 99 )
			{
				GameUtils.Maintenance();
			}
			else
			{
				CallBackError( err );
			}
		}
	}

	/// <summary>
	/// Mirrors scene load progress into the slider until AssetBundleManager reports the load done,
	/// then tears down UI state once and starts the battle on the loaded stage's
	/// TBCExchangeManager.
	/// </summary>
	private IEnumerator Process()
	{
		while(AssetBundleManager.Instance.SceneLoadDone == false)
		{
			// Example: a progress of 0.93 is written to the slider and sent to OnProcess as 0.93,
			// and only then is the slider shown as full. The next frame writes the raw progress
			// again before the check runs.
			bar.value = AssetBundleManager.Instance.SceneLoadProgress;
			OnProcess.Invoke( bar.value );

			if(bar.value > 0.89f)
				bar.value = 1.0f;

			// Waits until the end of each frame between progress updates.
			yield return new WaitForEndOfFrame();
		}

		// Runs once after loading. It clears the UI scene manager's instance and the asset bundle
		// cache, completes and kills all DOTween tweens, and unloads unused assets, all before the
		// battle objects are set up.
		if(load_once == false) {
			UISceneManager.Instance.InstanceNull();
			AssetBundleManager.Instance.CleanCache ();
			// Passing true completes each tween before killing it, so tweened objects finish in
			// their end state rather than midway.
			DOTween.KillAll (true);
			Resources.UnloadUnusedAssets ();

			// Looks up the stage's exchange manager by GameObject name. If it is absent, no battle
			// is started, "main" is not unloaded, and load_once is still set.
			GameObject stage_object = GameObject.Find("TBCExchangeManager");

			if(stage_object != null)
			{
				SystemBgmAudioHandler.Instance.StopBgm();

				// The manager is stored on the mode's connect manager because DoBattleStartMain
				// reaches it through that singleton, not through a parameter.
				TBCExchangeManager manager2	= stage_object.GetComponent<TBCExchangeManager>();

				if( model.raid_boss_summary_id != -1 )
				{
					RaidBattleConnectManager.Instance.tbc_exchange_manager			= manager2;
					// The exchange data is built here, while "main" is still loaded. The coroutine
					// runs on the stage's manager, so it is not tied to this controller's
					// lifetime.
					manager2.StartCoroutine( DoBattleStartMain( CreateExchangeRaidData () ) );
				}
				else if( model.legion_evemt_id != -1 )
				{
					LegionBattleConnectManager.Instance.tbc_exchange_manager		= manager2;
					manager2.StartCoroutine( DoBattleStartMain( CreateExchangeLegionData () ) );
				}
				else
				{
					BattleConnectManager.Instance.tbc_exchange_manager				= manager2;
					manager2.StartCoroutine( DoBattleStartMain( CreateExchangeData () ) );
				}
				// Unloads the "main" scene after the battle coroutine has been started on the
				// stage object.
				bool result			= SceneManager.UnloadScene("main");
			}
			// Set even when no TBCExchangeManager was found, so the setup is not attempted again
			// for this load.
			load_once			= true;
		}
	}

	/// <summary>
	/// Waits a quarter second of scaled game time, then starts the battle with the connect
	/// manager's wave and result callbacks. Only the quest branch also passes FriendRequest.
	/// </summary>
	private IEnumerator DoBattleStartMain( BattleExchangeData data )
	{
		yield return new WaitForSeconds(0.25f);
		if( model.raid_boss_summary_id != -1 )
		{
			RaidBattleConnectManager.Instance.tbc_exchange_manager.DoBattleStart(
				data,
				RaidBattleConnectManager.Instance.NextWaveConnect,
				RaidBattleConnectManager.Instance.BattleResultConnect );
		}
		else if( model.legion_evemt_id != -1 )
		{
			LegionBattleConnectManager.Instance.tbc_exchange_manager.DoBattleStart(
				data,
				LegionBattleConnectManager.Instance.NextWaveConnect,
				LegionBattleConnectManager.Instance.BattleResultConnect );
		}
		else
		{
			BattleConnectManager.Instance.tbc_exchange_manager.DoBattleStart(
				data,
				BattleConnectManager.Instance.NextWaveConnect,
				BattleConnectManager.Instance.BattleResultConnect,
				BattleConnectManager.Instance.FriendRequest );
		}
	}

	/// <summary>
	/// Fills BattleConnectManager's existing exchangeData in place and returns that same object. It
	/// covers user and quest info, mission tasks, the stage effect, the player's deck, the helper
	/// character, wave data and status-effect data. It needs user_deck_info, the mission data and
	/// the helper detail data to be loaded first.
	/// </summary>
	private BattleExchangeData CreateExchangeData()
	{
		// Not a new object. Fields that are not assigned below keep whatever the previous battle
		// left on this shared instance.
		BattleExchangeData exchange_data		= BattleConnectManager.Instance.exchangeData;
		exchange_data.currentKey				= BattleConnectManager.Instance.current_key;
		// ユーザーデータ
		exchange_data.userData.userExp			= UserStatusManager.Instance.UserStatusModel.exp;
		exchange_data.userData.userLevel		= UserStatusManager.Instance.UserStatusModel.level;
		exchange_data.userData.userDeckNumber	= model.select_deck_no;

		// クエストデータ
		exchange_data.questData.questType		= (BattleExchangeData.QuestData.QuestType)model.quest_confirmation_model.selectedChapterModel.chapter_type;
		exchange_data.questData.battleType		= BattleExchangeData.QuestData.BattleType.Normal;
		exchange_data.questData.missionMasterId	= model.quest_confirmation_model.selectedChapterModel.id;
		// The quest name comes from UserLoginManager.RecovQuestName when that is non-empty.
		// Otherwise it is taken from the chapter model's concrete subtype and stored there, so a
		// later build in the same session reuses the first name. Each branch casts
		// selectedChapterModel to the class matching its chapter_type.
		if( model.quest_confirmation_model.selectedChapterModel.chapter_type == PostCreate.MissionType.Main )
		{
			if( string.Empty != UserLoginManager.Instance.RecovQuestName )
			{
				exchange_data.questData.questName				= UserLoginManager.Instance.RecovQuestName;
			}
			else
			{
				exchange_data.questData.questName				= ((MainChapterModel)model.quest_confirmation_model.selectedChapterModel).questID;
				UserLoginManager.Instance.RecovQuestName		= exchange_data.questData.questName;
			}
		}
		else if( model.quest_confirmation_model.selectedChapterModel.chapter_type == PostCreate.MissionType.Character )
		{
			if( string.Empty != UserLoginManager.Instance.RecovQuestName )
			{
				exchange_data.questData.questName				= UserLoginManager.Instance.RecovQuestName;
			}
			else
			{
				exchange_data.questData.questName				= ((CharacterChapterModel)model.quest_confirmation_model.selectedChapterModel).character_name;
				UserLoginManager.Instance.RecovQuestName		= exchange_data.questData.questName;
			}
		}
		else if( model.quest_confirmation_model.selectedChapterModel.chapter_type == PostCreate.MissionType.Weekday )
		{
			if( string.Empty != UserLoginManager.Instance.RecovQuestName )
			{
				exchange_data.questData.questName				= UserLoginManager.Instance.RecovQuestName;
			}
			else
			{
				exchange_data.questData.questName				= ((WeekdayChapterModel)model.quest_confirmation_model.selectedChapterModel).group_name;
				UserLoginManager.Instance.RecovQuestName		= exchange_data.questData.questName;
			}
		}
		else if( model.quest_confirmation_model.selectedChapterModel.chapter_type == PostCreate.MissionType.Period )
		{
			if( string.Empty != UserLoginManager.Instance.RecovQuestName )
			{
				exchange_data.questData.questName				= UserLoginManager.Instance.RecovQuestName;
			}
			else
			{
				exchange_data.questData.questName				= ((TermChapterModel)model.quest_confirmation_model.selectedChapterModel).group_name;
				UserLoginManager.Instance.RecovQuestName		= exchange_data.questData.questName;
			}
		}
		else if( model.quest_confirmation_model.selectedChapterModel.chapter_type == PostCreate.MissionType.DropType )
		{
			if( string.Empty != UserLoginManager.Instance.RecovQuestName )
			{
				exchange_data.questData.questName				= UserLoginManager.Instance.RecovQuestName;
			}
			else
			{
				exchange_data.questData.questName				= ((EventDropChapterModel)model.quest_confirmation_model.selectedChapterModel).group_name;
				UserLoginManager.Instance.RecovQuestName		= exchange_data.questData.questName;
			}
		}
		else if( model.quest_confirmation_model.selectedChapterModel.chapter_type == PostCreate.MissionType.PointType )
		{
			if( string.Empty != UserLoginManager.Instance.RecovQuestName )
			{
				exchange_data.questData.questName				= UserLoginManager.Instance.RecovQuestName;
			}
			else
			{
				exchange_data.questData.questName				= ((EventPointChapterModel)model.quest_confirmation_model.selectedChapterModel).group_name;
				UserLoginManager.Instance.RecovQuestName		= exchange_data.questData.questName;
			}
		}
		else
		{
			// Other chapter types get an empty name and leave RecovQuestName untouched.
			exchange_data.questData.questName				= string.Empty;
		}
		exchange_data.questData.chapterName		= BattleConnectManager.Instance.mission_data.name;
		exchange_data.questData.limitTurnCount	= BattleConnectManager.Instance.mission_data.limit_turn_number;
		exchange_data.questData.maxWave			= BattleConnectManager.Instance.mission_data.wave_total_number;
		exchange_data.questData.missionTaskList	= new List<BattleExchangeData.MissionTask>();


		// Holds one flag per mission slot. When the chapter has no mission_info, all three flags
		// are 0 and no task is marked cleared.
		int[] mission_info_list;
		if( model.quest_confirmation_model.selectedChapterModel.mission_info != null )
		{
			mission_info_list = new int[]
			{
				model.quest_confirmation_model.selectedChapterModel.mission_info.mission_info_ssv1, 
				model.quest_confirmation_model.selectedChapterModel.mission_info.mission_info_ssv2, 
				model.quest_confirmation_model.selectedChapterModel.mission_info.mission_info_ssv3
			};
		}
		else
		{
			mission_info_list = new int[3];
		}
		
		// i walks mission_info_list in the same order as mission_task_list, so the nth task reads
		// the nth flag.
		int i = 0;
		foreach(BattleConnectManager.MissionTask task in BattleConnectManager.Instance.mission_task_list)
		{
			BattleExchangeData.MissionTask missionTask = new BattleExchangeData.MissionTask();
			missionTask.missionTaskId = task.mission_task_type_masters_id;
			missionTask.missionTaskValue = task.designated_value;
			// A task counts as cleared only when its flag equals 1. Example: flags {1, 0, 2} mark
			// the first task cleared and the second and third not.
			missionTask.isMissionClear = mission_info_list[i++] == 1 ? true : false;

			exchange_data.questData.missionTaskList.Add( missionTask );
		}

		// ステージデータ
		exchange_data.stageData.stageId				= BattleConnectManager.Instance.mission_data.stage_masters_id;
		// The stage id comes from the mission data, not the chapter model, and it keys the
		// StageMaster lookup that supplies the effect type, value and attribute.
		StageMaster stage_master					= MasterManager.Instanse.StageMaster [exchange_data.stageData.stageId];
		exchange_data.stageData.effectTypeId		= stage_master.effect_id;
		exchange_data.stageData.stageEnhancedParam	= new List<BattleExchangeData.StageData.StageParam>();
		BattleExchangeData.StageData.StageParam stage_param = new BattleExchangeData.StageData.StageParam();
		stage_param.enhancedType					= (BattleEnhancedEffectiveBase.ConstEffectiveParam)stage_master.target_attribute;
		// Effect ids 1 and 2 raise or lower ATK, 3 and 4 DEF, 5 and 6 VEL, with the even id
		// negating effect_value. Example: effect_id 4 with effect_value 20 gives paramDEFrate -20.
		// Any other id leaves all three rates at the StageParam defaults.
		switch (stage_master.effect_id) {
		case 1:
			stage_param.paramATKrate			= stage_master.effect_value;
			break;
		case 2:
			stage_param.paramATKrate			= -stage_master.effect_value;
			break;
		case 3:
			stage_param.paramDEFrate			= stage_master.effect_value;
			break;
		case 4:
			stage_param.paramDEFrate			= -stage_master.effect_value;
			break;
		case 5:
			stage_param.paramVELrate			= stage_master.effect_value;
			break;
		case 6:
			stage_param.paramVELrate			= -stage_master.effect_value;
			break;
		}
		exchange_data.stageData.stageEnhancedParam.Add( stage_param );
		exchange_data.stageData.description			= stage_master.description_text;

		//-------------------------------------
		// キャラパラメータ
		//-------------------------------------
		exchange_data.playerDeckChara.Clear();

		// Rebuilds the party from scratch: playerDeckChara was cleared above and gets one
		// PlayerData per deck slot, in slot order.
		for(int i2 = 0; i2 < user_deck_info.slot_data.Count; i2++)
		{
			BattleExchangeData.PlayerData player_data = new BattleExchangeData.PlayerData();
			DeckInfoDetailData.SlotData _slot_data = user_deck_info.slot_data[i2];
			//================
			// ユーザー固有データ
			player_data.userCardId			= _slot_data.main_user_card.id;
			player_data.characterCardId		= _slot_data.main_user_card.card_masters_id;
			player_data.friendShip			= _slot_data.main_user_card.friendship_point;

			//================
			// キャラカード
			player_data.charaData				= new BattleExchangeData.CharaData();
			player_data.charaData.avaterId		= _slot_data.main_card_master.avatar_type_masters_id;
			player_data.charaData.attributeId	= _slot_data.main_card_master.attribute_type_masters_id;

			//================
			// パラメタ計算
			player_data.charaData.exp			= _slot_data.main_user_card.exp;
			// The card level is derived from its exp through the master level table, not read from
			// the card.
			int dispLv							= MasterManager.Instanse.geLevelCard( player_data.charaData.exp );
			player_data.charaData.level			= dispLv;
			// The returned dictionary is read by key: 1 is HP, 2 ATK, 3 DEF and 4 VEL. SP is not
			// taken from it and is fixed at 100.
			Dictionary<int,int> hp_atk = CardUtils.CalculateAvaterParameSlotData( _slot_data );
			player_data.charaData.calcHp		= hp_atk[1];
			player_data.charaData.calcSp		= 100;
			player_data.charaData.calcAtk		= hp_atk[2];
			player_data.charaData.calcDef		= hp_atk[3];
			player_data.charaData.calcVel		= hp_atk[4];
			player_data.charaData.normalAttackAddWP		= _slot_data.main_card_master.normal_attack_add_wait;
			//================
			// スキル
			int sdispLv							= MasterManager.Instanse.geLevelCardSkill( _slot_data.main_user_card.card_skill_exp );
			player_data.charaData.skillData		= new BattleExchangeData.SkillData();
			// The skill level comes from the card's skill exp. The id-based SetAbilityData call
			// that follows replaces abilityData only when the ability id exists in AbilityMaster.
			BattleConnectManager.Instance.SetSkillData( ref player_data.charaData.skillData, sdispLv, _slot_data.main_card_master.card_skill_masters_id );

			//================
			// アビリティ
			SetAbilityData( ref player_data.charaData.abilityData, _slot_data.main_card_master.card_ability_masters_id );

			//================
			// 強化武装
			if( _slot_data.enhanced_data != null )
			{
				// Armor data is built only for slots with enhanced_data. The enhanced_master
				// record of the same slot supplies the type, name and effect values.
				player_data.charaData.armorData	= new BattleExchangeData.ArmorData();
				player_data.charaData.armorData.enhancedArmorMasterId			= _slot_data.enhanced_data.enhanced_armament_masters_id;
				player_data.charaData.armorData.enhancedArmorId					= _slot_data.enhanced_master.main_effect_type_masters_id;
				player_data.charaData.armorData.enhancedArmorKindId				= _slot_data.enhanced_master.enhanced_armament_type_masters_id;
				player_data.charaData.armorData.enhancedArmorName				= _slot_data.enhanced_master.name;

				int ea_disp_lv													= MasterManager.Instanse.geLeveEA( _slot_data.enhanced_data.exp );
				player_data.charaData.armorData.enhancedArmorLevel				= ea_disp_lv;
				player_data.charaData.armorData.enhancedArmorSPGauge			= _slot_data.enhanced_master.card_skill_gauge_spend_value;
				player_data.charaData.armorData.enhancedArmorType				= _slot_data.enhanced_master.effect_target_type_masters_id;
				// X and Y are computed by GameUtils.CalculationEnhancedArmamentValue from the base
				// value, the variation value and the armor level derived from the armor's exp.
				player_data.charaData.armorData.enhancedArmorValueX				= GameUtils.CalculationEnhancedArmamentValue(
																						_slot_data.enhanced_master.main_effect_x_value, _slot_data.enhanced_master.main_effect_x_variation_value, ea_disp_lv );
				player_data.charaData.armorData.enhancedArmorValueY				= GameUtils.CalculationEnhancedArmamentValue(
																						_slot_data.enhanced_master.main_effect_y_value, _slot_data.enhanced_master.main_effect_y_variation_value, ea_disp_lv );
				player_data.charaData.armorData.enhancedArmorJamId				= _slot_data.enhanced_master.state_abnormal_type_masters_id;
				player_data.charaData.armorData.enhancedArmorDescription		= _slot_data.enhanced_master.description_text;

				//================
				// サブ強化武装Filter しつつ格納 
				int[] sub_enhanced_armament_type_masters_id = new int[]{
																		_slot_data.enhanced_data.first__sub_effect_type_masters_id ,
																		_slot_data.enhanced_data.second__sub_effect_type_masters_id ,
																		_slot_data.enhanced_data.third__sub_effect_type_masters_id ,
																		_slot_data.enhanced_data.fourth__sub_effect_type_masters_id ,
																		_slot_data.enhanced_data.fifth__sub_effect_type_masters_id};
				// Parallel to the id array: index k of both arrays describes the kth sub-effect
				// slot.
				int[] sub_value = new int[]{
																		_slot_data.enhanced_data.first_sub_effect_value ,
																		_slot_data.enhanced_data.second_sub_effect_value ,
																		_slot_data.enhanced_data.third_sub_effect_value ,
																		_slot_data.enhanced_data.fourth_sub_effect_value ,
																		_slot_data.enhanced_data.fifth_sub_effect_value};
				// Only sub-effects with an id above 0 are kept, in slot order. Example: ids
				// {3,0,7,0,0} with values {10,5,20,0,0} add two entries, (3,10) and (7,20).
				for(int i9 = 0; i9 < sub_enhanced_armament_type_masters_id.Length; i9++)
				{
					if (sub_enhanced_armament_type_masters_id [i9] > 0) {
						BattleExchangeData.ArmorData.SubArmor sub_armor	= new BattleExchangeData.ArmorData.SubArmor ();
						sub_armor.subArmorId	= sub_enhanced_armament_type_masters_id [i9];
						sub_armor.subArmorValue	= sub_value [i9];
						player_data.charaData.armorData.subArmorList.Add( sub_armor );
					}
				}
			}

			//================
			exchange_data.playerDeckChara.Add( player_data );
		}

		//-------------------------------------
		// フレンドキャラパラメータ
		//-------------------------------------
		exchange_data.friendChara.characterCardId	= model.quest_confirmation_model.friend_model.user_card_data.card_masters_id;
		// The helper character's identity comes from the friend model on the quest confirmation
		// screen. Its level comes from the mission start post data.
		exchange_data.friendChara.userCardId		= model.quest_confirmation_model.friend_model.user_card_data.id;
		exchange_data.friendChara.friendUserId		= model.quest_confirmation_model.friend_model.user_masters_id;
		exchange_data.friendChara.friendUserLevel	= BattleConnectManager.Instance.mission_start_post_data.helper_user_level;
		exchange_data.friendChara.friendUserName	= model.quest_confirmation_model.friend_model.user_status_data.name;

		// 名前 ディスプレイ用そのまま文字列で格納
		exchange_data.friendChara.characterCardName	= string.Format("【{0}】{1}" , 
		                                           	model.quest_confirmation_model.friend_model.card_master_data.name_01, 
		                                           	model.quest_confirmation_model.friend_model.card_master_data.name_02);

		// Display name built as 【name_01】name_02 from the friend's card master. friendFlag records
		// whether the helper is an actual friend.
		exchange_data.friendChara.friendFlag		= model.quest_confirmation_model.friend_model.is_friend;

		//================
		// キャラカード
		exchange_data.friendChara.charaData				= new BattleExchangeData.CharaData();
		// Only the first slot of the helper detail data is used as the helper character.
		DeckInfoDetailData.SlotData friend_slot		= BattleConnectManager.Instance.helper_detail_data.slot_data[0];
		exchange_data.friendChara.charaData.avaterId	= friend_slot.main_card_master.avatar_type_masters_id;
		exchange_data.friendChara.charaData.attributeId	= friend_slot.main_card_master.attribute_type_masters_id;

		//================
		// パラメタ計算
		exchange_data.friendChara.charaData.exp			= friend_slot.main_user_card.exp;
		Dictionary<int,int> f_hp_atk = CardUtils.CalculateAvaterParameSlotData( friend_slot );
		// Unlike the player's cards, the helper's level is read from key 5 of the calculated
		// parameters rather than from the exp level table. HP, ATK, DEF and VEL use the same keys
		// as for the player.
		exchange_data.friendChara.charaData.level		= f_hp_atk[5];
		exchange_data.friendChara.charaData.calcHp		= f_hp_atk[1];
		exchange_data.friendChara.charaData.calcSp		= 100;
		exchange_data.friendChara.charaData.calcAtk		= f_hp_atk[2];
		exchange_data.friendChara.charaData.calcDef		= f_hp_atk[3];
		exchange_data.friendChara.charaData.calcVel		= f_hp_atk[4];
		exchange_data.friendChara.charaData.normalAttackAddWP	= friend_slot.main_card_master.normal_attack_add_wait;

		// フレンドスキル
		if( friend_slot.main_card_skill_master != null )
		{
			// The helper's skill is filled only when its skill master record is present. The call
			// passes that record directly, not an id.
			exchange_data.friendChara.charaData.skillData	= new BattleExchangeData.SkillData();
			BattleConnectManager.Instance.SetSkillData( exchange_data.friendChara.charaData.skillData, 
			                                           MasterManager.Instanse.geLevelCardSkill( friend_slot.main_user_card.card_skill_exp ), 
			                                           friend_slot.main_card_skill_master );
		}
		// Logs the card master id when the helper ends up with no skill data.
		if(exchange_data.friendChara.charaData.skillData == null)
		{
			Debug.Log("SKILL NULL Err CardID:"+friend_slot.main_user_card.card_masters_id);
		}
		// フレンドアビリティ
		if( friend_slot.main_card_abillity_master_data != null )
		{
			// The record-based SetAbilityData overload writes into an existing object, so
			// abilityData is allocated first.
			exchange_data.friendChara.charaData.abilityData	= new BattleExchangeData.AbilityData();
			SetAbilityData( ref exchange_data.friendChara.charaData.abilityData, friend_slot.main_card_abillity_master_data );
		}

		//================
		// 強化武装
		if( friend_slot.enhanced_data != null )
		{
			// The same armor fields as for the player's cards, built from the helper slot's
			// enhanced data and master.
			exchange_data.friendChara.charaData.armorData	= new BattleExchangeData.ArmorData();
			exchange_data.friendChara.charaData.armorData.enhancedArmorMasterId					= friend_slot.enhanced_data.enhanced_armament_masters_id;
			exchange_data.friendChara.charaData.armorData.enhancedArmorId						= friend_slot.enhanced_master.main_effect_type_masters_id;
			exchange_data.friendChara.charaData.armorData.enhancedArmorKindId					= friend_slot.enhanced_master.enhanced_armament_type_masters_id;
			exchange_data.friendChara.charaData.armorData.enhancedArmorName						= friend_slot.enhanced_master.name;

			int ea_disp_lv														= MasterManager.Instanse.geLeveEA( friend_slot.enhanced_data.exp );
			exchange_data.friendChara.charaData.armorData.enhancedArmorLevel					= ea_disp_lv;
			exchange_data.friendChara.charaData.armorData.enhancedArmorSPGauge					= friend_slot.enhanced_master.card_skill_gauge_spend_value;
			exchange_data.friendChara.charaData.armorData.enhancedArmorType						= friend_slot.enhanced_master.effect_target_type_masters_id;
			exchange_data.friendChara.charaData.armorData.enhancedArmorValueX					= GameUtils.CalculationEnhancedArmamentValue(
																									friend_slot.enhanced_master.main_effect_x_value, 
																									friend_slot.enhanced_master.main_effect_x_variation_value, 
																									ea_disp_lv );
			exchange_data.friendChara.charaData.armorData.enhancedArmorValueY					= GameUtils.CalculationEnhancedArmamentValue(
																									friend_slot.enhanced_master.main_effect_y_value, 
																									friend_slot.enhanced_master.main_effect_y_variation_value, 
																									ea_disp_lv );
			exchange_data.friendChara.charaData.armorData.enhancedArmorJamId					= friend_slot.enhanced_master.state_abnormal_type_masters_id;
			exchange_data.friendChara.charaData.armorData.enhancedArmorDescription				= friend_slot.enhanced_master.description_text;

			// サブ強化武装
			exchange_data.friendChara.charaData.armorData.subArmorList.Clear();
			// The five sub-effect slots are checked one by one. Each kept slot with an id above 0
			// is added as its own SubArmor object, after the list is cleared.
			BattleExchangeData.ArmorData.SubArmor sub_armor	= new BattleExchangeData.ArmorData.SubArmor ();
			if (friend_slot.enhanced_data.first__sub_effect_type_masters_id > 0) {
				sub_armor.subArmorId							= friend_slot.enhanced_data.first__sub_effect_type_masters_id;
				sub_armor.subArmorValue							= friend_slot.enhanced_data.first_sub_effect_value;
				exchange_data.friendChara.charaData.armorData.subArmorList.Add( sub_armor );
			}
			if (friend_slot.enhanced_data.second__sub_effect_type_masters_id > 0) {
				sub_armor										= new BattleExchangeData.ArmorData.SubArmor ();
				sub_armor.subArmorId							= friend_slot.enhanced_data.second__sub_effect_type_masters_id;
				sub_armor.subArmorValue							= friend_slot.enhanced_data.second_sub_effect_value;
				exchange_data.friendChara.charaData.armorData.subArmorList.Add( sub_armor);
			}
			if (friend_slot.enhanced_data.third__sub_effect_type_masters_id > 0) {
				sub_armor										= new BattleExchangeData.ArmorData.SubArmor ();
				sub_armor.subArmorId							= friend_slot.enhanced_data.third__sub_effect_type_masters_id;
				sub_armor.subArmorValue							= friend_slot.enhanced_data.third_sub_effect_value;
				exchange_data.friendChara.charaData.armorData.subArmorList.Add( sub_armor);
			}
			if (friend_slot.enhanced_data.fourth__sub_effect_type_masters_id > 0) {
				sub_armor										= new BattleExchangeData.ArmorData.SubArmor ();
				sub_armor.subArmorId							= friend_slot.enhanced_data.fourth__sub_effect_type_masters_id;
				sub_armor.subArmorValue							= friend_slot.enhanced_data.fourth_sub_effect_value;
				exchange_data.friendChara.charaData.armorData.subArmorList.Add( sub_armor);
			}
			if (friend_slot.enhanced_data.fifth__sub_effect_type_masters_id > 0) {
				sub_armor										= new BattleExchangeData.ArmorData.SubArmor ();
				sub_armor.subArmorId							= friend_slot.enhanced_data.fifth__sub_effect_type_masters_id;
				sub_armor.subArmorValue							= friend_slot.enhanced_data.fifth_sub_effect_value;
				exchange_data.friendChara.charaData.armorData.subArmorList.Add( sub_armor);
			}
		}

		
		//================
		exchange_data.battleWave	= new BattleExchangeData.BattleWaveData();
		// Wave data is rebuilt as a new object and filled by BattleConnectManager.
		BattleConnectManager.Instance.CreateBattleWaveData( exchange_data.battleWave );
		////---jamdata(friend)---
		if (exchange_data.friendChara.FriendjamMasterData == null) {
			// Each status-effect entry of the helper slot is converted to a JamBaseData and
			// appended to FriendjamMasterData. effect_time_millisecond goes into turn.
			exchange_data.friendChara.FriendjamMasterData = new List<MelnoZa.BattleJamManager.JamBaseData> ();
		}
		foreach (int key in friend_slot.abnormal_master_data.Keys) {
			MelnoZa.BattleJamManager.JamBaseData new_data = new MelnoZa.BattleJamManager.JamBaseData ();
			DeckInfoDetailData.StateAbnormalMasterData org_data = friend_slot.abnormal_master_data [key];

			new_data.id = org_data.id;
			new_data.effectId = org_data.state_abnormal_type_masters_id;
			new_data.effectX = org_data.effect_x_value;
			new_data.effectY = org_data.effect_y_value;
			new_data.turn = org_data.effect_time_millisecond;

			exchange_data.friendChara.FriendjamMasterData.Add (new_data);
		}

		////---jamdata(mission)---
		// 状態異常データ格納
		if (exchange_data.jamMasterData == null) {
			// The mission status-effect list is created or emptied, then filled from
			// BattleConnectManager.abnormalMaster. A null abnormalMaster leaves the list empty.
			exchange_data.jamMasterData = new List<MelnoZa.BattleJamManager.JamBaseData> ();
		} else {
			exchange_data.jamMasterData.Clear ();
		}
		// Copies each abnormal master record field by field: id, type as effectId, eff_x, eff_y
		// and eff_time as turn.
		if( BattleConnectManager.Instance.abnormalMaster != null){
			foreach (BattleConnectManager.AbnormalMaster _master in BattleConnectManager.Instance.abnormalMaster) {
				MelnoZa.BattleJamManager.JamBaseData new_data = new MelnoZa.BattleJamManager.JamBaseData ();
				new_data.id = _master.id;
				new_data.effectId = _master.type;
				new_data.effectX = _master.eff_x;
				new_data.effectY = _master.eff_y;
				new_data.turn = _master.eff_time;

				exchange_data.jamMasterData.Add (new_data);
			}
		}

		// Returns the same instance held by BattleConnectManager.exchangeData.
		return exchange_data;
	}

	/// <summary>
	/// Fills RaidBattleConnectManager's shared exchangeData for a single-wave raid. This covers
	/// user data, a quest name built from the raid level and boss, the boss's current HP, the stage
	/// effect, the player's deck, mission status effects and wave data. It sets no helper character
	/// and no mission tasks.
	/// </summary>
	private BattleExchangeData CreateExchangeRaidData()
	{
		BattleExchangeData exchange_data	= RaidBattleConnectManager.Instance.exchangeData;

		// ユーザーデータ
		exchange_data.userData.userExp			= UserStatusManager.Instance.UserStatusModel.exp;
		exchange_data.userData.userLevel		= UserStatusManager.Instance.UserStatusModel.level;
		exchange_data.userData.userDeckNumber	= model.select_deck_no;

		// クエストデータ
		exchange_data.questData.questType		= BattleExchangeData.QuestData.QuestType.Event;
		exchange_data.questData.battleType		= BattleExchangeData.QuestData.BattleType.Raid;
		// Example: level 30 and a boss named "X" give "Lv.30 X". This name does not go through
		// RecovQuestName.
		string questName						= string.Format( "Lv.{0} {1}", RaidBattleConnectManager.Instance.Master.level, RaidBattleConnectManager.Instance.RaidBossMaster.name );
		exchange_data.questData.questName		= questName;
		exchange_data.questData.chapterName		= string.Empty;
		// The raid boss's time_limit_seconds value is stored in limitTurnCount. maxWave is fixed
		// at 1 and the mission task list is left empty.
		exchange_data.questData.limitTurnCount	= RaidBattleConnectManager.Instance.RaidBossMaster.time_limit_seconds;
		exchange_data.questData.maxWave			= 1;
		exchange_data.questData.missionTaskList	= new List<BattleExchangeData.MissionTask>();

		// RaidBoss HP
		exchange_data.questData.raidBossHp		= RaidBattleConnectManager.Instance.Summary.now_hp;

		// ステージデータ
		exchange_data.stageData.stageId				= RaidBattleConnectManager.Instance.StageMaster.stage_type_masters_id;
		// The raid stage master supplies the effect type, attribute and value. Its switch maps ids
		// 1 to 6 the same way as in the quest build, and the stage id is the stage type id.
		exchange_data.stageData.effectTypeId		= RaidBattleConnectManager.Instance.StageMaster.stage_effect_type_masters_id;
		exchange_data.stageData.stageEnhancedParam	= new List<BattleExchangeData.StageData.StageParam> ();
		BattleExchangeData.StageData.StageParam stage_param = new BattleExchangeData.StageData.StageParam();
		stage_param.enhancedType	= (BattleEnhancedEffectiveBase.ConstEffectiveParam)RaidBattleConnectManager.Instance.StageMaster.attribute_type_masters_id;
		switch (RaidBattleConnectManager.Instance.StageMaster.stage_effect_type_masters_id) {
		case 1:
			stage_param.paramATKrate	= RaidBattleConnectManager.Instance.StageMaster.effect_value;
			break;
		case 2:
			stage_param.paramATKrate	= -RaidBattleConnectManager.Instance.StageMaster.effect_value;
			break;
		case 3:
			stage_param.paramDEFrate	= RaidBattleConnectManager.Instance.StageMaster.effect_value;
			break;
		case 4:
			stage_param.paramDEFrate	= -RaidBattleConnectManager.Instance.StageMaster.effect_value;
			break;
		case 5:
			stage_param.paramVELrate	= RaidBattleConnectManager.Instance.StageMaster.effect_value;
			break;
		case 6:
			stage_param.paramVELrate	= -RaidBattleConnectManager.Instance.StageMaster.effect_value;
			break;
		}
		exchange_data.stageData.stageEnhancedParam.Add( stage_param );
		exchange_data.stageData.description			= RaidBattleConnectManager.Instance.StageMaster.description_text;

		//-------------------------------------
		// キャラパラメータ
		//-------------------------------------
		exchange_data.playerDeckChara.Clear();

		// Builds each deck slot exactly as CreateExchangeData does: level from exp, HP, ATK, DEF
		// and VEL from keys 1 to 4, SP 100, skill, ability, and armor with filtered sub-effects.
		for( int i = 0; i < user_deck_info.slot_data.Count; i++ )
		{
			BattleExchangeData.PlayerData player_data = new BattleExchangeData.PlayerData();
			DeckInfoDetailData.SlotData _slot_data = user_deck_info.slot_data[i];
			//================
			// ユーザー固有データ
			player_data.userCardId		= _slot_data.main_user_card.id;
			player_data.characterCardId	= _slot_data.main_user_card.card_masters_id;
			player_data.friendShip		= _slot_data.main_user_card.friendship_point;

			//================
			// キャラカード
			player_data.charaData			= new BattleExchangeData.CharaData();
			player_data.charaData.avaterId	= _slot_data.main_card_master.avatar_type_masters_id;
			player_data.charaData.attributeId	= _slot_data.main_card_master.attribute_type_masters_id;

			//================
			// パラメタ計算
			player_data.charaData.exp			= _slot_data.main_user_card.exp;
			int dispLv							= MasterManager.Instanse.geLevelCard( player_data.charaData.exp );
			player_data.charaData.level			= dispLv;
			Dictionary<int,int> hp_atk = CardUtils.CalculateAvaterParameSlotData( _slot_data );
			player_data.charaData.calcHp		= hp_atk[1];
			player_data.charaData.calcSp		= 100;
			player_data.charaData.calcAtk		= hp_atk[2];
			player_data.charaData.calcDef		= hp_atk[3];
			player_data.charaData.calcVel		= hp_atk[4];

			player_data.charaData.normalAttackAddWP		= _slot_data.main_card_master.normal_attack_add_wait;

			//================
			// スキル
			int sdispLv							= MasterManager.Instanse.geLevelCardSkill( _slot_data.main_user_card.card_skill_exp );
			player_data.charaData.skillData		= new BattleExchangeData.SkillData();
			BattleConnectManager.Instance.SetSkillData( ref player_data.charaData.skillData, sdispLv, _slot_data.main_card_master.card_skill_masters_id );

			//================
			// アビリティ
			SetAbilityData( ref player_data.charaData.abilityData, _slot_data.main_card_master.card_ability_masters_id );


			//================
			// 強化武装
			if( _slot_data.enhanced_data != null )
			{
				player_data.charaData.armorData	= new BattleExchangeData.ArmorData();
				player_data.charaData.armorData.enhancedArmorMasterId				= _slot_data.enhanced_data.enhanced_armament_masters_id;
				player_data.charaData.armorData.enhancedArmorId						= _slot_data.enhanced_master.main_effect_type_masters_id;
				player_data.charaData.armorData.enhancedArmorKindId					= _slot_data.enhanced_master.enhanced_armament_type_masters_id;
				player_data.charaData.armorData.enhancedArmorName					= _slot_data.enhanced_master.name;

				int ea_disp_lv														= MasterManager.Instanse.geLeveEA( _slot_data.enhanced_data.exp );
				player_data.charaData.armorData.enhancedArmorLevel					= ea_disp_lv;
				player_data.charaData.armorData.enhancedArmorSPGauge				= _slot_data.enhanced_master.card_skill_gauge_spend_value;
				player_data.charaData.armorData.enhancedArmorType					= _slot_data.enhanced_master.effect_target_type_masters_id;
				player_data.charaData.armorData.enhancedArmorValueX					= GameUtils.CalculationEnhancedArmamentValue(
																						_slot_data.enhanced_master.main_effect_x_value, _slot_data.enhanced_master.main_effect_x_variation_value, ea_disp_lv );
				player_data.charaData.armorData.enhancedArmorValueY					= GameUtils.CalculationEnhancedArmamentValue(
																						_slot_data.enhanced_master.main_effect_y_value, _slot_data.enhanced_master.main_effect_y_variation_value, ea_disp_lv );
				player_data.charaData.armorData.enhancedArmorJamId					= _slot_data.enhanced_master.state_abnormal_type_masters_id;
				player_data.charaData.armorData.enhancedArmorDescription			= _slot_data.enhanced_master.description_text;

				//================
				// サブ強化武装Filter しつつ格納 
				int[] sub_enhanced_armament_type_masters_id = new int[]{
																		_slot_data.enhanced_data.first__sub_effect_type_masters_id ,
																		_slot_data.enhanced_data.second__sub_effect_type_masters_id ,
																		_slot_data.enhanced_data.third__sub_effect_type_masters_id ,
																		_slot_data.enhanced_data.fourth__sub_effect_type_masters_id ,
																		_slot_data.enhanced_data.fifth__sub_effect_type_masters_id};
				int[] sub_value = new int[]{
																		_slot_data.enhanced_data.first_sub_effect_value ,
																		_slot_data.enhanced_data.second_sub_effect_value ,
																		_slot_data.enhanced_data.third_sub_effect_value ,
																		_slot_data.enhanced_data.fourth_sub_effect_value ,
																		_slot_data.enhanced_data.fifth_sub_effect_value};
				for(int j = 0; j < sub_enhanced_armament_type_masters_id.Length; j++)
				{
					if (sub_enhanced_armament_type_masters_id [j] > 0) {
						BattleExchangeData.ArmorData.SubArmor sub_armor	= new BattleExchangeData.ArmorData.SubArmor ();
						sub_armor.subArmorId	= sub_enhanced_armament_type_masters_id [j];
						sub_armor.subArmorValue	= sub_value [j];
						player_data.charaData.armorData.subArmorList.Add( sub_armor );
					}
				}
			}

			//================
			exchange_data.playerDeckChara.Add( player_data );
		}

		//---jamdata(mission)---
		// 状態異常データ格納
		if (exchange_data.jamMasterData == null) {
			// Unlike the quest build, the mission status-effect list is filled before the wave
			// data is created. Its source is RaidBattleConnectManager.abnormalMaster.
			exchange_data.jamMasterData = new List<MelnoZa.BattleJamManager.JamBaseData> ();
		} else {
			exchange_data.jamMasterData.Clear ();
		}
		if( RaidBattleConnectManager.Instance.abnormalMaster != null){
			foreach (RaidBattleConnectManager.AbnormalMaster _master in RaidBattleConnectManager.Instance.abnormalMaster) {
				MelnoZa.BattleJamManager.JamBaseData new_data = new MelnoZa.BattleJamManager.JamBaseData ();
				new_data.id = _master.id;
				new_data.effectId = _master.type;
				new_data.effectX = _master.eff_x;
				new_data.effectY = _master.eff_y;
				new_data.turn = _master.eff_time;
				
				exchange_data.jamMasterData.Add (new_data);
			}
		}

		//================
		exchange_data.battleWave	= new BattleExchangeData.BattleWaveData();
		// Wave data comes from the raid connect manager into a new BattleWaveData.
		RaidBattleConnectManager.Instance.CreateBattleWaveData( exchange_data.battleWave );

		return exchange_data;
	}

	/// <summary>
	/// Fills LegionBattleConnectManager's shared exchangeData for a single-wave legion battle.
	/// Unlike the other builds, jamMasterData first collects every deck card's status effects and
	/// then has the legion mission's status effects appended after them.
	/// </summary>
	private BattleExchangeData CreateExchangeLegionData()
	{
		BattleExchangeData exchange_data	= LegionBattleConnectManager.Instance.exchangeData;
		
		// ユーザーデータ
		exchange_data.userData.userExp			= UserStatusManager.Instance.UserStatusModel.exp;
		exchange_data.userData.userLevel		= UserStatusManager.Instance.UserStatusModel.level;
		exchange_data.userData.userDeckNumber	= model.select_deck_no;
		
		// クエストデータ
		exchange_data.questData.questType		= BattleExchangeData.QuestData.QuestType.Event;
		exchange_data.questData.battleType		= BattleExchangeData.QuestData.BattleType.Legion;

		if( string.Empty != UserLoginManager.Instance.RecovQuestName )
		{
			// Reuses RecovQuestName when it is set. Otherwise the name comes from the legion
			// connect manager's name and is stored in RecovQuestName for later builds.
			exchange_data.questData.questName =  UserLoginManager.Instance.RecovQuestName;
		}
		else
		{
			string questName = LegionBattleConnectManager.Instance.name;
			exchange_data.questData.questName = questName;
			UserLoginManager.Instance.RecovQuestName = exchange_data.questData.questName;
		}
		exchange_data.questData.chapterName		= string.Empty;
		// Legion battles pass -1 as the turn limit, a single wave and an empty mission task list.
		exchange_data.questData.limitTurnCount	= -1;
		exchange_data.questData.maxWave			= 1;
		exchange_data.questData.missionTaskList	= new List<BattleExchangeData.MissionTask>();
		
		// ステージデータ
		LegionBattleConnectManager.StageData stageData	= LegionBattleConnectManager.Instance.stage_data;
		// The legion stage data supplies the stage type id, effect type, attribute and value. The
		// switch maps ids 1 to 6 as in the other builds.
		exchange_data.stageData.stageId				= stageData.stage_type_masters_id;
		exchange_data.stageData.effectTypeId		= stageData.stage_effect_type_masters_id;
		exchange_data.stageData.stageEnhancedParam	= new List<BattleExchangeData.StageData.StageParam> ();
		BattleExchangeData.StageData.StageParam stage_param = new BattleExchangeData.StageData.StageParam();
		stage_param.enhancedType	= (BattleEnhancedEffectiveBase.ConstEffectiveParam)stageData.attribute_type_masters_id;
		switch (stageData.stage_effect_type_masters_id) {
		case 1:
			stage_param.paramATKrate	= stageData.effect_value;
			break;
		case 2:
			stage_param.paramATKrate	= -stageData.effect_value;
			break;
		case 3:
			stage_param.paramDEFrate	= stageData.effect_value;
			break;
		case 4:
			stage_param.paramDEFrate	= -stageData.effect_value;
			break;
		case 5:
			stage_param.paramVELrate	= stageData.effect_value;
			break;
		case 6:
			stage_param.paramVELrate	= -stageData.effect_value;
			break;
		}
		exchange_data.stageData.stageEnhancedParam.Add( stage_param );
		exchange_data.stageData.description			= stageData.description_text;
		// The list is emptied here, not recreated. It is created at the first deck slot if it is
		// null, so entries from all slots accumulate in one list.
		if (exchange_data.jamMasterData != null) {
			exchange_data.jamMasterData.Clear ();
		}
		
		//-------------------------------------
		// キャラパラメータ
		//-------------------------------------
		exchange_data.playerDeckChara.Clear();
		
		// The per-slot build matches the other two modes, with one addition: each slot's own
		// status-effect records are appended to jamMasterData.
		for(int i = 0; i < user_deck_info.slot_data.Count; i++)
		{
			BattleExchangeData.PlayerData player_data = new BattleExchangeData.PlayerData();
			DeckInfoDetailData.SlotData _slot_data = user_deck_info.slot_data[i];
			//================
			// ユーザー固有データ
			player_data.userCardId			= _slot_data.main_user_card.id;
			player_data.characterCardId		= _slot_data.main_user_card.card_masters_id;
			player_data.friendShip			= _slot_data.main_user_card.friendship_point;
			
			//================
			// キャラカード
			player_data.charaData			= new BattleExchangeData.CharaData();
			player_data.charaData.avaterId	= _slot_data.main_card_master.avatar_type_masters_id;
			player_data.charaData.attributeId	= _slot_data.main_card_master.attribute_type_masters_id;
			
			//================
			// パラメタ計算
			player_data.charaData.exp			= _slot_data.main_user_card.exp;
			int dispLv							= MasterManager.Instanse.geLevelCard( player_data.charaData.exp );
			player_data.charaData.level			= dispLv;
			Dictionary<int,int> hp_atk = CardUtils.CalculateAvaterParameSlotData( _slot_data );
			player_data.charaData.calcHp		= hp_atk[1];
			player_data.charaData.calcSp		= 100;
			player_data.charaData.calcAtk		= hp_atk[2];
			player_data.charaData.calcDef		= hp_atk[3];
			player_data.charaData.calcVel		= hp_atk[4];
			player_data.charaData.normalAttackAddWP		= _slot_data.main_card_master.normal_attack_add_wait;
			//================
			// スキル
			int sdispLv							= MasterManager.Instanse.geLevelCardSkill( _slot_data.main_user_card.card_skill_exp );
			player_data.charaData.skillData		= new BattleExchangeData.SkillData();
			BattleConnectManager.Instance.SetSkillData( ref player_data.charaData.skillData, sdispLv, _slot_data.main_card_master.card_skill_masters_id );
			
			//================
			// アビリティ
			SetAbilityData( ref player_data.charaData.abilityData, _slot_data.main_card_master.card_ability_masters_id );
			
			
			//================
			// 強化武装
			if( _slot_data.enhanced_data != null )
			{
				player_data.charaData.armorData	= new BattleExchangeData.ArmorData();
				player_data.charaData.armorData.enhancedArmorMasterId					= _slot_data.enhanced_data.enhanced_armament_masters_id;
				player_data.charaData.armorData.enhancedArmorId							= _slot_data.enhanced_master.main_effect_type_masters_id;
				player_data.charaData.armorData.enhancedArmorKindId						= _slot_data.enhanced_master.enhanced_armament_type_masters_id;
				player_data.charaData.armorData.enhancedArmorName						= _slot_data.enhanced_master.name;

				int ea_disp_lv															= MasterManager.Instanse.geLeveEA( _slot_data.enhanced_data.exp );
				player_data.charaData.armorData.enhancedArmorLevel						= ea_disp_lv;
				player_data.charaData.armorData.enhancedArmorSPGauge					= _slot_data.enhanced_master.card_skill_gauge_spend_value;
				player_data.charaData.armorData.enhancedArmorType						= _slot_data.enhanced_master.effect_target_type_masters_id;
				player_data.charaData.armorData.enhancedArmorValueX						= GameUtils.CalculationEnhancedArmamentValue(
																							_slot_data.enhanced_master.main_effect_x_value, _slot_data.enhanced_master.main_effect_x_variation_value, ea_disp_lv );
				player_data.charaData.armorData.enhancedArmorValueY						= GameUtils.CalculationEnhancedArmamentValue(
																							_slot_data.enhanced_master.main_effect_y_value, _slot_data.enhanced_master.main_effect_y_variation_value, ea_disp_lv );
				player_data.charaData.armorData.enhancedArmorJamId						= _slot_data.enhanced_master.state_abnormal_type_masters_id;
				player_data.charaData.armorData.enhancedArmorDescription				= _slot_data.enhanced_master.description_text;
				
				//================
				// サブ強化武装Filter しつつ格納 
				int[] sub_enhanced_armament_type_masters_id = new int[]{
																			_slot_data.enhanced_data.first__sub_effect_type_masters_id ,
																			_slot_data.enhanced_data.second__sub_effect_type_masters_id ,
																			_slot_data.enhanced_data.third__sub_effect_type_masters_id ,
																			_slot_data.enhanced_data.fourth__sub_effect_type_masters_id ,
																			_slot_data.enhanced_data.fifth__sub_effect_type_masters_id};
				int[] sub_value = new int[]{
																			_slot_data.enhanced_data.first_sub_effect_value ,
																			_slot_data.enhanced_data.second_sub_effect_value ,
																			_slot_data.enhanced_data.third_sub_effect_value ,
																			_slot_data.enhanced_data.fourth_sub_effect_value ,
																			_slot_data.enhanced_data.fifth_sub_effect_value};
				for(int j = 0; j < sub_enhanced_armament_type_masters_id.Length; j++)
				{
					if (sub_enhanced_armament_type_masters_id [j] > 0) {
						BattleExchangeData.ArmorData.SubArmor sub_armor	= new BattleExchangeData.ArmorData.SubArmor ();
						sub_armor.subArmorId	= sub_enhanced_armament_type_masters_id [j];
						sub_armor.subArmorValue	= sub_value [j];
						player_data.charaData.armorData.subArmorList.Add( sub_armor );
					}
				}
			}
			
			//---jamdata(chara spe data) set---
			if (exchange_data.jamMasterData == null) {
				exchange_data.jamMasterData = new List<MelnoZa.BattleJamManager.JamBaseData> ();
			}
			// Each deck card's abnormal_master_data entries are converted field by field, with
			// effect_time_millisecond going into turn, and are added in the order the dictionary
			// enumerates its keys.
			foreach (int key in _slot_data.abnormal_master_data.Keys) {
				MelnoZa.BattleJamManager.JamBaseData new_data = new MelnoZa.BattleJamManager.JamBaseData ();
				DeckInfoDetailData.StateAbnormalMasterData org_data = _slot_data.abnormal_master_data [key];
				
				new_data.id = org_data.id;
				new_data.effectId = org_data.state_abnormal_type_masters_id;
				new_data.effectX = org_data.effect_x_value;
				new_data.effectY = org_data.effect_y_value;
				new_data.turn = org_data.effect_time_millisecond;
				
				exchange_data.jamMasterData.Add (new_data);
			}
			//---------------
			
			exchange_data.playerDeckChara.Add( player_data );
		}

		//================
		exchange_data.battleWave	= new BattleExchangeData.BattleWaveData();
		// Wave data is created before the mission status effects are appended.
		LegionBattleConnectManager.Instance.CreateBattleWaveData( exchange_data.battleWave );
		
		////---jamdata(mission)---
		// 状態異常データ格納
		if (exchange_data.jamMasterData == null) {
			exchange_data.jamMasterData = new List<MelnoZa.BattleJamManager.JamBaseData> ();
		}
		// Mission status effects are appended after the deck cards' entries, without clearing them
		// first.
		if( LegionBattleConnectManager.Instance.abnormalMaster != null){
			foreach (LegionBattleConnectManager.AbnormalMaster _master in LegionBattleConnectManager.Instance.abnormalMaster) {
				MelnoZa.BattleJamManager.JamBaseData new_data = new MelnoZa.BattleJamManager.JamBaseData ();
				new_data.id = _master.id;
				new_data.effectId = _master.type;
				new_data.effectX = _master.eff_x;
				new_data.effectY = _master.eff_y;
				new_data.turn = _master.eff_time;
				
				exchange_data.jamMasterData.Add (new_data);
			}
		}

		// Returns the same instance held by LegionBattleConnectManager.exchangeData.
		return exchange_data;
	}

	/// <summary>
	/// Looks up an ability by id in MasterManager.AbilityMaster. It replaces data with a new filled
	/// object only when the id exists, and the ref parameter is what lets it swap the caller's
	/// reference. For an unknown id it leaves data unchanged.
	/// </summary>
	private void SetAbilityData( ref BattleExchangeData.AbilityData data, int id )
	{
		if( MasterManager.Instanse.AbilityMaster.ContainsKey( id ) )
		{
			data	= new BattleExchangeData.AbilityData();
			AbilityMaster abi	= MasterManager.Instanse.AbilityMaster[id];
			data.enhancedAbilityMasterId	= abi.ability_id;
			data.enhancedAbilityId			= abi.effect_id;
			data.enhancedAbilityName		= abi.name;
			data.enhancedAbilityPlayId		= abi.trigger_id;
			data.enhancedAbilityPlayValue	= abi.trigger_value;
			data.enhancedAbilityType		= abi.effect_target;
			data.enhancedAbilityValueX		= abi.effect_x;
			data.enhancedAbilityValueY		= abi.effect_y;
			data.enhancedAbilityJamId		= abi.abnormal_id;
			data.enhancedAbilityDescription	= abi.description_text;
		}
	}

	/// <summary>
	/// Copies an ability master record that arrived with the deck detail into an existing
	/// AbilityData. The object is written to, not replaced, so the caller must allocate it first.
	/// </summary>
	private void SetAbilityData( ref BattleExchangeData.AbilityData data, DeckInfoDetailData.MainCardAbillityMasterData abi_master )
	{
		data.enhancedAbilityMasterId	= abi_master.id;
		data.enhancedAbilityId			= abi_master.card_ability_effect_type_masters_id;
		data.enhancedAbilityName		= abi_master.name;
		data.enhancedAbilityPlayId		= abi_master.card_ability_trigger_type_masters_id;
		data.enhancedAbilityPlayValue	= abi_master.trigger_value;
		data.enhancedAbilityType		= abi_master.effect_target_type_masters_id;
		data.enhancedAbilityValueX		= abi_master.effect_x_value;
		data.enhancedAbilityValueY		= abi_master.effect_y_value;
		data.enhancedAbilityJamId		= abi_master.state_abnormal_masters_id;
		data.enhancedAbilityDescription	= abi_master.description_text;
	}

	/// <summary>
	/// Shows an error popup with a fixed message. CallBackDeckInfoConnect shows it in raid mode for
	/// code 6, and its OK button moves to the raid event top screen.
	/// </summary>
	public void CallBackRaidBossError()
	{
		const UIScene.Id scene_id	= UIScene.Id.PopupMessage;

		UISceneManager ui_scene_manager = UISceneManager.Instance;
		PopupModel.TitleLabel title_label				= PopupModel.TitleLabel.ERROR;
		string description								= "ボス情報を取得できませんでした。\nイベントトップに戻ります。";;
		string subDescription							= string.Empty;

		Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> buttons = new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>();
		// The OK handler ignores its controller and payload arguments and only performs the
		// transition.
		buttons.Add(PopupModel.ComponentLabel.OkBt, delegate(PopupController controller, PopupModel.Payload payload){
			const UIScene.Id next_scene_id = UIScene.Id.RaidEventTop;
			UISceneManager.Instance.Transition( next_scene_id );
		});
		
		ui_scene_manager.LocalTransition(	scene_id,
		                                 	new PopupModel(title_label, description, subDescription, buttons));
	}

	/// <summary>
	/// Shows the generic connection error popup for a nonzero API error code. Its OK button returns
	/// the game to the splash screen.
	/// </summary>
	public void CallBackError( int load_err )
	{
		const UIScene.Id scene_id	= UIScene.Id.PopupMessage;

		UISceneManager ui_scene_manager = UISceneManager.Instance;
		PopupModel.TitleLabel title_label				= PopupModel.TitleLabel.ERROR;
		// The message template is chosen by indexing CONNECT_ERROR_STRING with the error code, and
		// the code itself fills the {0} placeholder.
		string description								= string.Format( GameDefine.CONNECT_ERROR_STRING[ load_err ], load_err );;
		string subDescription							= string.Empty;
		
		Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>> buttons = new Dictionary<PopupModel.ComponentLabel, System.Action<PopupController, PopupModel.Payload>>();
		// On OK, the handler runs GameSceneManager's scene check, starts a 0.5 second fade-in from
		// black, and moves to the splash scene.
		buttons.Add(PopupModel.ComponentLabel.OkBt, delegate(PopupController controller, PopupModel.Payload payload){
			GameSceneManager.Instance.CheckAndApplyScene();
			GameSceneManager.Instance.OnFadeIn(true, GameSceneManager.FadeColor.Black, 0.5f, null);
			const UIScene.Id next_scene_id = UIScene.Id.Splash;
			UISceneManager.Instance.LocalTransition( next_scene_id );
		});
		
		ui_scene_manager.LocalTransition(	scene_id,
		                                 	new PopupModel(title_label, description, subDescription, buttons));
	}
	
	
}
