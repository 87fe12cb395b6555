// The friend requests sent to the player (the receive list answer), and the answers to them: accept,
// which is not sent when the player already has as many friends as the profile's friend_limit
// allows (frined_max is set instead), and decline.
using System;
using System.Collections;
using System.Collections.Generic;
using QuavoVio;
using AW_API_PostCreate;
using AW_DataClasses;
using P = AW_TableDefines.USER_PROFILE_DEFINE;

public class FriendIncomingModel : Model
{
    public List<Friend> List = new List<Friend>();
    public bool frined_max;

    private DeckInfoDetailData user_deck_info = new DeckInfoDetailData();
    public DeckInfoDetailData User_Deck_Info
    {
        get { return user_deck_info; }
    }

    public override IEnumerator ApiRequest(Action callback = null)
    {
        load_flg = false;
        APIManager.Instance.init();
        int id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_FRIEND_RECEIVE_LIST, PostCreate.PostUserCommon(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid));
        APIManager.Instance.CallRun();
        while (!APIManager.Instance.isFinish())
        {
            yield return null;
        }
        err = APIManager.Instance.isErr(id);
        if (err == 0)
        {
            List = FriendOverviewModel.ToFriends(APIManager.Instance.getData(id));
            UserStatusManager.Instance.FriendReceiveCount = List.Count;
        }
        load_flg = true;
        if (callback != null)
        {
            callback();
        }
    }

    public override void Clear()
    {
        List.Clear();
        frined_max = false;
    }

    /// <summary>承認: accepts the request of user_id, unless the player's friend list is full.</summary>
    public IEnumerator AcceptRequest(int user_id, Action callback)
    {
        int self = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;
        frined_max = false;

        APIManager.Instance.init();
        int id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_PROFILE, PostCreate.PostUserProfile(self, uuid, 0));
        APIManager.Instance.CallRun();
        while (!APIManager.Instance.isFinish())
        {
            yield return null;
        }
        err = APIManager.Instance.isErr(id);
        if (err == 0)
        {
            object found;
            var data = APIManager.Instance.getData(id);
            var info = data != null && data.TryGetValue(P.USER_INFO, out found) ? found as Dictionary<string, object> : null;
            if (info != null && info.ContainsKey(P.FRIEND_COUNT) && info.ContainsKey(P.FRIEND_LIMIT)
                && Convert.ToInt32(info[P.FRIEND_COUNT]) >= Convert.ToInt32(info[P.FRIEND_LIMIT]))
            {
                frined_max = true;
            }
        }
        if (err != 0 || frined_max)
        {
            if (callback != null)
            {
                callback();
            }
            yield break;
        }
        yield return FriendOverviewModel.Send(this, APIDefine.API_IDS.FRIEND_REQUEST_APPROVAL, user_id, callback);
    }

    /// <summary>拒絶: declines the request of user_id.</summary>
    public IEnumerator DeclineRequest(int user_id, Action callback)
    {
        frined_max = false;
        return FriendOverviewModel.Send(this, APIDefine.API_IDS.FRIEND_REQUEST_REJECT, user_id, callback);
    }
}
