// The present box: the limited and unlimited presents of the present list answer (keys of
// AW_TableDefines.USER_PRESENT_LIST_DEFINE), and what the player already holds, so that the screen can
// tell which presents would go over a limit: the number of cards and of armaments, and the items.
// receiveOne and receiveAll ask the server to hand presents over; the lists change only when the
// screen loads them again with ApiRequest.
using System;
using System.Collections;
using System.Collections.Generic;
using QuavoVio;
using AW_API_PostCreate;
using AW_DataClasses;
using L = AW_TableDefines.USER_PRESENT_LIST_DEFINE;
using C = AW_TableDefines.USER_CARD_LIST_DEFINE;
using E = AW_TableDefines.USER_EA_LIST_DEFINE;

public class PresentListModel : Model
{
    /// <summary>
    /// Roles of the requests in a batch, used as keys of loadId; receive is used only by Receive.
    /// </summary>
    private enum loadApi
    {
        presents,
        cards,
        armaments,
        items,
        receive,
    }

    public PresentModel[] limited_presents = new PresentModel[0];
    public PresentModel[] unlimited_presents = new PresentModel[0];
    public int UserCardCount;
    public int UserEACount;
    public UserItemList user_items;

    /// <summary>
    /// Maps a loadApi role, as an int, to the id CallStack returned for it. ApiRequest and Receive
    /// both clear it before stacking and after reading, so it holds ids only while a batch is
    /// running.
    /// </summary>
    private Dictionary<int, int> loadId = new Dictionary<int, int>();

    public override IEnumerator ApiRequest(Action callback = null)
    {
        load_flg = false;
        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        // The four requests are stacked after one init and sent together by one CallRun; the loop
        // waits for the whole batch, not for each request.
        APIManager.Instance.init();
        loadId.Clear();
        loadId.Add((int)loadApi.presents, APIManager.Instance.CallStack(APIDefine.API_IDS.USER_PRESENT_LIST, PostCreate.PostUserCommon(user_id, uuid)));
        loadId.Add((int)loadApi.cards, APIManager.Instance.CallStack(APIDefine.API_IDS.USER_CARD_LIST, PostCreate.PostUserCommon(user_id, uuid)));
        loadId.Add((int)loadApi.armaments, APIManager.Instance.CallStack(APIDefine.API_IDS.USER_EA_LIST, PostCreate.PostUserCommon(user_id, uuid)));
        loadId.Add((int)loadApi.items, APIManager.Instance.CallStack(APIDefine.API_IDS.USER_ITEM_LIST, PostCreate.PostUserCommon(user_id, uuid)));
        APIManager.Instance.CallRun();
        while (!APIManager.Instance.isFinish())
        {
            yield return null;
        }

        // err takes the first non-zero code the loop meets; with any error nothing below runs, so
        // the lists, counts and items keep what an earlier load left.
        err = 0;
        foreach (int id in loadId.Values)
        {
            int api_err = APIManager.Instance.isErr(id);
            if (api_err != 0)
            {
                err = api_err;
                break;
            }
        }
        if (err == 0)
        {
            Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.presents]);
            // One message table is built and passed to both boxes, so limited and unlimited
            // presents look up their texts in the same table.
            Dictionary<int, string> messages = Messages(data);
            limited_presents = Presents(data, L.USER_LIMITED_PRESENT_LIST, messages);
            unlimited_presents = Presents(data, L.USER_UNLIMITED_PRESENT_LIST, messages);

            // Only the lengths of the card and armament lists are kept, as the counts the screen
            // compares with the limits.
            UserCardCount = Count(APIManager.Instance.getData(loadId[(int)loadApi.cards]), C.CARD_INFO_LIST);
            UserEACount = Count(APIManager.Instance.getData(loadId[(int)loadApi.armaments]), E.EQUIP_LIST);
            user_items = new UserItemList(APIManager.Instance.getData(loadId[(int)loadApi.items]));

            // Only on success: 3 limited and 5 unlimited presents set PresentCount to 8.
            UserStatusManager.Instance.PresentCount = limited_presents.Length + unlimited_presents.Length;
        }
        loadId.Clear();
        // load_flg is set and the callback runs on failure too, so a caller has to check err.
        load_flg = true;
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>Takes one present (user_present_id) from the limited or the unlimited box.</summary>
    public IEnumerator receiveOne(PostCreate.PresentType type, int user_present_id, Action callback)
    {
        // This returns Receive's iterator without running it; nothing is sent until the caller
        // starts or yields it as a coroutine.
        return Receive(PostCreate.PostPresentReceive(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid, user_present_id, type), callback);
    }

    /// <summary>Takes every present of the limited or the unlimited box that the server can hand over.</summary>
    public IEnumerator receiveAll(PostCreate.PresentType type, Action callback)
    {
        return Receive(PostCreate.PostPresentReceiveAll(UserLoginManager.Instance.UserId, UserLoginManager.Instance.UUid, type), callback);
    }

    /// <summary>
    /// Only err is updated here; load_flg is left as it was.
    /// </summary>
    private IEnumerator Receive(Dictionary<string, string> postData, Action callback)
    {
        APIManager.Instance.init();
        loadId.Clear();
        loadId.Add((int)loadApi.receive, APIManager.Instance.CallStack(APIDefine.API_IDS.PRESENT_RECEIVE, postData));
        APIManager.Instance.CallRun();
        while (!APIManager.Instance.isFinish())
        {
            yield return null;
        }
        err = APIManager.Instance.isErr(loadId[(int)loadApi.receive]);
        loadId.Clear();
        if (callback != null)
        {
            callback();
        }
    }

    private static Dictionary<int, string> Messages(Dictionary<string, object> data)
    {
        var messages = new Dictionary<int, string>();
        object list;
        // Missing data, a missing key or a value that is not a List<object> gives an empty table,
        // and every present then gets no message from it.
        if (data == null || !data.TryGetValue(L.PRESENT_MESSAGE_MASTERS, out list) || !(list is List<object>))
        {
            return messages;
        }
        foreach (object obj in (List<object>)list)
        {
            var src = obj as Dictionary<string, object>;
            if (src == null || !src.ContainsKey(L.ID))
            {
                continue;
            }
            object text;
            // The description is preferred; when it is missing, null or empty, the name is used,
            // and with neither the text is null and stored as an empty string. An entry with id 4,
            // an empty description and the name "Bonus" gives messages[4] = "Bonus"; a later entry
            // with the same id overwrites an earlier one.
            if (!src.TryGetValue(L.DESCRIPTION_TEXT, out text) || text == null || Convert.ToString(text) == string.Empty)
            {
                src.TryGetValue(L.NAME, out text);
            }
            messages[Convert.ToInt32(src[L.ID])] = text == null ? string.Empty : Convert.ToString(text);
        }
        return messages;
    }

    private static PresentModel[] Presents(Dictionary<string, object> data, string key, Dictionary<int, string> messages)
    {
        var presents = new List<PresentModel>();
        object list;
        // Entries that are not dictionaries are dropped, and a missing list gives an empty array,
        // never null.
        if (data != null && data.TryGetValue(key, out list) && list is List<object>)
        {
            foreach (object obj in (List<object>)list)
            {
                var src = obj as Dictionary<string, object>;
                if (src != null)
                {
                    presents.Add(new PresentModel(src, messages));
                }
            }
        }
        return presents.ToArray();
    }

    /// <summary>
    /// A missing or wrongly shaped list counts as 0, the same as holding nothing.
    /// </summary>
    private static int Count(Dictionary<string, object> data, string key)
    {
        object list;
        if (data != null && data.TryGetValue(key, out list) && list is List<object>)
        {
            return ((List<object>)list).Count;
        }
        return 0;
    }
}
