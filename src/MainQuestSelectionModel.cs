/*
 * Loads everything the quest selection screen shows, in two request batches run from one
 * coroutine. The first batch fetches the card list and the main, character and event mission
 * lists. The second fetches the user's progress for the main, character, weekday, time-limited,
 * drop and point missions. After each batch the responses are checked in queue order. At the first
 * error, err is set, load_flg becomes true, the callback runs and loading stops, so later
 * responses are not parsed. The results fill questListModels and userMissionModels under the
 * category keys that MainQuestSelectionController reads, plus charMissionClearId.
 */
using System.Collections;
using System.Collections.Generic;
using QuavoVio;
using AW_API_PostCreate;
using System;

public class MainQuestSelectionModel : Model
{
	public int start_tab_index;					// クエスト選択時のデフォルトのタブ位置
    public int user_card_value;                 //所持カード数
    public int start_open_event_id;             //開催中イベントクエスト
    public int start_open_event_group_id;       //開催中イベントクエストのグループID
    public Dictionary<string, QuestListModel> questListModels = new Dictionary<string, QuestListModel>();

	/// <summary>
	/// Maps each loadApi value to the request id that CallStack returned for it, so that isErr and
	/// getData can find that response.
	/// </summary>
	private Dictionary<int,int> loadId = new Dictionary<int,int> ();

	/// <summary>
	/// These values are used only as loadId keys; they are never sent.
	/// </summary>
	private enum loadApi{
		user_cards_list,
		main_mission_list,
		character_mission_list,
		event_mission_list,
		user_main_mission_list,
		user_character_mission_list,
		user_weekday_mission_list,
		user_event_drop_mission_list,
        user_event_point_mission_list,
		user_time_limit_mission_list
	};
    /// <summary>
    /// クエストのデータを取得する
    /// </summary>
    public Dictionary<string, UserMissionListModel> userMissionModels = new Dictionary<string, UserMissionListModel>();

    /// <summary>
    /// Ids parsed from the character progress CSV strings. The list is only appended to and never
    /// cleared.
    /// </summary>
    public List<int> charMissionClearId = new List<int>();

    public MainQuestSelectionModel()
    {

    }

	public override IEnumerator ApiRequest(Action callback = null)
	{
		// load_flg is false while loading and is set true at every exit, on success and on error.
		// err tells the two apart.
		load_flg = false;	// 初期化
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;
		APIManager.Instance.init (false);
		// Cleared before each batch because Dictionary.Add throws on a key that is already
		// present.
		loadId.Clear ();
		//----------------------------------------------------
		// user_cards_listを取得
		Dictionary<string, string> postData = PostCreate.PostUserCommon (user_id, uuid);
		// The returned id is the only handle to this response, so it is stored under its enum key
		// straight away.
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_CARD_LIST, postData, null);
		loadId.Add ((int)loadApi.user_cards_list, id);

		//----------------------------------------------------
		// main_mission_list
		postData = PostCreate.PostMissionList (user_id, uuid, PostCreate.MissionListType.Main);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.MISSION_LIST, postData, null);
		loadId.Add ((int)loadApi.main_mission_list, id);
		//----------------------------------------------------
		// character_mission_list
		postData = PostCreate.PostMissionList (user_id, uuid, PostCreate.MissionListType.Character);
		id = APIManager.Instance.CallStack (APIDefine.API_IDS.MISSION_LIST, postData, null);
		loadId.Add ((int)loadApi.character_mission_list, id);
		//----------------------------------------------------
		// event_mission_list
		postData = PostCreate.PostMissionList (user_id, uuid, PostCreate.MissionListType.Event);
		id = APIManager.Instance.CallStack (APIDefine.API_IDS.MISSION_LIST, postData, null);
		loadId.Add ((int)loadApi.event_mission_list, id);

		APIManager.Instance.CallRun (null,true);
		// Polls once per frame until the batch reports it is finished.
		while (!APIManager.Instance.isFinish()) {
            yield return null;
        }
		
		err = 0;
        // Responses are checked in queue order, so when several fail, err holds the first failure.
        int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.user_cards_list]);
        if(api_err == 0)
        {
			Dictionary<string, object> data = APIManager.Instance.getData (loadId[(int)loadApi.user_cards_list]);
            var list = (List<object>)data["card_info_list"];
            // The card count is the length of card_info_list, which must be a List<object>.
            user_card_value = list.Count;
            UserStatusManager.Instance.UserStatusModel.now_card_number = user_card_value;
        } else
		{
            // Error exit, repeated for every request: mark loading done, keep the code, notify the
            // caller and stop. The second batch is then never sent.
            load_flg = true;
            err = api_err;
            if (callback != null) callback();
			yield break;
        }

		api_err = APIManager.Instance.isErr (loadId [(int)loadApi.main_mission_list]);
		if (api_err == 0) {
			Dictionary<string,object> data = APIManager.Instance.getData (loadId[(int)loadApi.main_mission_list]);
            MainMissionListInit (data);
        } else {
			load_flg = true;
			err = api_err;
			if (callback != null) callback();
			yield break;
		}
		api_err = APIManager.Instance.isErr (loadId [(int)loadApi.character_mission_list]);
		if (api_err == 0) {
			Dictionary<string, object>  data = APIManager.Instance.getData (loadId [(int)loadApi.character_mission_list]);
            CharacterMissionListInit (data);
		} else {
			load_flg = true;
			err = api_err;
			if (callback != null) callback();
			yield break;
		}

		api_err = APIManager.Instance.isErr (loadId [(int)loadApi.event_mission_list]);
		if (api_err == 0) {
			Dictionary<string, object> data = APIManager.Instance.getData (loadId [(int)loadApi.event_mission_list]);
            // One event response feeds four categories; see EventMissionListInit.
            EventMissionListInit (data);
		} else {
			load_flg = true;
			err = api_err;
			if (callback != null) callback();
			yield break;
		}

		//----------------------------------------------------
		APIManager.Instance.init (false);
		// The second batch reuses loadId under new enum keys after clearing it.
		loadId.Clear ();
        // user_main_mission_list
		postData = PostCreate.PostUserMissionList(user_id, uuid, PostCreate.MissionType.Main);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_MISSION_LIST, postData, null);
		loadId.Add ((int)loadApi.user_main_mission_list, id);

        //キャラミッションの取得
        postData = PostCreate.PostUserMissionList(user_id, uuid, PostCreate.MissionType.Character);
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_MISSION_LIST, postData, null);
        loadId.Add((int)loadApi.user_character_mission_list, id);

		postData = PostCreate.PostUserMissionList(user_id, uuid, PostCreate.MissionType.Weekday);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_MISSION_LIST, postData, null);
		loadId.Add((int)loadApi.user_weekday_mission_list, id);

		// The Period mission type is the request whose result is stored as the time-limited list.
		postData = PostCreate.PostUserMissionList(user_id, uuid, PostCreate.MissionType.Period);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_MISSION_LIST, postData, null);
		loadId.Add((int)loadApi.user_time_limit_mission_list, id);

		postData = PostCreate.PostUserMissionList(user_id, uuid, PostCreate.MissionType.DropType);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_MISSION_LIST, postData, null);
		loadId.Add((int)loadApi.user_event_drop_mission_list, id);

		postData = PostCreate.PostUserMissionList(user_id, uuid, PostCreate.MissionType.PointType);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_MISSION_LIST, postData, null);
		loadId.Add((int)loadApi.user_event_point_mission_list, id);

		APIManager.Instance.CallRun (null,true);
		while (!APIManager.Instance.isFinish()) {
			yield return null;
        }
		err = 0;
		api_err = APIManager.Instance.isErr (loadId [(int)loadApi.user_main_mission_list]);
		if (api_err == 0) {
			Dictionary<string, object> data = APIManager.Instance.getData (loadId [(int)loadApi.user_main_mission_list]);
            UserMainMissionInit (data);
		} else {
			load_flg = true;
			err = api_err;
			if (callback != null) callback();
			yield break;
		}

        //キャラミッションの初期化
		api_err = APIManager.Instance.isErr(loadId[(int)loadApi.user_character_mission_list]);
        if (api_err == 0)
        {
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.user_character_mission_list]);
            UserCharacterMissionInit(data);
        } else
		{
			load_flg = true;
			err = api_err;
			if (callback != null) callback();
			yield break;
        }

		api_err = APIManager.Instance.isErr (loadId [(int)loadApi.user_weekday_mission_list]);
		if (api_err == 0) {
			Dictionary<string, object> data = APIManager.Instance.getData (loadId [(int)loadApi.user_weekday_mission_list]);
			UserWeekdayMissionInit (data);
		} else {
			load_flg = true;
			err = api_err;
			if (callback != null) callback();
			yield break;
		}

		api_err = APIManager.Instance.isErr (loadId [(int)loadApi.user_time_limit_mission_list]);
		if (api_err == 0) {
			Dictionary<string, object> data = APIManager.Instance.getData (loadId [(int)loadApi.user_time_limit_mission_list]);
			UserTimeLimitMissionInit (data);
		} else {
			load_flg = true;
			err = api_err;
			if (callback != null) callback();
			yield break;
		}

		api_err = APIManager.Instance.isErr (loadId [(int)loadApi.user_event_drop_mission_list]);
		if (api_err == 0) {
			Dictionary<string, object> data = APIManager.Instance.getData (loadId [(int)loadApi.user_event_drop_mission_list]);
			UserEventDropMissionInit (data);
		} else {
			load_flg = true;
			err = api_err;
			if (callback != null) callback();
			yield break;
		}

		api_err = APIManager.Instance.isErr (loadId [(int)loadApi.user_event_point_mission_list]);
		if (api_err == 0) {
			Dictionary<string, object> data = APIManager.Instance.getData (loadId [(int)loadApi.user_event_point_mission_list]);
			UserEventPointMissionInit (data);
		} else {
			load_flg = true;
			err = api_err;
			if (callback != null) callback();
			yield break;
		}
		// Success exit: err is still 0 from the reset after the second batch.
		load_flg = true;
		if (callback != null) callback();
		yield break;
	}

    public void MainMissionListInit(Dictionary<string,object> data)
    {
		// カテゴリ毎
		QuestListModel _QuestModel = new QuestListModel();
		_QuestModel.category = "Main";
		_QuestModel.init (data);
		// SixQuest is set to 1 when the main list has six or more quests, and is never reset to 0
		// here.
		if (_QuestModel.quest_models.Count >= 6) {
			UserLoginManager.Instance.SixQuest = 1;
		}
		// Add throws if "Main" is already present. questListModels is not cleared in ApiRequest,
		// so each model instance can load only once; the scene creates a new one for every
		// request.
		questListModels.Add ("Main", _QuestModel);
	}

    public void CharacterMissionListInit(Dictionary<string,object> data)
    {
        QuestListModel _QuestModel = new QuestListModel();
        _QuestModel.category = "Character";
        _QuestModel.init(data);
        questListModels.Add("Character", _QuestModel);
    }

    /// <summary>
    /// The same response is parsed four times into lists that differ only in category, so each
    /// event category key gets its own QuestListModel.
    /// </summary>
    public void EventMissionListInit(Dictionary<string,object> data)
    {
        QuestListModel _QuestModel = new QuestListModel();
        _QuestModel.category = "Weekday";
        _QuestModel.init(data);
        questListModels.Add("Weekday", _QuestModel);

		_QuestModel = new QuestListModel ();
		_QuestModel.category = "TimeLimit";
		_QuestModel.init (data);
		questListModels.Add("TimeLimit", _QuestModel);

		_QuestModel = new QuestListModel ();
		_QuestModel.category = "EventDrop";
		_QuestModel.init (data);
		questListModels.Add("EventDrop", _QuestModel);

		_QuestModel = new QuestListModel ();
		_QuestModel.category = "EventPoint";
		_QuestModel.init (data);
		questListModels.Add("EventPoint", _QuestModel);
    }

    public void UserMainMissionInit(Dictionary<string,object> data)
    {
        UserMissionListModel listModel = new UserMissionListModel();
        // The progress list is read from the first key and each entry's group id from the second.
        // The other Init methods follow the same pattern.
        listModel.init(data, "user_main_mission_progresses", "main_mission_group_masters_id");
        userMissionModels.Add("Main", listModel);
    }

    public void UserCharacterMissionInit(Dictionary<string,object> data)
    {
        // The cast throws if the key is missing, while a null value skips the loop.
        var userCharacterMissionProgresses = (List<object>)data["user_character_mission_progresses"];
        if(userCharacterMissionProgresses != null)
        {
            foreach (var vale in userCharacterMissionProgresses)
            {
                var progress = (Dictionary<string, object>)vale;
                // Empty entries are dropped, so "3,,7" gives ids 3 and 7. A non-numeric entry
                // makes Convert.ToInt32 throw FormatException.
                string[] mision_array = progress["mission_information_csv"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var item in mision_array)
                {
                    charMissionClearId.Add(Convert.ToInt32(item));
                }
            }
        }
    }

    public void UserWeekdayMissionInit(Dictionary<string,object> data)
    {
        UserMissionListModel listModel = new UserMissionListModel();
        listModel.init(data, "user_weekday_mission_progresses", "weekday_mission_group_masters_id");
        userMissionModels.Add("Weekday", listModel);
    }

	public void UserTimeLimitMissionInit(Dictionary<string,object> data)
	{
		UserMissionListModel listModel = new UserMissionListModel();
		// The server key here is "time_limited", while the dictionary key is "TimeLimit".
		listModel.init(data, "user_time_limited_mission_progresses", "time_limited_mission_group_masters_id");
		userMissionModels.Add("TimeLimit", listModel);
	}

	public void UserEventDropMissionInit(Dictionary<string,object> data)
	{
		UserMissionListModel listModel = new UserMissionListModel();
		listModel.init(data, "user_event_drop_mission_progresses", "event_drop_mission_group_masters_id");
		userMissionModels.Add("EventDrop", listModel);
	}

	public void UserEventPointMissionInit(Dictionary<string,object> data)
	{
		UserMissionListModel listModel = new UserMissionListModel();
		listModel.init(data, "user_event_point_mission_progresses", "event_point_mission_group_masters_id");
		userMissionModels.Add("EventPoint", listModel);
	}
}
