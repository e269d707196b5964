// Stand-in for Unity IAP: a billing store that answers unpaid. Every purchase is declined; only a test's own call to
// UnityPurchasing.ApprovePurchase makes the store approve one.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public enum ProductType
    {
        Consumable
    }

    public enum PurchaseProcessingResult
    {
        Complete
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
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
        readonly List<KeyValuePair<string, string>> ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, string store)
        {
            ids.Add(new KeyValuePair<string, string>(store, id));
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
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public bool availableToPurchase { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        public Product WithID(string id)
        {
            return all.Find(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            // Store IDs are ignored here, and the store-specific id is always the product id,
            // whereas Unity IAP uses the id listed for the current store.
            ProductDefinition definition = new ProductDefinition { id = id, storeSpecificId = id };
            products.all.Add(new Product { definition = definition, availableToPurchase = true });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static IStoreListener listener;
        static Store store;

        public static void Initialize(IStoreListener storeListener, ConfigurationBuilder builder)
        {
            listener = storeListener;
            store = new Store(builder.products);
            // Initialization succeeds at once, inside this call, whereas Unity IAP reports it
            // later through the listener.
            listener.OnInitialized(store, store);
        }

        public static PurchaseProcessingResult ApprovePurchase(string productId)
        {
            return listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = store.products.WithID(productId) });
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            public Store(ProductCollection products)
            {
                this.products = products;
            }

            public ProductCollection products { get; private set; }

            public void InitiatePurchase(Product product)
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return (T)(object)this;
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                // Always reports false at once and restores no earlier purchases.
                callback(false);
            }
        }
    }
}
