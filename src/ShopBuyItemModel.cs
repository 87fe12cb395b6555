/*
 * Represents one purchasable stone pack and validates store receipts with the server. Each item
 * pairs a ShopStoneData entry with the store's localized price and availability. Its Action fields
 * are hooks that a caller assigns to handle steps of the buy flow. PurchaseRequest and
 * RePurchaseRequest post a receipt to SHOP_BUY_STONE through APIManager's purchase channel and
 * wait for the reply. On success, they copy the returned stone counts into UserStatusManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AW_API_PostCreate;
using QuavoVio;
using UnityEngine;
using UnityEngine.Purchasing;
using AW_GameTimeManager;

public class ShopBuyItemModel : Model {
    /// <summary>
    /// When set, ShopBuyItemView.BuyRequest hands the item to this hook instead of running its own
    /// age-check navigation.
    /// </summary>
    public Action<ShopBuyItemModel> onCallBackBuyRequest;
    public Action<bool, ShopBuyItemModel> onCallAgeConfOk;
    public Action onCallAgeConfCancel;
    public Action<PopupModel> onClickUsePolicy;
    public Action onClickUsePolicyClose;
    public Action onCallErrorAgeFormat;
    public Action<ShopBuyItemModel> onCallAgeConfResultOk;
    public Action<ShopBuyItemModel> onCallAgeConfResultCancel;
    public Action<PopupModel> onCallPopupDesclaimers;
    public Action onCallPopupDesclaimersClose;
    public Action<bool, ShopBuyItemModel> onCallBuyConfOk;
    public Action onCallBuyConfCancel;
    public Action onCallBuyConfError;
    public Action onCallBuyConfSuccess;
    public Action<ShopBuyItemModel> onCallBuyConfSuccessResult;
    public Action onCallBuyConfFailed;
    public Action onCallParentConfOk;
    public Action onCallParentConfCancel;

    public ShopBuyItemModel(ShopBuyItemListModel.ShopStoneData stone_data,
                            decimal localizedPrice,
                            string localizePriceString,
                            bool availableToPurchase) {
        StoneData               = stone_data;
        LocalizedPrice          = localizedPrice;
        LocalizedPriceString    = localizePriceString;
        AvailableToPurchase     = availableToPurchase;
    }

    public ShopBuyItemModel(ShopBuyItemModel origin) : base(origin) {
        if (origin == null) {
            return;
        }
        // Unlike the list model's copy constructor, this builds a new ShopStoneData instead of
        // sharing the reference.
        this.StoneData               = new ShopBuyItemListModel.ShopStoneData(origin.StoneData);
        this.LocalizedPrice          = origin.LocalizedPrice;
        this.LocalizedPriceString    = origin.LocalizedPriceString;
        this.AvailableToPurchase     = origin.AvailableToPurchase;
    }

    public ShopBuyItemListModel.ShopStoneData StoneData { get; protected set; }
    public decimal LocalizedPrice { get; protected set; }
    public string LocalizedPriceString { get; protected set; }
    public bool AvailableToPurchase { get; protected set; }

    public bool IsOpenTime() {
        DateTime openDateTime  = DateTime.Parse(StoneData.OpenDatetime);
        DateTime closeDateTime = DateTime.Parse(StoneData.CloseDatetime);
        DateTime now = GameTimeManager.Instance.Now;

        // The window is half-open and checked against GameTimeManager time. With an open time of
        // 10:00 and a close time of 12:00, 10:00 counts and 12:00 does not. DateTime.Parse throws
        // FormatException on an unparsable string.
        return openDateTime <= now && now < closeDateTime;
    }

	public bool IsPendingItem() {
		Product[] pendingProducts = Purchaser.Latest.GetPendingProducts();
		// Matches this item's ProductId against the store's pending purchases; a null list counts
		// as nothing pending.
		return pendingProducts != null && pendingProducts.FirstOrDefault(x => x.definition.id == StoneData.ProductId) != null;
    }

    public static IEnumerator PurchaseRequest(Product product, Action callback = null) {
        int user_id      = UserLoginManager.Instance.UserId;
        string uuid      = UserLoginManager.Instance.UUid;

        // The store receipt is JSON whose Payload is itself JSON holding the Android json and
        // signature, which are what the server receives.
        ReceiptData receipt = JsonUtility.FromJson<ReceiptData>(product.receipt);
        Dictionary<string, string> postData = null;
        // 1回目の課金処理 
        AndroidPayloadData for_android = receipt.GetAndroidPayloadData();

        Debug.Log("TRANSACTION_ID = " + product.transactionID);
        Debug.Log("Android \nJson = " + for_android.json + "\nsignature = " + for_android.signature);

        // 購入検証のAPIに必要なデータを作る
        postData  = PostCreate.PostShopBuyStone(user_id, uuid, for_android.json, for_android.signature);
        // Pending Debug
        if (DebugParam.Instance != null) {
            // In PurchasePending debug mode, it returns before any request is made, so the
            // purchase is not confirmed; the callback still runs.
            if (DebugParam.Instance.PurchasePending) {
                if (callback != null) {
                    callback();
                }
                
                yield break;
            }
            // Validate Sandbox Debug
            if (DebugParam.Instance.PurchaseFaild) {
                // In PurchaseFaild debug mode, a fixed suffix is appended to the receipt field so
                // the server validates an altered receipt.
                if (postData.ContainsKey("receipt")) {
                    postData["receipt"] += "abcdefghijklmnopqrstuvwxyz";
                }
            }
        }

        APIManager.Instance.init(true);

        // This uses the purchase-specific init, run and finish checks, not the CallRun and
        // isFinish pair used by ShopBuyItemListModel.
        int id = APIManager.Instance.CallStack(APIDefine.API_IDS.SHOP_BUY_STONE, postData);
        // 使用ライブラリはUnite用なのでAPI送受信は専用が必要
        APIManager.Instance.CallRunPurchase();

        while (!APIManager.Instance.isFinishPurchase()) {
            yield return null;
        }

        int api_err = APIManager.Instance.isErr(id);
        // Only a successful validation confirms the purchase with the store; on an error it is
        // left unconfirmed. The callback runs in both cases.
        if (api_err == 0) {
            // 完了処理。トランザクションのリソースは削除される。
            Purchaser.Latest.ConfirmPendingPurchase(product);

            var getData = APIManager.Instance.getData(id);
            PurchaseStone ps = new PurchaseStone(getData);
            // The server's totals replace the local stone counts rather than being added to them.
            UserStatusManager.Instance.UserStoneModel.freeStone = ps.PossessionValueFree;
            UserStatusManager.Instance.UserStoneModel.paidStone = ps.PossessionValue;
            UserStatusManager.Instance.RefreshDisplay();
        }
        else {
            Debug.Log("POST SHOP_BUY_STONE FAIL API_ERROR = " + api_err);
        }

        if (callback != null) {
            callback();
        }
    }

    public static IEnumerator RePurchaseRequest(ReReceipt reReceipt) {
        Dictionary<string, string> postData = null;

        int user_id      = UserLoginManager.Instance.UserId;
        string uuid      = UserLoginManager.Instance.UUid;

        string receipt_str = string.Empty;

        // The stored receipt may be the store JSON wrapper or a bare payload. If parsing throws,
        // the raw string is posted as is, and no signature is sent on this path.
        try {
            ReceiptData receipt = JsonUtility.FromJson<ReceiptData>(reReceipt.receipt);
            receipt_str = receipt.Payload;
        }
        catch (Exception) {
            receipt_str = reReceipt.receipt;
        }

        // 購入検証のAPIに必要なデータを作る
        postData  = PostCreate.PostShopBuyStone(user_id, uuid, receipt_str);

        APIManager.Instance.init(true);

        int id = APIManager.Instance.CallStack(APIDefine.API_IDS.SHOP_BUY_STONE, postData);
        // 使用ライブラリはUnite用なのでAPI送受信は専用が必要
        APIManager.Instance.CallRunPurchase();

        while (!APIManager.Instance.isFinishPurchase()) {
            yield return null;
        }

        int api_err = APIManager.Instance.isErr(id);
        // No store confirmation happens here; the outcome is reported only through reReceipt.
        if (api_err == 0) {
            var getData = APIManager.Instance.getData(id);
            PurchaseStone ps = new PurchaseStone(getData);
            UserStatusManager.Instance.UserStoneModel.freeStone = ps.PossessionValueFree;
            UserStatusManager.Instance.UserStoneModel.paidStone = ps.PossessionValue;
            UserStatusManager.Instance.RefreshDisplay();
        }

        // Callers poll finish; err holds the API error, and 0 means the server accepted the
        // receipt.
        reReceipt.finish = true;
        reReceipt.err    = api_err;
    }

    /// <summary>
    /// A mutable handle passed into RePurchaseRequest so the caller can poll for completion and
    /// read the error code.
    /// </summary>
    public class ReReceipt {
        public bool   finish;
        public int    err;
        public string receipt = string.Empty;

        public ReReceipt(string re) {
            receipt     = re;
            finish      = false;
            err         = 0;
        }
    }

    private class PurchaseStone {
        private const string KEY_POSSESSION_VALUE       = "possession_value";
        private const string KEY_POSSESSION_VALUE_FREE  = "possession_value_free";

        /// <summary>
        /// Both keys must be present; their values replace the user's paid and free stone counts.
        /// </summary>
        public PurchaseStone(Dictionary<string, object> data) {
            PossessionValue     = Convert.ToInt32(data[KEY_POSSESSION_VALUE]);
            PossessionValueFree = Convert.ToInt32(data[KEY_POSSESSION_VALUE_FREE]);
        }

        public int PossessionValue { get; private set; }
        public int PossessionValueFree { get; private set; }
    }

    [Serializable]
    public class ReceiptData
    {
        public string Store;
        public string TransactionID;
        public string Payload;

        public AndroidPayloadData GetAndroidPayloadData()
        {
            return JsonUtility.FromJson<AndroidPayloadData>(Payload);
        }
    }
    // ANDROID 課金情報データ
    [Serializable]
    public class AndroidPayloadData
    {
        public string json;
        public string signature;
    }
}
