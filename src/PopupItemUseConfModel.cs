// The item the use-confirmation popup asks about (one of the player's items, as UserItemList holds
// them), and its use: the item use request, after which the player's status, which the item
// restores, is loaded again and shown in the bars.
using System;
using System.Collections;
using QuavoVio;
using AW_API_PostCreate;
using AW_DataClasses;

public class PopupItemUseConfModel : Model
{
    public UserItemList.ItemBase Item;

    public PopupItemUseConfModel()
    {
    }

    public PopupItemUseConfModel(UserItemList.ItemBase item)
    {
        Item = item;
    }

    public override IEnumerator ApiRequest(Action callback = null)
    {
        load_flg = false;
        APIManager.Instance.init();
        int id = APIManager.Instance.CallStack(APIDefine.API_IDS.ITEM_USE, PostCreate.PostItemUse(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid, Item.master_id, Item.item_type));
        APIManager.Instance.CallRun();
        while (!APIManager.Instance.isFinish())
        {
            yield return null;
        }
        err = APIManager.Instance.isErr(id);
        if (err == 0)
        {
            Item.count--;
            yield return UserStatusManager.Instance.ApiRequest(null);
            UserStatusManager.Instance.RefreshDisplay();
        }
        load_flg = true;
        if (callback != null)
        {
            callback();
        }
    }
}
