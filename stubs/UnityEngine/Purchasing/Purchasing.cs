// Stand-in for Unity IAP (UnityEngine.Purchasing): a billing stand-in that answers unpaid. Initialize
// lists the products that the game asked for through ConfigurationBuilder, each at its price in the store's
// catalogue (BillingStandIn.Catalogue: the stones the game's shop sells; one it lacks is not for sale); a
// purchase fails with PurchaseFailureReason.PurchasingUnavailable and gives no receipt. Callbacks come on a later frame.
// UnityEngine.Purchasing.StandIn.BillingStandIn.Paid (default false) makes a purchase succeed with a
// stand-in receipt; only tests may set it, the start never does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine.Purchasing.StandIn
{
    public static class BillingStandIn
    {
        /// <summary>For tests only: when true a purchase succeeds. The start never sets it.</summary>
        public static bool Paid;

        /// <summary>The store's catalogue: each product it sells, by its store id, at its price in yen.</summary>
        internal static readonly Dictionary<string, decimal> Catalogue = new Dictionary<string, decimal> { { "stone_010", 120m }, { "stone_050", 610m } };
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription,
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending,
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown,
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown,
    }

    public static class AppleAppStore
    {
        public const string Name = "AppleAppStore";
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly Dictionary<string, string> ids = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores)
            {
                ids[store] = id;
            }
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public ProductDefinition(string id, ProductType type) : this(id, id, type)
        {
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal localizedPrice)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            this.localizedPrice = localizedPrice;
        }

        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public string localizedDescription { get; private set; }
        public string isoCurrencyCode { get; private set; }
        public decimal localizedPrice { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            decimal price;
            availableToPurchase = UnityEngine.Purchasing.StandIn.BillingStandIn.Catalogue.TryGetValue(definition.storeSpecificId, out price);
            metadata = new ProductMetadata("¥" + price, definition.id, string.Empty, "JPY", price);
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string transactionID { get; internal set; }
        public string receipt { get; internal set; }

        public bool hasReceipt
        {
            get { return !string.IsNullOrEmpty(receipt); }
        }
    }

    public class ProductCollection
    {
        private readonly Product[] products;

        internal ProductCollection(Product[] products)
        {
            this.products = products;
        }

        public Product[] all
        {
            get { return products; }
        }

        public HashSet<Product> set
        {
            get { return new HashSet<Product>(products); }
        }

        public Product WithID(string id)
        {
            return products.FirstOrDefault(p => p.definition.id == id);
        }

        public Product WithStoreSpecificID(string id)
        {
            return products.FirstOrDefault(p => p.definition.storeSpecificId == id);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }

    public interface IStoreListener
    {
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product, string payload);
        void InitiatePurchase(string productId, string payload);
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
        void ConfirmPendingPurchase(Product product);
    }

    public interface IStoreExtension
    {
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
        void RefreshAppReceipt(Action<string> successCallback, Action errorCallback);
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }

    public interface IGooglePlayStoreExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IPurchasingModule
    {
    }

    public enum AppStore
    {
        NotSpecified,
        GooglePlay,
        AppleAppStore,
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }

        public static StandardPurchasingModule Instance(AppStore androidStore)
        {
            return instance;
        }
    }

    public class ConfigurationBuilder
    {
        private ConfigurationBuilder()
        {
            products = new HashSet<ProductDefinition>();
        }

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            // The modules are ignored here, so each call just gives a fresh builder with no
            // products, whereas Unity IAP takes its store configuration from the modules passed
            // in.
            return new ConfigurationBuilder();
        }

        public HashSet<ProductDefinition> products { get; private set; }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            return AddProduct(id, type, null);
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = id;
            if (storeIDs != null)
            {
                foreach (KeyValuePair<string, string> pair in storeIDs)
                {
                    // Only a Google Play id replaces the product id here, on every platform,
                    // whereas Unity IAP takes the id given for the store actually in use; an IDs
                    // holding only an App Store id leaves the plain id.
                    if (pair.Key == GooglePlay.Name)
                    {
                        storeId = pair.Value;
                    }
                }
            }
            if (!products.Any(p => p.id == id))
            {
                products.Add(new ProductDefinition(id, storeId, type));
            }
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Product[] products = builder.products.Select(d => new Product(d)).ToArray();
            NextFrame.Run(() =>
            {
                // Initialization fails here only when no product was asked for; products the
                // catalogue lacks are still listed, marked not available to purchase, whereas
                // Unity IAP reports NoProductsAvailable when none of the asked products can be
                // bought.
                if (products.Length == 0)
                {
                    listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                    return;
                }
                StoreStandIn store = new StoreStandIn(listener, products);
                listener.OnInitialized(store, store);
            });
        }
    }

    internal sealed class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayStoreExtensions
    {
        private readonly IStoreListener listener;

        public StoreStandIn(IStoreListener listener, Product[] products)
        {
            this.listener = listener;
            this.products = new ProductCollection(products);
        }

        public ProductCollection products { get; private set; }

        public void InitiatePurchase(Product product, string payload)
        {
            NextFrame.Run(() =>
            {
                if (product == null || !UnityEngine.Purchasing.StandIn.BillingStandIn.Paid)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                    return;
                }
                product.transactionID = Guid.NewGuid().ToString("N");
                // The store's purchase data names the product, as a store's receipt does.
                string json = Newtonsoft.Json.JsonConvert.SerializeObject(new { productId = product.definition.id, orderId = product.transactionID });
                product.receipt = Newtonsoft.Json.JsonConvert.SerializeObject(new { Store = "fake", TransactionID = product.transactionID,
                    Payload = Newtonsoft.Json.JsonConvert.SerializeObject(new { json, signature = string.Empty }) });
                // The PurchaseProcessingResult returned is ignored, and ConfirmPendingPurchase
                // does nothing, so Pending holds nothing open here; Unity IAP keeps a pending
                // purchase until it is confirmed and delivers it again on a later start.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            });
        }

        public void InitiatePurchase(string productId, string payload)
        {
            InitiatePurchase(products.WithID(productId), payload);
        }

        public void InitiatePurchase(Product product)
        {
            InitiatePurchase(product, string.Empty);
        }

        public void InitiatePurchase(string productId)
        {
            InitiatePurchase(productId, string.Empty);
        }

        public void ConfirmPendingPurchase(Product product)
        {
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        public void RestoreTransactions(Action<bool> callback)
        {
            // Restoring reports success without passing any earlier purchase back through
            // ProcessPurchase, as Unity IAP does for restorable purchases.
            NextFrame.Run(() => callback(true));
        }

        public void RefreshAppReceipt(Action<string> successCallback, Action errorCallback)
        {
            // The receipt refresh always fails here, through errorCallback on the next frame,
            // whereas Unity IAP on the App Store can hand back a refreshed receipt.
            NextFrame.Run(errorCallback);
        }

        /// <summary>
        /// The listener is dropped, so no deferred purchase is ever reported here, unlike Unity IAP
        /// on the App Store.
        /// </summary>
        public void RegisterPurchaseDeferredListener(Action<Product> callback)
        {
        }
    }
}
