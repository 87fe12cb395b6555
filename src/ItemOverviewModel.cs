// The player's items for the item screens (the item list answer, as UserItemList holds them).
using System;
using System.Collections;
using QuavoVio;
using AW_API_PostCreate;
using AW_DataClasses;

public class ItemOverviewModel : Model
{
    /// <summary>
    /// Built from null so that the item screens can list it before any answer has come.
    /// </summary>
    public UserItemList items = new UserItemList(null);

    public override IEnumerator ApiRequest(Action callback = null)
    {
        // load_flg stays false from here until the answer has been handled; err then holds the
        // call's error code, 0 meaning success.
        load_flg = false;
        APIManager.Instance.init();
        int id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_ITEM_LIST, PostCreate.PostUserCommon(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid));
        APIManager.Instance.CallRun();
        while (!APIManager.Instance.isFinish())
        {
            yield return null;
        }
        err = APIManager.Instance.isErr(id);
        if (err == 0)
        {
            // Items are replaced only on success; on an error the earlier list stays, at first the
            // one built from null.
            items = new UserItemList(APIManager.Instance.getData(id));
        }
        load_flg = true;
        // The callback runs on an error too, so it must check err itself.
        if (callback != null)
        {
            callback();
        }
    }
}
