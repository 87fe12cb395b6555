/*
 * Fetches the card list for one gacha master id from the server and parses it into a
 * GachaCardList. ApiRequest is a coroutine: it clears load_flg, queues and runs a single API call,
 * and yields each frame until the manager reports it finished. It then stores items on success or
 * err on failure, sets load_flg and invokes the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

// ガシャ排出一覧のモデル
public class GachaOverviewListModel : Model
{
    private int _gacha_master_id;
    public GachaCardList items;

    public GachaOverviewListModel(int gacha_master_id)
    {
        _gacha_master_id = gacha_master_id;
    }

    public override IEnumerator ApiRequest(Action callback = null)
    {
        load_flg = false;

        int userId = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        QuavoVio.APIManager.Instance.init(false);
        Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostGashaGetCardList(userId, uuid, _gacha_master_id);
        int apiId = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.GASHA_GET_CARS_LIST, postData, null);
        QuavoVio.APIManager.Instance.CallRun(null, true, true);

        // 通信完了まで待機
        while (!QuavoVio.APIManager.Instance.isFinish())
        {
            yield return null;
        }

        // Zero means success; with any other code, items keeps whatever it held before.
        int apiErr = QuavoVio.APIManager.Instance.isErr(apiId);
        if (apiErr == 0)
        {
            Dictionary<string, object> responseData = QuavoVio.APIManager.Instance.getData(apiId);
            items = new GachaCardList(responseData);
        }
        else
        {
            load_flg = true;
            err = apiErr;
        }

        QuavoVio.APIManager.Instance.init(false);
        load_flg = true;

        if (callback != null)
        {
            callback();
        }
    }
}
