/*
 * Coroutines that fetch data for a user-search screen through the APIManager singleton. Each step
 * resets the manager with init, queues commands with CallStack, starts them with CallRun, and
 * polls isFinish once per frame. It then reads each result by the id returned when it was queued.
 * ApiRequest checks the caller's friend capacity, loads the found user and their card, and sets
 * isRequest from the caller's three friend-related lists. DeckApiRequest loads a deck for
 * target_user_masters_id, and FriendRequest sends a request. Status reaches the caller through
 * load_flg and err.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using AW_DataClasses;

/// <summary>
/// ユーザー検索処理
/// </summary>
public class UserSearchModel : Model
{

	/// <summary>
	/// ユーザー検索時の外部パラメータID
	/// </summary>
	public int target_id;

	/// <summary>
	/// 検索結果のユーザーパラメータ
	/// </summary>
	public AW_DataClasses.Friend target_user;

	/// <summary>
	/// ユーザーのデッキパラメータ
	/// </summary>
	private DeckInfoDetailData user_deck_info = new DeckInfoDetailData();
	public DeckInfoDetailData User_Deck_Info{
		get{ return user_deck_info; }
	}

	/// <summary>
	/// フレンド申請が可能か（自分以外に申請したか、フレンドの上限か）
	/// </summary>
	public bool isRequest;

	/// <summary>
	/// 自分がフレンド上限に到達しているか.
	/// </summary>
	public bool frined_max;

	/// <summary>
	/// フレンド上限+申請中のフレンドが上限に到達しているか.
	/// </summary>
	public bool friend_req_max;

	/// <summary>
	/// 対象のユーザーID（APIでのUser_Deck_Info作成時に使用）
	/// </summary>
	public int target_user_masters_id;

	/// <summary>
	/// 利用するAPIのストックID.
	/// </summary>
	private Dictionary<int,int> loadId = new Dictionary<int,int>();
	/// <summary>
	/// Keys for loadId, so that results from a batch of queued calls can be looked up by purpose.
	/// </summary>
	private enum loadapi{
		Search,
		Friend,
		Rquest,
		Approval
	}

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	/// <param name="target">検索するユーザーID.</param>
	public UserSearchModel(int target){
		target_id = target;
	}

	/// <summary>
	/// 検索パラメータのクリア.
	/// </summary>
	public override void Clear(){
		target_id = 0;
	}

	/// <summary>
	/// ユーザー検索と検索結果のユーザーから表示に必要なパラメータの通信
	/// </summary>
	/// <returns>The request.</returns>
	public override System.Collections.IEnumerator ApiRequest(Action callback = null)
	{

		// The id stays 0 if ApiRequest stops before the search response is parsed.
		target_user.user_id = 0;
		List<int> not_request = new List<int>();

		load_flg = false;
		int id = -1;
		int id2 = -1;
		int user_id = UserLoginManager.Instance.UserId;
		var uuid = UserLoginManager.Instance.UUid;

		QuavoVio.APIManager.Instance.init();

		//自分自身の検索と何も入力がなかったとき.
		if( target_id == user_id || target_id <= 0){
			load_flg = true;
			if(callback != null) callback();
			yield break;
		}

		//自分のユーザー情報取得.
		//API postData.
		Dictionary<string,string> postData = AW_API_PostCreate.PostCreate.PostUserProfile(user_id, uuid, 0);
		//API command_set.
		id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_PROFILE, postData);

		//自信のフレンドリクエスト情報取得.
		//API postData.
		postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
		//API command_set.
		id2 = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_FRIEND_REQUEST_LIST, postData);
		//通信とその待機.
		QuavoVio.APIManager.Instance.CallRun();
		while( QuavoVio.APIManager.Instance.isFinish() == false )
		{
			yield return null;
		}

		int now_friend = 0;
		int max_friend = 0;
		int req_friend = 0;

		//御通信が成功か判別.
		var api_err = QuavoVio.APIManager.Instance.isErr(id);
		// Reads the caller's own friend count and limit from the first profile call in the batch.
		if( api_err == 0 ) {
			Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(id);
			Dictionary<string, object> info = (Dictionary<string,object>)data["user_detail_info"];
			now_friend = Convert.ToInt32(info["friend_count"]);
			max_friend = Convert.ToInt32(info["friend_limit"]);			
		} else {
			//通信失敗時.
			
			//ロード完了フラグ.
			load_flg = true;
			//グローバルAPIエラーストック.
			this.err = api_err;
			//コールバック処理.
			if(callback != null) callback();
			yield break;
		}

		//御通信が成功か判別.
		api_err = QuavoVio.APIManager.Instance.isErr(id2);
		if( api_err == 0 ) {
			//レスポンスデータから情報を取得.
			Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(id2);
			// If the list is missing, req_friend stays at 0.
			if(data.ContainsKey("user_info_list")){
				List<System.Object> req_list = (List<System.Object>)data["user_info_list"];
				req_friend = req_list.Count;
			}
		} else {
			//通信失敗時.

			//ロード完了フラグ.
			load_flg = true;
			//グローバルAPIエラーストック.
			this.err = api_err;
			//コールバック処理.
			if(callback != null) {
				callback();
			}
			yield break;
		}

		//自身のフレンド上限に達しているか確認.
		if(now_friend >= max_friend){
			frined_max = true;
			//コールバック処理.
			if(callback != null) callback();
			yield break;
		}
		//自信のフレンド上限に達しているか確認.
		if(now_friend + req_friend >= max_friend){
			friend_req_max = true;
			//コールバック処理.
			if(callback != null) callback();
			yield break;
		}

		QuavoVio.APIManager.Instance.init();

		//検索対象のユーザー情報API.
		//API postData.
		postData = AW_API_PostCreate.PostCreate.PostTargetUser(user_id, uuid, target_id);
		//API command_set.
		id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.SEARCH_USER, postData);
		loadId.Add((int)loadapi.Search,id);
		//通信とその待機.
		QuavoVio.APIManager.Instance.CallRun();
		while( QuavoVio.APIManager.Instance.isFinish() == false )
		{
			yield return null;
		}

		//グローバルAPIエラーストック.
		this.err = 0;
		bool err = false;

		//御通信が成功か判別.
		api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadapi.Search]);
		if( api_err == 0 ) {
			//レスポンスデータから情報を取得.
			Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadapi.Search]);
			// An empty user_info list ends the search with no error and target_user.user_id still
			// 0.
			List<System.Object> tmp_list = (List<System.Object>)data["user_info"];
			//取得できなかったらエラー.
			if(tmp_list.Count <=  0){
				//ロード完了フラグ.
				load_flg = true;
				//コールバック処理.
				if(callback != null) callback();
				//処理終了
				yield break;
			}
			else{
				// Only the first match is used. DateTime.Parse throws if last_login_datetime is
				// not a readable date.
				var tmp_data = (Dictionary<string,object>)tmp_list[0];
				target_user.user_id = Convert.ToInt32(tmp_data["user_masters_id"]);
				target_user.card_masters_id = Convert.ToInt32(tmp_data["card_masters_id"]);
				target_user.name = tmp_data["name"].ToString();
				target_user.level = Convert.ToInt32(tmp_data["user_level"]);
				target_user.last_login = DateTime.Parse(tmp_data["last_login_datetime"].ToString());
				target_user.introduction = tmp_data["introduction_comment"].ToString();
			}
		}
		else{
			//通信失敗時.
			
			//ロード完了フラグ.
			load_flg = true;
			//グローバルAPIエラーストック.
			this.err = api_err;
			//コールバック処理.
			if(callback != null) callback();
			//処理終了.
			yield break;
		}

		loadId.Clear();
		// The profile is requested with the user_masters_id taken from the search, not with
		// target_id. Its card_masters_id overwrites the one set from the search result.
		QuavoVio.APIManager.Instance.init();
		//検索対象のプロフィール情報.
		//API postData.
		postData = AW_API_PostCreate.PostCreate.PostUserProfile(user_id, uuid, target_user.user_id);
		//API command_set.
		id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_PROFILE, postData);
		//通信とその待機.
		QuavoVio.APIManager.Instance.CallRun();
		while( QuavoVio.APIManager.Instance.isFinish() == false )
		{
			yield return null;
		}
		//御通信が成功か判別.
		api_err = QuavoVio.APIManager.Instance.isErr(id);
		if( api_err == 0 ) {
			//レスポンスデータから情報を取得.
			Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(id);
			Dictionary<string, object> info = (Dictionary<string,object>)data["user_card_detail_info"];
			Dictionary<string, object> user_card = (Dictionary<string,object>)info["user_card"];
			target_user.card_masters_id = Convert.ToInt32(user_card["card_masters_id"]);
		}else {
			//通信失敗時.
			//ロード完了フラグ.
			load_flg = true;
			//グローバルAPIエラーストック.
			this.err = api_err;
			
			//コールバック処理.
			if(callback != null) callback();
			//処理終了.
			yield break;
		}

		//フレンドリクエストの情報取得.
		loadId.Clear();
		// The friend list, sent-request list and received-request list are queued together and run
		// as one batch.
		QuavoVio.APIManager.Instance.init();
		//フレンドになっているユーザー情報のID.
		//API postData.
		postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
		//API command_set.
		id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_FRIEND_LIST, postData);
		loadId.Add((int)loadapi.Friend,id);
		
		//コマンドパラメータ設定.
		postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
		//API command_set.
		id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_FRIEND_REQUEST_LIST, postData);
		loadId.Add((int)loadapi.Rquest,id);
		
		//コマンドパラメータ設定.
		postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
		//API command_set.
		id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_FRIEND_RECEIVE_LIST, postData);
		loadId.Add((int)loadapi.Approval,id);

		//通信とその待機.
		QuavoVio.APIManager.Instance.CallRun();
		while( QuavoVio.APIManager.Instance.isFinish() == false )
		{
			yield return null;
		}
		
		//御通信が成功か判別.
		api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadapi.Friend]);
		// A failed list is passed over. Its ids are simply not added, so isRequest can still come
		// out true.
		if( api_err == 0 ) {
			//レスポンスデータから情報を取得.
			Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadapi.Friend]);
			if(data.ContainsKey("user_info_list")){
				foreach( var tmp in (List<System.Object>)data["user_info_list"]){
					var tmp_data = (Dictionary<string,object>)tmp;
					not_request.Add(Convert.ToInt32(tmp_data["user_masters_id"]));
				}
			}
		}
		
		//御通信が成功か判別.
		api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadapi.Rquest]);
		if( api_err == 0 ) {
			//レスポンスデータから情報を取得.
			Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadapi.Rquest]);
			if(data.ContainsKey("user_info_list")){
				foreach( var tmp in (List<System.Object>)data["user_info_list"]){
					var tmp_data = (Dictionary<string,object>)tmp;
					not_request.Add(Convert.ToInt32(tmp_data["user_masters_id"]));
				}
			}
		}
		
		//御通信が成功か判別.
		api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadapi.Approval]);
		if( api_err == 0 ) {
			//レスポンスデータから情報を取得.
			Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadapi.Approval]);
			if(data.ContainsKey("user_info_list")){
				foreach( var tmp in (List<System.Object>)data["user_info_list"]){
					var tmp_data = (Dictionary<string,object>)tmp;
					not_request.Add(Convert.ToInt32(tmp_data["user_masters_id"]));
				}
			}
		}


		// isRequest is false when target_id appears in any of the three lists. For example, target
		// 500 with friends [12, 500] gives false, and with no entries at all it gives true.
		isRequest = __isRequest(target_id, not_request);

		//ロード完了フラグ.
		load_flg = true;

		//コールバック処理.
		if(callback != null) callback();
		yield break;
	}


	/// <summary>
	/// Deck info api request.
	/// </summary>
	/// <returns>The api request.</returns>
	public IEnumerator DeckApiRequest(Action callback = null){

		load_flg = false;
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		var uuid = UserLoginManager.Instance.UUid;

		QuavoVio.APIManager.Instance.init();
		
		//ユーザーデッキ詳細コマンドパラメータ設定.
		var target_deck_num = 1;

		// Always asks for deck number 1 of target_user_masters_id, which the caller must set first
		// because ApiRequest does not set it.
		Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostDeckDetail(user_id, uuid, target_user_masters_id , target_deck_num);

		//API command_set.
		id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_DECK_DETAIL, postData);
		//通信とその待機.
		QuavoVio.APIManager.Instance.CallRun();
		while( QuavoVio.APIManager.Instance.isFinish() == false )
		{
			yield return null;
		}

		err = 0;

		//御通信が成功か判別.
		var api_err = QuavoVio.APIManager.Instance.isErr(id);
		if( api_err == 0 ) { 
			//レスポンスデータから情報を取得.
			Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData(id);

			if(data.ContainsKey("deck_list")){
				List<System.Object> deck_list = (List<System.Object>)data["deck_list"];

				// Replaces the stored deck with one built from the first entry only. If there is
				// no deck_list, the previous deck is kept.
				user_deck_info = new DeckInfoDetailData();
				user_deck_info.init((Dictionary<string, object>)deck_list[0]);
			} 
		} 
		else{
			//通信失敗時.

			//ロード完了フラグ.
			load_flg = true;
			// On failure the callback is not invoked, so callers see only load_flg and err.
			err = api_err;
			yield break;
		}
		
		//ロード完了フラグ.
		load_flg = true;
		
		//コールバック処理.
		if(callback != null) callback();


		yield break;
	}

	/// <summary>
	/// フレンド申請
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="callback">Callback.</param>
	public IEnumerator FriendRequest(int target, Action callback = null){
		load_flg = false;
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		var uuid = UserLoginManager.Instance.UUid;
		
		QuavoVio.APIManager.Instance.init();

		Dictionary<string,string> postData = AW_API_PostCreate.PostCreate.PostTargetUser(user_id, uuid, target);
		
		//API command_set.
		id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.FRIEND_REQUEST, postData);
		
		//通信とその待機.
		QuavoVio.APIManager.Instance.CallRun();
		while( QuavoVio.APIManager.Instance.isFinish() == false )
		{
			yield return null;
		}

		// Stores the result code and calls back whether the request succeeded or failed, so the
		// caller has to check err.
		err = QuavoVio.APIManager.Instance.isErr(id);
		
		//コールバック処理.
		if(callback != null) callback();
		
		yield break;
	}

	/// <summary>
	/// フレンド申請可能か.
	/// </summary>
	/// <returns><c>true</c>, if request was _ ised, <c>false</c> otherwise.</returns>
	/// <param name="target">Target.</param>
	/// <param name="data">Data.</param>
	private bool __isRequest(int target, List<int> data){
		// A linear search. An empty list gives true.
		bool res = true;
		if(data.Count > 0){
			foreach(int dat in data){
				if(target == dat){
					res = false;
					break;
				}
			}
		}
		return res;
	}
}
