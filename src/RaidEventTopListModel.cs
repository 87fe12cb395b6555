/*
 * Holds one raid boss entry. init reads the summary, master and group master sub-dictionaries,
 * plus the attack count and discoverer name, and stamps Now_Date with the current game time.
 * checkHelp sets helpRec from a list of summary ids. ApiRequestHelp is a coroutine that sends a
 * help request for Summary.id and passes this model to the callback, with err set on failure.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using QuavoVio;
using Raid_Event_Defines;
using AW_GameTimeManager;

public class RaidEventTopListModel : Model {
	public SUMMARY Summary { get; protected set; }
	public MASTER Master { get; protected set; }
	public RAID_BOSS_MASTER RaidBossMaster { get; protected set; }
	public int AttackCount;
	public string DiscoverUserName;
	public DateTime Now_Date { get; set; }

	public bool helpRec;

	private Dictionary<int, int> loadId = new Dictionary<int, int>();

	private enum loadApi {
		discard_raid
	}

	public RaidEventTopListModel() {
		
	}

	/// <summary>
	/// Summary, Master and RaidBossMaster are class instances, so the copy shares them with origin;
	/// helpRec is not copied.
	/// </summary>
	public RaidEventTopListModel( RaidEventTopListModel origin )
		: base( origin ) {
		if ( origin == null ) return;

		Summary = origin.Summary;
		Master = origin.Master;
		RaidBossMaster = origin.RaidBossMaster;
		AttackCount = origin.AttackCount;
		DiscoverUserName = origin.DiscoverUserName;
		Now_Date = origin.Now_Date;
	}

	public override void init(Dictionary<string,object> data) {
		Dictionary<string, object> boss_summary = (Dictionary<string,object>)data["event_raid_boss_summary"];
		SUMMARY tmp = new SUMMARY();
		tmp.Init(boss_summary);
		Summary = tmp;

		Dictionary<string, object> boss_master = (Dictionary<string,object>)data["event_raid_boss_master"];
		MASTER tmp2 = new MASTER();
		tmp2.Init(boss_master);
		Master = tmp2;

		Dictionary<string, object> boss_group = (Dictionary<string,object>)data["event_raid_boss_group_master"];
		RAID_BOSS_MASTER tmp3 = new RAID_BOSS_MASTER();
		tmp3.Init(boss_group);
		RaidBossMaster = tmp3;

		AttackCount = Convert.ToInt32(data["attack_count"]);

		DiscoverUserName = (string)data["discover_user_name"];
		// Now_Date starts at the time of parsing; the row view replaces it every frame through
		// UpdateRemainsTime.
		Now_Date = AW_GameTimeManager.GameTimeManager.Instance.Now;
	}

	/// <summary>
	/// helpRec is reset on every call and becomes true at the first id that matches Summary.id; a
	/// null list gives false.
	/// </summary>
	public bool checkHelp(List<int> ids) {
		helpRec = false;
		if(ids == null) return false;
		foreach(int id in ids) {
			if(Summary.id == id) {
				helpRec = true;
				break;
			}
		}

		return helpRec;
	}

	private DateTime SetupDateTime(string date){
		DateTime setupDateTime = DateTime.ParseExact(date, "yyyy-MM-dd HH:mm:ss", null);
		return setupDateTime;
	}

	public IEnumerator ApiRequestHelp(Action<RaidEventTopListModel> callback = null) {

		load_flg = false;

		int id = -1;

		// ユーザーID.
		int user_id = UserLoginManager.Instance.UserId;
		// UUID.
		string uuid = UserLoginManager.Instance.UUid;

		APIManager.Instance.init();

		loadId.Clear();

		Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostEventRaidTarget(
			user_id,
			uuid,
			Summary.id,
			string.Empty
		);

		// 救援要請.
		id = APIManager.Instance.CallStack( APIDefine.API_IDS.EV_RAID_HELP_REQUEST, postData );
		// The only enum member serves as the slot key for this request's id in loadId.
		loadId.Add( (int)loadApi.discard_raid, id );


		APIManager.Instance.CallRun();

		while ( !APIManager.Instance.isFinish() ) {
			yield return null;
		}

		err = 0;
		int api_err = APIManager.Instance.isErr( loadId[ (int)loadApi.discard_raid ] );
		if ( api_err == 0 ) {
			
			Dictionary<string, object> data = APIManager.Instance.getData( loadId[ (int)loadApi.discard_raid ] );

		} else {
			// On failure the callback still receives this, with err set; on success err stays 0.
			load_flg = true;

			err = api_err;
			
			if(callback != null) callback(this);
			yield break;
		}

		load_flg = true;

		if(callback != null) callback(this);
	}

}
