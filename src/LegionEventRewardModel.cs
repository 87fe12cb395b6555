/*
 * Parses the legion event reward list response. RewardData is one item grant. RankingRewardData
 * groups the grants for the rank range lower to upper. PersonalRewardData groups the grants
 * unlocked at need_point, with an achieved_flag. LegionEventRewardModel.ApiRequest fetches
 * EV_LEGION_REWARD_LIST for legion_event_id as a coroutine, and init builds both tier lists from
 * the reply for the reward controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RewardData {
	public int item_type_masters_id;
	public int masters_id;
	public int quantity;
	public int card_level;
	public int card_skill_level;

	public RewardData() {
	}

	/// <summary>
	/// Every key must be present. Values go through Convert.ToInt32, which accepts any boxed
	/// numeric type that fits an int.
	/// </summary>
	public void init(Dictionary<string, object> data) {
		item_type_masters_id = System.Convert.ToInt32(data ["item_type_masters_id"]);
		masters_id = System.Convert.ToInt32(data ["masters_id"]);
		quantity = System.Convert.ToInt32(data ["quantity"]);
		card_level = System.Convert.ToInt32(data ["card_level"]);
		card_skill_level = System.Convert.ToInt32(data ["card_skill_level"]);
	}
}

public class RankingRewardData {
	public int lower;
	public int upper;
	public RewardData[] reward_list;

	public RankingRewardData() {
	}

	public void init(Dictionary<string, object> data) {
		lower = System.Convert.ToInt32 (data ["lower"]);
		upper = System.Convert.ToInt32 (data ["upper"]);

		List<object> array_data = (List<object>)data["reward_list"];
		reward_list = new RewardData[array_data.Count];

		// An empty reward_list gives a zero-length array, which the controller's loops simply
		// skip.
		for(int i = 0; i < reward_list.Length; ++i) {
			reward_list[i] = new RewardData();
			reward_list[i].init((Dictionary<string, object>)array_data[i]);
		}
	}
}

public class PersonalRewardData {
	public int need_point;
	/// <summary>
	/// Kept as an int flag and passed unchanged into each row model built from this tier.
	/// </summary>
	public int achieved_flag;
	public RewardData[] reward_list;

	public PersonalRewardData() {
	}

	public void init(Dictionary<string, object> data) {
		need_point = System.Convert.ToInt32 (data ["need_point"]);
		achieved_flag = System.Convert.ToInt32 (data ["achieved_flag"]);

		List<object> array_data = (List<object>)data["reward_list"];
		reward_list = new RewardData[array_data.Count];

		for(int i = 0; i < reward_list.Length; ++i) {
			reward_list[i] = new RewardData();
			reward_list[i].init((Dictionary<string, object>)array_data[i]);
		}
	}
}

public class LegionEventRewardModel : Model {
	public int										legion_event_id;

	public int										now_point;

	public int 										rank;

	public List<RankingRewardData>					ranking_reward_list;

	public List<PersonalRewardData>					personal_reward_list;

	#region API

	/// <summary>
	/// Holds the request id for each loadApi key. It is cleared at the start of each request so the
	/// same key can be added again.
	/// </summary>
	Dictionary<int, int> loadId								= new Dictionary<int, int>();

	enum loadApi {
		get_reward_list
	};

	public LegionEventRewardModel() {

	}

	public LegionEventRewardModel(LegionEventTopModel origin): base(origin)
	{
		if(origin == null) {
			return;
		}
	}

	public override IEnumerator ApiRequest(System.Action callback = null) {
		load_flg = false;
		
		int id = -1;
		
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;
		
		QuavoVio.APIManager.Instance.init(false);
		loadId.Clear();
		
		// The event id is sent with the same post builder the detail model uses.
		Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostEventTeamMasters(user_id, uuid, legion_event_id);
		id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EV_LEGION_REWARD_LIST, postData);
		loadId.Add( (int)loadApi.get_reward_list, id);
		
		QuavoVio.APIManager.Instance.CallRun(null, true, true);
		// Yields one frame per poll, so this method must be started as a coroutine.
		while( QuavoVio.APIManager.Instance.isFinish() == false ) {
			yield return null; 
		}
		
		err = QuavoVio.APIDefine.API_ERR_NONE;
		{
			// err判定
			int api_err = QuavoVio.APIManager.Instance.isErr(loadId[ (int)loadApi.get_reward_list]);
			if (api_err == QuavoVio.APIDefine.API_ERR_NONE) {
				Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[ (int)loadApi.get_reward_list]);
				this.init(data);
			} else {
				// On error, load_flg is set, err holds the API code and the callback runs before
				// stopping. The lists from any earlier load stay in place.
				load_flg = true;
				err = api_err;
				if(callback != null) callback();
				yield break;
			}
		}
		
		load_flg = true;
		if(callback != null) callback();
	}
		

	/// <summary>
	/// Builds new lists on each call, replacing earlier results rather than appending to them. Both
	/// lists keep the server order, which the controller uses to assign the Gold, Silver and Copper
	/// fonts.
	/// </summary>
	public override void init(Dictionary<string, object> data) {
		now_point = System.Convert.ToInt32 (data ["now_point"]);

		List<object> raking_list = (List<object>)data ["ranking_reward_list"];
		this.ranking_reward_list = new List<RankingRewardData>();
		for (int i = 0; i < raking_list.Count; i++) {
			RankingRewardData rankingRewardData = new RankingRewardData();
			rankingRewardData.init((Dictionary<string, object>)raking_list[i]);
			this.ranking_reward_list.Add(rankingRewardData);
		}

		List<object> personal_list = (List<object>)data["personal_reward_list"];
		this.personal_reward_list = new List<PersonalRewardData>();
		for (int i = 0; i < personal_list.Count; i++) {
			PersonalRewardData personalRewardData = new PersonalRewardData();
			personalRewardData.init((Dictionary<string, object>)personal_list[i]);
			this.personal_reward_list.Add(personalRewardData);
		}
	}

	#endregion
}
