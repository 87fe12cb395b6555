/*
 * Fetches and parses the point event's reach rewards, each of which needs need_point points.
 * ApiRequest queues one APIManager request for event_id and checks it each frame until it
 * finishes. On success it passes the response to init; on failure it keeps the error code in err.
 * init reads the player's event_point and builds one PointEventReachRewardModel per entry, each
 * with its own RewardData. load_flg is false while loading and true afterwards, and the callback
 * runs in both outcomes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuavoVio;
using AW_API_PostCreate;
using System;

//Network用のモデル
//到達報酬リスト
public class PointEventReachRewardListModel : Model
{

	public PointEventReachRewardModel[] items { get; protected set; }
	public int event_id;
	public int event_point;
	
	enum loadApi { point_event_point_rewards = 0 };
	
	private Dictionary<int, int> loadId = new Dictionary<int, int>();
	
	public PointEventReachRewardListModel(){
	}
	
	public PointEventReachRewardListModel(PointEventReachRewardListModel origin) : base(origin){
		if(origin == null) return;
		event_id = origin.event_id;
		event_point = origin.event_point;
		// Each entry is copied through its own copy constructor, but the copies still share the
		// original RewardData objects.
		items = origin.items.Select(x => new PointEventReachRewardModel(x)).ToArray();
	}
	
	public PointEventReachRewardListModel(PointEventReachRewardModel[] items){
		this.items = items;
	}

	//API通信
	public override IEnumerator ApiRequest(Action callback = null)
	{
		load_flg = false;

		int id = -1;
		var user_id = UserLoginManager.Instance.UserId;
		var uuid = UserLoginManager.Instance.UUid;

		// loadId is cleared before queuing, so the lookup below finds only this request's id.
		APIManager.Instance.init();
		loadId.Clear();
		
		//イベント到達報酬一覧
		var postData = PostCreate.PostEventPointMasters(user_id, uuid, event_id);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_POINT_ARRIVE_REWARD_LIST, postData);
		loadId.Add((int)loadApi.point_event_point_rewards, id);
		APIManager.Instance.CallRun();
		
		
		while(!APIManager.Instance.isFinish()) yield return null;
		
		err = 0;
		// Zero means success. Otherwise init is skipped and items keep their previous value.
		int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.point_event_point_rewards]);
		if(api_err==0){
			var data = APIManager.Instance.getData(loadId[(int)loadApi.point_event_point_rewards]);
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
		event_point = Convert.ToInt32(data["event_point"]);
		List<object> pointRewards = (List<object>)data["point_rewards"];
		                              // items is replaced by a new array sized to the response, so
		                              // earlier entries are dropped rather than appended to.
		                              items = new PointEventReachRewardModel[pointRewards.Count];
                                      for(int i=0;i<items.Length;i++) {
                                        items[i] = new PointEventReachRewardModel();
                                        items[i].init((Dictionary<string, object>)pointRewards[i]);
          }
	}

}


//到達報酬モデル
public class PointEventReachRewardModel : Model
{
	
	public int need_point;
	public int achieved_flag;
	public RewardData reward_data;	
	
	public PointEventReachRewardModel() {
	}
	
	public PointEventReachRewardModel(PointEventReachRewardModel origin) : base(origin) {
		if(origin == null) return;
		need_point = origin.need_point;
		achieved_flag = origin.achieved_flag;
		reward_data = origin.reward_data;
	}
	
	//Dictionaryの解析
	//APIManagerのgetData()が返す形式で入ってくる前提で実装しているので、
	//別途DictionaryのKeyととの対応を行うこと
	public override void init(Dictionary<string, object> data){
		// A missing key throws KeyNotFoundException, and a null value converts to 0.
		need_point = Convert.ToInt32(data["need_point"]);
		// PointEventReachRewardView shows its achieved marker only when this is exactly 1.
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
