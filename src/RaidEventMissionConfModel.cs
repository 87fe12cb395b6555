/// <summary>
/// イベントレイドミッション確認模型
/// </summary>
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using QuavoVio;
using AW_API_PostCreate;
using AW_DataClasses;
using System;
using DataClass;
using AW_GameTimeManager;

public class RaidEventMissionConfModel : Model
{
	#region ModelDate
	/// <summary>ユーザーデッキ情報</summary>
	public UserDeck user_deck;

	/// <summary>ユーザー所持カードリスト情報</summary>
	public UserCardList user_card_list;

	/// <summary>ユーザーエンチャント情報</summary>
	public UserEnhancedArmament user_ea;

	/// <summary>主役カードをつけているデッキのNo</summary>
	public int main_deck_no;

	public int SummaryId;
	#endregion

	#region Other
	/// <summary>
	/// Deck number chosen on the party formation screen; -1 means none was chosen, so ApiRequest
	/// falls back to the server's select_deck_no.
	/// </summary>
	public int partyFormationSelectDeckNo;

	/// <summary> Apiのパラメタ </summary>
	private enum loadApi
	{
		deckinfo,
		userprof,
		ealist,
		usercard,
		battle_ready,
	}

	/// <summary>
	/// Maps each loadApi value to the request id returned by CallStack, so each result can be found
	/// after the batch finishes. It is cleared at the start of every ApiRequest, so the Add calls
	/// never meet an existing key.
	/// </summary>
	private Dictionary<int, int> loadId = new Dictionary<int, int>();
	#endregion

	#region Properties
	public Raid_Event_Defines.SUMMARY Summary {
		get;protected set;}

	public Raid_Event_Defines.MASTER Master {
		get;protected set;}

	public Raid_Event_Defines.RAID_BOSS_MASTER RaidBossMaster {
		get;protected set;}

	public Raid_Event_Defines.RAID_STAGE_MASTER StageMaster {
		get;protected set;}

	public DateTime Now_Date {
		get;
		set;
	}

	#endregion

	#region Method

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public RaidEventMissionConfModel()
	{
		// -1 marks that no party formation deck was chosen.
		partyFormationSelectDeckNo = -1;
	}
	/// <summary>
	/// Unlike the other two constructors, this one does not set partyFormationSelectDeckNo to -1.
	/// </summary>
	public RaidEventMissionConfModel(RaidEventMissionConfModel origin) : base (origin)
	{
		if (origin == null) {
			return ;
		}
	}
	public RaidEventMissionConfModel(int summary_id)
	{
		SummaryId = summary_id;
		partyFormationSelectDeckNo = -1;
	}

	/// <summary>
	/// API通信
	/// </summary>
	/// <param name="callback">API通信後処理</param>
	public override IEnumerator ApiRequest (Action callback = null)
	{
		// 通信開始
		load_flg = false;
		// Queues five requests in one batch: deck, user status, enhanced armament list, card list,
		// and the raid confirmation info for SummaryId. It runs them, then yields each frame until
		// APIManager reports the batch finished. Results are read in that same order. The first
		// one that fails sets err, sets load_flg, calls the callback and ends the coroutine, so
		// fields read after it keep their old values. When all succeed, load_flg is set and the
		// callback runs once.
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;
		APIManager.Instance.init(false);
		loadId.Clear();

		//デッキ情報ゲット
		Dictionary<string, string> postData = PostCreate.PostUserCommon(user_id, uuid);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_DECK, postData, null);
		loadId.Add((int)loadApi.deckinfo, id);

		//ユーザー情報ゲット
		postData = PostCreate.PostUserCommon(user_id, uuid);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_STATUS, postData, null);
		loadId.Add((int)loadApi.userprof, id);

		//エンチャント情報
		postData = PostCreate.PostUserCommon(user_id, uuid);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_EA_LIST, postData, null);
		loadId.Add((int)loadApi.ealist, id);

		//カード情報ゲット
		postData = PostCreate.PostUserCommon(user_id, uuid);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_CARD_LIST, postData, null);
		loadId.Add((int)loadApi.usercard, id);

		// The raid confirmation request is the only one that carries SummaryId.
		postData = PostCreate.PostEventRaidTarget (user_id, uuid, SummaryId, string.Empty);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_RAID_CONF_INFO, postData, null);
		loadId.Add((int)loadApi.battle_ready, id);

		APIManager.Instance.CallRun(null,true,true);

		// Polled once per frame as a coroutine with no timeout, so this waits for as long as
		// isFinish returns false.
		while( !APIManager.Instance.isFinish() ) {
			yield return null;
		}
		// デッキ情報
		int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.deckinfo]);
		// isErr gives 0 for success; any other value becomes err, which the scene's OnLoadComplete
		// inspects.
		if( api_err == 0 ) {
			Dictionary<string, object> deckData= APIManager.Instance.getData(loadId[(int)loadApi.deckinfo]);
			user_deck = new UserDeck(deckData);
		}
		else{
			load_flg = true;
			err = api_err;
			if(callback != null) {
				callback();
			}
			yield break;
		}

		// 主役カードをつけているデッキを探す
		main_deck_no = 0;

		// ユーザー情報
		api_err = APIManager.Instance.isErr(loadId[(int)loadApi.userprof]);
		if( api_err == 0 ) {
			Dictionary<string, object> userData= APIManager.Instance.getData(loadId[(int)loadApi.userprof]);
			Dictionary<string,object> user_status = (Dictionary<string,object>)userData["user_status"];

			// The server's selected deck number is used unless a party formation deck was passed
			// in. For example, a server value of 2 with partyFormationSelectDeckNo 4 gives
			// main_deck_no 4, while -1 keeps 2.
			main_deck_no = System.Convert.ToInt32(user_status["select_deck_no"]);
			if (this.partyFormationSelectDeckNo != -1) {
				main_deck_no = partyFormationSelectDeckNo;
			}
		}
		else{
			load_flg = true;
			err = api_err;
			if(callback != null) {
				callback();
			}
			yield break;
		}

		// エンチャント情報
		api_err = APIManager.Instance.isErr(loadId[(int)loadApi.ealist]);
		if( api_err == 0 ) {
			Dictionary<string, object> eaData = APIManager.Instance.getData(loadId[(int)loadApi.ealist]);
			user_ea = new UserEnhancedArmament(eaData);

		}else{
			load_flg = true;
			err = api_err;
			if(callback != null) {
				callback();
			}
			yield break;
		}

		// カード情報
		Dictionary<string, object> user_card_data = new Dictionary<string, object>();
		api_err = APIManager.Instance.isErr(loadId[(int)loadApi.usercard]);
		if( api_err == 0 ) {
			user_card_data = APIManager.Instance.getData(loadId[(int)loadApi.usercard]);
		}else{
			load_flg = true;
			err = api_err;
			if(callback != null) {
				callback();
			}
			yield break;
		}
		// Built only after the card request succeeded, since a failure returns above.
		user_card_list = new UserCardList(user_card_data);

		Dictionary<string, object> battle_ready_data = new Dictionary<string, object>();
		api_err = APIManager.Instance.isErr(loadId[(int)loadApi.battle_ready]);
		if( api_err == 0 ) {
			// setupBattleData fills Summary, Master, RaidBossMaster and StageMaster, which the
			// view reads without null checks.
			setupBattleData(APIManager.Instance.getData(loadId[(int)loadApi.battle_ready]));
		}else{
			load_flg = true;
			err = api_err;
			if(callback != null) {
				callback();
			}
			yield break;
		}

		load_flg = true;

		if(callback != null) {
			callback();
		}
	}

	/// <summary>
	/// Casts the raid confirmation response and initialises the three nested objects into their
	/// types. Only the first entry of event_raid_stage_masters becomes StageMaster; an empty list
	/// leaves StageMaster unchanged. Now_Date is taken from the game clock so the remaining-time
	/// display starts from the load moment. A missing key throws KeyNotFoundException, and a value
	/// of another type throws InvalidCastException.
	/// </summary>
	void setupBattleData(Dictionary<string, object> data)
	{
		Dictionary<string, object> event_raid_boss_summary = (Dictionary<string, object>)data ["event_raid_boss_summary"];
		Raid_Event_Defines.SUMMARY summary = new Raid_Event_Defines.SUMMARY();
		summary.Init (event_raid_boss_summary);

		Summary = summary;

		Dictionary<string, object> event_raid_boss_master = (Dictionary<string, object>)data ["event_raid_boss_master"];
		Raid_Event_Defines.MASTER master = new Raid_Event_Defines.MASTER();
		master.Init (event_raid_boss_master);

		Master = master;

		Dictionary<string, object> event_raid_boss_group_master = (Dictionary<string, object>)data ["event_raid_boss_group_master"];
		Raid_Event_Defines.RAID_BOSS_MASTER raid_boss_master = new Raid_Event_Defines.RAID_BOSS_MASTER();
		raid_boss_master.Init (event_raid_boss_group_master);

		RaidBossMaster = raid_boss_master;


		List<object> event_raid_stage_masters = (List<object>)data ["event_raid_stage_masters"];
		foreach (object d in event_raid_stage_masters) {
			Dictionary<string, object> data_dic = (Dictionary<string, object>)d;
			Raid_Event_Defines.RAID_STAGE_MASTER stage_master = new Raid_Event_Defines.RAID_STAGE_MASTER();
			stage_master.Init (data_dic);

			StageMaster = stage_master;
			break;
		}

		Now_Date = GameTimeManager.Instance.Now;
	}

	/// <summary>
	/// Parses a string only in the exact "yyyy-MM-dd HH:mm:ss" layout, using the current culture;
	/// any other layout throws FormatException.
	/// </summary>
	private DateTime SetupDateTime(string date)
	{
		DateTime parsered = DateTime.ParseExact (date, "yyyy-MM-dd HH:mm:ss", null);
		return parsered;
	}
	#endregion
}
