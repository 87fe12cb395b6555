/*
 * Holds the data for the legion event top screen and loads it from the server in stages.
 * ApiRequest queues calls on the shared APIManager, runs them, and polls isFinish each frame. It
 * reads each result through the call id saved in loadId, and resets the manager and loadId before
 * each new stage. A load ends either with a chosen legion (legion_selected true, with ranking and
 * points) or with a shuffled candidate list (legion_selected false, with items). When the
 * description lists scenario ids, their file names are fetched as well. Every exit sets load_flg
 * and err and calls the callback once.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using QuavoVio;
using AW_API_PostCreate;
using AW_MasterManager;

/// <summary>
/// 合戦チームデータ
/// </summary>
public class LegionInfo
{
	/// <summary>
	/// Not read from JSON; select_legion_init copies the event id into it, and LegionEventTopView
	/// builds the card's asset folder from it.
	/// </summary>
	public int event_id;
	/// <summary>チームID</summary>
	public int event_team_legion_masters_id;
	/// <summary>平均レベル</summary>
	public int average_level;
	/// <summary>補正値</summary>
	public int correction_value;
	/// <summary>チーム名</summary>
	public string name;
	/// <summary>背景画像ファイル名</summary>
	public string flame_file_name;
	/// <summary>獲得ポイント</summary>
	public int total_point;
	/// <summary>ランク</summary>
	public int rank;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="data">データ</param>
	public void init(Dictionary<string, object> data)
	{
		//0をきった時にkeyが異なるので吸収
		if(data.ContainsKey("event_team_legion_masters_id"))
		{
			event_team_legion_masters_id = Convert.ToInt32(data["event_team_legion_masters_id"]);
		}else{
			// If neither key is present, the dictionary indexer throws KeyNotFoundException.
			event_team_legion_masters_id = Convert.ToInt32(data["event_team_legion_master_id"]);
		}
		average_level = Convert.ToInt32(data["average_level"]);
		correction_value = Convert.ToInt32(data["correction_value"]);
		// The cast throws InvalidCastException for a non-string value; a JSON null gives a null
		// name.
		name = (string)data["name"];
		flame_file_name = (string)data["flame_file_name"];
		total_point = Convert.ToInt32(data["total_point"]);
		// rank always starts at 0, so LegionEventTopView hides the rank text unless something sets
		// a positive rank later.
		rank = 0;
	}
}

/// <summary>
/// 合戦Topデータ
/// </summary>
public class LegionEventTopModel : Model
{
	/// <summary>選択候補のレギオン一覧</summary>
    public LegionInfo[] items { get; protected set; }

	/// <summary>
	/// Event id sent in every request; it must be set before ApiRequest, for example by the scene
	/// from its option string.
	/// </summary>
	public int legion_event_id;
	/// <summary>選択しているレギオンID</summary>
	public int selected_legion_id;
	/// <summary>合戦ランク</summary>
	public int ranking_no;
	/// <summary>チームポイント</summary>
	public int legion_point;
	/// <summary>個人ポイント</summary>
	public int user_point;
	/// <summary>選択しているレギオン情報</summary>
	public LegionInfo legion_info;
	/// <summary>開始時ストーリーID</summary>
	public int opening_scenario_masters_id;
	/// <summary>終了時ストーリーID</summary>
	public int ending_scenario_masters_id;
	/// <summary>開始時ストーリーファイル名</summary>
	public string opening_scenario_masters_name;
	/// <summary>終了時ストーリーファイル名</summary>
	public string ending_scenario_masters_name;
	/// <summary>レギオンが選択済みかどうか</summary>
	public bool legion_selected = true;

	public LegionEventTopModel()
	{
	}

	/// <summary>
	/// Nothing of this class is copied; only the base constructor receives origin.
	/// </summary>
	public LegionEventTopModel(LegionEventTopModel origin)
		: base(origin)
	{
		if (origin == null)
			return;
	}

	/// <summary>
	/// Names the request slots used as keys in loadId; the values serve only as dictionary keys.
	/// </summary>
	private enum loadApi
	{
		get_event_top = 0,
		get_event_description,
		get_select_legion,
		selected_legion,
		opening_scenario,
		ending_scenario,
		auto_entry,
	}
	/// <summary>
	/// Maps a loadApi slot to the call id that APIManager returned for it; cleared each time the
	/// manager is reset.
	/// </summary>
	private Dictionary<int, int> loadId = new Dictionary<int, int>();

	public override IEnumerator ApiRequest(Action callback = null)
	{
		// Records whether any scenario-name call was queued, so CallRun is skipped when both
		// scenario ids are 0.
		bool start = false;
		load_flg = false;
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;
		APIManager.Instance.init(false);
		loadId.Clear();

		Dictionary<string, string> postData = PostCreate.PostEventTeamMasters(user_id, uuid, legion_event_id);
		// The top info and description calls are queued together and run in one batch.
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_LEGION_TOP_INFO, postData);
		loadId.Add((int)loadApi.get_event_top, id);
		postData = PostCreate.PostEventTeamMasters(user_id, uuid, legion_event_id);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_LEGION_DESCRIPTION, postData);
		loadId.Add((int)loadApi.get_event_description, id);

		APIManager.Instance.CallRun();

		while (!APIManager.Instance.isFinish())
			yield return null;

		this.err = 0;
		// The description result is checked first, and a failure there ends the load before the
		// top result is read.
		int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.get_event_description]);
		if (api_err == 0)
		{
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.get_event_description]);
			description_init(data);
		}
		else
		{
			load_flg = true;
			this.err = api_err;
			if (callback != null)
				callback();
			yield break;
		}

		api_err = APIManager.Instance.isErr(loadId[(int)loadApi.get_event_top]);
		if(api_err == 6)// レギオン未選択
		{
			EventTermManager.EventTermData evData = EventTermManager.Instance.GetEventTerm(4, legion_event_id);
			// Auto entry is tried only once the event has opened; before that, code 6 falls
			// through to the candidate list below.
			if (AW_GameTimeManager.GameTimeManager.Instance.EventStartCheck(evData.event_open_datetime))//レギオンIDは無いが開催中であるとき
			{
				APIManager.Instance.init(false);
				loadId.Clear();

				postData = PostCreate.PostEventTeamMasters(user_id, uuid, legion_event_id);
				id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_LEGION_AUTO_ENTRY, postData);
				loadId.Add((int)loadApi.auto_entry, id);

				APIManager.Instance.CallRun();

				while (!APIManager.Instance.isFinish())
					yield return null;
				// On success the top info is fetched again, so api_err reflects the legion the
				// server just assigned.
				int err = APIManager.Instance.isErr(loadId[(int)loadApi.auto_entry]);
				if(err == 0)
				{
					APIManager.Instance.init(false);
					loadId.Clear();

					postData = PostCreate.PostEventTeamMasters(user_id, uuid, legion_event_id);
					id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_LEGION_TOP_INFO, postData);
					loadId.Add((int)loadApi.get_event_top, id);

					APIManager.Instance.CallRun();

					while (!APIManager.Instance.isFinish())
						yield return null;

					// If the refetch still returns 6, control continues into the legion-select
					// branch below.
					api_err = APIManager.Instance.isErr(loadId[(int)loadApi.get_event_top]);
				}else{
					load_flg = true;
					this.err = err;
					if (callback != null)
						callback();
					yield break;
				}
			}
		}

		if (api_err == 0)
		{
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.get_event_top]);
			init(data);
			// Set explicitly because a reused model could still hold false from an earlier load
			// without a chosen legion.
			legion_selected = true;

			APIManager.Instance.init(false);
			loadId.Clear();
			// A scenario id of 0 means there is no scenario, so no name request is queued for it.
			if(opening_scenario_masters_id != 0)
			{
				postData = PostCreate.PostAlbumAdvName(user_id, uuid,
					PostCreate.ScenarioType.TeamType, PostCreate.ScenarioFlg.Opening, opening_scenario_masters_id, PostCreate.EventFlg.Event);
				id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_ALBUM_ADV_NAME, postData);
				loadId.Add((int)loadApi.opening_scenario, id);
				start = true;
			}
			if(ending_scenario_masters_id != 0)
			{
				postData = PostCreate.PostAlbumAdvName(user_id, uuid,
					PostCreate.ScenarioType.TeamType, PostCreate.ScenarioFlg.Ending, ending_scenario_masters_id, PostCreate.EventFlg.Event);
				id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_ALBUM_ADV_NAME, postData);
				loadId.Add((int)loadApi.ending_scenario, id);
				start = true;
			}
			if(start)
			{
				APIManager.Instance.CallRun();

				while (!APIManager.Instance.isFinish())
					yield return null;
				// Results are read only for slots that were queued, since loadId has no key for
				// the others and indexing it would throw.
				if (opening_scenario_masters_id != 0)
				{
					api_err = APIManager.Instance.isErr(loadId[(int)loadApi.opening_scenario]);
					if (api_err == 0)
					{
						Dictionary<string, object> albumName = APIManager.Instance.getData(loadId[(int)loadApi.opening_scenario]);
						this.opening_scenario_masters_name = (string)albumName["scenario_file_name"];
					}else{
						load_flg = true;
						this.err = api_err;
						if (callback != null)
							callback();
						yield break;
					}
				}
					
				if(ending_scenario_masters_id != 0)
				{
					api_err = APIManager.Instance.isErr(loadId[(int)loadApi.ending_scenario]);
					if (api_err == 0)
					{
						Dictionary<string, object> albumName = APIManager.Instance.getData(loadId[(int)loadApi.ending_scenario]);
						this.ending_scenario_masters_name = (string)albumName["scenario_file_name"];
					}else{
						load_flg = true;
						this.err = api_err;
						if (callback != null)
							callback();
						yield break;
					}
				}
			}
				
			// A chosen legion loaded successfully; err is still 0 from the description check.
			load_flg = true;
			if (callback != null)
				callback();
			yield break;
		}
		else if(api_err == 6) // レギオン未選択
		{
			// レギオン選択
			legion_selected = false;

			// The candidate list call is only queued here; it runs after the branch.
			APIManager.Instance.init(false);
			loadId.Clear();
			postData = PostCreate.PostEventTeamMasters(user_id, uuid, legion_event_id);
			id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_LEGION_SEL_LEGION_LIST, postData);
			loadId.Add((int)loadApi.get_select_legion, id);
		}else{
			load_flg = true;
			this.err = api_err;
			if (callback != null)
				callback();
			yield break;
		}
		APIManager.Instance.CallRun();

		while (!APIManager.Instance.isFinish())
			yield return null;

		this.err = 0;
		api_err = APIManager.Instance.isErr(loadId[(int)loadApi.get_select_legion]);
		if (api_err == 0)
		{
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.get_select_legion]);
			select_legion_init(data);
		}
		else
		{
			load_flg = true;
			this.err = api_err;
			if (callback != null)
				callback();
			yield break;
		}
		// Same scenario-name lookup as in the chosen-legion branch, repeated for the
		// candidate-list path.
		APIManager.Instance.init(false);
		loadId.Clear();
		start = false;
		if (opening_scenario_masters_id != 0)
		{
			postData = PostCreate.PostAlbumAdvName(user_id, uuid,
				PostCreate.ScenarioType.TeamType, PostCreate.ScenarioFlg.Opening,
				opening_scenario_masters_id, PostCreate.EventFlg.Event);
			id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_ALBUM_ADV_NAME, postData);
			loadId.Add((int)loadApi.opening_scenario, id);
			start = true;
		}
		if(ending_scenario_masters_id != 0)
		{
			postData = PostCreate.PostAlbumAdvName(user_id, uuid,
				PostCreate.ScenarioType.TeamType, PostCreate.ScenarioFlg.Ending,
				ending_scenario_masters_id, PostCreate.EventFlg.Event);
			id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_ALBUM_ADV_NAME, postData);
			loadId.Add((int)loadApi.ending_scenario, id);
			start = true;
		}
		if(start)
		{
			APIManager.Instance.CallRun();

			while (!APIManager.Instance.isFinish())
				yield return null;
			if (opening_scenario_masters_id != 0)
			{
				api_err = APIManager.Instance.isErr(loadId[(int)loadApi.opening_scenario]);
				if (api_err == 0)
				{
					Dictionary<string, object> albumName = APIManager.Instance.getData(loadId[(int)loadApi.opening_scenario]);
					this.opening_scenario_masters_name = (string)albumName["scenario_file_name"];
				}else{
					load_flg = true;
					this.err = api_err;
					if (callback != null)
						callback();
					yield break;
				}
			}
					
			if(ending_scenario_masters_id != 0)
			{
				api_err = APIManager.Instance.isErr(loadId[(int)loadApi.ending_scenario]);
				if (api_err == 0)
				{
					Dictionary<string, object> albumName = APIManager.Instance.getData(loadId[(int)loadApi.ending_scenario]);
					this.ending_scenario_masters_name = (string)albumName["scenario_file_name"];
				}else{
					load_flg = true;
					this.err = api_err;
					if (callback != null)
						callback();
					yield break;
				}
			}
		}
		load_flg = true;
		// api_err is 0 at this point, because either the list call or the last scenario call
		// succeeded, and every failure has already returned.
		this.err = api_err;
		if (callback != null)
			callback();
	}

	/// <summary>
	/// 合戦Top用JSON展開
	/// </summary>
	/// <param name="data">The JSON data as a C# Dictionary.</param>
	public override void init(Dictionary<string, object> data)
	{
		// A missing key throws; legion_info becomes null when that key holds anything other than
		// an object.
		ranking_no = Convert.ToInt32(data["ranking_no"]);
		legion_point = Convert.ToInt32(data["legion_point"]);
		user_point = Convert.ToInt32(data["user_point"]);
		var list = data["legion_info"] as Dictionary<string, object>;
		if(list != null)
		{
			legion_info = new LegionInfo();
			legion_info.init(list);
		}else{
			legion_info = null;
		}
	}

	/// <summary>
	/// 合戦説明用JSON展開
	/// </summary>
	/// <param name="data">The JSON data as a C# Dictionary.</param>
	public void description_init(Dictionary<string, object> data)
	{
		opening_scenario_masters_id = Convert.ToInt32(data["opening_scenario_masters_id"]);
		ending_scenario_masters_id = Convert.ToInt32(data["ending_scenario_masters_id"]);
	}

	/// <summary>
	/// レギオン選択リスト用JSON展開
	/// </summary>
	/// <param name="data">The JSON data as a C# Dictionary.</param>
	public void select_legion_init(Dictionary<string, object> data)
	{
		// legion_list must be a JSON array, and its order is shuffled before the items are built,
		// so the candidates appear in a new order on each load.
		var list = data["legion_list"] as List<object>;
		var array = ArrayRandom(list);
		items = new LegionInfo[array.Count];
		for (int i = 0; i < items.Length; i++)
		{
			items[i] = new LegionInfo();
			items[i].init((Dictionary<string, object>)array[i]);
			// Each card needs the event id to find its background folder.
			items[i].event_id = legion_event_id;
		}
	}

	/// <summary>
	/// 配列順を変える
	/// </summary>
	/// <param name="data">並べ替える元のリスト</param>
	/// <returns>並べ替えたリスト</returns>
	public List<T> ArrayRandom<T>(List<T> data)
	{
		// Works on a copy, so the caller's list keeps its order. For each index i, it swaps with a
		// random index in [0, Count). For example, with [A,B,C] and picks 2, 0, 1, the list goes
		// to [C,B,A], then [B,C,A], then [B,A,C].
		var list = data.Count;
		var tempData = new List<T>(data);
		for (int i = 0; i < list; i++)
		{
			int num = UnityEngine.Random.Range(0, list);
			T temp = tempData[num];
			tempData[num] = tempData[i];
			tempData[i] = temp;
		}
		return tempData;
	}

	/// <summary>
	/// 合戦チーム選択API通信
	/// </summary>
	/// <param name="callback">終了時のコールバック</param>
	/// <returns></returns>
	public IEnumerator SelectLegionApiRequest(Action callback = null)
	{
		load_flg = false;
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;
		APIManager.Instance.init(false);
		loadId.Clear();
		// Posts the event id together with the selected_legion_id the controller stored just
		// before.
		Dictionary<string, string> postData = PostCreate.PostEventLegionSelect(user_id, uuid, legion_event_id, selected_legion_id);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_LEGION_SELECT, postData);
		loadId.Add((int)loadApi.selected_legion, id);

		APIManager.Instance.CallRun();

		while (!APIManager.Instance.isFinish())
			yield return null;

		// Only the err code reaches the caller; load_flg and the callback follow on both success
		// and failure.
		err = 0;
		int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.selected_legion]);
		if (api_err == 0)
		{
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.selected_legion]);
		}
		else
		{
			err = api_err;
		}
		load_flg = true;
		if (callback != null)
			callback();
	}
}
