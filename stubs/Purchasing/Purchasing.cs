// Stand-in for UnityEngine.Purchasing (Unity IAP): a store with no billing; it lists the products added and every purchase fails (unpaid).
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider { }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public ProductType type { get; private set; }
        public ProductDefinition(string id, ProductType type) { this.id = id; this.type = type; }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }
        public ProductMetadata(string localizedPriceString) { this.localizedPriceString = localizedPriceString; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
        public string receipt { get; internal set; }
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            // Every product is marked purchasable, while in Unity IAP this flag comes from the
            // store, which can report a product as unavailable.
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; private set; }
        internal ProductCollection(Product[] all) { this.all = all; }
        internal Product WithID(string id) { return Array.Find(all, p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product product) { purchasedProduct = product; }
    }

    public class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        // Stand-in only, for tests: when true a purchase succeeds with a stand-in receipt. The game never sets it.
        public static bool TestPaid = false;
        // The price every product is listed with (as Unity's fake store does).
        const string PriceString = "$0.01";

        // Like the real store, the listener hears back on a later frame.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var list = new List<Product>();
            foreach (var d in builder.products) list.Add(new Product(d, new ProductMetadata(PriceString)));
            StoreRunner.Later(() =>
            {
                if (list.Count == 0) { listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable); return; }
                listener.OnInitialized(new StoreController(listener, new ProductCollection(list.ToArray())), new ExtensionProvider());
            });
        }

        class ExtensionProvider : IExtensionProvider { }

        class StoreController : IStoreController
        {
            readonly IStoreListener listener;
            public ProductCollection products { get; private set; }
            public StoreController(IStoreListener listener, ProductCollection products) { this.listener = listener; this.products = products; }

            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                Debug.Log("UnityPurchasing: purchase of " + productId + (TestPaid ? " (test: paid)" : " (no billing: unpaid)"));
                StoreRunner.Later(() =>
                {
                    if (product == null) listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
                    else if (!TestPaid) listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
                    else
                    {
                        product.receipt = Receipt(product.definition.id, Guid.NewGuid().ToString("N"));
                        // The returned PurchaseProcessingResult is ignored. In Unity IAP, Pending
                        // keeps the transaction open and delivers it again until it is confirmed,
                        // but here Pending changes nothing.
                        listener.ProcessPurchase(new PurchaseEventArgs(product));
                    }
                });
            }
        }

        // A receipt in Unity IAP's shape ({Store, TransactionID, Payload}), the payload shaped like Google Play's {json, signature}.
        static string Receipt(string productId, string transactionId)
        {
            string json = "{\"orderId\":" + Quote(transactionId) + ",\"productId\":" + Quote(productId) + ",\"purchaseToken\":" + Quote(transactionId) + "}";
            string payload = "{\"json\":" + Quote(json) + ",\"signature\":\"\"}";
            return "{\"Store\":\"StandIn\",\"TransactionID\":" + Quote(transactionId) + ",\"Payload\":" + Quote(payload) + "}";
        }

        static string Quote(string s) { return "\"" + s.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\""; }
    }

    // Hidden runner that delivers store answers on the next frame.
    internal class StoreRunner : MonoBehaviour
    {
        static StoreRunner runner;
        static List<Action> pending = new List<Action>();

        internal static void Later(Action a)
        {
            if (runner == null)
            {
                pending.Clear();
                var go = new GameObject("[UnityPurchasing]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<StoreRunner>();
            }
            pending.Add(a);
        }

        void Update()
        {
            var now = pending;
            pending = new List<Action>();
            foreach (var a in now)
            {
                try { a(); }
                catch (Exception e) { Debug.LogError("UnityPurchasing: error in a store listener: " + e); }
            }
        }

        void OnDestroy() { pending.Clear(); }
    }
}
