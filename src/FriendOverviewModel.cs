// The player's friends, from the friend list answer (keys of AW_TableDefines.USER_FRIEND_LIST_DEFINE;
// the request and receive lists use the same keys), as shown by FriendView, and their release.
using System;
using System.Collections;
using System.Collections.Generic;
using QuavoVio;
using AW_API_PostCreate;
using AW_DataClasses;
using F = AW_TableDefines.USER_FRIEND_LIST_DEFINE;

public class FriendOverviewModel : Model
{
    public List<Friend> List = new List<Friend>();

    public override IEnumerator ApiRequest(Action callback = null)
    {
        load_flg = false;
        APIManager.Instance.init();
        int id = APIManager.Instance.CallStack(ListApi, PostCreate.PostUserCommon(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid));
        APIManager.Instance.CallRun();
        while (!APIManager.Instance.isFinish())
        {
            yield return null;
        }
        err = APIManager.Instance.isErr(id);
        if (err == 0)
        {
            List = ToFriends(APIManager.Instance.getData(id));
        }
        load_flg = true;
        if (callback != null)
        {
            callback();
        }
    }

    protected virtual APIDefine.API_IDS ListApi
    {
        get { return APIDefine.API_IDS.USER_FRIEND_LIST; }
    }

    protected virtual APIDefine.API_IDS CancelApi
    {
        get { return APIDefine.API_IDS.FRIEND_RELEASE; }
    }

    public override void Clear()
    {
        List.Clear();
    }

    /// <summary>解除: ends the friendship with user_id (a sent request's cancel, on the sent requests).</summary>
    public IEnumerator Cancel(int user_id, Action callback)
    {
        return Send(this, CancelApi, user_id, callback);
    }

    /// <summary>Sends a friend action on user_id (release, cancel, approval, reject); its error goes to the model.</summary>
    public static IEnumerator Send(Model model, APIDefine.API_IDS api, int user_id, Action callback)
    {
        APIManager.Instance.init();
        int id = APIManager.Instance.CallStack(api, PostCreate.PostTargetUser(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid, user_id));
        APIManager.Instance.CallRun();
        while (!APIManager.Instance.isFinish())
        {
            yield return null;
        }
        model.err = APIManager.Instance.isErr(id);
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>The users of a friend, request or receive list answer.</summary>
    public static List<Friend> ToFriends(Dictionary<string, object> data)
    {
        var friends = new List<Friend>();
        object list;
        if (data == null || !data.TryGetValue(F.USER_INFO_LIST, out list) || !(list is List<object>))
        {
            return friends;
        }
        foreach (object obj in (List<object>)list)
        {
            var src = (Dictionary<string, object>)obj;
            var friend = new Friend();
            friend.user_id = Convert.ToInt32(src[F.USER_MASTERS_ID]);
            friend.name = Convert.ToString(src[F.NAME]);
            friend.level = Convert.ToInt32(src[F.USER_LEVEL]);
            friend.card_masters_id = Convert.ToInt32(src[F.CARD_MASTERS_ID]);
            DateTime last_login;
            friend.last_login = DateTime.TryParse(Convert.ToString(src[F.LAST_LOGIN_DATETIME]), out last_login) ? last_login : DateTime.Now;
            friend.introduction = src.ContainsKey(F.INTRODUCTION_COMMENT) && src[F.INTRODUCTION_COMMENT] != null ? Convert.ToString(src[F.INTRODUCTION_COMMENT]) : string.Empty;
            friends.Add(friend);
        }
        return friends;
    }
}
