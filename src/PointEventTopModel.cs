/*
 * Loads the data for the point event top screen in up to two rounds of API calls, run as a
 * coroutine. The first round fetches the master data for event_id, which must be set beforehand,
 * and init copies it into the public fields. If that succeeds and either scenario id is nonzero, a
 * second round fetches the scenario file name for each nonzero id. load_flg is false while loading
 * and true once finished, err holds the error code that stopped the load or 0, and a non-null
 * callback runs once on every exit path.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using QuavoVio;
using AW_API_PostCreate;

public class PointEventTopModel : Model
{

    public string name;
    public string description_text;
    public int event_id;
    public int event_point;
    public int rank_num;
    public int opening_scenario_masters_id;
    public int ending_scenario_masters_id;
    public string opening_scenario_masters_name;
    public string ending_scenario_masters_name;
    
    /// <summary>
    /// Maps each loadApi slot to the request id that CallStack returned, so results can be read
    /// back through isErr and getData. It is cleared before each batch because Add throws on a
    /// duplicate key.
    /// </summary>
    private Dictionary<int, int> RequestID = new Dictionary<int, int>();

    private enum loadApi
    {
        point_event_info = 0,
        opening_scenario,
        ending_scenario
    }

    #region constructor

	public PointEventTopModel(){
	}

	public PointEventTopModel (PointEventTopModel origin) : base(origin)
    {
		if (origin == null) {
			return;
		}
    }

    #endregion

    #region API access

	public override IEnumerator ApiRequest (System.Action callback = null) 
	{
		load_flg = false;
		int id = -1;
		var user_id = UserLoginManager.Instance.UserId;
		var uuid = UserLoginManager.Instance.UUid;

        APIManager.Instance.init();
        RequestID.Clear();

        var postData = PostCreate.PostEventPointMasters(user_id, uuid, event_id);
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_POINT_DESCRIPTION, postData);
        RequestID.Add((int)loadApi.point_event_info, id);
        // APIを呼び出す
        APIManager.Instance.CallRun();

        // Polls until APIManager reports the batch finished, yielding one frame per check.
        while (!APIManager.Instance.isFinish())
        {
            yield return null;
        }
        
        err = 0;
        int result = APIManager.Instance.isErr(RequestID[(int)loadApi.point_event_info]);
        if (result == 0)
        {
            var data = APIManager.Instance.getData(RequestID[(int)loadApi.point_event_info]);
            // init fills the two scenario ids that decide whether the second round below runs.
            init(data);
        }
        else 
        {
            load_flg = true;
            err = result;

            if( callback != null )
            {
                callback();
            }
            // Stops here, so no scenario request is made after a failed info request.
            yield break;
        }
        APIManager.Instance.init();
        RequestID.Clear();

        // start records whether any scenario request was stacked. When both ids are 0, the second
        // CallRun is skipped and the name fields keep their previous values.
        bool start = false;
        if (opening_scenario_masters_id != 0)
        {
            postData = PostCreate.PostAlbumAdvName(user_id, uuid, PostCreate.ScenarioType.PointType, PostCreate.ScenarioFlg.Opening, opening_scenario_masters_id, PostCreate.EventFlg.Event);
            id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_ALBUM_ADV_NAME, postData);
            RequestID.Add((int)loadApi.opening_scenario, id);
            start = true;
        }
        if (ending_scenario_masters_id != 0)
        {
            postData = PostCreate.PostAlbumAdvName(user_id, uuid, PostCreate.ScenarioType.PointType, PostCreate.ScenarioFlg.Ending, ending_scenario_masters_id, PostCreate.EventFlg.Event);
            id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_ALBUM_ADV_NAME, postData);
            RequestID.Add((int)loadApi.ending_scenario, id);
            start = true;
        }
        if (start)
        {
            // APIを呼び出す
            APIManager.Instance.CallRun();

            while (!APIManager.Instance.isFinish())
            {
                yield return null;
            }

            // Results are checked opening first. A failed opening request ends the coroutine
            // without reading the ending result, even if that request succeeded.
            if (opening_scenario_masters_id != 0)
            {
                result = APIManager.Instance.isErr(RequestID[(int)loadApi.opening_scenario]);
                if (result == 0)
                {
                    var data = APIManager.Instance.getData(RequestID[(int)loadApi.opening_scenario]);
                    // Only scenario_file_name is kept from the response, and the cast requires it
                    // to be a string.
                    opening_scenario_masters_name = (string)data["scenario_file_name"];
                }
                else
                {
                    load_flg = true;
                    err = result;

                    if( callback != null )
                    {
                    callback();
                    }
                    yield break;
                }
            }
            if (ending_scenario_masters_id != 0)
            {
                result = APIManager.Instance.isErr(RequestID[(int)loadApi.ending_scenario]);
                if (result == 0)
                {
                    var data = APIManager.Instance.getData(RequestID[(int)loadApi.ending_scenario]);
                    ending_scenario_masters_name = (string)data["scenario_file_name"];
                }
                else
                {
                    load_flg = true;
                    err = result;

                    if( callback != null )
                    {
                    callback();
                    }
                    yield break;
                }
            }
        }
        load_flg = true;

        if( callback != null )
        {
            callback();
        }
    }

    /// <summary>
    /// Reads the event info response. Numeric fields go through Convert.ToInt32 so any convertible
    /// value type is accepted, and a missing key throws KeyNotFoundException. event_id is not
    /// touched here and keeps the value the caller set.
    /// </summary>
    public override void init (Dictionary<string, object> data)
    {
        name   = (string)data["name"];
        description_text = (string)data["description_text"];
        event_point = Convert.ToInt32(data["event_point"]);
        rank_num = Convert.ToInt32(data["rank_num"]);
        opening_scenario_masters_id = Convert.ToInt32(data["opening_scenario_masters_id"]);
        ending_scenario_masters_id = Convert.ToInt32(data["ending_scenario_masters_id"]);
    }
    
    #endregion

}
