/*
 * Loads and updates the data behind the party formation screen through the shared APIManager
 * singleton. Each request method follows the same pattern: reset the manager with init(false),
 * queue calls with CallStack, start them with CallRun, yield one frame at a time until isFinish,
 * then read isErr and getData by the ids CallStack returned. ApiRequest fills user_deck,
 * user_card_list, user_ea and both deck numbers. SetName and SetRecommend read user_deck, so
 * ApiRequest must have succeeded first. Error codes land in the inherited err field, where 0 means
 * success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using QuavoVio;
using AW_API_PostCreate;
using AW_DataClasses;

/// <summary>
/// パーティ編成メインのModel処理.
/// </summary>
public class PartyFormationMainModel : Model {

	/// <summary>
	/// Null until ApiRequest reads a successful response, and set back to null by Clear; SetName
	/// and SetRecommend dereference user_deck without a null check.
	/// </summary>
	public UserDeck user_deck			= null;
	public UserCardList user_card_list = null;
	public UserEnhancedArmament user_ea = null;

	/// <summary>
	/// Deck the server reports as selected (user_status.select_deck_no); reset to 0 at each
	/// ApiRequest and changed by SetMain only when the server accepts it.
	/// </summary>
	public int main_deck_no;
	/// <summary>
	/// Deck to show; 0 means none was chosen, and ApiRequest then replaces it with main_deck_no.
	/// Example: new PartyFormationMainModel() starts at 0 and becomes 3 if the server reports deck
	/// 3 as selected.
	/// </summary>
	public int select_deck_no;
	
	/// <summary>
	/// Ordinals are the keys of loadId, which maps each request to the id CallStack returned so its
	/// result can be fetched later.
	/// </summary>
	private enum loadApi {
		deckinfo,
		userprof,
		ealist,
		usercard,
		setmain,
		setname,
		setrecommend
	}
	
	private Dictionary<int, int> loadId = new Dictionary<int, int>();
	
	public PartyFormationMainModel() {
		this.select_deck_no = 0;
	}
	
	public PartyFormationMainModel(int deck_no) {
		this.select_deck_no = deck_no;
	}
	
	/// <summary>
	/// データクリア
	/// </summary>
	public override void Clear() {
		user_deck		= null;
		user_card_list = null;
		user_ea			= null;
		
	}
	
	/// <summary>
	/// デッキ情報をリクエスト
	/// </summary>
	public override IEnumerator ApiRequest(Action callback = null) {
		// False while the requests run; set true once the results are read, including when some of
		// them failed.
		this.load_flg = false;
		
		int id = -1;
		
		int user_id	= UserLoginManager.Instance.UserId;
		string uuid	= UserLoginManager.Instance.UUid;
		
		APIManager.Instance.init(false);
		
		// デッキ情報
		Dictionary<string, string> postData = PostCreate.PostUserCommon(user_id, uuid);
		id											= APIManager.Instance.CallStack(APIDefine.API_IDS.USER_DECK, postData);
		// Dictionary.Add throws on a duplicate key, so loadId must be empty when this runs; it is
		// cleared near the end of this method.
		loadId.Add((int)loadApi.deckinfo, id);
		
		// ユーザステータス情報(メイン編成No取得のために実行)
		postData										= PostCreate.PostUserCommon(user_id, uuid);
		id											= APIManager.Instance.CallStack(APIDefine.API_IDS.USER_STATUS, postData);
		loadId.Add((int)loadApi.userprof, id);
		
		// 武器情報
		postData										= PostCreate.PostUserCommon(user_id, uuid);
		id											= APIManager.Instance.CallStack(APIDefine.API_IDS.USER_EA_LIST, postData);
		loadId.Add((int)loadApi.ealist, id);
		
		// ユーザー所持カード情報(カードIDの名称取得のために実行)
		postData										= PostCreate.PostUserCommon(user_id, uuid);
		id											= APIManager.Instance.CallStack(APIDefine.API_IDS.USER_CARD_LIST, postData);
		loadId.Add((int)loadApi.usercard, id);
		
		APIManager.Instance.CallRun(null);
		
		// Polls once per frame, so the coroutine must be driven by a MonoBehaviour such as
		// UISceneManager.
		while (!APIManager.Instance.isFinish()) {
			yield return null;
		}
		
		// デッキ情報取得
		int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.deckinfo]);
		
		if(api_err == 0) {
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.deckinfo]);
			this.user_deck = new UserDeck(data);
			
		} else {
			// Each failing call overwrites err, so with several failures the code of the last one
			// checked (deckinfo, userprof, ealist, usercard, in that order) remains; the other
			// results are still read.
			this.load_flg	= true;
			this.err	= api_err;
		}
		
		// ユーザステータス取得
		this.main_deck_no = 0;
		
		api_err = APIManager.Instance.isErr(loadId[(int)loadApi.userprof]);
		if(api_err == 0) {
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.userprof]);
			
			// The casts and key lookups assume the response holds a user_status object with
			// select_deck_no; any other shape throws.
			Dictionary<string, object> user_status = (Dictionary<string, object>)data["user_status"];
			this.main_deck_no = Convert.ToInt32(user_status["select_deck_no"]);
			if(this.select_deck_no == 0){
				this.select_deck_no = this.main_deck_no;
			}
		} else {
			this.load_flg	= true;
			this.err	= api_err;
		}
		
		// 武器情報取得
		api_err = APIManager.Instance.isErr(loadId[(int)loadApi.ealist]);
		
		if(api_err == 0) {
			Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.ealist]);
			this.user_ea = new UserEnhancedArmament(data);
			
		} else {
			this.load_flg	= true;
			this.err	= api_err;
		}
		
		// ユーザー所持カード情報取得
		api_err = APIManager.Instance.isErr(loadId[(int)loadApi.usercard]);
		
		if(api_err == 0) {
			Dictionary<string, object> user_card_data = APIManager.Instance.getData(loadId[(int)loadApi.usercard]);
			this.user_card_list = new UserCardList(user_card_data);
			
		} else {
			this.load_flg	= true;
			this.err	= api_err;
		}
		
		APIManager.Instance.init(false);
		
		this.loadId.Clear();
		this.load_flg = true;
		
		if (callback != null) {
			callback();
		}
		
		yield break;
	}
	
	/// <summary>
	/// デッキをメインにセットする
	/// </summary>
	public IEnumerator SetMain(int deckNo, Action callback) {
		int id = -1;
		
		int user_id	= UserLoginManager.Instance.UserId;
		string uuid	= UserLoginManager.Instance.UUid;
		
		// Cleared first because loadId.Add below would throw if an earlier call had left the key
		// in place.
		loadId.Clear();
		
		APIManager.Instance.init(false);
		
		Dictionary<string, string> postData = PostCreate.PostDeckSetMain(user_id, uuid, deckNo);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.DECK_SET_MAIN, postData);
		loadId.Add((int)loadApi.setmain, id);
		
		APIManager.Instance.CallRun(null);
		
		while (!APIManager.Instance.isFinish()) {
			yield return null;
		}
		
		int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.setmain]);
		// err is overwritten even on success, so a 0 here clears an earlier error.
		err = api_err;
		
		if(api_err == 0) {
			main_deck_no = deckNo;
		}
		
		// Invoked on success and failure alike, without a null check; callers read err to tell
		// which happened.
		callback();
	}
	
	/// <summary>
	/// デッキの名称をセットする
	/// </summary>
	public IEnumerator SetName(string name, int deckNo, Action callback) {
		int id = -1;
		
		int user_id	= UserLoginManager.Instance.UserId;
		string uuid	= UserLoginManager.Instance.UUid;
		
		loadId.Clear();
		
		APIManager.Instance.init(false);
		
		Dictionary<string, string> postData = PostCreate.PostDeckChangeName(user_id, uuid, deckNo, name);
		id = APIManager.Instance.CallStack(APIDefine.API_IDS.DECK_CHANGE_NAME, postData);
		loadId.Add((int)loadApi.setname, id);
		
		APIManager.Instance.CallRun(null);
		
		while (!APIManager.Instance.isFinish()) {
			yield return null;
		}
		
		int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.setname]);
		err = api_err;
		
		if(api_err == 0) {
			// Updates only the local copy, after the server accepted the rename; user_deck must
			// already be loaded.
			user_deck.setDeckName(name, deckNo);
		}
		
		callback();
	}

    /// <summary>
    /// デッキの推奨編成情報をセットする
    /// </summary>
    public IEnumerator SetRecommend(int deckNo, Action callback)
    {
        int id = -1;

        // 1回目
		APIManager.Instance.init(false);
        
        // Sends slots 1 to 3 of deckNo as separate DECK_SET calls, waiting for each before queuing
        // the next. The first failure logs its slot, calls callback and ends the coroutine, so
        // later slots are not sent while earlier ones stay saved.
        Dictionary<int, int> deck_cards = user_deck.getDeckSlotCard(deckNo, 1);
        Dictionary<int, int> armars = user_deck.getEnhancedArmament(deckNo);

		Dictionary<string, string> postData = __RecomendPost(deck_cards, armars, 1, deckNo);
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.DECK_SET, postData);
		APIManager.Instance.CallRun(null);
        while (!APIManager.Instance.isFinish()) {
            yield return null;
        }
		// Ids are read directly here rather than through loadId.
		this.err = APIManager.Instance.isErr(id);
        if (this.err != 0)
        {
            Debug.Log("Rec Deck Set Err Slot:1");
            callback();
            yield break;
        }

        // 2回目
		APIManager.Instance.init(false);
        deck_cards = user_deck.getDeckSlotCard(deckNo, 2);
        armars = user_deck.getEnhancedArmament(deckNo);

        postData = __RecomendPost(deck_cards, armars, 2, deckNo);
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.DECK_SET, postData);
		APIManager.Instance.CallRun(null);
		while (!APIManager.Instance.isFinish()) {
			yield return null;
		}
		this.err = APIManager.Instance.isErr(id);
		if (this.err != 0)
        {
            Debug.Log("Rec Deck Set Err Slot:2");
            callback();
            yield break;
        }

        // 3回目
		APIManager.Instance.init(false);
        deck_cards = user_deck.getDeckSlotCard(deckNo, 3);
        armars = user_deck.getEnhancedArmament(deckNo);

        postData = __RecomendPost(deck_cards, armars, 3, deckNo);
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.DECK_SET, postData);
		APIManager.Instance.CallRun(null);
		while (!APIManager.Instance.isFinish()) {
			yield return null;
		}
		this.err = APIManager.Instance.isErr(id);
		if (this.err != 0)
        {
            Debug.Log("Rec Deck Set Err Slot:3");
            callback();
            yield break;
        }

        callback();
    }

    /// <summary>
    /// Builds the DECK_SET body for one slot: key 0 of deck_cards is the leader and keys 1 to 4
    /// fill array positions 0 to 3, with 0 for missing keys. Example: {0:501, 2:77} gives leader
    /// 501 and cards [0, 77, 0, 0].
    /// </summary>
    private Dictionary<string, string> __RecomendPost(Dictionary<int, int> deck_cards, Dictionary<int, int> armars, int slotNo, int deckNo)
    {
        int leader_card = 0;
        if (deck_cards.ContainsKey(0))
        {
            leader_card = deck_cards[0];
        }
        int[] deck_card = new int[4];
        for (int j = 1; j <= 4; j++)
        {
            if (deck_cards.ContainsKey(j))
            {
                deck_card[j - 1] = deck_cards[j];
            }
            else
            {
                deck_card[j - 1] = 0;
            }
        }
        // -1 marks a slot with no armament entry, unlike the 0 used for empty card positions.
        int armar = -1;
        if (armars.ContainsKey(slotNo))
        {
            armar = armars[slotNo];
        }

        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        // 送信.
        Dictionary<string, string> postData = PostCreate.PostDeckSet(user_id, uuid, deckNo, slotNo, leader_card, deck_card, armar);
        return postData;
    }
}
