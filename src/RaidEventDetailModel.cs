/*
 * Loads one raid event's description with a single API call run as a coroutine, then turns the
 * response into the event's term times and its raid master record. event_raid_masters_id must be
 * set before ApiRequest runs. On success init fills term_master and raid_master; on failure they
 * keep their previous values and err holds the error code. load_flg ends true and the callback
 * runs in both cases, so callers must check err.
 */
using UnityEngine;
using System.Collections;
using QuavoVio;
using System.Collections.Generic;
using System;
using Raid_Event_Defines;
using AW_API_PostCreate;

public class RaidEventDetailModel : Model
{
	public TERM_MASTER term_master;
	public RAID_MASTER raid_master;

	
    #region Member variable


    // 対象となるレイドイベントID
	public int event_raid_masters_id = 0;


	#endregion // Member variable

	#region API Protocol ID
	
	private enum loadApi
	{
		get_event_description = 0,
	}
	
	private Dictionary<int, int> RequestID = new Dictionary<int, int>();
	
	#endregion //API Protocol ID

	#region constructor

	public RaidEventDetailModel(){
	}

	/// <summary>
	/// Copies the id and both master fields from origin; a null origin leaves the defaults.
	/// </summary>
	public RaidEventDetailModel (RaidEventDetailModel origin) : base(origin)
    {
		if (origin == null) {
			return;
		}
		event_raid_masters_id = origin.event_raid_masters_id;
		term_master = origin.term_master;
		raid_master = origin.raid_master;
    }

    #endregion

    #region API access

    public override IEnumerator ApiRequest (System.Action callback = null) 
	{
		load_flg = false;
		int id = -1;
		var user_id = UserLoginManager.Instance.UserId;
		var uuid = UserLoginManager.Instance.UUid;
        
        // RequestID is cleared along with the manager reset because Add throws if the slot key is
        // already present.
        APIManager.Instance.init();
        RequestID.Clear();

		var postData = PostCreate.PostEventRaidMasters(user_id, uuid, 
		                                               event_raid_masters_id);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_RAID_DESCRIPTION, postData);
		RequestID.Add((int)loadApi.get_event_description, id);
        // APIを呼び出す
        APIManager.Instance.CallRun();

        while (!APIManager.Instance.isFinish())
        {
            yield return null;
        }
        
        err = 0;
        int result = APIManager.Instance.isErr(RequestID[(int)loadApi.get_event_description]);
        if (result == 0)
        {
            var data = APIManager.Instance.getData(RequestID[(int)loadApi.get_event_description]);
            init(data);
        }
        else 
        {
            load_flg = true;
            err = result;
        }
        load_flg = true;

        if( callback != null )
        {
            callback();
        }
    }

    /// <summary>
    /// Expects nested dictionaries under event_term_master and event_raid_master. Every date string
    /// goes through SetupDateTime, so one malformed date throws before either field is assigned.
    /// </summary>
    public override void init (Dictionary<string, object> data)
    {
		//イベント開始終了期間マスタ
		var event_term = (Dictionary<string, object>)data["event_term_master"];
		var term_mas = new TERM_MASTER();
		term_mas.id                         = Convert.ToInt32(event_term["id"]);
		term_mas.event_type_masters_id      = Convert.ToInt32(event_term["event_type_masters_id"]);
		term_mas.masters_id                 = Convert.ToInt32(event_term["masters_id"]);
		
		term_mas.announce_open_date         = SetupDateTime((string)event_term["announce_open_datetime"]);
		term_mas.announce_close_date        = SetupDateTime((string)event_term["announce_close_datetime"]);
		term_mas.event_open_date           = SetupDateTime((string)event_term["event_open_datetime"]);
		term_mas.event_close_date          = SetupDateTime((string)event_term["event_close_datetime"]);

		term_master = term_mas;

		//レイドイベントマスタ
		var event_raid = (Dictionary<string, object>)data["event_raid_master"];
		var raid_mas = new RAID_MASTER();

		raid_mas.id                         = Convert.ToInt32(event_raid["id"]);
        raid_mas.name                       = (string)event_raid["name"];
		raid_mas.opening_scenario_masters_id= Convert.ToInt32(event_raid["opening_scenario_masters_id"]);
		raid_mas.ending_scenario_masters_id = Convert.ToInt32(event_raid["ending_scenario_masters_id"]);
		
		raid_mas.description_text           = (string)event_raid["description_text"];
		
		raid_master = raid_mas;
    }
    
    #endregion



    // datetime整形
	private DateTime SetupDateTime(string date)							
	{
		// ParseExact requires exactly this layout, so a T separator or fractional seconds throws
		// FormatException. The null provider uses the current culture's format info.
		DateTime setDate = DateTime.ParseExact(date, "yyyy-MM-dd HH:mm:ss", null);
		return setDate;
	}
    

}
