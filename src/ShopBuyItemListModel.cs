/*
 * Loads the data for the stone shop. It queues two server calls, the monthly purchase amount and
 * the stone sale list, in one batch and waits for them in a coroutine. It then initializes the
 * store purchaser with the product ids the server returned and settles any pending store purchases
 * one at a time. Last, it keeps only the store products that match a server entry as
 * ShopBuyItemModel items. ShopStoneData holds one server sale entry and is shared with the item
 * models.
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

public class ShopBuyItemListModel : Model {
    private ShopBuyItemModel[]              items;
    /// <summary>
    /// Maps each loadApi value to the execution id returned by CallStack, so each result can be
    /// read back by its id once the batch finishes. It is cleared at the end of ApiRequest so the
    /// next request can Add the same two keys again without a duplicate-key exception.
    /// </summary>
    private Dictionary<int, int>            loadId = new Dictionary<int, int>();

    public ShopBuyItemListModel() {
    }

    /// <summary>
    /// The copy holds the same array instance as origin, so element changes are seen through both.
    /// A null origin leaves items unset, which the Items getter then turns into an empty array.
    /// </summary>
    public ShopBuyItemListModel(ShopBuyItemListModel origin) : base(origin) {
        if (origin == null) {
            return;
        }
        items               = origin.items;
    }

    /// <summary>
    /// Items never returns null: before the first load it stores and returns an empty array.
    /// </summary>
    public ShopBuyItemModel[] Items {
        get {
            if (items == null) {
                items = new ShopBuyItemModel[0];
            }
            return items;
        }
        protected set { this.items = value; }
    }

    public int UserMonthlyPurchaseAmount { get; protected set; }

    public override IEnumerator ApiRequest(Action callback = null) {
        Debug.Log("ShopBuyItemListModel.ApiRequest");

        // Marks loading as in progress; it is set back to true after Items is built, and early on
        // either API error.
        load_flg = false;

        int api_executions_id;

        int user_id = UserLoginManager.Instance.UserId;
        string uuid = UserLoginManager.Instance.UUid;
        APIManager.Instance.init();
        // -------------------------------------
        // ユーザー月額課金状態を取得
        // -------------------------------------
        Dictionary<string, string> postData = PostCreate.PostUserCommon(user_id, uuid);
        // CallStack only queues the request and returns its execution id. Both queued calls reuse
        // the same user post data and are sent together by CallRun below.
        api_executions_id = APIManager.Instance.CallStack(APIDefine.API_IDS.USER_MONTHLY_PAYMENT, postData);
        loadId.Add((int)loadApi.USER_MONTHLY_PAYMENT, api_executions_id);


        // -------------------------------------
        // 販売ストーン一覧を取得
        // -------------------------------------
        api_executions_id = APIManager.Instance.CallStack(APIDefine.API_IDS.SHOP_STONE_LIST, postData);
        loadId.Add((int)loadApi.SHOP_STONE_LIST, api_executions_id);

        APIManager.Instance.CallRun(null, true, true);

        // Polls once per frame until the batch is finished. All result handling happens in that
        // single finished pass, which ends with the break.
        while (true) {
            if (APIManager.Instance.isFinish()) {

                // err is reset, then overwritten by each failing call, so the last failure wins.
                // For example, if the monthly call fails with 3 and the stone list with 5, err
                // ends at 5.
                err = 0;
                int api_err;

                // -------------------------------------
                // ユーザー月額課金状態を取得
                // -------------------------------------
                api_err = APIManager.Instance.isErr(loadId[(int)loadApi.USER_MONTHLY_PAYMENT]);
                if (api_err == 0) {
                    Dictionary<string, object> getData = APIManager.Instance.getData(loadId[(int)loadApi.USER_MONTHLY_PAYMENT]);

                    // A missing amount key throws KeyNotFoundException from the dictionary
                    // indexer.
                    UserMonthlyPurchaseAmount = Convert.ToInt32(getData["amount"]);
                }
                else {
                    Debug.Log("POST USER_MONTHLY_PAYMENT FAIL API_ERROR = " + api_err);
                    load_flg = true;
                    err = api_err;
                }

                // -------------------------------------
                // 販売ストーン一覧を取得
                // -------------------------------------
                List<ShopStoneData> staneData1 = new List<ShopStoneData>();
                // If the stone list call fails, staneData1 stays empty, so no products are
                // registered and no items are built.
                api_err = APIManager.Instance.isErr(loadId[(int)loadApi.SHOP_STONE_LIST]);
                if (api_err == 0) {
                    Dictionary<string, object> getData = APIManager.Instance.getData(loadId[(int)loadApi.SHOP_STONE_LIST]);
                    // Each list element must be a string-keyed dictionary, or the cast inside the
                    // delegate throws.
                    List<object> objectList = (List<object>)getData["stone_sale_list"];

                    objectList.ForEach(delegate (object obj) {
                        staneData1.Add(new ShopStoneData((Dictionary<string, object>)obj));
                    });
                }
                else {
                    Debug.Log("POST SHOP_STONE_LIST FAIL API_ERROR = " + api_err);
                    load_flg = true;
                    err = api_err;
                }

                // -------------------------------------

                List<Purchaser.PurchaseProduct> purchaseProducts = new List<Purchaser.PurchaseProduct>();
                // The server product id is used for all three store name fields, so store lookups
                // later match on ProductId.
                foreach (var data in staneData1) {
                    var product             = new Purchaser.PurchaseProduct();
                    product.UnityProductId  = data.ProductId;
                    product.UnityEditorName = data.ProductId;
                    product.GooglePlayName  = data.ProductId;
                    purchaseProducts.Add(product);
                }

                bool isInitialized  = false;
                Purchaser.InitializeState state = Purchaser.InitializeState.Failure;
                // 初期化コールバック
                Purchaser.Initialize(purchaseProducts.ToArray(), delegate (Purchaser.InitializeState initializeState) {
                    state = initializeState;
                    isInitialized = true;
                });

                while (!isInitialized) {
                    yield return null;
                }

                // A failed initialization is only logged; the flow still goes on to pending
                // purchases and the product lookup.
                if (state != Purchaser.InitializeState.Successful) {
                    Debug.Log("Purchaser Initilize Fail");
                }

                // 保留中の支払いのリストを取得。
				//（コールバック内でPending状態の課金をValidate・Confirmする必要あり）
                Product[] pendingProducts = Purchaser.Latest.GetPendingProducts();
                // Yielding the started coroutine waits for each pending purchase to be validated
                // before the next one. It also ensures all are handled before the item list is
                // built.
                if (pendingProducts != null && pendingProducts.Length > 0) {
                    foreach (var product in pendingProducts) {
                        Debug.Log("Pending ID = " + product.definition.id);
                        yield return Purchaser.Latest.StartCoroutine(ShopBuyItemModel.PurchaseRequest(product));
                    }
                }

                //------------------
                // UnityIAPで購入可能なアイテムリストを取得する
                //------------------
                List<ShopBuyItemModel> items = new List<ShopBuyItemModel>();
                Product[] products = Purchaser.Latest.GetProducts();
                if (products != null && products.Length > 0) {
                    foreach (var product in products) {
                        // Store products with no matching server entry are dropped, and the order
                        // follows GetProducts. For example, if the store returns A, B, C and the
                        // server lists B and C, the items are B, C.
                        ShopStoneData stoneData = staneData1.FirstOrDefault(x => x.ProductId == product.definition.id);
                        if (stoneData != null) {
                            items.Add(new ShopBuyItemModel(stoneData, product.metadata.localizedPrice, product.metadata.localizedPriceString, product.availableToPurchase));
                        }
                    }
                }

                // The local list shadows the field; the Items setter stores the array in the
                // field.
                Items = items.ToArray();

                // 共通
                loadId.Clear();
                load_flg    = true;

                // The callback runs only after Items and load_flg are set, so it can read the
                // finished list.
                if (callback != null) { 
                    Debug.Log("ShopBuyItemListModel.ApiRequest.callback");
                    
                    callback();
                }

                break;
            }

            yield return null;
        }
    }

    enum loadApi {
        USER_MONTHLY_PAYMENT = 0,
        SHOP_STONE_LIST      = 1,
    }

    public class ShopStoneData {
        private const string KEY_NAME               = "name";
        private const string KEY_DESCRIPTION        = "description_text";
        private const string KEY_PRODUCT_ID         = "product_id";
        private const string KEY_SET_NUMBER         = "set_number";
        private const string KEY_SET_NUMBER_FREE    = "set_number_free";
        private const string KEY_SET_LIMIT_COUNT    = "limit_count";
        private const string KEY_OPEN_DATETIME      = "open_datetime";
        private const string KEY_CLOSE_DATETIME     = "close_datetime";

		/// <summary>
		/// With a null origin, all properties stay at their defaults: null strings and zero counts.
		/// </summary>
		public ShopStoneData(ShopStoneData origin) {
			if (origin == null) {
				return;
			}
			this.Name               = origin.Name;
			this.DescriptionText    = origin.DescriptionText;
			this.ProductId          = origin.ProductId;
			this.SetNumber          = origin.SetNumber;
			this.SetNumberFree      = origin.SetNumberFree;
			this.LimitCount         = origin.LimitCount;
			this.OpenDatetime       = origin.OpenDatetime;
			this.CloseDatetime      = origin.CloseDatetime;
		}

        /// <summary>
        /// Every key must be present, or the indexer throws KeyNotFoundException. The open and
        /// close times are kept as strings and parsed later by ShopBuyItemModel.IsOpenTime.
        /// </summary>
        public ShopStoneData(Dictionary<string, object> data) {
            Name                = data[KEY_NAME].ToString();
            DescriptionText     = data[KEY_DESCRIPTION].ToString();
            ProductId           = data[KEY_PRODUCT_ID].ToString();
            SetNumber           = Convert.ToInt32(data[KEY_SET_NUMBER]);
            SetNumberFree       = Convert.ToInt32(data[KEY_SET_NUMBER_FREE]);
            LimitCount          = Convert.ToInt32(data[KEY_SET_LIMIT_COUNT]);
            OpenDatetime        = data[KEY_OPEN_DATETIME].ToString();
            CloseDatetime       = data[KEY_CLOSE_DATETIME].ToString();
        }

        public string Name { get; private set; }
        public string DescriptionText { get; private set; }
        public string ProductId { get; private set; }
        public int SetNumber { get; private set; }
        public int SetNumberFree { get; private set; }
        public int LimitCount { get; private set; }
        public string OpenDatetime { get; private set; }
        public string CloseDatetime { get; private set; }
    }
}
