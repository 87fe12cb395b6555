/*
 * Fetches and parses the point event's ranking reward list. ApiRequest queues one APIManager
 * request for event_id and checks it each frame until it finishes. On success it passes the
 * response dictionary to init, which reads the player's rank_num and builds one
 * PointEventRankingRewardModel per entry; each entry parses its own reward block into a nested
 * RewardData. On failure the API error code is kept in err instead. load_flg is false while the
 * request runs and true afterwards, and the callback runs in both outcomes.
 */
using System.Collections;
using System.Collections.Generic;
using QuavoVio;
using AW_API_PostCreate;
using System;

//Network用のモデル
//ランキング報酬一覧
public class PointEventRankingRewardListModel : Model
{
	public List<PointEventRankingRewardModel> Items { get; protected set; }
	public int event_id;
	public int rank_num;

	/// <summary>
	/// Key under which the queued request's APIManager id is stored in loadId, so the result can be
	/// found after the call finishes.
	/// </summary>
	enum loadApi { point_event_ranking_reward = 0 };

	private Dictionary<int, int> loadId = new Dictionary<int, int>();


	public PointEventRankingRewardListModel(){
	}

	public PointEventRankingRewardListModel(PointEventRankingRewardListModel origin) : base(origin){
		if(origin == null) return;
		event_id = origin.event_id;
		rank_num = origin.rank_num;
		// Copies the list itself, not its entries, so both models share the same
		// PointEventRankingRewardModel objects.
		Items = new List<PointEventRankingRewardModel>(origin.Items);
	}

	public PointEventRankingRewardListModel(List<PointEventRankingRewardModel> items){
		Items = items;
	}

	//API通信
	public override IEnumerator ApiRequest(Action callback = null)
	{
		load_flg = false;

		int id = -1;
		var user_id = UserLoginManager.Instance.UserId;
		var uuid = UserLoginManager.Instance.UUid;

		// loadId is cleared before queuing, so a repeated call records only this request's id.
		APIManager.Instance.init();
		loadId.Clear();

		//イベントランキング報酬一覧
		var postData = PostCreate.PostEventPointMasters(user_id, uuid, event_id);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_POINT_RANKING_REWARD_LIST, postData);
		loadId.Add((int)loadApi.point_event_ranking_reward, id);
		APIManager.Instance.CallRun();


		while(!APIManager.Instance.isFinish()) yield return null;

		err = 0;
		// Zero from isErr means success. Any other value is stored in err and init is skipped,
		// which leaves Items as they were.
		int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.point_event_ranking_reward]);
		if(api_err==0){
			var data = APIManager.Instance.getData(loadId[(int)loadApi.point_event_ranking_reward]);
			init(data);
		}else{
			load_flg = true;
			err = api_err;
		}

		load_flg = true;
		if(callback != null) callback();

	}

	//Dictionaryの解析
	//APIManagerのgetData()が返す形式で入ってくる前提で実装しているので、
	//別途DictionaryのKeyととの対応を行うこと
	public override void init(Dictionary<string, object> data){		
		//ポストに入っている情報
		rank_num = Convert.ToInt32(data["rank_num"]);
		List<object> rankingRewards = (List<object>)data["ranking_rewards"];

		// Existing Items are kept, and the parsed entries are appended after them.
		if(Items == null) Items = new List<PointEventRankingRewardModel>();
		for(int i=0;i<rankingRewards.Count; i++){
			var model = new PointEventRankingRewardModel();
			model.init((Dictionary<string, object>)rankingRewards[i]);
			Items.Add(model);
		}
	}
}


//ランキング報酬モデル
public class PointEventRankingRewardModel : Model
{
	public int rank_num_upper;
	public int rank_num_lower;
	public int achieved_flag;
	public RewardData reward_data;
	
	public PointEventRankingRewardModel() {
	}

	public PointEventRankingRewardModel(PointEventRankingRewardModel origin) : base(origin) {
		if(origin == null) return;
		rank_num_upper = origin.rank_num_upper;
		rank_num_lower = origin.rank_num_lower;
		achieved_flag = origin.achieved_flag;
		reward_data = origin.reward_data;
	}

	//Dictionaryの解析
	//APIManagerのgetData()が返す形式で入ってくる前提で実装しているので、
	//別途DictionaryのKeyととの対応を行うこと
	public override void init(Dictionary<string, object> data){
		// A missing key throws KeyNotFoundException from the dictionary, and a null value converts
		// to 0.
		rank_num_upper = Convert.ToInt32(data["rank_num_upper"]);
		rank_num_lower = Convert.ToInt32(data["rank_num_lower"]);
		achieved_flag = Convert.ToInt32(data["achieved_flag"]);
		reward_data = new RewardData();	
		reward_data.init((Dictionary<string, object>)data["reward"]);
    }
	
	public class RewardData{
		public int item_type_masters_id;
		public int masters_id;
		public int quantity;
		public int card_level;
		public int card_skill_level;
		//Dictionaryの解析
		//APIManagerのgetData()が返す形式で入ってくる前提で実装しているので、
		//別途DictionaryのKeyととの対応を行うこと
		public void init(Dictionary<string, object> data){
			item_type_masters_id = Convert.ToInt32(data["item_type_masters_id"]);
			masters_id = Convert.ToInt32(data["masters_id"]);
			quantity = Convert.ToInt32(data["quantity"]);
			card_level = Convert.ToInt32(data["card_level"]);
			card_skill_level = Convert.ToInt32(data["card_skill_level"]);
		}
	}

}
