/*
 * Holds a drop event's top-screen data and fetches it in a coroutine. ApiRequest first requests
 * the event description; init then fills the name, the description and the scenario master ids.
 * Only for nonzero ids, it requests the opening and ending scenario file names in a second batch.
 * load_flg is false while loading and becomes true on success or at the first failed call, err
 * keeps that call's code, and the callback runs in every case. event_id must be set before
 * ApiRequest starts, since init does not read it.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using QuavoVio;
using AW_DataClasses;

/// <summary>
/// Drop event top model.
/// </summary>
public class DropEventTopModel : Model
{
	private enum loadApi
	{
		drop_event_info,
		opening_scenario,
		ending_scenario
	}

	public DropEventTopModel()
	{
	}

	/// <summary>
	/// Only the base constructor uses origin; no drop-event fields are copied here.
	/// </summary>
	public DropEventTopModel(DropEventTopModel origin) : base(origin)
	{
		if(origin == null)
		{
			return;
		}
	}

	/// <summary>
	/// Api request.
	/// </summary>
	/// <param name="callback">Callback.</param>
	public override IEnumerator ApiRequest (Action callback = null)
	{
		load_flg = false;

		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;

		APIManager.Instance.init (false);
		// Cleared before each batch because Dictionary.Add throws on a repeated key, which would
		// happen if ApiRequest ran again on the same model.
		loadId.Clear();
		Dictionary<string, string> post;
		post = AW_API_PostCreate.PostCreate.PostEventDropMasters(user_id,uuid,event_id);
		id = APIManager.Instance.CallStack (APIDefine.API_IDS.EV_DROP_DESCRIPTION, post);
		loadId.Add ((int)loadApi.drop_event_info, id);

		APIManager.Instance.CallRun (null, true);
		// Polls once per frame until the API manager reports the batch finished.
		while (!APIManager.Instance.isFinish()) {
			yield return null;
		}
		err = (int)ERR_CD.OK;	//エラーを成功で初期化して起きます。
		int api_err = APIManager.Instance.isErr (loadId [(int)loadApi.drop_event_info]);
		if (api_err == 0) {
			var data = APIManager.Instance.getData (loadId [(int)loadApi.drop_event_info]);
			// init sets the two scenario ids that decide whether the second batch below runs.
			init (data);
		} else {
			load_flg = true;
			err = api_err;
			if (callback != null) {
				callback ();
			}
			yield break;
		}
		APIManager.Instance.init (false);
		loadId.Clear();
		bool start = false;
		// An id of 0 means no scenario of that kind, so no request is stacked for it.
		if(opening_scenario_masters_id != 0) {
			post = AW_API_PostCreate.PostCreate.PostAlbumAdvName(user_id,uuid,AW_API_PostCreate.PostCreate.ScenarioType.DropType,
				AW_API_PostCreate.PostCreate.ScenarioFlg.Opening,opening_scenario_masters_id,
				AW_API_PostCreate.PostCreate.EventFlg.Event);
			id = APIManager.Instance.CallStack (APIDefine.API_IDS.USER_ALBUM_ADV_NAME, post);
			loadId.Add ((int)loadApi.opening_scenario, id);
			start = true;
		}
		if(ending_scenario_masters_id != 0) {
			post = AW_API_PostCreate.PostCreate.PostAlbumAdvName(user_id,uuid,AW_API_PostCreate.PostCreate.ScenarioType.DropType,
				AW_API_PostCreate.PostCreate.ScenarioFlg.Ending,ending_scenario_masters_id,
				AW_API_PostCreate.PostCreate.EventFlg.Event);
			id = APIManager.Instance.CallStack (APIDefine.API_IDS.USER_ALBUM_ADV_NAME, post);
			loadId.Add ((int)loadApi.ending_scenario, id);
			start = true;
		}

		// The second batch is skipped entirely when neither scenario is configured, leaving both
		// names unset.
		if(start) {
			APIManager.Instance.CallRun (null, true);
			while (!APIManager.Instance.isFinish()) {
				yield return null;
			}

			if(opening_scenario_masters_id != 0) {
				api_err = APIManager.Instance.isErr (loadId [(int)loadApi.opening_scenario]);
				if (api_err == 0) {
					var data = APIManager.Instance.getData (loadId [(int)loadApi.opening_scenario]);
					// Stores the scenario file name that DropEventTopScene uses to build the ADV
					// asset path.
					opening_scenario_masters_name = (string)data["scenario_file_name"];
				} else {
					load_flg = true;
					err = api_err;
					if (callback != null) {
						callback ();
					}
					yield break;
				}
			}
			if(ending_scenario_masters_id != 0) {
				api_err = APIManager.Instance.isErr (loadId [(int)loadApi.ending_scenario]);
				if (api_err == 0) {
					var data = APIManager.Instance.getData (loadId [(int)loadApi.ending_scenario]);
					ending_scenario_masters_name = (string)data["scenario_file_name"];
				} else {
					load_flg = true;
					err = api_err;
					if (callback != null) {
						callback ();
					}
					yield break;
				}
			}
		}

		load_flg = true;
		if (callback != null) {
			callback ();
		}
	}

	public string name;
	public string description_text;
	public int opening_scenario_masters_id;
	public int ending_scenario_masters_id;
	public string opening_scenario_masters_name;
	public string ending_scenario_masters_name;
	public int event_id;

	/// <summary>
	/// Init the specified data.
	/// </summary>
	/// <param name="data">Data.</param>
	public override void init(Dictionary<string,object> data)
	{
		name = (string)data ["name"];
		description_text = (string)data ["description_text"];
		// Convert.ToInt32 accepts whichever boxed numeric type the parsed response holds.
		opening_scenario_masters_id = Convert.ToInt32(data ["opening_scenario_masters_id"]);
		ending_scenario_masters_id = Convert.ToInt32(data ["ending_scenario_masters_id"]);
	}

	/// <summary>
	/// Maps each loadApi value to the request id returned by CallStack for the current batch.
	/// </summary>
	private Dictionary<int,int> loadId = new Dictionary<int, int>();
}
