/*
 * Runs quantity selection and the exchange request for one market item. The dropdown picks a
 * quantity, the view shows the total cost, and OK opens a confirmation panel showing the currency
 * held before and after. Confirming starts a coroutine that registers and runs the exchange API
 * call and waits for it to finish. From the response it rebuilds the user's items, cards, status,
 * stone, event points and exchange records on the shared market model. It then calls
 * ExchangeCallback_, which chooses update, takeover, success or error handling from the stored
 * error code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using QuavoVio;
using AW_API_PostCreate;

public class MarketSelectValueController : Controller<MarketSelectValueModel>
{
    private enum loadApi
    {
    	exchangeExe = 0,
    }
    
    /// <summary>
    /// Maps each API slot to the id returned by CallStack, so the response can be read back by that
    /// id after the run.
    /// </summary>
    private Dictionary<int, int> loadId = new Dictionary<int, int>();
    /// <summary>
    /// Error code of the last exchange call, which ExchangeCallback_ reads after the coroutine
    /// finishes. It stays -1 until a call has reported.
    /// </summary>
    private int api_err = -1;
    
    private MarketSelectValueModel model;
    public MarketSelectValueView view;
    public SpendConfirmPanel spendConfirmPanel;
    /// <summary>
    /// Starts at 1 and is then replaced by the list entry at the dropdown's selected index. This
    /// value is both multiplied into the cost and sent to the server.
    /// </summary>
    private int exchangeCount_ = 1;

    public override void Dispatch(MarketSelectValueModel data)
    {
        model = data;
        Display(data);
    }

    public void Display(MarketSelectValueModel data)
    {
        spendConfirmPanel.gameObject.SetActive(false);
        // Selects the dropdown's first entry each time a model is displayed, before the view
        // draws.
        view.exchangeNumDropdown.value = 0;
        view.Display(data);
    }

    public void OnValueChangedExchangeNum(int value)
    {
        if (model == null)
        {
            return;
        }
        // The dropdown index maps through the view's list to an actual quantity. Example: with a
        // list of {1, 5, 10}, index 2 gives 10, and a cost of 30 then shows 300.
        exchangeCount_ = view.exchangeNumList[value];
        view.spendValue.text = (model.itemInfo.spendValue * exchangeCount_).ToString();
    }

    public void OnClickOkButton()
    {
        if (model == null)
        {
            return;
        }
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotItemTrade();
        string haveCurrencyName = string.Empty;
        string haveCurrencyUnitName = string.Empty;
        int haveCurrencyNum = model.marketBannerModel.GetExchangeItemNum(model.userItemDataList);
        // This balance is only shown on the panel. Example: holding 500, a cost of 30 and a
        // quantity of 10 give 200.
        int nextHaveCurrencyNum = haveCurrencyNum - (model.itemInfo.spendValue * exchangeCount_);
        // The currency name and unit come back through the ref parameters and feed both the
        // message and the panel.
        model.marketBannerModel.GetExchangeItemNameAndUnit(model.userItemDataList, ref haveCurrencyName, ref haveCurrencyUnitName);
        string confirmMessage = string.Format("{0}と\n{1}\nを交換しますか？", haveCurrencyName, model.itemInfo.name);
        // The first delegate runs on confirm and starts the coroutine on the scene manager, so the
        // coroutine belongs to that object rather than to this component. The second delegate only
        // hides the panel.
        spendConfirmPanel.Display(SpendConfirmPanel.Type.Exchange, confirmMessage, haveCurrencyNum.ToString(), nextHaveCurrencyNum.ToString(), delegate () {
            UISceneManager.Instance.StartCoroutine(OnOk_(ExchangeCallback_));
        }, delegate ()
        {
            spendConfirmPanel.gameObject.SetActive(false);
        }, haveCurrencyName, haveCurrencyUnitName);
    }

    public void OnClickCancelButton()
    {
        if (model == null)
        {
            return;
        }
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
        UISceneManager.Instance.Back(true);
    }

    private IEnumerator OnOk_(Action callback)
    {
        loadId.Clear();
        bool load_flg = false;
		int id = -1;
		int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;

		// ここで開始API初期化通知（ACTION_EXECUTE毎に実行）
		APIManager.Instance.init(false);
        // API登録
        loadId.Clear();

        int[] user_cards_csv = null;
        // Only item type 4 sends a one-element array holding the item's master id. Every other
        // type sends null for this argument.
        if (model.itemInfo.itemTypeMastersId == 4)
        {
            // キャラクターカード
            user_cards_csv = new int[1];
            user_cards_csv[0] = model.itemInfo.mastersId;
        }

        var postData = PostCreate.PostExchangeExe(user_id, uuid, model.itemInfo.id, exchangeCount_, user_cards_csv);
        // The returned id is the key for reading both the error code and the response data once
        // the run ends.
        id = APIManager.Instance.CallStack(APIDefine.API_IDS.EXCHANGE_EXE, postData, null);
        loadId.Add((int)loadApi.exchangeExe, id);

        APIManager.Instance.CallRun(null, true, true);

        // HTTP処理中はこの中でループ
        while (APIManager.Instance.isFinish() == false)
        {
            yield return null;
        }

        int err = 0;
        // Storing the code in a field lets ExchangeCallback_ branch on it after the callback is
        // invoked.
        api_err = APIManager.Instance.isErr(loadId[(int)loadApi.exchangeExe]);
        if (api_err == 0)
        {
            var data = APIManager.Instance.getData(loadId[(int)loadApi.exchangeExe]);
            
            // Each list from the response replaces the matching list on the shared market model
            // with fresh objects, each built by Init from one entry. The item list set here is
            // what the item screen reads after the finish screen returns.
            List<object> tempList = (List<object>)data["user_items"];
            model.marketModel.userItemDataList = new List<MarketModel.UserItemData>();
            for (int iUserItem = 0; iUserItem < tempList.Count; iUserItem++)
            {
                Dictionary<string, object> temp = (Dictionary<string, object>)tempList[iUserItem];
                MarketModel.UserItemData userItemData = new MarketModel.UserItemData();
                userItemData.Init(temp);
                model.marketModel.userItemDataList.Add(userItemData);
            }

            tempList = (List<object>)data["user_cards"];
            model.marketModel.userCardDataList = new List<MarketModel.UserCardData>();
            for (int iUserCard = 0; iUserCard < tempList.Count; iUserCard++)
            {
                Dictionary<string, object> temp = (Dictionary<string, object>)tempList[iUserCard];
                MarketModel.UserCardData userCardData = new MarketModel.UserCardData();
                userCardData.Init(temp);
                model.marketModel.userCardDataList.Add(userCardData);
            }

            model.marketModel.userStatus = (Dictionary<string, object>)data["user_status"];
            // Status and stone data are loaded into the user status manager as well as stored on
            // the market model.
            UserStatusManager.Instance.UserStatusModel.init(model.marketModel.userStatus);
            model.marketModel.userStone = (Dictionary<string, object>)data["user_stone"];
            UserStatusManager.Instance.UserStoneModel.init(model.marketModel.userStone);
            model.marketModel.userEventPointManagers = (List<object>)data["user_event_point_managers"];

            // These records feed the remaining-count calculation in MarketItemItemView the next
            // time the rows are drawn.
            tempList = (List<object>)data["user_exchange_info_list"];
            model.marketModel.userExchangeInfoList = new List<MarketModel.UserExchangeInfo>();
            for (int iUserExchangeInfo = 0; iUserExchangeInfo < tempList.Count; iUserExchangeInfo++)
            {
                Dictionary<string, object> temp = (Dictionary<string, object>)tempList[iUserExchangeInfo];
                MarketModel.UserExchangeInfo userExchangeInfo = new MarketModel.UserExchangeInfo();
                userExchangeInfo.Init(temp);
                model.marketModel.userExchangeInfoList.Add(userExchangeInfo);
            }
        }
        else
        {
            load_flg = true;
        }
        // コールバック関数に処理終了を通知
        if (callback != null)
        {
            callback();
        }
        load_flg = true;
        yield break;
    }

    /// <summary>
    /// Checks run in a fixed order. A required update comes first, then a takeover whose id differs
    /// from the API manager's, and only then the exchange result.
    /// </summary>
    private void ExchangeCallback_()
    {
        if (AW_MasterManager.MasterManager.Instanse.needUpdate && AW_MasterManager.MasterManager.Instanse.isUpdatePopup)
        {
            // 強制、任意アップデートポップに飛ばす
            GameUtils.showUpdate();
        }
        // 引継ぎ終了チェック 引継ぎ中なら引継ぎのチェック
        else if ((UserLoginManager.Instance.TakeoverID != string.Empty) && (UserLoginManager.Instance.TakeoverID != APIManager.Instance.takeover_id_str))
        {
            // 引継ぎ終了システムに飛ばす
            GameUtils.TakeOverUpdate();
        }
        else if (api_err == 0)
        {
            // On success it backs out of this screen, hides the panel, saves a checkpoint and
            // opens the finish screen with the updated market model.
            UISceneManager.Instance.Back(true);
            spendConfirmPanel.gameObject.SetActive(false);
            UISceneManager.Instance.SetCheckpoint();
            MarketExchangeFinishModel m = new MarketExchangeFinishModel(model.marketModel);
            UISceneManager.Instance.Transition(UIScene.Id.MarketExchangeFinish, m, true, string.Empty);
        }
        else if (api_err == 99)
        {
            // Code 99 goes to the maintenance handler, and any other non-zero code goes to the
            // generic error handler.
            GameUtils.Maintenance();
        }
        else
        {
            GameUtils.Error(api_err);
        }
    }
}
