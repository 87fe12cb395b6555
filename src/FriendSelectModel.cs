/*
 * Loads the helper list for quest friend selection. ApiRequest is a coroutine that sends one
 * MISSION_HELP_LIST call and polls each frame until the API manager finishes. It then either
 * parses the response with init or stores the error code in err. Both paths set load_flg and
 * invoke the callback, so callers learn of a failure only through err. init keeps at most
 * FRIEND_NUM_MAX friends and fills the rest, up to FRIEND_LIST_MAX, with guests; deck_init can
 * later add deck data to one helper by index.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using QuavoVio;

public class FriendSelectModel : Model
{
    private enum loadApi
    {
        helper_list = 0,
        helper_deck_info_1,
        helper_deck_info_2,
        helper_deck_info_3,
        helper_deck_info_4,
        helper_deck_info_5,
        helper_deck_info_6,
        helper_deck_info_7,
        helper_deck_info_8,
        helper_deck_info_9,
    };
    /// <summary>
    /// Maps a loadApi value to the request id that CallStack returned, so the result is fetched
    /// with that same id.
    /// </summary>
    private Dictionary<int, int> loadId = new Dictionary<int, int>();

    // 自分以外のヘルプ
    public FriendSelectCardModel[] helpers;
    public ChapterModel selectedChapterModel;
    public int user_masters_id = 0;

    [SerializeField]
    private int FRIEND_NUM_MAX = 5;
    [SerializeField]
    private int FRIEND_LIST_MAX = 10;

    public FriendSelectModel()
    {
    }

    /// <summary>
    /// origin.helpers must not be null. Each helper goes through FriendSelectCardModel's copy
    /// constructor, and the chapter is copied into a new ChapterModel.
    /// </summary>
    public FriendSelectModel(FriendSelectModel origin) : base(origin)
    {
        if (origin == null)
        {
            return;
        }

        helpers = origin.helpers.Select(x => new FriendSelectCardModel(x)).ToArray();
        selectedChapterModel = new ChapterModel(origin.selectedChapterModel);
        user_masters_id = origin.user_masters_id;
    }

    public override IEnumerator ApiRequest(System.Action callback = null)
    {
        load_flg = false;
        int id = -1;

        // UserID
        int user_id = UserLoginManager.Instance.UserId;
        // UUID
        string uuid = UserLoginManager.Instance.UUid;

        QuavoVio.APIManager.Instance.init();
        // Cleared before stacking so that the Add below does not hit an existing helper_list key,
        // which Dictionary.Add would reject.
        loadId.Clear();
        Dictionary<string, string> postData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);

        id = QuavoVio.APIManager.Instance.CallStack(QuavoVio.APIDefine.API_IDS.MISSION_HELP_LIST, postData);
        loadId.Add((int)loadApi.helper_list, id);

        QuavoVio.APIManager.Instance.CallRun();

        while (!QuavoVio.APIManager.Instance.isFinish())
        {
            yield return null;
        }

        int api_err = 0;
        err = 0;
        //０は正常な結果。
        api_err = QuavoVio.APIManager.Instance.isErr(loadId[(int)loadApi.helper_list]);
        // Any non-zero value is copied to err, and parsing is skipped.
        if (0 == api_err)
        {
            Dictionary<string, object> res_data = QuavoVio.APIManager.Instance.getData(loadId[(int)loadApi.helper_list]);
            init(res_data);
        }
        else
        {
            load_flg = true;

            err = api_err;
            if (callback != null)
            {
                callback();
            }
            yield break;
        }

        load_flg = true;

        if (callback != null)
        {
            callback();
        }
    }

    public override void init(Dictionary<string, object> data)
    {
        var friend_helpers = (List<object>)data["friend_helpers"];
        var guest_helpers = (List<object>)data["guest_helpers"];

        int FriendCnt = (friend_helpers.Count > FRIEND_NUM_MAX)? FRIEND_NUM_MAX : friend_helpers.Count;
        // Example: 7 friends and 8 guests give FriendCnt 5 and GuestCnt min(8, 10 - 5) = 5, so an
        // array of 10. With 2 friends and 3 guests there are 5 slots, and both loops end at the
        // ends of their lists.
        int GuestCnt = (guest_helpers.Count > (FRIEND_LIST_MAX - FriendCnt)) ? (FRIEND_LIST_MAX - FriendCnt) : guest_helpers.Count;

        helpers = new FriendSelectCardModel[FriendCnt + GuestCnt];
        int count = 0;
        foreach (object helper in friend_helpers)
        {
            helpers[count] = new FriendSelectCardModel();
            helpers[count].init((Dictionary<string, object>)helper);
            helpers[count].is_friend = true;
            
            ++count;
            // Stops after FRIEND_NUM_MAX friends, matching FriendCnt. The guest loop continues
            // from the same index and stops once the total reaches FRIEND_LIST_MAX.
            if (count >= FRIEND_NUM_MAX)
            {
                break;
            }
        }
        foreach (object helper in guest_helpers)
        {
            helpers[count] = new FriendSelectCardModel();
            helpers[count].init((Dictionary<string, object>)helper);
            helpers[count].is_friend = false;

            ++count;
            if (count >= FRIEND_LIST_MAX)
            {
                break;
            }
        }
    }

    /// <summary>
    /// count is an index into helpers, so it must be below helpers.Length. Only the first entry of
    /// user_decks is used, and that entry must exist.
    /// </summary>
    public void deck_init(Dictionary<string, object> data, int count)
    {
        var user_decks = (List<object>)data["user_decks"];

        var user_deck = user_decks[0];
        helpers[count].user_deck_data.init((Dictionary<string, object>)user_deck);

        var user_deck_cards = (List<object>)data["user_deck_cards"];

        foreach (object d in user_deck_cards)
        {
            var user_deck_card = new FriendSelectCardModel.UserDeckCardsData();
            user_deck_card.init((Dictionary<string, object>)d);
            helpers[count].user_deck_cards_data.Add(user_deck_card);
        }
    }
}
