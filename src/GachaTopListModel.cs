/*
 * Loads and prepares the data for the gacha top screen. ApiRequest queues two calls on APIManager
 * and yields until both finish. Init then parses the gasha list response into user status, items,
 * cards, event points, restriction play data, gacha entries sorted by display_number, and
 * recommended cards grouped by group_id. setShowDefault parses an option string before the
 * request, and setDefaultShowIndex later matches it against the loaded items, so it has to run
 * after Init. load_flg and err tell callers whether loading ended and which API error, if any,
 * stopped it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Gasha;
using QuavoVio;
using AW_API;
using AW_API_PostCreate;
using System.Linq;

public class GachaTopListModel : Model
{
	/// <summary>
	/// Gacha entries built by Init in ascending display_number order; the scene later prunes them
	/// with RemoveTutorialGasha.
	/// </summary>
	public List<GachaTopModel> items;
	public List<UserItemData> user_items;
	public List<UserCardData> user_cards;
	public List<UserEventPoint> user_event_point;
	/// <summary>
	/// Recommended cards keyed by group_id; each GachaTopModel picks its list through
	/// gacha_recommended_card_masters_group_id.
	/// </summary>
	public Dictionary<int, List<RecomandCardsData>> recommand_master;
	/// <summary>
	/// Keyed by gacha_masters_id of each restriction record; Dictionary.Add throws if the response
	/// repeats an id.
	/// </summary>
	public Dictionary<int, UserPlayData> play_data;
	/// <summary>
	/// Only the size of card_info_list from the second API call is stored.
	/// </summary>
	public int user_card_value;
	/// <summary>
	/// Values used as keys in loadId, which maps each queued call to the request id CallStack
	/// returned.
	/// </summary>
	enum loadApi
	{gasha_info, get_list};

	/// <summary>
	/// -1 means no entry is preselected; only setDefaultShowIndex sets another value.
	/// </summary>
	private int defaultIndex = -1;

	public int ShowDefaultIndex
	{
		get { return this.defaultIndex; }
	}

	public GachaTopListModel()
	{}

	public GachaTopListModel(List<GachaTopModel> items)
	{
		this.items = items;
	}

	private int initType;
	private int initMastersId;

	/// <summary>
	/// Expects "type,mastersId": for example "2,15" gives initType 2 and initMastersId 15. With
	/// fewer than two parts, only defaultIndex changes. A non-numeric first part sets initType to
	/// 0, and a non-numeric second part resets both values to 0; setDefaultShowIndex reacts only to
	/// types 1 and 2.
	/// </summary>
	public void setShowDefault(string param)
	{
		defaultIndex = -1;
		var val = param.Split(',');
		if (val.Count() > 1)
		{
			int r;
			if (int.TryParse(val[0], out r))
			{
				this.initType = r;
			}
			else
			{
				this.initType = 0;
				return;
			}
			if (int.TryParse(val[1], out r))
			{
				this.initMastersId = r;
			}
			else
			{
				this.initType = 0;
				this.initMastersId = 0;
				return;
			}
		}
	}

	private Dictionary<int, int> loadId = new Dictionary<int, int>();

	/// <summary>
	/// 通信
	/// </summary>
	public override IEnumerator ApiRequest(System.Action callback = null)
	{
		//api通信
		load_flg = false;
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;
		APIManager.Instance.init(false); 
		// Cleared because Dictionary.Add below throws on a key left over from an earlier request.
		loadId.Clear();
		var postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.GASHA_LIST, postData, null);
		loadId.Add((int)loadApi.gasha_info, id);
		
		postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_CARD_LIST, postData, null);
		loadId.Add((int)loadApi.get_list, id);
		
		// Starts the queued calls; the loop then yields one frame at a time until APIManager
		// reports them done, so this method must run as a coroutine.
		APIManager.Instance.CallRun(null, true, true);
		while (!APIManager.Instance.isFinish())
		{
			yield return null;
		}
		
		//成功・失敗判定
		err = 0;
		// The gasha list result is checked first. On error, the card list result is never read,
		// but load_flg still becomes true and the callback runs before exiting.
		int api_err = APIManager.Instance.isErr (loadId [(int)loadApi.gasha_info]);
		if (api_err == 0) {
			Dictionary<string, object> data;
			data = APIManager.Instance.getData (loadId [(int)loadApi.gasha_info]);
			Init (data);
		} else {
			this.load_flg = true;
			this.err = api_err;
			
			if (callback != null) {
				callback ();
			}
			yield break;//条件メットで抜ける
		}
		int apiErr = APIManager.Instance.isErr (loadId [(int)loadApi.get_list]);
		if (apiErr == 0) {
			Dictionary<string, object> data;
			data = APIManager.Instance.getData (loadId [(int)loadApi.get_list]);
			List<object> datas = (List<object>)data["card_info_list"];

			this.user_card_value = datas.Count;
		} else {
			this.load_flg = true;
			this.err = apiErr;
			
			if (callback != null) {
				callback ();
			}
			yield break;//条件メットで抜ける
		}

		this.load_flg = true;
		
		if (callback != null) {
			callback();
		}
	}

	public void Init(Dictionary<string, object> data)
	{
		// Keys are indexed directly, so a missing key throws KeyNotFoundException. Only
		// user_gacha_restriction_managers is tested with ContainsKey, and only
		// user_event_point_managers is null-checked.
		UserStatusManager.Instance.UserStatusModel.init((Dictionary<string, object>)data["user_status"]);
		UserStatusManager.Instance.UserStoneModel.init((Dictionary<string, object>)data["user_stone"]);
		user_event_point = new List<UserEventPoint>();
		List<object> data_event = (List<object>)data["user_event_point_managers"];
		if(data_event != null){
			foreach(var d in data_event)
			{
				UserEventPoint ed = new UserEventPoint();
				ed.init((Dictionary<string, object>)d);
				user_event_point.Add(ed);
			}
		}

		user_items = new List<UserItemData>();
		List<object> data_item = (List<object>)data["user_items"];
		foreach(var d in data_item)
		{
			UserItemData ed = new UserItemData();
			ed.init((Dictionary<string, object>)d);
			user_items.Add(ed);
		}

		// Built before the gacha entries because each GachaTopModel.init looks up its own record
		// here by its id.
		play_data = new Dictionary<int, UserPlayData>();

		if (data.ContainsKey("user_gacha_restriction_managers")) {
			List<object> play_data_tmp = (List<object>)data["user_gacha_restriction_managers"];
			foreach (var v in play_data_tmp) {
				UserPlayData p_d = new UserPlayData((Dictionary<string, object>)v);
				play_data.Add (p_d.gacha_masters_id, p_d);
			}
		}

		// ガチャ情報総合
		List<object> data_gasha = (List<object>)data["gacha_info_list"];
		items = new List<GachaTopModel>();

		for(int i = 0; i < data_gasha.Count; ++i)
		{
			GachaTopModel d = new GachaTopModel();
			// Each entry receives the event points, items and play data parsed above, which is why
			// those are built first.
			d.init((Dictionary<string, object>)data_gasha[i], this.user_event_point
			       , this.user_items, play_data);
			items.Add(d);
		}
		// OrderBy is a stable sort, so entries with equal display_number keep the server's order.
		items = items.OrderBy(c => c.display_number).ToList();

		this.user_cards = new List<UserCardData>();
		List<object> cards = (List<object>)data["user_cards"];
		foreach(var d in cards)
		{
			UserCardData ed = new UserCardData();
			ed.init((Dictionary<string, object>)d);
			this.user_cards.Add(ed);
		}
		
		// おすすめカード情報
		recommand_master = new Dictionary<int, List<RecomandCardsData>>();
		List<object> recommend_data = (List<object>)data["gacha_recommended_card_masters"];
		foreach(var d in recommend_data)
		{
			RecomandCardsData ed = new RecomandCardsData();
			ed.init((Dictionary<string, object>)d);
			
			// Groups cards sharing a group_id; every list created here starts with one card, so no
			// group list is empty.
			if(this.recommand_master.ContainsKey(ed.group_id))
			{ // 既に存在しているなら追加
				this.recommand_master[ed.group_id].Add(ed);
			}
			else
			{ // 存在していないなら新規作成
				List<RecomandCardsData> list = new List<RecomandCardsData>();
				list.Add(ed);
				this.recommand_master.Add(ed.group_id, list);
			}
		}
		
		// GachaTopModelにおすすめカード情報を格納
		foreach(GachaTopModel item in this.items)
		{
			// The sorted copy from ToList is a new list, so ordering it leaves the shared list in
			// recommand_master unchanged.
			if(this.recommand_master.ContainsKey(item.gacha_recommended_card_masters_group_id))
			{ // おすすめデータが存在できるなら
				item.recommand_data = this.recommand_master[item.gacha_recommended_card_masters_group_id];
				item.recommand_data = item.recommand_data.OrderBy(c => c.display_number).ToList();
			}
			else
			{ // おすすめデータが存在しないのなら初期化しとく
				item.recommand_data = null;
			}
		}
	}

	/// <summary>
	/// Scans every item, so when several match, the last one wins. Type 1 compares with
	/// gacha_master.id and type 2 with step_gacha_master.id; other types leave defaultIndex
	/// unchanged. The scene calls this after RemoveTutorialGasha so the index refers to the pruned
	/// list.
	/// </summary>
	public void setDefaultShowIndex()
	{
		if (this.items != null)
		{
			for (int i = 0; i < this.items.Count; i++)
			{
				if (this.items[i].gacha_type_master_id == this.initType)
				{
					switch (this.initType)
					{
						case 1:
						if (this.items[i].gacha_master.id == this.initMastersId)
						{
							defaultIndex = i;
						}
						break;

						case 2:
						if (this.items[i].step_gacha_master.id == this.initMastersId)
						{
							defaultIndex = i;
						}
						break;
					}
				}
			}
		}
	}

	public void resetDefaultShowIndex()
	{
		this.defaultIndex = -1;
	}

	/// <summary>
	/// checkLimitNormal is evaluated first for every entry, so as a side effect it also sets
	/// single_limit and continue_limit on entries that stay in the list. The type-1 entry whose
	/// gacha_master id is 1 is dropped regardless of counts.
	/// </summary>
	public void RemoveTutorialGasha()
	{
		this.items.RemoveAll(v => {
			// ①単発・連発とも上限到達
			if (v.checkLimitNormal() == true)
			{
				return true;
			}
			else
			//②ステップアップの上限回数に到達
			if (v.checkLimitStepUp() == true)
			{
				return true;
			}
			else
			if (v.checkLimitBox() == true) {
				return true;
			}
			else
			//③チュートリアルガチャ
			if (v.gacha_type_master_id == 1 && v.gacha_master.id == 1)
			{
				return true;
			}
			return false;
		});
	}

}
