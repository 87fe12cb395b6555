/*
 * Gathers what the quest confirmation screen needs from the server: the user's decks, status,
 * enhanced armaments and card list, plus the helper friend's deck. ApiRequest queues five
 * requests, runs them as one batch, waits frame by frame until the batch finishes, then reads the
 * results in a fixed order into the public fields. friend_model must be set before ApiRequest,
 * since the helper request is built from it. Completion, successful or not, is signalled through
 * load_flg, err and the callback.
 */
using System;
using UnityEngine;
using QuavoVio;
using AW_MasterManager;
using System.Collections;
using AW_DataClasses;
using System.Collections.Generic;
using AW_API_PostCreate;

public class QuestConfirmationModel : Model
{
    /// <summary>
    /// Keys into loadId; each value names one of the five queued requests.
    /// </summary>
    private enum loadApi
    {
        deckinfo = 0,
        userprof,
        ealist,
        usercard,
        helper_deck_info,
    }

    public ChapterModel selectedChapterModel;
    public UserDeck user_deck;
    public UserCardList user_card_list;
    public UserEnhancedArmament user_ea;
    public int main_deck_no;
    /// <summary>
    /// Deck number chosen on the party formation screen; -1 means none, and the server's selected
    /// deck is used instead.
    /// </summary>
    public int partyFormationSelectDeckNo;

    //ヘルパー用
    public FriendSelectCardModel friend_model;
    public DeckInfoDetailData friend_deck_details;

    public string scene;
    public string level;

    public DeckModel deckModel;
    public UserCardModel friendCardModel;
    public string friendName;

    /// <summary>
    /// Maps a loadApi value to the request id returned by CallStack; cleared at the start of each
    /// ApiRequest.
    /// </summary>
    private Dictionary<int, int> loadId = new Dictionary<int, int>();
    public QuestConfirmationModel()
    {
        partyFormationSelectDeckNo = -1;
    }

    public QuestConfirmationModel(ChapterModel chapter_model, FriendSelectCardModel fre_model)
    {
        this.selectedChapterModel = chapter_model;
        this.friend_model = fre_model;
        partyFormationSelectDeckNo = -1;
    }

    /// <summary>
    /// Copies another model: chapter, deck and friend card are rebuilt through their own copy
    /// constructors, while friend_model is shared by reference. A null origin yields an object with
    /// only the base constructor's work done.
    /// </summary>
    public QuestConfirmationModel(QuestConfirmationModel origin) : base(origin)
    {
        if (origin == null)
        {
            return;
        }
        scene = origin.scene;
        level = origin.level;
        selectedChapterModel = new ChapterModel(origin.selectedChapterModel);
        deckModel = new DeckModel(origin.deckModel);
        friendCardModel = new UserCardModel(origin.friendCardModel);
        friendName = origin.friendName;
        friend_model = origin.friend_model;
    }

    /// <summary>
    /// Builds a model for a chosen chapter with an optional helper card and name; the deck override
    /// starts unset at -1.
    /// </summary>
    public QuestConfirmationModel(ChapterModel chapterM,
                                  UserCardModel cardM = null ,
                                  string friendName = "")
    {
        Debug.LogWarning("Selecting chapter");
        selectedChapterModel = chapterM;
        friendCardModel = cardM;
        this.friendName = friendName;
        partyFormationSelectDeckNo = -1;
    }
    
    public override IEnumerator ApiRequest(Action callback = null)
    {
        load_flg = false;
        int id = -1;
        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        // Resets the manager before stacking. loadId is then emptied, because Dictionary.Add would
        // throw on keys left over from an earlier run.
        APIManager.Instance.init();

        loadId.Clear();


        Dictionary<string, string> post_data = PostCreate.PostUserCommon(user_id, uuid);
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_DECK, post_data);
        loadId.Add((int)loadApi.deckinfo, id);

        post_data = PostCreate.PostUserCommon(user_id, uuid);
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_STATUS, post_data);
        loadId.Add((int)loadApi.userprof, id);

        post_data = PostCreate.PostUserCommon(user_id, uuid);
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_EA_LIST, post_data);
        loadId.Add((int)loadApi.ealist, id);

        post_data = PostCreate.PostUserCommon(user_id, uuid);
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_CARD_LIST, post_data);
        loadId.Add((int)loadApi.usercard, id);

        // friend_model must be non-null here; the helper's deck is requested by the friend's user
        // id and selected deck number.
        post_data = PostCreate.PostDeckDetail(user_id, uuid, friend_model.user_masters_id, friend_model.user_status_data.select_deck_no);
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_DECK_DETAIL, post_data);
        loadId.Add((int)loadApi.helper_deck_info, id);

        //call run APIが同時に実行される
        APIManager.Instance.CallRun();

        // Yields one frame at a time until the whole batch has finished; results are read only
        // afterwards.
        while (APIManager.Instance.isFinish() == false)
        {
            yield return null;
        }

        // Each result is checked in the order queued. The first error stops the reading, sets err
        // and load_flg and runs the callback, leaving later fields as they were from any earlier
        // run.
        int apiErr = APIManager.Instance.isErr(loadId[(int)loadApi.deckinfo]);

        if (apiErr == (int)APIManager.ERROR_API.NONE)
        {
            Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.deckinfo]);
            user_deck = new UserDeck(data);
        }
        else
        {
            load_flg = true;
            err = apiErr;

            if (callback != null)
            {
                callback();
            }

            yield break;
        }

        // If the status request fails, main_deck_no stays 0 when the callback runs.
        main_deck_no = 0;

        apiErr = APIManager.Instance.isErr(loadId[(int)loadApi.userprof]);

        if (apiErr == (int)APIManager.ERROR_API.NONE)
        {
            Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.userprof]);
            Dictionary<string, object> user_status = (Dictionary<string, object>)data["user_status"];

            main_deck_no = Convert.ToInt32(user_status["select_deck_no"]);

            // A deck picked in party formation overrides the server's choice; for example,
            // select_deck_no 2 with partyFormationSelectDeckNo 4 gives main_deck_no 4.
            if (partyFormationSelectDeckNo != -1)
            {
                main_deck_no = partyFormationSelectDeckNo;
            }
        }
        else
        {
            load_flg = true;
            err = apiErr;

            if (callback != null)
            {
                callback();
            }

            yield break;
        }

        apiErr = APIManager.Instance.isErr(loadId[(int)loadApi.ealist]);

        if (apiErr == (int)APIManager.ERROR_API.NONE)
        {
            Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.ealist]);
            user_ea = new UserEnhancedArmament(data);
        }
        else
        {
            load_flg = true;
            err = apiErr;

            if (callback != null)
            {
                callback();
            }

            yield break;
        }

        Dictionary<string, object> user_card_data = new Dictionary<string, object>();

        apiErr = APIManager.Instance.isErr(loadId[(int)loadApi.usercard]);

        if (apiErr == (int)APIManager.ERROR_API.NONE)
        {
            user_card_data = APIManager.Instance.getData(loadId[(int)loadApi.usercard]);
        }
        else
        {
            load_flg = true;
            err = apiErr;

            if (callback != null)
            {
                callback();
            }

            yield break;
        }

        user_card_list = new UserCardList(user_card_data);

        apiErr = APIManager.Instance.isErr(loadId[(int)loadApi.helper_deck_info]);

        if (apiErr == (int)APIManager.ERROR_API.NONE)
        {
            Dictionary<string, object> friend_deck_data = APIManager.Instance.getData(loadId[(int)loadApi.helper_deck_info]);
            List<object> deck_list = (List<object>)friend_deck_data["deck_list"];
            friend_deck_details = new DeckInfoDetailData();
            // Only the first entry of deck_list is read as the helper's deck.
            friend_deck_details.init((Dictionary<string, object>)deck_list[0]);
        }
        else
        {
            load_flg = true;
            err = apiErr;

            if (callback != null)
            {
                callback();
            }

            yield break;
        }

        // Reached only when all five results were read without error.
        load_flg = true;

        if (callback != null)
        {
            callback();
        }
    }
}
