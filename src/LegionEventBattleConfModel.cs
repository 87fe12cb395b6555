/*
 * Parses the data for the legion event battle confirmation screen and loads it in one API batch.
 * UserInfoData, SlotInfo and DeckInfo each copy fields out of a response dictionary. ApiRequest
 * stacks five calls: the battle-confirm call in its target-user or extra-deck form, the user deck,
 * the status, the enhanced armament list and the card list. It runs them together and checks the
 * results in that order; the first failure sets err and load_flg, invokes the callback and stops.
 * On success every part is stored and the callback runs with err 0.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using QuavoVio;
using AW_DataClasses;
using AW_MasterManager;

public class UserInfoData
{
	public string		name;
	public int			user_level;
	public int 			card_masters_id;
	public int			card_exp;
	public int			skill_exp;
	public int			enhanced_armorment_masters_id;
	public int			enhanced_armorment_exp;
	public void init (Dictionary<string, object> data)
	{
		name = (string)data ["name"];
		user_level = Convert.ToInt32 (data ["user_level"]);
		card_masters_id = Convert.ToInt32 (data ["card_masters_id"]);
		card_exp = Convert.ToInt32 (data ["card_exp"]);
		skill_exp = Convert.ToInt32 (data ["skill_exp"]);
		enhanced_armorment_masters_id = Convert.ToInt32 (data ["enhanced_armament_masters_id"]);
		enhanced_armorment_exp = Convert.ToInt32 (data ["enhanced_armament_exp"]);
	}
}
public class SlotInfo
{
	public int card_masters_id;
	public int enhanced_armament_masters_id;
	public void init (Dictionary<string, object> data)
	{
		card_masters_id = Convert.ToInt32 (data ["card_masters_id"]);
		enhanced_armament_masters_id = Convert.ToInt32 (data ["enhanced_armament_masters_id"]);
	}
}
public class DeckInfo
{
	public SlotInfo[] slot_info;
	public int deck_no;
	public string deck_name;
	
	public void init (Dictionary<string, object> data)
	{
		// Builds one SlotInfo per entry of slot_info_list in the server's order; deck_name is
		// optional in the response.
		var list = (List<object>)data["slot_info_list"];
		slot_info = new SlotInfo[list.Count];
		for (int i=0;i<slot_info.Length;i++)
		{
			slot_info[i] = new SlotInfo();
			slot_info[i].init ((Dictionary<string,object>)list [i]);
	        deck_no = Convert.ToInt32(data["deck_no"]);
			if(data.ContainsKey("deck_name")) {
				deck_name = (string)data["deck_name"];
			}
		}
	}
}




/// <summary>
/// Legion event battle conf model.
/// </summary>
public class LegionEventBattleConfModel : Model
{
	public int legion_event_id;
	public int target_user_masters_id;
	public int rank;
	public int target_legion_masters_id;
	public string target_user_name;
	public string target_legion_name;
	public string target_legion_frame_name;

	public UserInfoData user_info;
	public DeckInfo[] deck_info_list;
	public DeckInfo[] target_deck_info;
	public UserDeck user_deck;
	public UserCardList user_card_list;
	public UserEnhancedArmament user_ea;
	public int main_deck_no;


	/// <summary>
	/// -1 selects target-user mode; any other value switches ApiRequest, the init choice and the
	/// controller to the extra-deck path.
	/// </summary>
	public int event_team_extra_deck_masters_group_id = -1;
	public int event_team_extra_legion_masters_id = -1;
	public ExtraDeckInfo[] extra_deck_info;

	/// <summary>
	/// Deck number chosen in party formation; when it is not -1, it replaces the server's
	/// select_deck_no as main_deck_no.
	/// </summary>
	public int partyFormationSelectDeckNo = -1;

	private enum loadApi
	{
		get_event_ready,
		deckinfo,
		userprof,
		ealist,
		usercard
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
		// Cleared first because Dictionary.Add throws on a repeated key when the request runs
		// again.
		loadId.Clear();
		
		Dictionary<string, string> post;
		// Only the first call differs by mode; both store their id under get_event_ready, so the
		// result check below is shared.
		if ( event_team_extra_deck_masters_group_id == -1 ) {
			post = AW_API_PostCreate.PostCreate.PostEventLegionTargetUser (user_id, uuid, legion_event_id, target_user_masters_id, string.Empty);
			id = APIManager.Instance.CallStack (APIDefine.API_IDS.EV_LEGION_BATTLE_CONF_INFO, post);
			loadId.Add ((int)loadApi.get_event_ready, id);
		} else {
			post = AW_API_PostCreate.PostCreate.PostEventLegionExTarget (user_id, uuid, legion_event_id, event_team_extra_deck_masters_group_id, event_team_extra_legion_masters_id, string.Empty);
			id = APIManager.Instance.CallStack (APIDefine.API_IDS.EV_LEGION_BATTLE_EX_CONF_INFO, post);
			loadId.Add ((int)loadApi.get_event_ready, id);
		}

		
		post = AW_API_PostCreate.PostCreate.PostUserCommon(user_id,uuid);
		id = APIManager.Instance.CallStack (APIDefine.API_IDS.USER_DECK, post);
		loadId.Add ((int)loadApi.deckinfo, id);
		
		post = AW_API_PostCreate.PostCreate.PostUserCommon(user_id,uuid);
		id = APIManager.Instance.CallStack (APIDefine.API_IDS.USER_STATUS, post);
		loadId.Add ((int)loadApi.userprof, id);

		post = AW_API_PostCreate.PostCreate.PostUserCommon(user_id,uuid);
		id = APIManager.Instance.CallStack (APIDefine.API_IDS.USER_EA_LIST, post);
		loadId.Add ((int)loadApi.ealist, id);

		post = AW_API_PostCreate.PostCreate.PostUserCommon(user_id,uuid);
		id = APIManager.Instance.CallStack (APIDefine.API_IDS.USER_CARD_LIST, post);
		loadId.Add ((int)loadApi.usercard, id);

		APIManager.Instance.CallRun (null, true);
		while (!APIManager.Instance.isFinish()) {
			yield return null;
		}
		
		err = (int)ERR_CD.OK;	//エラーを成功で初期化して起きます。
		
		// Results are checked in stacking order, and each error path stops the remaining parsing.
		int api_err = APIManager.Instance.isErr (loadId [(int)loadApi.get_event_ready]);
		if (api_err == 0) {
			var data = APIManager.Instance.getData (loadId [(int)loadApi.get_event_ready]);
			if ( event_team_extra_deck_masters_group_id == -1 ) {
				// Target-user mode fills user_info, deck_info_list and the target deck; extra mode
				// fills extra_deck_info and deck_info_list only.
				init (data);
			} else {
				extra_init(data);
			}
		} else {
			load_flg = true;
			err = api_err;
			if (callback != null) {
				callback ();
			}
			yield break;
		}
		
		api_err = APIManager.Instance.isErr (loadId [(int)loadApi.deckinfo]);
		if (api_err == 0) {
			var data = APIManager.Instance.getData (loadId [(int)loadApi.deckinfo]);
			user_deck = new UserDeck(data);
		} else {
			load_flg = true;
			err = api_err;
			if (callback != null) {
				callback ();
			}
			yield break;
		}
		
		// Reset before parsing so a repeated request does not keep the previous deck number.
		main_deck_no = 0;
		
		api_err = APIManager.Instance.isErr (loadId [(int)loadApi.userprof]);
		if (api_err == 0) {
			var data = APIManager.Instance.getData (loadId [(int)loadApi.userprof]);
			var user_status = (Dictionary<string,object>)data ["user_status"];
			main_deck_no = Convert.ToInt32 (user_status ["select_deck_no"]);
			// Example: a server select_deck_no of 2 with partyFormationSelectDeckNo 4 yields
			// main_deck_no 4.
			if ( partyFormationSelectDeckNo != -1 ) {
				main_deck_no = partyFormationSelectDeckNo;
			}
		} else {
			load_flg = true;
			err = api_err;
			if (callback != null) {
				callback ();
			}
			yield break;
		}
		
		
		api_err = APIManager.Instance.isErr (loadId [(int)loadApi.ealist]);
		if (api_err == 0) {
			var data = APIManager.Instance.getData (loadId [(int)loadApi.ealist]);
			user_ea = new UserEnhancedArmament (data);
		} else {
			load_flg = true;
			err = api_err;
			if (callback != null) {
				callback ();
			}
			yield break;
		}
		
		// Starts empty and is replaced by the card list response on success.
		Dictionary<string,object> user_card_data = new Dictionary<string,object> ();
		api_err = APIManager.Instance.isErr (loadId [(int)loadApi.usercard]);
		if (api_err == 0) {
			user_card_data = APIManager.Instance.getData (loadId [(int)loadApi.usercard]);
		} else {
			load_flg = true;
			err = api_err;
			if (callback != null) {
				callback ();
			}
			yield break;
		}
		user_card_list = new UserCardList (user_card_data);
		
		load_flg = true;
		// api_err is 0 at this point, so err ends as success.
		err = api_err;
		if (callback != null) {
			callback ();
		}
	}
	/// <summary>
	/// Init the specified data.
	/// </summary>
	/// <param name="data">Data.</param>

	public override void init (Dictionary<string, object> data)
	{
		user_info = new UserInfoData ();
		user_info.init ((Dictionary<string, object>)data ["user_info"]);
		var db_deck_info_list = (List<object>)data ["deck_info_list"];
		deck_info_list = new DeckInfo[db_deck_info_list.Count];
		for (int i = 0; i < db_deck_info_list.Count; i++) {
			deck_info_list [i] = new DeckInfo ();
			deck_info_list [i].init ((Dictionary<string, object>)db_deck_info_list [i]);
		}
		// The single target deck is wrapped in a one-element array.
		target_deck_info = new DeckInfo[1];
		target_deck_info [0] = new DeckInfo ();
		target_deck_info [0].init ((Dictionary<string, object>)data ["target_deck_info"]);
	}

	public void extra_init (Dictionary<string, object> data)
	{
		// Extra mode sets neither user_info nor target_deck_info; those fields keep whatever they
		// held before.
		var db_extra_deck_info_list = (List<object>)data ["extra_deck_info_list"];
		extra_deck_info = new ExtraDeckInfo[db_extra_deck_info_list.Count];
		for (int i=0;i<extra_deck_info.Length;i++)
		{
			extra_deck_info[i] = new ExtraDeckInfo();
			extra_deck_info[i].init ((Dictionary<string,object>)db_extra_deck_info_list [i]);
		}
		var deck_list = (List<object>)data ["deck_info_list"];
		deck_info_list = new DeckInfo[deck_list.Count];
		for (int i=0;i<deck_list.Count;i++)
		{
			deck_info_list[i] = new DeckInfo();
			deck_info_list[i].init ((Dictionary<string,object>)deck_list [i]);
		}
	}

	private Dictionary<int,int> loadId = new Dictionary<int, int>();

	public LegionEventBattleConfModel()
	{
		partyFormationSelectDeckNo = -1;
	}

	/// <summary>
	/// Only the base constructor uses origin; none of this class's fields are copied.
	/// </summary>
	public LegionEventBattleConfModel(LegionEventTopModel origin) : base(origin)
	{
		if(origin == null)
		{
			return;
		}
		
	}
}
