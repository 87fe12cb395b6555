/*
 * Loads and keeps the raid event top screen's data. ApiRequest runs two batched API phases through
 * the shared APIManager. The first fetches the event term and raid description. The second fetches
 * the opening and ending scenario file names, but only for nonzero scenario ids. init parses the
 * term and the boss and relief lists and reconciles them with help requests kept in PlayerPrefs
 * under "raid_help", which setHelp writes and __ParseHelp reads. RequestHelp and RequestDiscard
 * each send one call for a summary id and store its error code in err.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using QuavoVio;
using AW_MasterManager;
using UnityEngine.UI;
using AW_API_PostCreate;
using Raid_Event_Defines;
using AW_DataClasses;
using AssetBundles;
using AW_API;

public class RaidEventTopModel : Model
{
	/// <summary>
	/// Maps each loadApi value to the call id returned by CallStack. It is cleared before each
	/// batch because Dictionary.Add throws on a key left over from an earlier batch.
	/// </summary>
	Dictionary<int, int> loadId = new Dictionary<int, int>();

	private enum loadApi
	{
		/** レイド情報を取得. */
		get_event_top,
		/** レイドの表示名取得 */
		get_event_description,
		/** 再生するシナリオ名の取得 */
		opening_scenario,
		ending_scenario,
	}

	public int raid_event_id = 0;
	public Raid_Event_Defines.TERM_MASTER term_master = null;
	public Raid_Event_Defines.RAID_MASTER raid_master = null;
	public RaidEventTopListModel[] boss_list { get; protected set; }
	public RaidEventTopListModel[] relief_list { get; protected set; }

	/// <summary>
	/// Maps a term's masters_id to the summary ids for which help was requested. __ParseHelp
	/// rebuilds it from PlayerPrefs on each init, so it is null until init has run.
	/// </summary>
	public Dictionary<int, List<int>> helpRequest = null;
	public string opening_scenario_masters_name = null;
	public string ending_scenario_masters_name = null;

	public RaidEventTopModel()
	{
	}

	/// <summary>
	/// Copies the ids and master references and clones each boss and relief entry. origin must have
	/// both lists set, because Select throws on a null source. helpRequest and the scenario names
	/// are left at their defaults.
	/// </summary>
	public RaidEventTopModel(RaidEventTopModel origin)
		:base(origin)
	{
		if (origin == null) return;
		raid_event_id = origin.raid_event_id;
		term_master = origin.term_master;
		raid_master = origin.raid_master;
		boss_list = origin.boss_list.Select(x => { return new RaidEventTopListModel(x); }).ToArray();
		relief_list = origin.relief_list.Select(x => { return new RaidEventTopListModel(x); }).ToArray();
	}

	public override IEnumerator ApiRequest(Action callback = null)
	{
		// load_flg stays false while the coroutine waits and is set true on each exit path before
		// the callback runs.
		load_flg = false;
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;
		APIManager.Instance.init(false);
		loadId.Clear();

		var postData = AW_API_PostCreate.PostCreate.PostEventRaidMasters(user_id, uuid, raid_event_id);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_RAID_TOP_INFO, postData);
		loadId.Add((int)loadApi.get_event_top, id);

		postData = AW_API_PostCreate.PostCreate.PostEventRaidMasters(user_id, uuid, raid_event_id);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_RAID_DESCRIPTION, postData);
		loadId.Add((int)loadApi.get_event_description, id);

		// Both stacked calls go out in one CallRun, and the loop yields one frame at a time until
		// APIManager reports the batch finished.
		APIManager.Instance.CallRun(null, true, true);

		while (!APIManager.Instance.isFinish())
		{
			yield return null;
		}

		// err is reset once for this batch and then overwritten by each failing call, so when both
		// calls fail it holds the description call's code.
		err = 0;

		//! ApiError処理
		int api_err = APIManager.Instance.isErr(loadId[((int)loadApi.get_event_top)]);
		if (api_err == 0)
		{
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[((int)loadApi.get_event_top)]);
			init(data);
		}
		else
		{
			load_flg = true;
			err = api_err;
		}

		api_err = APIManager.Instance.isErr(loadId[((int)loadApi.get_event_description)]);
		if (api_err == 0)
		{
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[((int)loadApi.get_event_description)]);
			Initdescription(data);
		}
		else
		{
			load_flg = true;
			err = api_err;
		}

		if (raid_master == null) { if (callback != null) callback(); yield break; }	// no description: report the error
		// A fresh batch is stacked only for nonzero scenario ids, and CallRun is skipped when
		// neither id is set, so no empty batch is sent.
		APIManager.Instance.init(false);
		loadId.Clear();
		bool start = false;

		if(raid_master.opening_scenario_masters_id != 0)
		{
			postData = AW_API_PostCreate.PostCreate.PostAlbumAdvName(user_id, uuid, AW_API_PostCreate.PostCreate.ScenarioType.RaidType, AW_API_PostCreate.PostCreate.ScenarioFlg.Opening, raid_master.opening_scenario_masters_id, AW_API_PostCreate.PostCreate.EventFlg.Event);
			id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_ALBUM_ADV_NAME, postData, null);
			loadId.Add((int)loadApi.opening_scenario, id);

			start = true;
		}

		if (raid_master.ending_scenario_masters_id != 0)
		{
			postData = AW_API_PostCreate.PostCreate.PostAlbumAdvName(user_id, uuid, AW_API_PostCreate.PostCreate.ScenarioType.RaidType, AW_API_PostCreate.PostCreate.ScenarioFlg.Ending, raid_master.ending_scenario_masters_id, AW_API_PostCreate.PostCreate.EventFlg.Event);
			id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_ALBUM_ADV_NAME, postData, null);
			loadId.Add((int)loadApi.ending_scenario, id);

			start = true;
		}

		if(start)
		{
			APIManager.Instance.CallRun(null, true, true);

			while(!APIManager.Instance.isFinish())
			{
				yield return null;
			}
		}

		// Each result is read only under the same id check used when stacking, so loadId always
		// has the key being read. A failure here returns at once with err set, without reading the
		// other scenario.
		if (raid_master.opening_scenario_masters_id != 0)
		{
			//! ApiError処理
			api_err = APIManager.Instance.isErr(loadId[((int)loadApi.opening_scenario)]);
			if (api_err == 0)
			{
				Dictionary<string, object> data = APIManager.Instance.getData(loadId[((int)loadApi.opening_scenario)]);
				opening_scenario_masters_name = (string)data["scenario_file_name"];
			}
			else
			{
				load_flg = true;
				err = api_err;
				if(callback != null) callback();
				yield break;
			}
		}

		if (raid_master.ending_scenario_masters_id != 0)
		{
			//! ApiError処理
			api_err = APIManager.Instance.isErr(loadId[((int)loadApi.ending_scenario)]);
			if (api_err == 0)
			{
				Dictionary<string, object> data = APIManager.Instance.getData(loadId[((int)loadApi.ending_scenario)]);
				ending_scenario_masters_name = (string)data["scenario_file_name"];
			}
			else
			{
				load_flg = true;
				err = api_err;
				if (callback != null) callback();
				yield break;
			}
		}

		load_flg = true;

		if(callback != null) callback();
	}

	public override void init(Dictionary<string, object> data)
	{
		// helpRequest is reloaded from PlayerPrefs first, so in-memory changes that setHelp has
		// not saved are discarded here.
		__ParseHelp();
		// Each datetime string must match SetupDateTime's exact pattern, or parsing throws.
		var term = (Dictionary<string, object>)data["event_term_master"];
		Raid_Event_Defines.TERM_MASTER newM = new Raid_Event_Defines.TERM_MASTER();
		newM.id = Convert.ToInt32(term["id"]);
		newM.event_type_masters_id = Convert.ToInt32(term["event_type_masters_id"]);
		newM.masters_id = Convert.ToInt32(term["masters_id"]);
		newM.announce_open_date = SetupDateTime((string)term["announce_open_datetime"]);
		newM.announce_close_date = SetupDateTime((string)term["announce_close_datetime"]);
		newM.event_open_date = SetupDateTime((string)term["event_open_datetime"]);
		newM.event_close_date = SetupDateTime((string)term["event_close_datetime"]);
		term_master = newM;

		var boss = (List<object>)data["boss_info_list"];
		var relief = (List<object>)data["relief_request_list"];

		boss_list = new RaidEventTopListModel[boss.Count];

		// bret records whether any boss's checkHelp returned true against the stored ids for this
		// term's masters_id.
		var bret = false;
		for (var i = 0; i < boss_list.Length; i++)
		{
			boss_list[i] = new RaidEventTopListModel();
			boss_list[i].init((Dictionary<string, object>)boss[i]);
			if (helpRequest.ContainsKey(newM.masters_id))
			{
				var r = boss_list[i].checkHelp(helpRequest[newM.masters_id]);
				if (r)
				{
					bret = true;
				}
			}
		}
		relief_list = new RaidEventTopListModel[relief.Count];
		for (var i = 0; i < relief_list.Length; i++)
		{
			relief_list[i] = new RaidEventTopListModel();
			relief_list[i].init((Dictionary<string, object>)relief[i]);
		}

		// When no boss matched, the stored entry for this masters_id is dropped from memory only.
		// It reaches PlayerPrefs the next time setHelp saves the whole dictionary.
		if (!bret && helpRequest.ContainsKey(newM.masters_id))
		{
			helpRequest.Remove(newM.masters_id);
		}
	}

	public void Initdescription(Dictionary<string, object> data)
	{
		// The two scenario ids read here decide whether ApiRequest runs its second phase.
		var desc = (Dictionary<string, object>)data["event_raid_master"];
		Raid_Event_Defines.RAID_MASTER newdesc = new Raid_Event_Defines.RAID_MASTER();
		newdesc.id = Convert.ToInt32(desc["id"]);
		newdesc.name = (string)desc["name"];
		newdesc.opening_scenario_masters_id = Convert.ToInt32(desc["opening_scenario_masters_id"]);
		newdesc.ending_scenario_masters_id = Convert.ToInt32(desc["ending_scenario_masters_id"]);
		raid_master = newdesc;
	}

	DateTime SetupDateTime(string date)
	{
		// A null provider means the current culture is used, and input that does not match the
		// pattern exactly throws FormatException.
		System.DateTime date_time = System.DateTime.ParseExact(date, "yyyy-MM-dd HH:mm:ss", null);
		return date_time;
	}

	/// <summary>
	/// Requires init to have run, since it uses term_master and helpRequest. The id is appended
	/// without a duplicate check, and the whole dictionary is written as "main:id,id;main:id". For
	/// example, {12:[3,4], 15:[7]} is saved as "12:3,4;15:7".
	/// </summary>
	public void setHelp(int summaryId)
	{
		if (helpRequest.ContainsKey(term_master.masters_id))
		{
			helpRequest[term_master.masters_id].Add(summaryId);
		}
		else
		{
			var lis = new List<int>();
			lis.Add(summaryId);
			helpRequest.Add(term_master.masters_id, lis);
		}

		var save = string.Empty;

		foreach(var main in helpRequest.Keys)
		{
			if (helpRequest[main] == null) continue;
			var id = string.Empty;
			foreach(var lis in helpRequest[main])
			{
				if (string.IsNullOrEmpty(id))
				{
					id = lis.ToString();
				}
				else
				{
					id = id + ','.ToString() + lis.ToString();
				}
			}
			var txt = main.ToString() + ':'.ToString() + id;
			if (!string.IsNullOrEmpty(save))
			{
				save = save + ';'.ToString() + txt;
			}
			else
			{
				save = txt;
			}
		}

		if (!string.IsNullOrEmpty(save))
		{
			PlayerPrefs.SetString("raid_help", save);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Reverses setHelp's format: "12:3,4;15:7" gives {12:[3,4], 15:[7]}. Entries without ':' and
	/// ids of zero or less are skipped, and a non-numeric part makes Convert.ToInt32 throw. A
	/// missing key reads as an empty string and yields an empty dictionary.
	/// </summary>
	private void __ParseHelp()
	{
		helpRequest = new Dictionary<int, List<int>>();

		var load = string.Empty;
		try
		{
			load = PlayerPrefs.GetString("raid_help");
		}
		catch
		{
		}

		if (!string.IsNullOrEmpty(load))
		{
			var res = load.Split(';');
			foreach (var i in res)
			{
				if (string.IsNullOrEmpty(i)) continue;
				var r = i.Split(':');
				if (r.Length > 1)
				{
					var id = Convert.ToInt32(r[0]);
					var g = r[1].Split(',');
					foreach (var m in g)
					{
						var z = Convert.ToInt32(m);
						if (z > 0)
						{
							if (helpRequest.ContainsKey(id))
							{
								helpRequest[id].Add(z);
							}
							else
							{
								var lis = new List<int>();
								lis.Add(z);
								helpRequest.Add(id, lis);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Sends one release call for summaryId and stores its error code in err, where 0 means success
	/// as elsewhere in this model. loadId is cleared but not filled, because the single call id is
	/// kept in a local.
	/// </summary>
	public IEnumerator RequestDiscard(int summaryId, Action callback = null)
	{
		load_flg = false;
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;
		APIManager.Instance.init(false);
		loadId.Clear();

		var postData = AW_API_PostCreate.PostCreate.PostEventRaidTarget(user_id, uuid, summaryId, string.Empty);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_RAID_RELEASE, postData);
		APIManager.Instance.CallRun(null, true, true);

		while (!APIManager.Instance.isFinish())
		{
			yield return null;
		}

		err = APIManager.Instance.isErr(id);
		load_flg = true;
		if (callback != null) callback();
	}

	/// <summary>
	/// Follows the same single-call flow as RequestDiscard, using the help-request API.
	/// </summary>
	public IEnumerator RequestHelp(int summaryId, Action callback = null)
	{
		load_flg = false;
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;
		APIManager.Instance.init(false);
		loadId.Clear();

		var postData = AW_API_PostCreate.PostCreate.PostEventRaidTarget(user_id, uuid, summaryId, string.Empty);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_RAID_HELP_REQUEST, postData);
		APIManager.Instance.CallRun(null, true, true);

		while (!APIManager.Instance.isFinish())
		{
			yield return null;
		}

		err = APIManager.Instance.isErr(id);
		load_flg = true;
		if (callback != null) callback();
	}
}
