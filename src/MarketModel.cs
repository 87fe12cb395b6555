/*
 * Holds the market screen's server data and fetches it through QuavoVio.APIManager. ApiRequest
 * queues one EXCHANGE_LIST call and polls each frame until the manager reports that it has
 * finished. On success it rebuilds the banners, user items, user cards and exchange counts, and
 * pushes status and stone data into UserStatusManager. ApiRequestOnBack repeats the call but
 * refreshes only the user items. Both report through err and load_flg, and ApplyExchangeCount
 * needs a successful ApiRequest first.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using AW_UIDefine;
using AW_API_PostCreate;
using AW_MasterManager;
using AW_GameDefine;
using UI.Panels;
using QuavoVio;

/// <summary>
/// 交換モデル
/// </summary>
public class MarketModel : Model
{
	public class UserItemData
	{
		public int id;
		public int user_masters_id;
		public int item_type_masters_id;
		public int masters_id;
		public int possession_number;

		public UserItemData ()
		{
		}

		/// <summary>
		/// Copies one user_items entry; each listed key must be present, or the indexer throws
		/// KeyNotFoundException.
		/// </summary>
		public void Init (Dictionary<string, object> data)
		{
			id = System.Convert.ToInt32 (data["id"]);
			user_masters_id = System.Convert.ToInt32 (data["user_masters_id"]);
			item_type_masters_id = System.Convert.ToInt32 (data["item_type_masters_id"]);
			masters_id = System.Convert.ToInt32 (data["masters_id"]);
			possession_number = System.Convert.ToInt32 (data["possession_number"]);
		}
	}

	public class UserCardData
	{
		public int id;
		public int user_masters_id;
		public int card_masters_id;
		public int friendship_point;
		public int exp;
		public int overlap_count;
		public int card_skill_exp;
		public int lock_flag;
		public int del_flag;
		public string created;

		public UserCardData ()
		{
		}

		/// <summary>
		/// Same pattern for user_cards; created is cast directly, so it must be a string or null.
		/// </summary>
		public void Init (Dictionary<string, object> data)
		{
			id = System.Convert.ToInt32 (data["id"]);
			user_masters_id = System.Convert.ToInt32 (data["user_masters_id"]);
			card_masters_id = System.Convert.ToInt32 (data["card_masters_id"]);
			friendship_point = System.Convert.ToInt32 (data["friendship_point"]);
			exp = System.Convert.ToInt32 (data["exp"]);
			overlap_count = System.Convert.ToInt32 (data["overlap_count"]);
			card_skill_exp = System.Convert.ToInt32 (data["card_skill_exp"]);
			lock_flag = System.Convert.ToInt32 (data["lock_flag"]);
			del_flag = System.Convert.ToInt32 (data["del_flag"]);
			created = (string)data["created"];
		}
	}

	public class UserExchangeInfo
	{
		public int exchangeItemDisplayMastersId;
		public int changeCount;

		public UserExchangeInfo ()
		{
		}

		/// <summary>
		/// Pairs a display entry id with the number of times the user has exchanged it.
		/// </summary>
		public void Init (Dictionary<string, object> data)
		{
			exchangeItemDisplayMastersId = System.Convert.ToInt32 (data["exchange_item_display_masters_id"]);
			changeCount = System.Convert.ToInt32 (data["change_count"]);
		}
	}

	/// <summary>
	/// Keys into loadId; there is one member because only one API call is queued.
	/// </summary>
	private enum loadApi : int
	{
		getExchangeList = 0,
	}

	public List<MarketBannerModel> marketBannerModellList;

	public List<UserItemData> userItemDataList;
	public List<UserCardData> userCardDataList;
	public Dictionary<string, object> userStatus;
	public Dictionary<string, object> userStone;
	/// <summary>
	/// Kept as the raw parsed list; nothing here converts it.
	/// </summary>
	public List<object> userEventPointManagers;
	public List<UserExchangeInfo> userExchangeInfoList;
	/// <summary>
	/// Maps a loadApi value to the id that CallStack returned, so isErr and getData can fetch that
	/// call's result after the run.
	/// </summary>
	Dictionary<int, int> loadId = new Dictionary<int, int>();

	/// <summary>
	/// Constructor.
	/// </summary>
	public MarketModel ()
	{
	}

	/// <summary>
	/// 戻る時専用のAPI呼出し
	/// </summary>
	/// <returns>The request.</returns>
	/// <param name="callback">Callback.</param>
	public System.Collections.IEnumerator ApiRequestOnBack (System.Action callback = null)
	{
		// If the API manager is still busy, no request is made: err is cleared and the callback
		// runs at once, and the current lists stay as they were.
		if (!QuavoVio.APIManager.Instance.isFinish ()) {
			err = 0;
			if (callback != null) {
				callback ();
			}
			yield break;
		}

		//	データ取得
		load_flg = false;
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;


		QuavoVio.APIManager.Instance.init (false);	//	エラー表示を抑制

		// Cleared on every request because Dictionary.Add throws on a key that is already present.
		loadId.Clear ();


		Dictionary<string, string> postData;

		//	ユーザー交換リスト取得
		postData = PostCreate.PostUserCommon (user_id, uuid);
		id = QuavoVio.APIManager.Instance.CallStack (
			QuavoVio.APIDefine.API_IDS.EXCHANGE_LIST,
			postData
		);
		loadId.Add ((int)loadApi.getExchangeList, id);


		QuavoVio.APIManager.Instance.CallRun (null, true, true);
		//	待ち
		while (!QuavoVio.APIManager.Instance.isFinish ()) {
			// Polls once per frame until the manager reports that it has finished.
			yield return null;
		}
		err = 0;
		int api_err;
		//	交換情報

		api_err = QuavoVio.APIManager.Instance.isErr (loadId [(int)loadApi.getExchangeList]);
		if (api_err == 0) {
			var tempList = new List<object> ();
			Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData (loadId [(int)loadApi.getExchangeList]);
			// Only user_items is refreshed; null data or a missing key leaves the list as it was
			// while err stays 0.
			if (data != null && data.ContainsKey ("user_items")) {
				tempList = (List<object>)data ["user_items"];
				//userItemDataList
				if (userItemDataList == null) {
					userItemDataList = new List<UserItemData> ();
				} else {
					// Clearing keeps the same list object, so anything already holding a reference
					// to userItemDataList sees the new entries.
					userItemDataList.Clear ();
				}
				for (int iUserItem = 0; iUserItem < tempList.Count; iUserItem++) {
					var temp = (Dictionary<string, object>)tempList [iUserItem];
					UserItemData userItemData = new UserItemData ();
					userItemData.Init (temp);
					userItemDataList.Add (userItemData);
				}
			}
		} else {
			err = api_err;
		}

		// Here load_flg is set before the callback, so the callback sees it as true.
		load_flg = true;
		if (callback != null) {
			callback ();
		}
		yield break;
	}

	/// <summary>
	/// 交換API呼出し
	/// </summary>
	/// <returns>The request.</returns>
	/// <param name="callback">Callback.</param>
	public override System.Collections.IEnumerator ApiRequest (System.Action callback = null)
	{
		//	データ取得
		load_flg = false;
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;


		QuavoVio.APIManager.Instance.init (false);	//	エラー表示を抑制

		loadId.Clear ();


		Dictionary<string, string> postData;

		//	ユーザー交換リスト取得
		postData = PostCreate.PostUserCommon (user_id, uuid);
		id = QuavoVio.APIManager.Instance.CallStack (
			QuavoVio.APIDefine.API_IDS.EXCHANGE_LIST,
			postData
		);
		loadId.Add ((int)loadApi.getExchangeList, id);


		QuavoVio.APIManager.Instance.CallRun (null, true, true);
		//	待ち
		while (!QuavoVio.APIManager.Instance.isFinish ()) {
			yield return null;
		}
		err = 0;
		int api_err;
		//	交換情報

		api_err = QuavoVio.APIManager.Instance.isErr (loadId [(int)loadApi.getExchangeList]);
		if (api_err == 0) {
			var tempList = new List<object> ();
			Dictionary<string, object> data = QuavoVio.APIManager.Instance.getData (loadId [(int)loadApi.getExchangeList]);
			// Every key below is read without a check: each must be present with the expected
			// type, or the cast or indexer throws and the coroutine stops before the callback.
			tempList = (List<object>)data ["exchange_info_list"];
			//marketBannerModelList
			marketBannerModellList = new List<MarketBannerModel> ();
			for (int iExchangeInfo = 0; iExchangeInfo < tempList.Count; iExchangeInfo++) {
				var temp = (Dictionary<string, object>)tempList [iExchangeInfo];
				MarketBannerModel marketBannerModel = new MarketBannerModel (temp);
				marketBannerModellList.Add (marketBannerModel);
			}

			tempList = (List<object>)data ["user_items"];
			//userItemDataList
			userItemDataList = new List<UserItemData> ();
			for (int iUserItem = 0; iUserItem < tempList.Count; iUserItem++) {
				var temp = (Dictionary<string, object>)tempList [iUserItem];
				UserItemData userItemData = new UserItemData ();
				userItemData.Init (temp);
				userItemDataList.Add (userItemData);
			}

			tempList = (List<object>)data ["user_cards"];
			//userCardDataList
			userCardDataList = new List<UserCardData> ();
			for (int iUserCard = 0; iUserCard < tempList.Count; iUserCard++) {
				var temp = (Dictionary<string, object>)tempList [iUserCard];
				UserCardData userCardData = new UserCardData ();
				userCardData.Init (temp);
				userCardDataList.Add (userCardData);
			}

			userStatus = (Dictionary<string, object>)data ["user_status"];
			// These global models are also where GetExchangeItemNum reads money, stones and gacha
			// points.
			UserStatusManager.Instance.UserStatusModel.init (userStatus);

			userStone = (Dictionary<string, object>)data ["user_stone"];
			UserStatusManager.Instance.UserStoneModel.init (userStone);

			userEventPointManagers = (List<object>)data ["user_event_point_managers"];

			tempList = (List<object>)data ["user_exchange_info_list"];
			userExchangeInfoList = new List<UserExchangeInfo> ();
			for (int iUserExchangeInfo = 0; iUserExchangeInfo < tempList.Count; iUserExchangeInfo++) {
				var temp = (Dictionary<string, object>)tempList [iUserExchangeInfo];
				UserExchangeInfo userExchangeInfo = new UserExchangeInfo ();
				userExchangeInfo.Init (temp);
				userExchangeInfoList.Add (userExchangeInfo);
			}
		} else {
			// On error the lists keep their previous values, which are null on a fresh model.
			load_flg = true;
			err = api_err;
		}

		// On success load_flg is still false while the callback runs; it becomes true only after
		// the callback returns.
		if (callback != null) {
			callback ();
		}

		load_flg = true;
		yield break;
	}

	/// <summary>
	/// ユーザ交換数を反映
	/// </summary>
	public void ApplyExchangeCount ()
	{
		// Lowers limitCount on every matching display entry across all banners; for example,
		// limitCount 5 with changeCount 2 becomes 3. Each call subtracts again, and both lists
		// must be non-null.
		for (int i = 0; i < userExchangeInfoList.Count; i++) {
			MarketModel.UserExchangeInfo userExchangeInfo = userExchangeInfoList [i];
			for (int j = 0; j < marketBannerModellList.Count; j++) {
				MarketBannerModel marketBannerModel = marketBannerModellList [j];
				for (int k = 0; k < marketBannerModel.exchangeItemDisplayMasterList.Count; k++) {
					MarketBannerModel.ExchangeItemDisplayMaster exchangeItemDisplayMaster = marketBannerModel.exchangeItemDisplayMasterList [k];
					if (userExchangeInfo.exchangeItemDisplayMastersId == exchangeItemDisplayMaster.id) {
						exchangeItemDisplayMaster.limitCount -= userExchangeInfo.changeCount;
					}
				}				
			}
		}
	}
}
