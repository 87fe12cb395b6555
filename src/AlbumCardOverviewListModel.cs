/*
 * Coroutine that fetches the user's album card list. It resets the API manager, queues one call
 * with the common user post data, runs it and waits frame by frame until it finishes. On success
 * it builds album_data_list keyed by card master id. On failure it stores the error code. Either
 * way load_flg goes from false to true before the optional callback runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;


//カード図鑑の情報
public class AlbumCardOverviewListModel : Model
{
    /// <summary>
    /// Maps each loadApi value to the call id returned by CallStack.
    /// </summary>
    Dictionary<int, int> loadId = new Dictionary<int, int>();   //!< 読込中APIID登録

    /**
     * API読込種類.
     */
    enum loadApi
    {
        card_list, //!< カード一覧情報
    }
    public Dictionary<int, AlbumCardOverviewData> album_data_list;
    
    public override IEnumerator ApiRequest(System.Action callback = null)
    {
        load_flg = false;
        int id = -1;

        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        //API初期化
        QuavoVio.APIManager.Instance.init(false);
        // Clearing first keeps the Add below from throwing on a duplicate key when the request
        // runs again.
        loadId.Clear();

        Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);

        id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.USER_ALBUM_CARD_LIST, postData, null);
        loadId.Add((int)loadApi.card_list, id);

        //API読込実行
        QuavoVio.APIManager.Instance.CallRun(null, true);

        //API読込完了まで待機
        while (!QuavoVio.APIManager.Instance.isFinish())
        {
            yield return null;
        }

        int api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.card_list]);
        // 0 is treated as success, and any other code is an error.
        if(api_err == 0)
        {
            var data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.card_list]);
            var user_album_card_info_list = (System.Collections.Generic.List<object>) data["user_album_card_info_list"];
            album_data_list = new Dictionary<int, AlbumCardOverviewData>();
            foreach (object albumData in user_album_card_info_list)
            {
                AlbumCardOverviewData add_data = new AlbumCardOverviewData();
                add_data.init((Dictionary<string, object>)albumData);
                // When the list repeats a card id, the first entry is kept.
                if(!album_data_list.ContainsKey(add_data.card_masters_id))
                    album_data_list.Add(add_data.card_masters_id,add_data);
            }
        }
        else 
        {
            // On error, album_data_list is not assigned, so a fresh model leaves it null.
            load_flg = true;
            err = api_err;
            // コールバック呼び出し
            if (callback != null)
            {
                callback();
            }
            yield break;
        }


        //読込完了
        load_flg = true;

        // コールバック呼び出し
        if (callback != null)
        {
            callback();
        }

        yield break;
    }

}
