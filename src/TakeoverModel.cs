/*
 * Holds the takeover ID and password, both typed by the player and returned by the server,
 * together with their length rules and four request coroutines. Each coroutine follows the same
 * pattern with APIManager: init, queue a request with CallStack, CallRun, then poll isFinish once
 * per frame. It then reads isErr and getData using the stack id saved in a local loadId dictionary
 * keyed by loadApi. Results go into the inherited err, into takeoverId/takeoverPassword, and into
 * load_flg before the optional callback runs. Deriving from PopupModel lets the instance travel
 * through scene transitions.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using QuavoVio;
using QuavoVio.WrapperAPI;

using AW_MasterManager;
using AW_API_PostCreate;

public class TakeoverModel : PopupModel
{
	// 引継ぎ情報
	public const string TAKEOVER_ID = "takeover_id";
	public const string TAKEOVER_PASSWORD = "takeover_password";
	/// <summary>
	/// The ID must be exactly 8 characters, and the password 8 to 16 characters inclusive.
	/// </summary>
	public const int TAKEOVER_ID_LENGTH = 8;
	public const int TAKEOVER_PASSWORD_LENGTH_MIN = 8;
	public const int TAKEOVER_PASSWORD_LENGTH_MAX = 16; 
	
	// プレイヤー入力
	public string takeoverId = string.Empty;
	public string takeoverPassword = string.Empty;
	public string takeoverPasswordConf = string.Empty;
	
    /// <summary>
    /// Copy constructor; with a null origin it keeps the empty-string defaults for ID and password.
    /// </summary>
    public TakeoverModel(TakeoverModel origin) : base(origin)
    {
		if (origin == null) return;
		this.takeoverId = origin.takeoverId;
		this.takeoverPassword = origin.takeoverPassword;
    }
	
	public TakeoverModel(
		TitleLabel title,
		string message,
		string question,
		Dictionary<ComponentLabel, Action<PopupController, Payload>> callbacks
	) : base(title, message, question, callbacks) { }

	/// <summary>
	/// 入力パスワードの文字数がゲームの規定値を超えているかどうかの確認
	/// </summary>
	public bool IsEnoughTakeoverPasswordLength()
	{
		// Both bounds are inclusive: 8 and 16 characters pass, 7 and 17 fail.
		return takeoverPassword.Length >= TAKEOVER_PASSWORD_LENGTH_MIN && takeoverPassword.Length <= TAKEOVER_PASSWORD_LENGTH_MAX;
	}
	
	/// <summary>
	/// 入力IDの文字数が規定値を超えているかどうかの確認
	/// </summary>
	public bool IsEnoughTakeoverIdLength()
	{
		// The length must match exactly: 8 passes, while 7 and 9 both fail.
		return takeoverId.Length == TAKEOVER_ID_LENGTH;
	}
	
	/// <summary>
	/// 入力IDと入力パスワードの文字数が規定値を超えているかどうかの確認
	/// </summary>
	public bool IsEnoughTakeoverDataLength()
	{
		bool isEnough = false;
		// True only when both rules hold, so an empty ID or password always gives false.
		if(IsEnoughTakeoverIdLength() && IsEnoughTakeoverPasswordLength()){
			isEnough = true;
		}
		return isEnough;
	}
	
	/// <summary>
	/// 入力ID周りの文字列のリセット
	/// </summary>
	public void ResetTakeoverData()
	{
		// Clears only the player's input, not err, so the last error code remains readable after a
		// reset.
		this.takeoverId = string.Empty;
		this.takeoverPassword = string.Empty;	
	}
	
	////////////////////////////////////////////////////
	//APIパス変更
	/// <summary>
	/// API Takeover Change Password
	/// サーバ側の引継ぎPW変更を行う        
	/// </summary>
	/// <param name="callback">ネットワーク処理終了後のコールバック処理</param>
	////////////////////////////////////////////////////
	public IEnumerator ApiTakeOverChangePasswordRequest(System.Action callback = null)
	{
		Dictionary<int,int> loadId = new Dictionary<int, int>();

		APIManager.Instance.init(false);
		
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;

		// The logged-in user's id and uuid are sent along with the current takeoverPassword.
		Dictionary<string ,string> postData = PostCreate.PostTakeOverChangePassword(user_id, uuid, takeoverPassword);
		APIManager.Instance.init(false);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.TAKEOVER_CHANGE_PASSWORD, postData);
		loadId.Add((int)loadApi.TAKEOVER_CHANGE_PASSWORD, id);
		
		APIManager.Instance.CallRun(null, true, true);
		while(!APIManager.Instance.isFinish()) yield return null;
		
		// err is reset before reading the new result so that an earlier failure does not linger
		// after a successful call.
		err = (int)APIErrorState.NOERROR;
		int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.TAKEOVER_CHANGE_PASSWORD]);
		
		if(api_err == (int)APIErrorState.NOERROR){
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.TAKEOVER_CHANGE_PASSWORD]);
			// The server's returned ID and password replace the model's values; both keys must be
			// present, because a missing key makes the Dictionary indexer throw
			// KeyNotFoundException.
			takeoverId = data[TAKEOVER_ID].ToString();
			takeoverPassword = data[TAKEOVER_PASSWORD].ToString();
		}else{
			Debug.Log("POST TAKEOVER_CHANGE_PASSWORD FAIL");
			err = api_err;
		}
		
		loadId.Clear();
		if(null != callback)
			callback();
	}
	
	//////////////////////
	//引き継ぎチェック本リクエスト
	public IEnumerator ApiTakeOverCheckPasswordRequest(System.Action callback = null)
	{
		Dictionary<int,int> loadId = new Dictionary<int, int>();

		APIManager.Instance.init(false);
		
		int id = -1;
		
		// Only the entered ID and password are sent; nothing about the current user is included.
		Dictionary<string ,string> postData = PostCreate.PostTakeOverCheck(takeoverId, takeoverPassword);
		APIManager.Instance.init(false);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.SYS_USER_TAKEOVER_CONF, postData);
		loadId.Add((int)loadApi.TAKEOVER_CHECK_DATA, id);
		
		APIManager.Instance.CallRun(null, true, true);
		while(!APIManager.Instance.isFinish()) yield return null;
		
		err = (int)APIErrorState.NOERROR;
		int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.TAKEOVER_CHECK_DATA]);
		
		if(api_err == (int)APIErrorState.NOERROR){
			//OKならなにもしない
			Debug.Log("POST TAKEOVER_CHECK_DATA OK");
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.TAKEOVER_CHECK_DATA]);
		}else{
			Debug.Log("POST TAKEOVER_CHECK_DATA FAIL");
			// The server error code is kept in err, which the controller reads through err and
			// getErr to choose the popup text.
			err = api_err;
		}
		
		loadId.Clear();
		if(null != callback)
			callback();
	}
	//引継ぎリクエスト
	public IEnumerator ApiTakeOverRequest(System.Action callback = null)
	{
		// load_flg stays false while requests run and is set true on every exit path below.
		load_flg = false;
		Dictionary<int,int> loadId = new Dictionary<int, int>();

		APIManager.Instance.init(false);
		
		int id = -1;
		// The device's Unity unique identifier is sent with the takeover request.
		string identifier = SystemInfo.deviceUniqueIdentifier;
		
		Dictionary<string ,string> postData = PostCreate.PostTakeOver(takeoverId, takeoverPassword, identifier);
		APIManager.Instance.init(false);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.SYS_USER_TAKEOVER, postData);
		loadId.Add((int)loadApi.TAKEOVER, id);
		
		APIManager.Instance.CallRun(null, true, true);
		while(!APIManager.Instance.isFinish()) yield return null;
		
		err = (int)APIErrorState.NOERROR;
		string uuid = string.Empty;
		int user_id = 0;
		
		int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.TAKEOVER]);
		
		if(api_err == (int)APIErrorState.NOERROR){
			Debug.Log("POST TAKEOVER_OK");
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.TAKEOVER]);	
			Debug.Log("----- old UUID : " + UserLoginManager.Instance.UUid);					
			Debug.Log("----- new UUID : " + data["uuid"].ToString());					
			// The takeover response supplies the new uuid and user_masters_id, which the following
			// profile request uses.
			uuid = data["uuid"].ToString();
			user_id = Convert.ToInt32(data["user_masters_id"]);	
		}else{
			// On failure the profile request is skipped: the flag and error are set, the callback
			// runs, and the coroutine ends.
			load_flg = true;
			err = api_err;
			if(null != callback)
				callback();
			yield break;
		}
		
		APIManager.Instance.init(false);
		// Second request: it fetches the profile of the account just taken over, using the new
		// credentials.
		postData = PostCreate.PostUserProfile(user_id, uuid, 0);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_PROFILE, postData);
		loadId.Add((int)loadApi.PROFILE, id);
		
		APIManager.Instance.CallRun(null, true, true);
		while(!APIManager.Instance.isFinish()) yield return null;		

		err = (int)APIErrorState.NOERROR;
		api_err = APIManager.Instance.isErr(loadId[(int)loadApi.PROFILE]);

		string name = string.Empty;
		if(api_err == (int)APIErrorState.NOERROR){
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.PROFILE]);
			// user_detail_info must be a Dictionary<string, object>; any other type throws
			// InvalidCastException from this cast.
			Dictionary<string, object> tmp_data = (Dictionary<string, System.Object>)data["user_detail_info"];
			name = tmp_data["name"].ToString();
			// The login manager switches to the new uuid, user id and name only after both
			// requests succeed.
			UserLoginManager.Instance.SetTakeOver(uuid, user_id, name);
			// Clearing TakeoverID makes the controller's mismatch branch, which needs a non-empty
			// TakeoverID, fail afterwards.
			UserLoginManager.Instance.TakeoverID = string.Empty;
		}else{
			load_flg = true;
			err = api_err;
			if(null != callback)
				callback();
			yield break;
		}

		load_flg = true;
		loadId.Clear();
		if(null != callback)
			callback();
		yield break;
	}
	//////////////////////////////////////////////////////////
	//パスワード変更画面初期表示
	//////////////////////////////////////////////////////////
	public override IEnumerator ApiRequest(System.Action callback = null)
	{
		// ローディングポップアップの処理が完了したかのフラグ
		Dictionary<int,int> loadId = new Dictionary<int, int>();
		// Fetches the logged-in user's current takeover ID and password for the initial display of
		// the password-change screen.
		load_flg = false;

		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;
		//////////////////////////////////////////////////////////
		//ユーザー引継ぎIDのメタ
		//////////////////////////////////////////////////////////
		APIManager.Instance.init(false);

		Dictionary<string ,string> postData = PostCreate.PostUserCommon(user_id, uuid);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_TAKEOVER_INFO, postData);
		loadId.Add((int)loadApi.TAKEOVER_INFO, id);
		
		APIManager.Instance.CallRun(null, true, true);
		while(!APIManager.Instance.isFinish()) yield return null;
		
		//エラー判定
		err = (int)APIErrorState.NOERROR;
		int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.TAKEOVER_INFO]);
		
		if(api_err == (int)APIErrorState.NOERROR){
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.TAKEOVER_INFO]);	
			takeoverId = data[TAKEOVER_ID].ToString();		
			takeoverPassword = data[TAKEOVER_PASSWORD].ToString();	
		}else{
			// On failure takeoverId and takeoverPassword keep their previous values, and only err
			// records the problem.
			load_flg = true;
			err = api_err;
		}

		loadId.Clear();

		load_flg = true;
		if(null != callback)
			callback();
		
		yield break;
	}

	/// <summary>
	/// ロードするAPIを判別するためのID
	/// </summary>
	private enum loadApi
	{
		/// <summary>
		/// Keys for the loadId dictionaries; each coroutine uses its own local dictionary, so a key
		/// only has to be distinct within one coroutine.
		/// </summary>
		TAKEOVER_CHANGE_PASSWORD,	//!< 引継ぎパスワード変更
		TAKEOVER_CHECK_DATA,//!< 引継ぎIDとパスワードのチェック
		TAKEOVER_INFO,//!< 引継ぎ情報の引き金をとる
		TAKEOVER,//!< 引継ぎを行う 
		PROFILE,//!< プロフィールAPI
	}
	
}
