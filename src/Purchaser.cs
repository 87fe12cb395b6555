/*
 * Creates one Purchaser component that survives scene loads, registers each listed product as a
 * consumable with its Google Play id, and starts Unity IAP. OnInitialized or OnInitializeFailed
 * passes the result once to the stored initialize callback. BuyProductID keeps one pair of
 * callbacks for a single running purchase, and ProcessPurchase or OnPurchaseFailed takes them and
 * clears them. Products bought, and products that still held a receipt at startup, collect in
 * pending until ConfirmPendingPurchase removes them one at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The game's wrapper over Unity IAP. Initialize registers the store products that the shop list names;
/// BuyProductID starts a purchase, whose success or failure comes back through the callbacks. A bought
/// product stays pending until the server has checked its receipt and ConfirmPendingPurchase is called.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
    public enum InitializeState
    {
        Successful,
        Failure,
    }

    public enum BuyFailureReason
    {
        NoError,
        None = NoError,
        NotInitialized,
        ProductUnavailable,
        PurchaseInProgress,
    }

    /// <summary>One product and its id in each store.</summary>
    public class PurchaseProduct
    {
        public string UnityProductId;
        public string UnityEditorName;
        public string GooglePlayName;
    }

    /// <summary>
    /// Null until the first Initialize call; later calls reuse the same instance and replace only
    /// its initialize callback.
    /// </summary>
    public static Purchaser Latest { get; private set; }

    private IStoreController controller;
    private IExtensionProvider extensions;
    private Action<InitializeState> initializeCallback;
    private Action<Product> successCallback;
    private Action<Product, PurchaseFailureReason> failureCallback;
    /// <summary>
    /// Filled by ProcessPurchase and OnInitialized; only ConfirmPendingPurchase removes entries.
    /// </summary>
    private readonly List<Product> pending = new List<Product>();
    private readonly Dictionary<string, string> initialReceipts = new Dictionary<string, string>();

    public static void Initialize(PurchaseProduct[] products, Action<InitializeState> callback)
    {
        if (Latest == null)
        {
            var go = new GameObject("Purchaser");
            DontDestroyOnLoad(go);
            Latest = go.AddComponent<Purchaser>();
        }
        Latest.initializeCallback = callback;
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (PurchaseProduct product in products)
        {
            builder.AddProduct(product.UnityProductId, ProductType.Consumable, new IDs {
                { product.GooglePlayName, GooglePlay.Name },
            });
        }
        UnityPurchasing.Initialize(Latest, builder);
    }

    public bool IsInitialized()
    {
        return controller != null && extensions != null;
    }

    public BuyFailureReason BuyProductID(string productId, string uuid, Action<Product> onSuccess, Action<Product, PurchaseFailureReason> onFailure)
    {
        if (!IsInitialized())
        {
            return BuyFailureReason.NotInitialized;
        }
        Product product = controller.products.WithID(productId);
        if (product == null || !product.availableToPurchase)
        {
            return BuyFailureReason.ProductUnavailable;
        }
        // Stored callbacks mean an earlier purchase is still waiting for its answer, so only one
        // purchase runs at a time. ProcessPurchase and OnPurchaseFailed clear both callbacks.
        if (successCallback != null || failureCallback != null)
        {
            return BuyFailureReason.PurchaseInProgress;
        }
        successCallback = onSuccess;
        failureCallback = onFailure;
        // The uuid goes to the store as the purchase's developer payload.
        controller.InitiatePurchase(product, uuid);
        return BuyFailureReason.NoError;
    }

    public Product[] GetProducts()
    {
        return controller != null ? controller.products.all : null;
    }

    public Product[] GetPendingProducts()
    {
        return pending.ToArray();
    }

    public void ConfirmPendingPurchase(Product product)
    {
        // Matches both product id and transaction id, so other bought copies of the same
        // consumable stay pending.
        pending.RemoveAll(p => p.definition.id == product.definition.id && p.transactionID == product.transactionID);
        if (controller != null)
        {
            controller.ConfirmPendingPurchase(product);
        }
    }

    /// <summary>The receipts the store still held for products when it was initialized, by product id.</summary>
    public Dictionary<string, string> DebugGethasReceipt()
    {
        return new Dictionary<string, string>(initialReceipts);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
        initialReceipts.Clear();
        // A product that still holds a receipt at startup was never confirmed, so it joins pending
        // unless an entry with the same transaction id is already there.
        foreach (Product product in controller.products.all.Where(p => p.hasReceipt))
        {
            initialReceipts[product.definition.id] = product.receipt;
            if (!pending.Any(p => p.transactionID == product.transactionID))
            {
                pending.Add(product);
            }
        }
        Finish(InitializeState.Successful);
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Purchaser OnInitializeFailed : " + error);
        Finish(InitializeState.Failure);
    }

    /// <summary>A bought product stays pending until the server has checked its receipt.</summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        pending.Add(args.purchasedProduct);
        // The callbacks are cleared before the success handler runs, so that handler can start the
        // next purchase.
        Action<Product> callback = successCallback;
        successCallback = null;
        failureCallback = null;
        if (callback != null)
        {
            callback(args.purchasedProduct);
        }
        // Pending keeps the transaction open with the store until ConfirmPendingPurchase confirms
        // it.
        return PurchaseProcessingResult.Pending;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Action<Product, PurchaseFailureReason> callback = failureCallback;
        successCallback = null;
        failureCallback = null;
        if (callback != null)
        {
            callback(product, reason);
        }
    }

    private void Finish(InitializeState state)
    {
        // The callback is taken and cleared first, so each Initialize call gets at most one
        // answer.
        Action<InitializeState> callback = initializeCallback;
        initializeCallback = null;
        if (callback != null)
        {
            callback(state);
        }
    }
}
