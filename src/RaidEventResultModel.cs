/*
 * Result model for a finished raid. The display data (summary, masters, rewards, success flag) is
 * assigned from outside, and ApiRequest only refreshes the player's status. It queues one user
 * status request and waits frame by frame for it. On success it pushes the returned user_status
 * into UserStatusManager and refreshes its display; on failure it stores the error code and sets
 * load_flg. The callback runs in both cases.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuavoVio;
using AW_API_PostCreate;

/// <summary>
/// イベントレイド結果モデル
/// </summary>
public class RaidEventResultModel : Model
{
	/// <summary>クリアフラグ</summary>
	public int success_flag;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public RaidEventResultModel()
	{
	}
	/// <summary>
	/// Hands the RaidEventTopModel to the base constructor; none of this class's own properties are
	/// set from it.
	/// </summary>
	public RaidEventResultModel(RaidEventTopModel origin) : base (origin)
	{
	}

	#region Properties
	public Raid_Event_Defines.SUMMARY Summary {
		get;set;}

	public Raid_Event_Defines.MASTER Master {
		get;set;}

	public Raid_Event_Defines.RAID_BOSS_MASTER RaidBossMaster {
		get;set;}

	public Raid_Event_Defines.RAID_STAGE_MASTER StageMaster {
		get;set;}

	/// <summary>参加報酬</summary>
	public Raid_Event_Defines.RAID_REWARD Reward {
		get;set;}

	/// <summary>MVP報酬</summary>
	public Raid_Event_Defines.RAID_REWARD Reward_MVP {
		get;set;}

	/// <summary>発見報酬</summary>
	public Raid_Event_Defines.RAID_REWARD Reward_Discovery {
		get;set;}
	#endregion

	public override void init(Dictionary<string, object> data)
	{
	}

	/// <summary>
	/// API通信
	/// </summary>
	/// <param name="callback">API通信後処理</param>
	public override IEnumerator ApiRequest (Action callback = null)
	{
		APIManager.Instance.init(false);
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;

		//ユーザー情報ゲット
		Dictionary<string, string> postData = PostCreate.PostUserCommon(user_id, uuid);
		int id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_STATUS, postData, null);
		APIManager.Instance.CallRun(null,true,true);

		while( !APIManager.Instance.isFinish() ) {
			yield return null;
		}

		// err is reset first, so an earlier failure does not carry over into a successful reload.
		err = 0;
		int api_err = APIManager.Instance.isErr(id);
		if( api_err == 0 ) {
			Dictionary<string, object> userData = APIManager.Instance.getData(id);
			Dictionary<string,object> user_status = (Dictionary<string,object>)userData["user_status"];
			UserStatusManager.Instance.UserStatusModel.init(user_status);
			UserStatusManager.Instance.RefreshDisplay();
		}
		else{
			load_flg = true;
			err = api_err;
		}

		if(callback != null) {
			callback();
		}
	}
}
