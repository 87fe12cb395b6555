/*
 * Loads the data for the legion battle opponent-select screen. ApiRequest is a coroutine that
 * picks one of two endpoints by legion_master_id and yields every frame until the shared
 * APIManager finishes. It then parses the reply with init, which reads a user list, or with
 * extra_init, which reads extra deck groups. Both paths fill legion_point, user_point and
 * my_legion, but only one of battle_user_list or extra_deck_group is rebuilt per request. load_flg
 * and err report the outcome, and the caller gets control back through the callback.
 */
using UnityEngine; 
using System.Collections;
using System.Collections.Generic;

public class LegionEventBattlePlayerSelectModel : Model {
	public int									legion_event_id;
	public int 									legion_master_id;
	public int									extra_legion_master_id;
	public string								target_legion_name;
	public string								target_legion_frame_name;
	public int 									legion_point;
	public int 									user_point;
	public LegionInfo 							my_legion;
	public int 									rank;
	public BattleUserData[]						battle_user_list;
	public LegionInfo							legion_info;
	public ExtraDeckGroup[]						extra_deck_group; 

	#region API

	/// <summary>
	/// Maps a loadApi key to the request id returned by CallStack; that id is later used to fetch
	/// the request's error code and data.
	/// </summary>
	Dictionary<int, int> loadId								= new Dictionary<int, int>();

	enum loadApi {
		battle_user_info,
	}
    
	public LegionEventBattlePlayerSelectModel(){

	}

	public LegionEventBattlePlayerSelectModel(LegionEventTopModel origin): base(origin){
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
		// Cleared before queuing because Dictionary.Add throws on a duplicate key, and both
		// branches add the same battle_user_info key on every request.
		loadId.Clear();

		Dictionary<string, string> postData;

		// A legion_master_id of -1 selects the extra deck path, which sends extra_legion_master_id
		// instead.
		if (legion_master_id != -1) {
			postData = AW_API_PostCreate.PostCreate.PostEventLegionSelect(user_id, uuid, legion_event_id, legion_master_id);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EV_LEGION_BATTLE_USER_LIST, postData);
			loadId.Add((int)loadApi.battle_user_info, id);
			
			QuavoVio.APIManager.Instance.CallRun(null, true, true);
			// Yields one frame per poll, so this method only works when started as a coroutine, as
			// the scene does with StartCoroutine.
			while (QuavoVio.APIManager.Instance.isFinish() == false) {
				yield return null;
			}

			err = QuavoVio.APIDefine.API_ERR_NONE;
			{
				// err判定
				int api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.battle_user_info]);
				if (api_err == QuavoVio.APIDefine.API_ERR_NONE) {
					Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.battle_user_info]);
					init(data);
				} else {
					// On failure load_flg is still set to true so anything waiting stops, err
					// carries the API code, and the callback runs before the coroutine ends
					// without parsing anything.
					load_flg = true;
					err = api_err;
                    if (callback != null) callback();
					yield break;
				}
			}
		}
		else {
			postData = AW_API_PostCreate.PostCreate.PostEventLegionExDeckInfo(user_id, uuid, legion_event_id, extra_legion_master_id);
			id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EV_LEGION_BATTLE_EX_DECK_INFO, postData);
			loadId.Add((int)loadApi.battle_user_info, id);

			QuavoVio.APIManager.Instance.CallRun(null, true, true);
			while (QuavoVio.APIManager.Instance.isFinish() == false) {
				yield return null;
			}
			
			err = QuavoVio.APIDefine.API_ERR_NONE;
			{
				// err判定
				int api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.battle_user_info]);
				if (api_err == QuavoVio.APIDefine.API_ERR_NONE) {
					Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.battle_user_info]);
					extra_init(data);
				} else {
					load_flg = true;
					err = api_err;
                    if (callback != null) callback();
					yield break;
				}
			}
		}

		load_flg = true;
		if(callback != null) callback();
	}
	public override void init(Dictionary<string, object> data) {
		legion_point = System.Convert.ToInt32( data["legion_point"] );
		user_point = System.Convert.ToInt32( data["user_point"] );

		my_legion = new LegionInfo();
		my_legion.init( (Dictionary<string, object>)data["legion_info"]);

		List<object> user_list = (List<object>)data["user_list"];
		battle_user_list = new BattleUserData[user_list.Count];
		for (int i = 0; i < user_list.Count; ++i) {
			battle_user_list[i] = new BattleUserData();
			battle_user_list[i].init( (Dictionary<string, object>)user_list[i]);
		}
	}

	/// <summary>
	/// Passes extra_legion_master_id into each group so every nested deck entry records that id.
	/// The key spelled extra_deck_group_list must be present in the reply.
	/// </summary>
	public void extra_init(Dictionary<string, object> data) {
		legion_point = System.Convert.ToInt32( data["legion_point"] );
		user_point = System.Convert.ToInt32( data["user_point"] );
		
		my_legion = new LegionInfo();
		my_legion.init( (Dictionary<string, object>)data["legion_info"]);
		
		List<object> extra_decke_group_list = (List<object>)data["extra_deck_group_list"];
		extra_deck_group = new ExtraDeckGroup[extra_decke_group_list.Count];
		for (int i = 0; i < extra_decke_group_list.Count; ++i) {
			extra_deck_group[i] = new ExtraDeckGroup();
			extra_deck_group[i].init( (Dictionary<string, object>)extra_decke_group_list[i], extra_legion_master_id);
		}
	}
	#endregion
}
