/*
 * Fetches a raid event's boss history from the server and turns it into an array of list models.
 * ApiRequest runs as a coroutine: it resets the shared APIManager, queues one history call keyed
 * by event_raid_masters_id, runs it and yields each frame until the manager finishes. On success
 * the response goes through init, which builds one RaidEventTopListModel per entry; on failure the
 * code lands in err. load_flg ends true on both paths, and the callback runs last, so callers
 * should check err before reading raid_boss_history_list.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using QuavoVio;

public class RaidEventHistoryListModel : Model {
	// history

	public int event_raid_masters_id;

	public RaidEventTopListModel[] raid_boss_history_list { get; protected set; }

	private Dictionary<int, int> loadId = new Dictionary<int, int>();

	public RaidEventHistoryListModel() {
	}

	/// <summary>
	/// Copy constructor builds a new RaidEventTopListModel for each entry, so the copy gets its own
	/// array; a null origin leaves the defaults set by the base constructor.
	/// </summary>
	public RaidEventHistoryListModel( RaidEventHistoryListModel origin)
		: base( origin ) {
		if ( origin == null ) return;
		event_raid_masters_id = origin.event_raid_masters_id;

		raid_boss_history_list = origin.raid_boss_history_list == null ? null : origin.raid_boss_history_list
			.Select(x=>new RaidEventTopListModel(x)).ToArray();
	}

	private enum loadApi {
		get_history,
	}

	public override IEnumerator ApiRequest( Action callback = null ) {

		// load_flg stays false while the request is in flight and is set true again on every exit
		// path below.
		load_flg = false;

		int id = -1;

		// ユーザーID.
		int user_id = UserLoginManager.Instance.UserId;
		// UUID.
		string uuid = UserLoginManager.Instance.UUid;

		APIManager.Instance.init();

		// Cleared so that the Add below does not throw a duplicate-key exception when ApiRequest
		// runs a second time on the same instance.
		loadId.Clear();

		Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostEventRaidMasters(
			user_id,
			uuid,
			event_raid_masters_id
		);

		id = APIManager.Instance.CallStack( APIDefine.API_IDS.EV_RAID_HISTORY, postData );
		loadId.Add( (int)loadApi.get_history, id );

		APIManager.Instance.CallRun();

		while ( !APIManager.Instance.isFinish() ) {
			yield return null;
		}

		// Reset before the check so an error code from an earlier call does not survive a later
		// success.
		err = 0;

		int api_err = APIManager.Instance.isErr( loadId[ (int)loadApi.get_history] );

		if ( api_err == 0 ) {
			
			Dictionary<string, object> data = APIManager.Instance.getData( loadId[ (int)loadApi.get_history] );

			init(data);

		} else {
			load_flg = true;

			err = api_err;
		}

		load_flg = true;

		if ( callback != null ) callback();
	}

	public override void init(Dictionary<string, object> data) {
		// Expects "raid_history_list" to be a List<object> of dictionaries; a missing key or
		// another type throws. An empty list sets the array to null rather than to an empty array,
		// so readers must check for null.
		List<object> List = (List<object>)data["raid_history_list"];
		if(List.Count >0) {
			raid_boss_history_list = new RaidEventTopListModel[List.Count];
			for(int i = 0; i < raid_boss_history_list.Length; i++) {
				raid_boss_history_list[i] = new RaidEventTopListModel();
				raid_boss_history_list[i].init(((Dictionary<string, object>)List[i]));
			}
		} else {
			raid_boss_history_list = null;
		}
	}
}
