/*
 * Loads the main screen's data in two batches through APIManager. The first batch stacks five
 * requests (deck, user status, presents, event list and friend requests), runs them together and,
 * once all finish, reads each result in that order into UserStatusManager, EventTermManager and
 * present_count. The second batch requests the details of every card in the selected main deck and
 * collects their card master ids into card_master_ids. Any failure sets err and stops the load.
 * Every exit path sets load_flg true and then invokes callback when one is given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using QuavoVio;
using BriteRa.Events;
using BriteRa.Services;
using GameBalance;
using AW_DataClasses;

public class MainModel : Model
{
    /// <summary>
    /// Enum values cast to int serve as the loadId keys during the first batch.
    /// </summary>
    private enum loadApi
    {
        deckinfo,
        userprof,
        presents,
        set_tutoril_step,
        event_list,
        friend_receive
    }

    /// <summary>
    /// Sum of unlimited and limited presents from the last successful presents result; it is also
    /// copied to UserStatusManager.PresentCount.
    /// </summary>
    public int present_count = 0;
    /// <summary>
    /// Card master ids of the main deck's cards, in the order of the deck's slot keys. It stays
    /// null until a load reaches the second batch.
    /// </summary>
    public int[] card_master_ids = null;

    // キー:カードの番号　データ:リクエストID
    private Dictionary<int, int> loadId = new Dictionary<int, int>();

    /// <summary>
    /// This is a coroutine that yields once per frame while each batch runs, so it must be started
    /// with StartCoroutine or iterated to the end. load_flg is false until it finishes, and err
    /// ends at 0 only after full success.
    /// </summary>
    public override IEnumerator ApiRequest(System.Action callback = null)
    {
        load_flg = false;
        int id = -1;
        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        // APIManager is initialised and loadId is cleared before stacking, so request ids from an
        // earlier run are never looked up.
        APIManager.Instance.init();

        loadId.Clear();

        {
            Dictionary<string, string> pData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
            id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_DECK, pData);
            loadId.Add((int)loadApi.deckinfo, id);
        }
        {
            Dictionary<string, string> pData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
            id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_STATUS, pData);
            loadId.Add((int)loadApi.userprof, id);
        }
        {
            Dictionary<string, string> pData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
            id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_PRESENT_LIST, pData);
            loadId.Add((int)loadApi.presents, id);
        }
        {
            Dictionary<string, string> pData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
            id = APIManager.Instance.CallStack(APIDefine.API_IDS.EV_LIST, pData);
            loadId.Add((int)loadApi.event_list, id);
        }
        {
            // 友情ポイント申請一覧
            Dictionary<string, string> pData = AW_API_PostCreate.PostCreate.PostUserCommon(user_id, uuid);
            id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_FRIEND_RECEIVE_LIST, pData);
            loadId.Add((int)loadApi.friend_receive, id);
        }

        // CallRun sends the stacked requests, and the loop then polls isFinish once per frame.
        APIManager.Instance.CallRun();

        while (APIManager.Instance.isFinish() == false) { yield return null; }

        // err is reset only after the first batch completes, so it keeps its old value while
        // requests are in flight.
        err = 0;

        {
            // Results are checked in a fixed order: deck, status, presents, events, friends. The
            // first non-zero error code is stored in err and ends the load, and later results are
            // left unread.
            int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.deckinfo]);
            UserDeck user_deck;
            if (api_err == 0)
            {
                var data = APIManager.Instance.getData(loadId[(int)loadApi.deckinfo]);
                user_deck = new UserDeck(data);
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

            int main_deck_no = 0;
            api_err = APIManager.Instance.isErr(loadId[(int)loadApi.userprof]);
            if (api_err == 0)
            {
                Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.userprof]);

                // select_deck_no chooses which deck getMainCard reads later; the status model is
                // initialised from the same dictionary.
                Dictionary<string, object> user_status = (Dictionary<string, object>)data["user_status"];
                main_deck_no = System.Convert.ToInt32(user_status["select_deck_no"]);

                UserStatusManager.Instance.UserStatusModel.init(user_status);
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

            api_err = APIManager.Instance.isErr(loadId[(int)loadApi.presents]);
            if (api_err == 0)
            {
                Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.presents]);
                present_count = __PresentCreate(data);

                UserStatusManager.Instance.PresentCount = present_count;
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


            api_err = APIManager.Instance.isErr(loadId[(int)loadApi.event_list]);
            if (api_err == 0)
            {
                Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.event_list]);
                // The as cast yields null when the value is not a List<object>, and
                // EventTermManager is then not initialised.
                List<object> term_data = data["event_term_masters"] as List<object>;
                // イベント期限データ初期化
                if (term_data != null)
                {
                    EventTermManager.Instance.Init(term_data);
                }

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

            api_err = APIManager.Instance.isErr(loadId[(int)loadApi.friend_receive]);
            if (api_err == 0)
            {
                Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.friend_receive]);
                // A null user_info_list counts as zero pending requests.
                List<object> receive_list = (List<object>)data["user_info_list"];
                if (receive_list != null)
                {
                    UserStatusManager.Instance.FriendReceiveCount = receive_list.Count;
                }
                else
                {
                    UserStatusManager.Instance.FriendReceiveCount = 0;
                }
            }
            else {

                load_flg = true;
                err = api_err;

                if (callback != null)
                {
                    callback();
                }

                yield break;
            }

            // メインスロット
            Dictionary<int, int> main_user_card = user_deck.getMainCard(main_deck_no);

            // In the second batch, APIManager and loadId are reset again, and loadId now maps each
            // user card id to its request id instead of enum keys.
            APIManager.Instance.init();

            loadId.Clear();

            // メイン設定カード取得
            if (main_user_card == null)
            {
                // A missing main deck, or an empty one checked further down, is reported as err 1
                // rather than as an API error code.
                load_flg = true;
                err = 1;

                if (callback != null)
                {
                    callback();
                }
                yield break;
            }

            foreach (int slot_no in main_user_card.Keys)
            {
                Dictionary<string, string> pData = AW_API_PostCreate.PostCreate.PostUserCardDetail(user_id, uuid, main_user_card[slot_no]);
                id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_CARD_DETAIL, pData);
                // Keys are user card ids, so the same card id in two slots would make
                // Dictionary.Add throw ArgumentException.
                loadId.Add(main_user_card[slot_no], id);
            }

            if (APIManager.Instance.stackCount < 1)
            {
                load_flg = true;
                err = 1;

                if (callback != null)
                {
                    callback();
                }

                yield break;
            }

            APIManager.Instance.CallRun();

            while (APIManager.Instance.isFinish() == false) { yield return null; }

            // Sized by stackCount after the run and filled in the same foreach order over
            // main_user_card.Keys that stacked the requests.
            card_master_ids = new int[APIManager.Instance.stackCount];

            // 指定したスロットのやつらのリスト

            int count = 0;
            foreach (int slot_no in main_user_card.Keys)
            {
                api_err = APIManager.Instance.isErr(loadId[main_user_card[slot_no]]);

                if (api_err != 0)
                {
                    // A failure on any card aborts the load and leaves card_master_ids only partly
                    // filled.
                    load_flg = true;
                    err = api_err;

                    if (callback != null)
                    {
                        callback();
                    }

                    yield break;
                }

                Dictionary<string, object> data = APIManager.Instance.getData(loadId[main_user_card[slot_no]]);

                Dictionary<string, object> card_master = (Dictionary<string, object>)data["card_master"];

                // UserCardDetailとあわせる
                card_master_ids[count] = System.Convert.ToInt32(card_master["id"]);
                count++;
            }

            load_flg = true;
            if (callback != null)
            {
                callback();
            }
            yield break;
        }
    }

    /// <summary>
    /// Counts presents as the sum of both lists, e.g. 3 unlimited and 2 limited give 5. A missing
    /// key makes the dictionary indexer throw KeyNotFoundException.
    /// </summary>
    private int __PresentCreate(Dictionary<string, object> data)
    {
        int cnt = 0;
        List<object> unlimited_list = (List<object>)data["user_unlimited_present_list"];
        List<object> limited_list = (List<object>)data["user_limited_present_list"];
        cnt = unlimited_list.Count + limited_list.Count;
        return cnt;
    }
}
