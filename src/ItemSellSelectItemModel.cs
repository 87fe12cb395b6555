// One line of an item sale: the item (its master id, type and name) and how many of it are sold.
// ApiRequest sells them (ITEM_SELL) and takes the player's new status, money included, from the answer.
using System;
using System.Collections;
using System.Collections.Generic;
using AW_DataClasses;
using QuavoVio;
using S = AW_TableDefines.ITEM_SELL_DEFINE;

public class ItemSellSelectItemModel : Model
{
    public ItemSellSelectItemModel(UserItemList.ItemBase item, int num)
    {
        Items = item;
        Num = num;
    }

    public UserItemList.ItemBase Items { get; protected set; }
    public int Num { get; protected set; }

    public override IEnumerator ApiRequest(Action callback = null)
    {
        load_flg = false;
        err = 0;
        APIManager.Instance.init(false);
        var postData = AW_API_PostCreate.PostCreate.PostItemSell(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid, Items.master_id, Num, Items.item_type);
        int id = APIManager.Instance.CallStack(APIDefine.API_IDS.ITEM_SELL, postData);
        APIManager.Instance.CallRun(null, true, true);
        while (!APIManager.Instance.isFinish())
        {
            yield return null;
        }

        err = APIManager.Instance.isErr(id);
        if (err == 0)
        {
            Dictionary<string, object> data = APIManager.Instance.getData(id);
            object status;
            if (data != null && data.TryGetValue(S.USER_STATUS, out status))
            {
                UserStatusManager.Instance.UserStatusModel.init(status as Dictionary<string, object>);
                UserStatusManager.Instance.RefreshDisplay();
            }
        }

        load_flg = true;
        if (callback != null)
        {
            callback();
        }
    }
}
