/*
 * Loads and holds what the album card detail screen needs. ApiRequest sends the card-detail and
 * character-mission-list requests in one batch, waits, and parses the results into card_info,
 * mission_list, mission_manager_data and charMissionClearId. Card detail is parsed first. An error
 * in either response sets err and load_flg and calls the callback early, without reading the rest.
 * IndexTempFunc and IndexClearFunc are optional actions the controller runs when confirming a
 * scenario or going back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using QuavoVio;
using static QuavoVio.APIDefine;
using AW_API_PostCreate;

public class AlbumCardDetailsModel : Model
{
	public int	card_masters_id;

	public CardInfo card_info;
	public List<MissionList> mission_list;
	public Dictionary<int, UserCharacterMissionManagerData> mission_manager_data;

	public System.Action IndexTempFunc;
	public System.Action IndexClearFunc;

    //! Api通信時にキーとしてつかうIdをいれておく
    Dictionary<int, int> loadId = new Dictionary<int, int>();

    /// <summary>
    /// Set of cleared mission ids, with each id used as both key and value; the controller looks up
    /// mission_list ids here to decide whether a tag can be played.
    /// </summary>
    public Dictionary<int, int> charMissionClearId = new Dictionary<int, int>();

    public override System.Collections.IEnumerator ApiRequest(Action callback = null)
    {
        load_flg = false; // データ取得完了フラグ
        int id = -1; // api通信で使用

        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        // API共通部分
        APIManager.Instance.init(false);
       	// api_id初期化
		loadId.Clear();

        // （ album カード詳細 ）
    	Dictionary<string, string> postData = PostCreate.PostAlbumCardDetail(user_id, uuid, this.card_masters_id);
        // API処理設定
        id = APIManager.Instance.CallStack(API_IDS.USER_ALBUM_CARD_DETAIL, postData);
        // Keys 0 and 1 match the constants read after the batch finishes.
        loadId.Add(0, id); // カード詳細情報をロードIdにセット

		// （ ミッション一覧 ）
		postData = PostCreate.PostUserMissionList(user_id, uuid, PostCreate.MissionType.Character);
        // API処理設定
        id = APIManager.Instance.CallStack(API_IDS.USER_MISSION_LIST, postData);
        loadId.Add(1, id); // ミッション情報をロードIdにセット

        // Run前に全処理をStackしておく
        APIManager.Instance.CallRun(null, true, true);

        // Api通信が終わるまで待つ
        while (!APIManager.Instance.isFinish()) { yield return null; }

		// 使用したいモデルキー
		const int MODEL_KEY_AlBUM_CARD_DETAILS = 0;
		const int MODEL_KEY_USER_MISSION_LIST = 1;

		// The card-detail result is checked first; if it fails, the method returns without reading
		// the mission list.
		int api_err = APIManager.Instance.isErr(loadId[MODEL_KEY_AlBUM_CARD_DETAILS]);
		if (api_err == 0) {

			Dictionary<string, object> data = APIManager.Instance.getData(loadId[MODEL_KEY_AlBUM_CARD_DETAILS]);
			
			// カード情報
			this.card_info = new CardInfo();
			this.card_info.init((Dictionary<string, object>)data["card_info"]);

			// The card-detail response itself carries the mission list and the mission manager
			// entries.
			List<object> temp_mission_list = (List<object>)data["mission_list"];

			// クエスト情報
			this.mission_list = new List<MissionList>();

			foreach(object mission in temp_mission_list){
				MissionList tempMission = new MissionList();
				tempMission.init( (Dictionary<string, object>)mission );

				this.mission_list.Add(tempMission);
			}

			temp_mission_list = (List<object>)data["user_character_mission_managers"];

			// 領域作成
			this.mission_manager_data = new Dictionary<int, UserCharacterMissionManagerData>();

			foreach(object mission_manager in temp_mission_list){
				UserCharacterMissionManagerData tempMissionManager = new UserCharacterMissionManagerData();
				tempMissionManager.init( (Dictionary<string, object>)mission_manager );

				// Keyed by group id; Dictionary.Add throws if two entries share the same group id.
				this.mission_manager_data.Add(tempMissionManager.character_mission_group_masters_group_id, tempMissionManager);
			}
		} else {
			load_flg = true;
			err = api_err;
			if(callback != null)
				callback();

			yield break;
		}

		// The mission-list response only feeds the cleared-id set.
		api_err = APIManager.Instance.isErr(loadId[MODEL_KEY_USER_MISSION_LIST]);
		if (api_err == 0) {
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[MODEL_KEY_USER_MISSION_LIST]);

			// 取得クエスト
			this.UserCharacterMissionInit(data);

		} else {
			load_flg = true;
			err = api_err;
			if(callback != null)
				callback();

			yield break;
		}

        load_flg = true;

		if(callback != null)
			callback();
    }

    /// <summary>
    /// Splits each progress entry's mission_information_csv on commas with empty parts dropped, so
    /// "3,,5," gives 3 and 5, and adds each id to charMissionClearId. A null progress list leaves
    /// the set unchanged. An id already present makes Dictionary.Add throw, including one added by
    /// an earlier call, since the set is not cleared here.
    /// </summary>
    void UserCharacterMissionInit(Dictionary<string, object> data)
    {
        List<object> user_character_mission_progresses = (List<object>)data["user_character_mission_progresses"];

        if(user_character_mission_progresses != null)
        {
            foreach(object rTemp in user_character_mission_progresses)
            {
                Dictionary<string, object> dTemp = (Dictionary<string, object>)rTemp;

                string[] mission_information_csv = dTemp["mission_information_csv"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                
                foreach(string indextemp in mission_information_csv)
                {
                    this.charMissionClearId.Add(Convert.ToInt32(indextemp), Convert.ToInt32(indextemp));
                }                
            }
        }
    }

	/// <summary>
	/// Card fields read from card_info: ids go through Convert.ToInt32 and texts are cast directly
	/// to string.
	/// </summary>
	public class CardInfo {
		public int id;
		public int card_group_id;
		public string name_01;
		public string name_phonetic_01;
		public string name_02;
		public string name_phonetic_02;
		public string description_text;

		public void init(Dictionary<string, object> data) {
			this.id = Convert.ToInt32(data["id"]);
			this.card_group_id = Convert.ToInt32(data["card_group_id"]);
			this.name_01 = (string)data["name_01"];
			this.name_phonetic_01 = (string)data["name_phonetic_01"];
			this.name_02 = (string)data["name_02"];
			this.name_phonetic_02 = (string)data["name_phonetic_02"];
			this.description_text = (string)data["description_text"];
		}
	}

	/// <summary>
	/// One mission row from the card-detail response; the controller uses id, name and the two
	/// scenario master ids, where 0 means there is no scenario.
	/// </summary>
	public class MissionList {
		public int id;
		public int card_masters_id;
		public int within_number;
		public int release_friendship_point;
		public string name;
		public int difficulty;
		public int stage_masters_id;
		public int wave_total_number;
		public int time_limit_seconds;
		public int spend_stamina;
		public int first_clear_reward_masters_group_id;
		public int task_masters_group_id;
		public int grant_exp;
		public int grant_friendship_point;
		public int opening_scenario_masters_id;
		public int ending_scenario_masters_id;
		public int enemy_appearance_masters_group_id;
		public int attribute_masters_id;

		public void init(Dictionary<string, object> data) {
			this.id = Convert.ToInt32(data["id"]);
			this.card_masters_id = Convert.ToInt32(data["card_masters_id"]);
			this.within_number = Convert.ToInt32(data["within_number"]);
			this.release_friendship_point = Convert.ToInt32(data["release_friendship_point"]);
			this.name = (string)data["name"];
			this.difficulty = Convert.ToInt32(data["difficulty"]);
			this.stage_masters_id = Convert.ToInt32(data["stage_masters_id"]);
			this.wave_total_number = Convert.ToInt32(data["wave_total_number"]);
			this.spend_stamina = Convert.ToInt32(data["spend_stamina"]);
			this.first_clear_reward_masters_group_id = Convert.ToInt32(data["first_clear_reward_masters_group_id"]);
			this.grant_exp = Convert.ToInt32(data["grant_exp"]);
			this.grant_friendship_point = Convert.ToInt32(data["grant_friendship_point"]);
			this.opening_scenario_masters_id = Convert.ToInt32(data["opening_scenario_masters_id"]);
			this.ending_scenario_masters_id = Convert.ToInt32(data["ending_scenario_masters_id"]);
			this.enemy_appearance_masters_group_id = Convert.ToInt32(data["enemy_appearance_masters_group_id"]);
			this.attribute_masters_id = Convert.ToInt32(data["attribute_masters_id"]);
		}
    }

	/// <summary>
	/// Per-group friendship cap, stored in mission_manager_data under its group id.
	/// </summary>
	public class UserCharacterMissionManagerData {
		public int character_mission_group_masters_group_id;
		public int max_friendship_point;

		public void init(Dictionary<string, object> data) {
			this.character_mission_group_masters_group_id = Convert.ToInt32(data["character_mission_group_masters_group_id"]);
			this.max_friendship_point = Convert.ToInt32(data["max_friendship_point"]);
		}
	}

	/// <summary>
	/// Request kinds for ApiRequest; the method itself uses the literal keys 0 and 1.
	/// </summary>
	enum loadApi
	{
		alubum_details = 0,
		user_character_mission_list,
	}
}
