/*
 * Fetches the player's scenario album from the server and shapes it into what the scenario list
 * screens display. ApiRequest runs a single call, and on success init builds three collections:
 * the album keyed by scenario id, the main mission groups plus a fixed tutorial group, and
 * character mission groups merged per character. Nested classes parse each JSON dictionary into
 * typed fields through Convert.ToInt32 and string casts, so a missing key throws. init only
 * appends, so it expects a fresh instance. ApiRequest reports completion through load_flg, err and
 * the optional callback.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuavoVio;
using AW_API_PostCreate;
using AW_MasterManager;

public class ScenarioSelectionModel : Model
{
	/// <summary>
	/// Maps a scenario id to the album entry it came from; one entry can sit under both its opening
	/// and its ending id.
	/// </summary>
	public Dictionary<int, UserAlbumScenarioInfoListData> user_album_scenario_info_list = new Dictionary<int, UserAlbumScenarioInfoListData>();
	public List<MainMissionGroupList> main_mission_group_list = new List<MainMissionGroupList>();
	public List<CharacterMissionGroupList> character_mission_group_list = new List<CharacterMissionGroupList>();

	/// <summary>
	/// Maps each loadApi value to the request handle returned by APIManager.CallStack.
	/// </summary>
	Dictionary<int, int> loadId = new Dictionary<int, int>();

	private enum loadApi
	{
		scenario_list,
	}

	public override void init(Dictionary<string, object> data)
	{
		// 一度開いたノベルのリスト
		List<object> openedNovelList = data["user_scenario_album_info_list"] as List<object>;
		// Without a list, the album stays empty, including the tutorial seeds below.
		if (openedNovelList != null)
		{
			// チュートリアル1-3は必ず表示したいので、{ -1, 1, 0 }, { -1, 2, 0 }, { -1, 3, 0 }を可視とする
			var d = new UserAlbumScenarioInfoListData();
			d.scenario_type_masters_id = -1;
			d.opening_scenario_masters_id = 1;
			d.opening_scenario_new_flag = 0;
			user_album_scenario_info_list.Add(d.opening_scenario_masters_id, d);
			d = new UserAlbumScenarioInfoListData();
			d.scenario_type_masters_id = -1;
			d.opening_scenario_masters_id = 2;
			d.opening_scenario_new_flag = 0;
			user_album_scenario_info_list.Add(d.opening_scenario_masters_id, d);
			d = new UserAlbumScenarioInfoListData();
			d.scenario_type_masters_id = -1;
			d.opening_scenario_masters_id = 3;
			d.opening_scenario_new_flag = 0;
			user_album_scenario_info_list.Add(d.opening_scenario_masters_id, d);

			foreach (var openedNovel in openedNovelList)
			{
				var scenario = new UserAlbumScenarioInfoListData();
				scenario.init(openedNovel as Dictionary<string, object>);
				// The first entry for an id wins. Example: entries {opening 10, ending 11} then
				// {opening 11, ending 12} leave 10 and 11 pointing to the first and 12 to the
				// second. An ending id of 0 is also stored, under key 0, which ScenarioListView
				// never looks up.
				if (!user_album_scenario_info_list.ContainsKey(scenario.opening_scenario_masters_id))
				{
					user_album_scenario_info_list.Add(scenario.opening_scenario_masters_id, scenario);
				}
				if (!user_album_scenario_info_list.ContainsKey(scenario.ending_scenario_masters_id))
				{
					user_album_scenario_info_list.Add(scenario.ending_scenario_masters_id, scenario);
				}
			}
		}

		// Cast directly, so a non-list value throws here, while the album above uses as and is
		// skipped.
		var main_quest_mission_list = (List<object>)data["main_mission_group_list"];

		// チュートリアルは固定で追加
		var tutorail_mission_group = new MainMissionGroupList();
		tutorail_mission_group.group_name = "チュートリアル";
		var main1 = new MainMissionData();
		main1.name = "チュートリアル1";
		main1.type = -1;
		main1.opening_scenario_masters_id = 1;
		tutorail_mission_group.mission_list.Add(main1);
		var main2 = new MainMissionData();
		main2.name = "チュートリアル2";
		main2.type = -1;
		main2.opening_scenario_masters_id = 2;
		tutorail_mission_group.mission_list.Add(main2);
		var main3 = new MainMissionData();
		main3.name = "チュートリアル3";
		main3.type = -1;
		main3.opening_scenario_masters_id = 3;
		tutorail_mission_group.mission_list.Add(main3);
		main_mission_group_list.Add(tutorail_mission_group);

		// APIのもの
		foreach (var item in main_quest_mission_list)
		{
			var a = new MainMissionGroupList();
			a.init(item as Dictionary<string, object>);
			main_mission_group_list.Add(a);
		}
		// The tutorial is added before the reverse, so it ends last and API order flips: API [A,
		// B] gives [Tutorial, A, B], then [B, A, Tutorial].
		main_mission_group_list.Reverse();

		var character_mission_group_list_work = (List<object>)data["character_mission_group_list"];
		var cmg = new List<CharacterMissionGroupList>();
		foreach (var item in character_mission_group_list_work)
		{
			var a = new CharacterMissionGroupList();
			a.init(item as Dictionary<string, object>);
			cmg.Add(a);
		}

		// キャラクタークエストのキャラ毎のリスト作成
		foreach (var cm_group in cmg.GroupBy(x => CardPaths.CharacterMissionName(x.card_masters_id)))
		{
			var list = new CharacterMissionGroupList();
			foreach (var item in cm_group)
			{
				// Overwritten for every item, so the merged group takes its id and name from the
				// last one.
				list.card_masters_id = item.card_masters_id;
				list.character_name = item.character_name;

				foreach (var v in item.mission_list)
				{
					var cm = v;
					// Missions are deduplicated by id with the first copy kept, so a mission
					// present in two source groups is listed once.
					var c = list.mission_list.FirstOrDefault(x => x.id == cm.id);
					if (c == null)
					{
						list.mission_list.Add(cm);
					}
				}
			}
			this.character_mission_group_list.Add(list);
		}
	}

	public override IEnumerator ApiRequest(System.Action callback = null)
	{
		// load_flg stays false while the request runs and is set true on both outcomes before the
		// callback.
		load_flg = false;

		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;

		// The manager is reset and loadId is cleared before stacking, so handles come only from
		// this request.
		APIManager.Instance.init();
		loadId.Clear();
		Dictionary<string, string> postData = PostCreate.PostUserCommon(user_id, uuid);

		id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_ALBUM_ADV_LIST, postData);
		loadId.Add((int)loadApi.scenario_list, id);

		APIManager.Instance.CallRun();
		// Polled once per frame until the stacked call finishes.
		while (!APIManager.Instance.isFinish())
		{
			yield return null;
		}

		// err is reset, then set to the nonzero API error code on failure, and in that case the
		// collections are left unfilled.
		err = 0;
		int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.scenario_list]);
		if (api_err == 0)
		{
			var res_json = APIManager.Instance.getJson(loadId[(int)loadApi.scenario_list]);
			int print_index = res_json.IndexOf("character_mission_group_list");
			UnityEngine.Debug.Log(res_json.Substring(print_index));

			Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.scenario_list]);
			this.init(data);
		}
		else
		{
			load_flg = true;
			err = api_err;
			if (callback != null)
			{
				callback();
			}
			yield break;
		}

		load_flg = true;
		if (callback != null)
		{
			callback();
		}
	}

	public class MissionGroupListBase : Model
	{
		public int type; // 0:メイン 1:キャラクター 2:イベント
	}

	/// <summary>
	/// One album record; ScenarioListView compares the new flags with 1.
	/// </summary>
	public class UserAlbumScenarioInfoListData
	{
		public int scenario_type_masters_id;
		public int opening_scenario_masters_id;
		public int ending_scenario_masters_id;
		public int opening_scenario_new_flag;
		public int ending_scenario_new_flag;

		public void init(Dictionary<string, object> data)
		{
			scenario_type_masters_id = System.Convert.ToInt32(data["scenario_type_masters_id"]);
			opening_scenario_masters_id = System.Convert.ToInt32(data["opening_scenario_masters_id"]);
			ending_scenario_masters_id = System.Convert.ToInt32(data["ending_scenario_masters_id"]);
			opening_scenario_new_flag = System.Convert.ToInt32(data["opening_scenario_new_flag"]);
			ending_scenario_new_flag = System.Convert.ToInt32(data["ending_scenario_new_flag"]);
		}
	}

	public class MissionDataBase : Model
	{
		public int type; // 0:メイン 1:キャラクター 2:イベント
		public int id;
		public string name;
		public int difficulty;
		public int within_number;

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

		public new bool is_new;
	}

	public class MainMissionData : MissionDataBase
	{
		public int main_mission_group_masters_id;

		public string open_datetime;


		/// <summary>
		/// Overrides the base init and sets type to 0 whatever the data says. is_new always starts
		/// false, and open_datetime stays the raw string.
		/// </summary>
		public override void init(Dictionary<string, object> data)
		{
			this.type = 0;

			this.id = System.Convert.ToInt32(data["id"]);
			this.main_mission_group_masters_id = System.Convert.ToInt32(data["main_mission_group_masters_id"]);
			this.within_number = System.Convert.ToInt32(data["within_number"]);
			this.name = (string)data["name"];
			this.difficulty = System.Convert.ToInt32(data["difficulty"]);
			this.stage_masters_id = System.Convert.ToInt32(data["stage_masters_id"]);
			this.wave_total_number = System.Convert.ToInt32(data["wave_total_number"]);
			this.spend_stamina = System.Convert.ToInt32(data["spend_stamina"]);
			this.first_clear_reward_masters_group_id = System.Convert.ToInt32(data["first_clear_reward_masters_group_id"]);
			this.task_masters_group_id = System.Convert.ToInt32(data["task_masters_group_id"]);
			this.grant_exp = System.Convert.ToInt32(data["grant_exp"]);
			this.grant_friendship_point = System.Convert.ToInt32(data["grant_friendship_point"]);
			this.opening_scenario_masters_id = System.Convert.ToInt32(data["opening_scenario_masters_id"]);
			this.ending_scenario_masters_id = System.Convert.ToInt32(data["ending_scenario_masters_id"]);
			this.enemy_appearance_masters_group_id = System.Convert.ToInt32(data["enemy_appearance_masters_group_id"]);
			this.attribute_masters_id = System.Convert.ToInt32(data["attribute_masters_id"]);
			this.open_datetime = (string)data["open_datetime"];
			this.is_new = false;
		}

	}

	public class MainMissionGroupList : MissionGroupListBase
	{
		public string group_name;
		public List<MainMissionData> mission_list = new List<MainMissionData>();

		public void init(Dictionary<string, object> data)
		{
			this.type = 0;
			this.group_name = (string)data["group_name"];
			var m = (List<object>)data["mission_list"];
			foreach (var item in m)
			{
				var a = new MainMissionData();
				a.init(item as Dictionary<string, object>);
				this.mission_list.Add(a);
			}
			// Orders missions by within_number ascending, so 3, 1, 2 become 1, 2, 3. List.Sort is
			// not stable, so equal numbers may swap.
			this.mission_list.Sort((a, b) => { return a.within_number - b.within_number; });
		}
	}

	public class CharacterMissionData	: MissionDataBase
	{
		// type が１(キャラクター)なもの用 
		public int card_masters_id;
		public int release_friendship_point;
		

		/// <summary>
		/// Sets type to 1 and reads the card id and friendship threshold on top of the shared
		/// mission fields.
		/// </summary>
		public void init(Dictionary<string, object> data)
		{
			this.type = 1;

			this.id = System.Convert.ToInt32(data["id"]);
			this.card_masters_id = System.Convert.ToInt32(data["card_masters_id"]);
			this.within_number = System.Convert.ToInt32(data["within_number"]);
			this.release_friendship_point = System.Convert.ToInt32(data["release_friendship_point"]);
			this.name = (string)data["name"];
			this.difficulty = System.Convert.ToInt32(data["difficulty"]);
			this.stage_masters_id = System.Convert.ToInt32(data["stage_masters_id"]);
			this.wave_total_number = System.Convert.ToInt32(data["wave_total_number"]);
			this.spend_stamina = System.Convert.ToInt32(data["spend_stamina"]);
			this.first_clear_reward_masters_group_id = System.Convert.ToInt32(data["first_clear_reward_masters_group_id"]);
			this.task_masters_group_id = System.Convert.ToInt32(data["task_masters_group_id"]);
			this.grant_exp = System.Convert.ToInt32(data["grant_exp"]);
			this.grant_friendship_point = System.Convert.ToInt32(data["grant_friendship_point"]);
			this.opening_scenario_masters_id = System.Convert.ToInt32(data["opening_scenario_masters_id"]);
			this.ending_scenario_masters_id = System.Convert.ToInt32(data["ending_scenario_masters_id"]);
			this.enemy_appearance_masters_group_id = System.Convert.ToInt32(data["enemy_appearance_masters_group_id"]);
			this.attribute_masters_id = System.Convert.ToInt32(data["attribute_masters_id"]);
		}
	}

	public class CharacterMissionGroupList : MissionGroupListBase
	{
		// type が１(キャラクター)なもの用
		public string character_name;
		public int card_masters_id;

		public List<CharacterMissionData> mission_list = new List<CharacterMissionData>();

		public void init(Dictionary<string, object> data)
		{
			// Null data leaves the group empty, with type 0 and card_masters_id 0.
			if (data == null)
				return;

			this.type = 1;
			this.character_name = (string)data["character_name"];
			var m = (List<object>)data["mission_list"];
			int _card_master_id = -1;
			foreach (var item in m)
			{
				var a = new CharacterMissionData();
				a.init(item as Dictionary<string, object>);
				// Only the last mission's card id survives the loop.
				_card_master_id = a.card_masters_id;
				this.mission_list.Add(a);
			}
			
			if(_card_master_id!=-1)
			{
				// The group's card_masters_id holds the character value from the card master for
				// that last card, not the card id itself; an empty mission list gives 0.
				card_masters_id = MasterManager.Instanse.CardMaster[_card_master_id].character;
			}
			else
			{
				card_masters_id = 0;
			}			
		}
	}
}
