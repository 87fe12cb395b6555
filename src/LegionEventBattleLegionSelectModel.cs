/*
 * Loads the team list for a legion event. ApiRequest posts the event id and polls the API manager
 * each frame until the call finishes. On success, init parses legion points, the regular legions
 * with their ranks, and the extra legions. legion_event_id must be set before ApiRequest, because
 * it is both posted and copied into every parsed entry. load_flg and err tell the scene how the
 * request ended, and the callback runs on both success and error.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuavoVio;
using AssetBundles;

public class ExtraLegionData
{
	public int event_id;
	public int event_team_extra_legion_masters_id;
	public string name;
	public string distribute_open_datetime;
	public string distribute_close_datetime;

	public ExtraLegionData()
	{
	}

	public void init(Dictionary<string, object> data)
	{
		event_team_extra_legion_masters_id  = System.Convert.ToInt32(data["event_team_extra_legion_masters_id"]);
		name = (string)data["name"];
		distribute_open_datetime = (string)data["distribute_open_datetime"];
		distribute_close_datetime = (string)data["distribute_close_datetime"];
	}
};

public class LegionEventBattleLegionSelectModel : Model
{
	public int legion_event_id;
	public int legion_point;
	public int user_point;
	public LegionInfo my_legion;
	public int rank;
	public LegionInfo[] legion_info;

	public ExtraLegionData[] extra_legion_info;

	/// <summary>
	/// Maps each request kind to the call id returned by CallStack, so its result can be read after
	/// the run.
	/// </summary>
	Dictionary<int,int> loadId = new Dictionary<int,int>();
	enum loadApi
	{
		battle_legion_info,
	};

	public LegionEventBattleLegionSelectModel () : base()
	{
	}
	public LegionEventBattleLegionSelectModel (LegionEventTopModel origin) : base(origin)
	{
		if (origin == null) {
			return;
		}

	}
	public override IEnumerator ApiRequest(System.Action callback = null)
	{
		load_flg = false;
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;
		APIManager.Instance.init (false);
		loadId.Clear ();
		Dictionary<string,string> postData = AW_API_PostCreate.PostCreate.PostEventTeamMasters(user_id, uuid,legion_event_id);
		id = APIManager.Instance.CallStack (APIDefine.API_IDS.EV_LEGION_BATTLE_LEGION_LIST, postData);
		loadId.Add ((int)loadApi.battle_legion_info, id);

		APIManager.Instance.CallRun (null, true);
		// Yielding null resumes the coroutine on the next frame, so the wait does not block.
		while (!APIManager.Instance.isFinish()) {
			yield return null;
		}

		err = 0;
		int api_err = APIManager.Instance.isErr (loadId [(int)loadApi.battle_legion_info]);
		if (api_err == 0) {
			Dictionary<string,object> data = APIManager.Instance.getData (loadId [(int)loadApi.battle_legion_info]);
			init (data);
		} else {
			load_flg = true;
			err = api_err;
			if (callback != null)
				callback ();
			yield break;
		}
		load_flg = true;
		if (callback != null)
			callback ();
	}

	public override void init(Dictionary<string, object> data)
	{
		legion_point = System.Convert.ToInt32 (data ["legion_point"]);
		user_point = System.Convert.ToInt32 (data ["user_point"]);

		List<object> legionList = (List<object>)data ["legion_info_list"];
		legion_info = new LegionInfo[legionList.Count];

		Dictionary<int, int> dic1 = new Dictionary<int, int>();
		Dictionary<int, int> dic2 = new Dictionary<int, int>();

		for (int i = 0; i < legionList.Count; i++) {
			legion_info [i] = new LegionInfo ();
			legion_info [i].init ((Dictionary<string, object>)legionList [i]);
			legion_info [i].event_id = legion_event_id;

			dic1.Add(i, legion_info [i].total_point);
		}

		//ポイントの高い順自分の順位確認
		var sortList = dic1.OrderByDescending(x => x.Value);
		// Ranks skip past ties and treat legion_point as one more competitor. With legion_point 50
		// against 80, 50 and 30, the ranks are 1, 2 (tied with ours) and 4; with legion_point 60
		// against the same values, they are 1, 3 and 4. The local rank hides the field, so the
		// model's own rank is not changed here.
		int count = 0;
		int rank = 1;
		int sameRank = 0;
		bool isExistequalsLegion = false;
		foreach(KeyValuePair<int, int> kvp in sortList)
		{
			if(count != kvp.Value)
			{
				if(sameRank != 0)
				{
					rank = rank + sameRank;
					sameRank = 0;
				}
				count = kvp.Value;
			}

			if(legion_point > kvp.Value)
			{
				legion_info [kvp.Key].rank = isExistequalsLegion ? rank : rank+1;	// after a tie, rank already counts ours
			}else
			{
				legion_info [kvp.Key].rank = rank;
				if(legion_point == kvp.Value)
				{
					if (false == isExistequalsLegion)
					{
						sameRank++;
					}
					isExistequalsLegion = true;
				}
			}
			// sameRank counts the entries in the current tie group, so the next lower value
			// advances rank by that many.
			sameRank++;
		}

		List<object> extraData = (List<object>)data ["extra_legion_list"];
		extra_legion_info = new ExtraLegionData[extraData.Count];

		for (int i = 0; i < extraData.Count; i++) {
			extra_legion_info [i] = new ExtraLegionData ();
			extra_legion_info [i].init ((Dictionary<string, object>)extraData [i]);
			extra_legion_info [i].event_id = legion_event_id;
		}
	}
};
