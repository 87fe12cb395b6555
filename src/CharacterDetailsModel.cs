/*
 * Holds the card details screen's data and runs its server calls. One constructor takes a card id,
 * or another user's id when is_user is set; the other takes a master id that needs no request.
 * ApiRequest fetches card detail or a user profile, polls the API manager each frame, and fills
 * user_card or records err. Lock sends a card lock on/off request and updates isLock on success.
 * Both clear load_flg at the start and set it before invoking the callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Character details model.
/// </summary>
public class CharacterDetailsModel : Model
{
	public int user_card_id = -1;
	public int user_target_id = -1;
	private bool _master = false;
	public AW_DataClasses.UserCardDetail user_card;
	public bool isLock = false;
	
	private int _mastersId = -1;

	/// <summary>
	/// With is_user, the id is taken as the target user and user_card_id stays -1 until ApiRequest
	/// chooses one.
	/// </summary>
	public CharacterDetailsModel( int user_card_id, bool is_user = false ){
		if( is_user ){
			user_target_id = user_card_id;
		} else {
			this.user_card_id = user_card_id;
		}
	}

	/// <summary>
	/// Leaves both user_card_id and user_target_id at -1.
	/// </summary>
	public CharacterDetailsModel(bool master,int mastersId){
		_master = master;
		_mastersId = mastersId;
	}

	public bool isMaster{
		get{
			return _master;
		}
	}
	
	public int MastersId{
		get{
			return _mastersId;
		}
	}
	
	public void ClearData(){
		user_card = null;
	}

	public override IEnumerator ApiRequest( Action callback ){
		load_flg = false;
		int _id = -1;

		int user_id			= UserLoginManager.Instance.UserId;
		string uuid			= UserLoginManager.Instance.UUid;

		QuavoVio.APIManager.Instance.init (false);
		Dictionary<string,string> postData;


		// A set card id requests that card's detail; otherwise the target user's profile is
		// requested.
		if( user_card_id != -1 ){
			postData = AW_API_PostCreate.PostCreate.PostUserCardDetail(user_id,uuid,user_card_id);
			_id = QuavoVio.APIManager.Instance.CallStack (QuavoVio.APIDefine.API_IDS.USER_CARD_DETAIL, postData);
		} else {
			postData = AW_API_PostCreate.PostCreate.PostUserProfile(user_id,uuid,user_target_id);
			_id = QuavoVio.APIManager.Instance.CallStack (QuavoVio.APIDefine.API_IDS.USER_PROFILE, postData);
		}
		QuavoVio.APIManager.Instance.CallRun ();

		while (QuavoVio.APIManager.Instance.isFinish () == false) {
			yield return null;
		}

		int _err = QuavoVio.APIManager.Instance.isErr (_id);
		// On error user_card is not replaced, and the callback still runs so the caller can
		// inspect err.
		if (_err != 0) {
			load_flg = true;
			err = _err;
			if( callback != null )
				callback ();
			yield break;
		}

		var _d = QuavoVio.APIManager.Instance.getData(_id);

		
		if (user_card_id != -1) {
			user_card = new AW_DataClasses.UserCardDetail();
			user_card.Add (_d);
			if (user_card.UserCards.ContainsKey (user_card_id)) {
				if (user_card.UserCards [user_card_id].lock_flag == 0) {
					isLock = false;
				} else {
					isLock = true;
				}
			}
		} else {
			user_card = new AW_DataClasses.UserCardDetail();
			// The profile response carries card detail nested under user_card_detail_info.
			user_card.Add ( (Dictionary<string, object>) _d["user_card_detail_info"] );
			//	user_card_idが指定されなかった場合、サーバーから取得したデータの先頭にある番号を利用する。
			if( user_card_id == -1 ){
				// Takes the first key the dictionary enumerates.
				foreach( int _userCardId in user_card.UserCards.Keys ){
					user_card_id = _userCardId;
					break;
				}
			}
		}



		load_flg = true;
		if( callback != null )
			callback ();

	}

	public IEnumerator Lock( bool flg, Action callback = null ){
		load_flg = false;
		int _id = -1;
		
		int user_id			= UserLoginManager.Instance.UserId;
		string uuid			= UserLoginManager.Instance.UUid;
		
		QuavoVio.APIManager.Instance.init (false);
		Dictionary<string,string> postData;
		if (flg) {
			postData = AW_API_PostCreate.PostCreate.PostCardLock(user_id,uuid,user_card_id,AW_API_PostCreate.PostCreate.OnOff.On);
		} else {
			postData = AW_API_PostCreate.PostCreate.PostCardLock(user_id,uuid,user_card_id,AW_API_PostCreate.PostCreate.OnOff.Off);
		}

		_id = QuavoVio.APIManager.Instance.CallStack (QuavoVio.APIDefine.API_IDS.CARD_LOCK, postData);
		QuavoVio.APIManager.Instance.CallRun ();
		
		while (QuavoVio.APIManager.Instance.isFinish () == false) {
			yield return null;
		}

		int _err = QuavoVio.APIManager.Instance.isErr (_id);
		// err is stored on every outcome, but isLock changes only on success, to the flag that was
		// sent.
		err = _err;
		
		load_flg = true;
		if (_err == 0) isLock = flg;

		if (callback != null)
			callback ();


	}

}
