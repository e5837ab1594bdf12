// Stand-in for Unity IAP (UnityEngine.Purchasing): a local store holding the configured products; no payment is ever taken, so a purchase answers unpaid unless a test marked it paid (StoreStandIn.MarkPaid).
using System;
using System.Collections.Generic;
using System.Linq;
using MEC;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum InitializationFailureReason { PurchasingUnavailable }

    public enum PurchaseFailureReason { ProductUnavailable, PaymentDeclined }

    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        void OnPurchaseFailed(Product i, PurchaseFailureReason p);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
    }

    public static class GooglePlay
    {
        public const string Name = "GooglePlay";
    }

    public sealed class StandardPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance()
        {
            return instance;
        }
    }

    public sealed class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> storeIds = new Dictionary<string, string>();

        public void Add(string id, string store)
        {
            // One store per call, and a later Add for the same store replaces its id; Unity IAP's
            // IDs.Add takes several store names in one call.
            storeIds[store] = id;
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return storeIds.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public sealed class ProductDefinition
    {
        internal ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public sealed class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
        }

        public ProductDefinition definition { get; }
        /// <summary>
        /// Always true in this stub, while in Unity IAP it reflects what the store returned for the
        /// product and can be false.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public string receipt { get; internal set; }
    }

    public sealed class ProductCollection
    {
        readonly List<Product> all;

        internal ProductCollection(List<Product> all)
        {
            this.all = all;
        }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public sealed class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; }
    }

    public sealed class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> definitions = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        // This store is Google Play, so a product's store id is the one given for GooglePlay (or its own id).
        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = storeIDs.Where(p => p.Key == GooglePlay.Name).Select(p => p.Value).FirstOrDefault() ?? id;
            definitions.RemoveAll(d => d.id == id);
            definitions.Add(new ProductDefinition(id, storeId, type));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = builder.definitions.Select(d => new Product(d)).ToList();
            // OnInitialized runs before Initialize returns, and OnInitializeFailed is never
            // called; Unity IAP calls the listener later, once the store has answered.
            listener.OnInitialized(new LocalStore(listener, new ProductCollection(products)), new LocalStore.Extensions());
        }
    }

    // Test-only hook: a test marks a product paid, and the next purchase of it is delivered (ProcessPurchase) instead of failing.
    public static class StoreStandIn
    {
        static readonly HashSet<string> paid = new HashSet<string>();

        public static void MarkPaid(string productId)
        {
            lock (paid) paid.Add(productId);
        }

        internal static bool TakePayment(string productId)
        {
            lock (paid) return paid.Remove(productId);
        }
    }

    sealed class LocalStore : IStoreController
    {
        internal sealed class Extensions : IExtensionProvider
        {
        }

        readonly IStoreListener listener;

        public LocalStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public ProductCollection products { get; }

        // The store answers on a later frame, as the purchase dialog would.
        public void InitiatePurchase(Product product)
        {
            Timing.RunCoroutine(Answer(product));
        }

        IEnumerator<float> Answer(Product product)
        {
            yield return Timing.WaitForOneFrame;
            if (product == null || products.WithID(product.definition.id) != product)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
            }
            else if (StoreStandIn.TakePayment(product.definition.id))
            {
                // A receipt without a store signature: no signing key exists here.
                product.receipt = "{\"Store\":\"" + GooglePlay.Name + "\",\"TransactionID\":\"" + Guid.NewGuid().ToString("N") + "\",\"Payload\":\"\"}";
                // The returned PurchaseProcessingResult is ignored, so Pending keeps nothing and
                // the purchase is not delivered again; Unity IAP holds a pending transaction and
                // delivers it again until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
