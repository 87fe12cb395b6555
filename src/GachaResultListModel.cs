/*
 * Runs a gacha draw against the server and folds the response into client state. ApiRequest
 * chooses the resource or item to pay with from the gacha type and play type, queues one GASHA_EXE
 * call and waits for it. On success it passes the payload to init, then bumps the gacha's play
 * counters and clears its first-play flag. init refreshes the global user status and stone models
 * and rebuilds the event point, item and card lists. It also reattaches the matching event point
 * and items to the gacha's master and builds one GachaResultModel per drawn card. Callers set
 * gacha_model and play_type before starting the coroutine, then watch load_flg and err.
 */
using System.Collections;
using System.Collections.Generic;
using QuavoVio;
using AW_API_PostCreate;
using Gasha;
using AW_MasterManager;

public class GachaResultListModel : Model
{
    /// <summary>
    /// Gacha being drawn. Its gacha_type_master_id selects which master object is read, and its
    /// play data and first flags are changed after a successful draw.
    /// </summary>
    public GachaTopModel gacha_model;
    /// <summary>
    /// Decides which spend fields are sent and which counters are incremented. Step-up gachas are
    /// always sent as Single, whatever this holds.
    /// </summary>
    public PostCreate.GashPlayType play_type;
    public bool back_result;
    /// <summary>
    /// One entry per card in get_card_info_list, in response order; replaced on every init.
    /// </summary>
    public GachaResultModel[] items;
    public List<UserItemData> user_items;
    public List<UserCardData> user_cards;
    public List<UserEventPoint> user_event_point;

    /// <summary>
    /// Starts true and is set false as the last step of init, so it drops after every successful
    /// draw.
    /// </summary>
    public bool isDisplay = true;

    private enum loadApi
    {
        gasha_get = 0,
    };

    /// <summary>
    /// Maps the loadApi slot to the call id that CallStack returns. It is cleared on each request,
    /// so the lookups after the wait read this request's id.
    /// </summary>
    private Dictionary<int, int> loadId = new Dictionary<int, int>(); 

    public GachaResultListModel() {}

    public override IEnumerator ApiRequest(System.Action callback = null)
    {
        // Cleared first so observers see the request as pending until one of the two exits sets it
        // back.
        load_flg = false;

        int id = -1;
        Dictionary<string, string> postData = new Dictionary<string, string>();
        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

        APIManager.Instance.init(false);

        loadId.Clear();
        if (gacha_model.gacha_type_master_id == 1)
        {
            // The default payload pays with the master's resource_spend item type. The branches
            // below overwrite it with the item spend type only when the held count reaches the
            // item cost: holding 3 against an item_spend_value of 1 switches the draw to the item,
            // holding 0 keeps the resource.
            postData = PostCreate.PostGashaExe(user_id, uuid, gacha_model.id, gacha_model.gacha_master.resource_spend__item_type_masters_id, play_type, null);
            if (play_type == PostCreate.GashPlayType.Single)
            {
                if (gacha_model.gacha_master.single_user_item != null && gacha_model.gacha_master.single_user_item.possession_number >= gacha_model.gacha_master.item_spend_value)
                {
                    postData = PostCreate.PostGashaExe(user_id, uuid, gacha_model.id, gacha_model.gacha_master.item_spend__item_type_masters_id, play_type, null);
                }
            }
            else
            {
                // Continuous draws check the separate continuity item against its own continuity
                // cost.
                if (gacha_model.gacha_master.continue_user_item != null && gacha_model.gacha_master.continue_user_item.possession_number >= gacha_model.gacha_master.continuity_item_spend_value)
                {
                    postData = PostCreate.PostGashaExe(user_id, uuid, gacha_model.id, gacha_model.gacha_master.continuity_item_spend__item_type_masters_id, play_type, null);
                }
            }
        }
        else if (gacha_model.gacha_type_master_id == 2)
        {
            // This master has no item alternative here, and the call is sent as Single even when
            // play_type is continuous.
            postData = PostCreate.PostGashaExe(user_id, uuid, gacha_model.id, gacha_model.step_gacha_master.resource_spend__item_type_masters_id, PostCreate.GashPlayType.Single, null);
        }
        else if (gacha_model.gacha_type_master_id == 3)
        {
            // Repeats the type 1 choice against box_gacha_master's fields.
            postData = PostCreate.PostGashaExe(user_id, uuid, gacha_model.id, gacha_model.box_gacha_master.resource_spend__item_type_masters_id, play_type, null);
            if (play_type == PostCreate.GashPlayType.Single)
            {
                if (gacha_model.box_gacha_master.single_user_item != null && gacha_model.box_gacha_master.single_user_item.possession_number >= gacha_model.box_gacha_master.item_spend_value)
                {
                    postData = PostCreate.PostGashaExe(user_id, uuid, gacha_model.id, gacha_model.box_gacha_master.item_spend__item_type_masters_id, play_type, null);
                }
            }
            else
            {
                if (gacha_model.box_gacha_master.continue_user_item != null && gacha_model.box_gacha_master.continue_user_item.possession_number >= gacha_model.box_gacha_master.continuity_item_spend_value)
                {
                    postData = PostCreate.PostGashaExe(user_id, uuid, gacha_model.id, gacha_model.box_gacha_master.continuity_item_spend__item_type_masters_id, play_type, null);
                }
            }
        }
        // Only one call is stacked; its id is kept so the error and data for it can be fetched
        // once the run finishes.
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.GASHA_EXE, postData);
        
        loadId.Add((int)loadApi.gasha_get, id);

        // Completion is polled once per frame by the loop below through isFinish.
        APIManager.Instance.CallRun(null, true, true);

        while (!APIManager.Instance.isFinish()) yield return null;

        err = 0;
        // Zero means success; any other value is copied to err in the error branch.
        int api_err = APIManager.Instance.isErr(loadId[(int)loadApi.gasha_get]);
        if (api_err == 0) // 正常処理
        {
            Dictionary<string, object> data = APIManager.Instance.getData(loadId[(int)loadApi.gasha_get]);
            // Parses the response into this model and pushes status, items and event points into
            // shared state before the counters are touched.
            init(data);

            // プレイ情報更新
            if (gacha_model.play_data !=null)
            {
                // Normal and box masters split the counts by play type, while the step master
                // counts every draw as single, matching the Single request sent for it.
                if (gacha_model.gacha_master != null || gacha_model.box_gacha_master != null)
                {
                    if (play_type == PostCreate.GashPlayType.Single)
                    {
                        gacha_model.play_data.use_count += 1;
                        gacha_model.play_data.todays_use_count += 1;
                    }
                    else
                    {
                        gacha_model.play_data.continue_use_count++;
                        gacha_model.play_data.todays_continuity_use_count++;
                    }
                }
                else if(gacha_model.step_gacha_master != null)
                {
                    gacha_model.play_data.use_count += 1;
                    gacha_model.play_data.todays_use_count += 1;
                }
            }
            else
            {
                // With no play record yet, a new one is tied to the gacha's masters_id,
                // incremented the same way and attached to the model.
                UserPlayData play_data = new UserPlayData();
                play_data.gacha_masters_id = gacha_model.masters_id;
                if (gacha_model.gacha_master != null || gacha_model.box_gacha_master != null)
                {
                    if (play_type == PostCreate.GashPlayType.Single)
                    {
                        play_data.use_count += 1;
                        play_data.todays_use_count += 1;
                    }
                    else
                    {
                        play_data.continue_use_count++;
                        play_data.todays_continuity_use_count++;
                    }
                }
                else if (gacha_model.step_gacha_master != null)
                {
                    play_data.use_count += 1;
                    play_data.todays_use_count += 1;
                }
                gacha_model.play_data = play_data;
            }

            /*
             * 初回ガチャフラグを落とす
             * 消費形態が同じならひとつでも1回引けばフラグを落とす。
             */
            if (play_type == PostCreate.GashPlayType.Single)
            {
                gacha_model.first_flag = 0;
            }
            else
            {
                gacha_model.continuity_first_flag = 0;
            }
        }
        else // エラー時
        {
            // On failure init is skipped, so no counters, lists or first flags change. load_flg is
            // raised before the callback so the callback can read err.
            load_flg = true;
            err = api_err;
            if (callback != null)
                callback();

            yield break;
        }

        load_flg = true;

        if (callback != null)
            callback();
    }
    /// <summary>
    /// Reads the keys user_status, user_stone, user_event_point_managers, user_items,
    /// get_card_info_list and user_cards, and the dictionary indexer throws if one is missing. The
    /// event point and item lists are handled when null; the result and card lists are expected to
    /// be present.
    /// </summary>
    public override void init(Dictionary<string, object> data)
    {
        // Global status and stone balances are replaced before anything else.
        UserStatusManager.Instance.UserStatusModel.init((Dictionary<string, object>)data["user_status"]);
        UserStatusManager.Instance.UserStoneModel.init((Dictionary<string, object>)data["user_stone"]);

        // イベントポイント 変更分を更新
        user_event_point = new List<UserEventPoint>();
        // user_event_point is recreated before this read, so it is left empty when the response
        // list is null.
        List<object> user_event_point_managers = (List<object>)data["user_event_point_managers"];
        if (user_event_point_managers != null)
        {
            foreach (var up_data_temp in user_event_point_managers)
            {
                var upTemp = new UserEventPoint();
                upTemp.init((Dictionary<string, object>)up_data_temp);
                user_event_point.Add(upTemp);
            }
            // gacha_type_master_id 1, 2 and 3 select gacha_master, step_gacha_master and
            // box_gacha_master. The selected master keeps its old ev_point when no returned point
            // has its event_point_masters_id.
            if(gacha_model.gacha_type_master_id == 1)
            {
                UserEventPoint eventPoint = user_event_point.Find(m => m.event_point_masters_id == gacha_model.gacha_master.event_point_masters_id);
                if(eventPoint != null)
                {
                    gacha_model.gacha_master.ev_point = eventPoint;
                }
            }
            else if (gacha_model.gacha_type_master_id == 2)
            {
                UserEventPoint eventPoint = user_event_point.Find(m => m.event_point_masters_id == gacha_model.step_gacha_master.event_point_masters_id);
                if (eventPoint != null)
                {
                    gacha_model.step_gacha_master.ev_point = eventPoint;
                }
            }
            else if (gacha_model.gacha_type_master_id == 3)
            {
                UserEventPoint eventPoint = user_event_point.Find(m => m.event_point_masters_id == gacha_model.box_gacha_master.event_point_masters_id);
                if (eventPoint != null)
                {
                    gacha_model.box_gacha_master.ev_point = eventPoint;
                }
            }
        }
        
        
        // アイテム 変更分を更新
        user_items = new List<UserItemData>();
        List<object> userItems = (List<object>)data["user_items"];
        if (userItems != null)
        {
            foreach(var uItem in userItems)
            {
                var uidTemp = new UserItemData();
                uidTemp.init((Dictionary<string, object>)uItem);
                user_items.Add(uidTemp);
            }
            // Unlike the event point step, the master here is chosen by which one is non-null,
            // gacha_master before box_gacha_master. A step master never gets items attached.
            if (gacha_model.gacha_master != null)
            {
                if (gacha_model.gacha_master.item_spend__item_type_masters_id > 0 && user_items != null)
                {
                    // A match needs both the item type and the item masters id, so a held item of
                    // the right type but another id is not attached.
                    UserItemData item1 = user_items.Find(m => m.item_type_masters_id == gacha_model.gacha_master.item_spend__item_type_masters_id &&
                                                            m.masters_id == gacha_model.gacha_master.item_spend__item_masters_id);
                    if (item1 != null)
                    {
                        gacha_model.gacha_master.single_user_item = item1;
                    }
                }
                if (gacha_model.gacha_master.continuity_item_spend__item_type_masters_id > 0 && user_items != null)
                {
                    UserItemData item2 = user_items.Find(m => m.item_type_masters_id == gacha_model.gacha_master.continuity_item_spend__item_type_masters_id &&
                                                            m.masters_id == gacha_model.gacha_master.continuity_item_spend__item_masters_id);
                    if (item2 != null)
                    {
                        gacha_model.gacha_master.continue_user_item = item2;
                    }
                }
            }
            else if (gacha_model.box_gacha_master != null)
            {
                if (gacha_model.box_gacha_master.item_spend__item_type_masters_id > 0 && user_items != null)
                {
                    UserItemData item1 = user_items.Find(m => m.item_type_masters_id == gacha_model.box_gacha_master.item_spend__item_type_masters_id &&
                                                            m.masters_id == gacha_model.box_gacha_master.item_spend__item_masters_id);
                    if (item1 != null)
                    {
                        gacha_model.box_gacha_master.single_user_item = item1;
                    }
                }
                if (gacha_model.box_gacha_master.continuity_item_spend__item_type_masters_id > 0 && user_items != null)
                {
                    UserItemData item2 = user_items.Find(m => m.item_type_masters_id == gacha_model.box_gacha_master.continuity_item_spend__item_type_masters_id &&
                                                            m.masters_id == gacha_model.box_gacha_master.continuity_item_spend__item_masters_id);
                    if (item2 != null)
                    {
                        gacha_model.box_gacha_master.continue_user_item = item2;
                    }
                }
            }
        }
        
        // 結果情報
        List<object> gachaResult = (List<object>)data["get_card_info_list"];
        // The array length follows the response, so a ten-entry result list gives ten models.
        items = new GachaResultModel[gachaResult.Count];
        for (int i = 0; i < gachaResult.Count; ++i)
        {
            items[i] = new GachaResultModel();
            items[i].init((Dictionary<string, object>)gachaResult[i]);
        }

        // カード情報更新
        user_cards = new List<UserCardData>();
        List<object> userCards = (List<object>)data["user_cards"];
        foreach (var uCard in userCards)
        {
            var ucdTemp = new global::Gasha.UserCardData();
            ucdTemp.init((Dictionary<string, object>)uCard);
            user_cards.Add(ucdTemp);
        }
        
        // Set only after every list above is built.
        isDisplay = false;
    }
}
