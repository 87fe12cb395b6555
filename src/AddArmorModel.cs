/*
 * Loads the user's deck and owned enhanced armor list through the queued API manager inside a
 * coroutine, then fills addarmors with every owned armor and equip_addarmors with those whose ids
 * sit in deck slots 1 to 5. ApiRequest queues both calls, keeps each call id in loadId under a
 * loadApi key, runs the queue, polls once per frame until it finishes, and reads the deck result
 * before the armor result. load_flg stays false during the load and is set true just before
 * callback runs, both on success and on each error exit, with err holding the failing result.
 * GetInDeckUserEnhancedArmorIds reads the same deck, so it returns nothing until a load or a copy
 * has set it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AW_DataClasses;
using AW_GameDefine;
using AW_GameInfoManager;
using AssetBundles;
using QuavoVio;
using UnityEngine;

public class AddArmorModel : Model
{
	/// <summary>
	/// Keys into loadId that map each queued request to the id returned by CallStack.
	/// </summary>
	private enum loadApi
	{
		EA_INFO,
		DECK_INFO
	}

	UserDeck userDeck;

        /// <summary>
        /// 強化ポt一覧
        /// </summary>
	public UserEnhancedArmorModel[] addarmors = new UserEnhancedArmorModel[0];
	public UserEnhancedArmorModel[] equip_addarmors = new UserEnhancedArmorModel[0];

	//投げたＡＰＩのＩＤ Dictionary型
        Dictionary<int, int> loadId = new Dictionary<int, int>();

	/// <summary>
	/// Copies the array and deck references from origin, so both models share the same arrays; a
	/// null origin leaves empty arrays and no deck.
	/// </summary>
	public AddArmorModel(AddArmorModel origin) {
		if (origin == null) {
			return;
		}
		this.addarmors = origin.addarmors;
		this.equip_addarmors = origin.equip_addarmors;
		userDeck = origin.userDeck;
	}

	public int[] GetInDeckUserEnhancedArmorIds() {
		List<int> ids = new List<int>();
		if (userDeck == null) {
			UnityEngine.Debug.Log("userDeck is null");
			return ids.ToArray();
		}
		// Reads deck slots 1 through 5 and skips slots with no dictionary; Distinct then drops
		// repeats, so an id placed in slots 1 and 3 is returned once.
		for (int i=1; i<6; ++i) {
			UnityEngine.Debug.Log(userDeck);
			Dictionary<int, int> decks = userDeck.getEnhancedArmament(i);
			if (decks == null) {
				continue;
			}
			foreach(int typDecks in decks.Values) {
				ids.Add(typDecks);
			}
		}
		return ids.Distinct().ToArray();
	}

	/// <summary>
	/// Apiのリクエストを投げます
	/// </summary>
        /// <returns>The IEnumerator.</returns>
	/// <param name="callback">返答後に実行させたい処理</param>
	public override IEnumerator ApiRequest(Action callback = null)
	{
		load_flg = false;

		int id = -1;
                //APIに投げる引数を定義します
		int user_id = UserLoginManager.Instance.UserId;
		string uuid = UserLoginManager.Instance.UUid;

                //api管理クラス呼び出し
		APIManager api = QuavoVio.APIManager.Instance;
		api.init(false);

		#region デッキ情報取得
		var postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
		id = QuavoVio.APIManager.Instance.CallStack(APIDefine.API_IDS.USER_DECK, postData);
		loadId.Add((int)loadApi.DECK_INFO, id);
		#endregion

		#region 強化ポt情報取得
		postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
		id = QuavoVio.APIManager.Instance.CallStack(APIDefine.API_IDS.USER_EA_LIST, postData);
		loadId.Add((int)loadApi.EA_INFO, id);
		#endregion

		//最後にコールラン
		api.CallRun();

		//通信が終わるまでループ
		while (!api.isFinish())
		{
			yield return null;
		}

		// Reset before results are read so an error from an earlier load does not linger after a
		// success.
		err = 0;
                //フックＩＤを使用して各通信のデータを取得
		int api_err;

		#region デッキ情報のデータ取得
		api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.DECK_INFO]);
		if (api_err == 0) {
			var data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.DECK_INFO]);
			userDeck = new UserDeck(data);
		} else {
			load_flg = true;
			err = api_err;
			if (callback != null)
				callback();
			yield break;
		}
		#endregion
		#region 強化ポt情報のデータ取得
		api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.EA_INFO]);
		if (api_err == 0) {
			var data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.EA_INFO]);
			var user_enhanced_armament = new UserEnhancedArmament(data);
			if (api.stackCount < 1) {
				load_flg = true;
				err = 1;
				if (callback != null)
					callback();
				yield break;
			}
			api.CallRun();

			//中身を詰める
			#region UserEnhancedArmorModel 格納
			List<UserEnhancedArmorModel> enhanced_models = new List<UserEnhancedArmorModel>();
			foreach (var ea in user_enhanced_armament.List) {
				UserEnhancedArmorModel ea_model = new UserEnhancedArmorModel(ea.Value);
				enhanced_models.Add(ea_model);
			}
			addarmors = enhanced_models.ToArray(); //ここで強化ポtの情報をModelに格納してる
			#endregion

			#region デッキに入れている強化ポtのId取得
			// Unlike GetInDeckUserEnhancedArmorIds, these ids are not deduplicated: deck ids 7, 7,
			// 9 with owned armors 7 and 9 give equip_addarmors armor 7 twice and then armor 9, and
			// ids with no owned armor are skipped. With no deck ids at all, equip_addarmors keeps
			// its previous value.
			List<int> use_ea_ids = new List<int>();
			for (int i=1; i<6; ++i) {
				Dictionary<int, int> dic = userDeck.getEnhancedArmament(i);
				if (dic == null) continue;
				foreach (var key in dic.Keys) {
					use_ea_ids.Add(dic[key]);
				}
			}
			//デッキに入れている強化ポtが１つ以上あったら
			if (use_ea_ids.Count > 0) {
				List<UserEnhancedArmorModel> eq_list = new List<UserEnhancedArmorModel>();
				//デッキに入れている強化ポtと同じidを探してeq_listに入れる
				foreach (var ids in use_ea_ids) {
					foreach (var armor in addarmors) {
						if (ids == armor.Id) {
							eq_list.Add(armor);
							break;
						}
					}
				}
				//eq_listのidをequip_addarmorsに入れる
				equip_addarmors = eq_list.ToArray();
			}
			#endregion
		}
		else {
			load_flg = true;
			err = api_err;
			if (callback != null)
				callback();
			yield break;
		}
		#endregion

		//モデルデータが入ったので破棄
		loadId.Clear();

		load_flg = true;
		if (callback != null)
			callback();
	}
}
