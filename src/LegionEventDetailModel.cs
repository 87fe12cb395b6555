/*
 * Fetches the text for a legion event's detail screen. ApiRequest queues one EV_LEGION_DESCRIPTION
 * call for event_legion_masters_id and yields each frame until the APIManager finishes. It then
 * parses the reply with init. err holds the API error code, and load_flg turns true once the
 * coroutine is done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LegionEventDetailModel : Model {

	#region API
	Dictionary<int, int> loadId								= new Dictionary<int, int>();

	enum loadApi {
		get_event_description,
	}
	#endregion

	public int						event_legion_masters_id;
	public string					name;
	public string					description_text;

	public string					banner_file_name;

	public string					illust_file_name;

	public LegionEventDetailModel(){
	}
	
	public LegionEventDetailModel(LegionEventDetailModel origin):base(origin) {
		if(origin == null) {
			return;
		}

	}
	public override IEnumerator ApiRequest( System.Action callback = null ) {
		load_flg = false;
		
		int id = -1;
		
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;

		
		QuavoVio.APIManager.Instance.init(false);
		loadId.Clear();

		Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostEventTeamMasters(user_id, uuid, event_legion_masters_id);
		id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.EV_LEGION_DESCRIPTION, postData);
		loadId.Add( (int)loadApi.get_event_description, id);
		
		QuavoVio.APIManager.Instance.CallRun(null, true, true);
		while( QuavoVio.APIManager.Instance.isFinish() == false ) {
			yield return null; 
		}
		
		err = QuavoVio.APIDefine.API_ERR_NONE;
		{
			// err判定
			int api_err = QuavoVio.APIManager.Instance.isErr(loadId[ (int)loadApi.get_event_description ]);
			// On an error, init is skipped and err keeps the code. Control still falls through to
			// the single callback at the end, so the fields keep their earlier values.
			if (api_err == QuavoVio.APIDefine.API_ERR_NONE) {
				Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[ (int)loadApi.get_event_description ]);
				init(data);
			} else {
				load_flg = true;
				err = api_err;
			}
		}
		
		load_flg = true;
		if(callback != null) callback();

	}
	/// <summary>
	/// Reads name, description_text and illust_file_name. The view uses description_text as the
	/// file name stem of the HTML page.
	/// </summary>
	public override void init(Dictionary<string, object> data) {
		name = (string)data["name"];
		description_text = (string)data["description_text"];

		illust_file_name = (string)data["illust_file_name"];
	}
}
