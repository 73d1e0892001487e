// Stand-in for Unity IAP (UnityEngine.Purchasing): a store with no payment service behind it.
// It lists the products it is configured with, owns none of them, ends every purchase as canceled
// by the user and restores nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Lists these cases. Checks in AppJobTests and RuleTests read the price text "-" and use the
    /// Android store value.
    /// </summary>
    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum FakeStoreUIMode { Default, StandardUser, DeveloperUser }
    public enum AndroidStore { GooglePlay, AmazonAppStore, NotSpecified }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) : this(id, id, type) { }
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
        public override bool Equals(object obj) { var o = obj as ProductDefinition; return o != null && o.id == id; }
        public override int GetHashCode() { return id.GetHashCode(); }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; internal set; }
        public string localizedDescription { get; internal set; }
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
        public string localizedPriceString { get; internal set; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            // Unlike Unity IAP, where metadata comes from the store, every product here gets fixed
            // metadata: its id as title, an empty description, a price of 0 and the price string
            // "-".
            metadata = new ProductMetadata { localizedTitle = definition.id, localizedDescription = string.Empty, isoCurrencyCode = "EUR", localizedPrice = 0m, localizedPriceString = "-" };
        }
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        /// <summary>
        /// Always true here, unlike Unity IAP, which reports whether the store offers the product.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
        public bool hasReceipt { get { return receipt != null; } }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }
    }

    public class ProductCollection
    {
        internal readonly List<Product> Items = new List<Product>();
        public Product[] all { get { return Items.ToArray(); } }
        public Product WithID(string id) { return Items.FirstOrDefault(p => p.definition.id == id || p.definition.storeSpecificId == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; internal set; }
    }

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
        void InitiatePurchase(Product product);
        void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback);
    }

    public interface IStoreExtension { }
    public interface IStoreConfiguration { }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }
    public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }

    public class StandardPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }
        public AndroidStore androidStore { get { return AndroidStore.NotSpecified; } }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();
        /// <summary>
        /// The module argument is ignored here, and Configure gives an object whose SetPublicKey
        /// does nothing.
        /// </summary>
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public T Configure<T>() where T : IStoreConfiguration { return (T)(object)new Configuration(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { Products.Add(new ProductDefinition(id, type)); return this; }
        private class Configuration : IGooglePlayConfiguration { public void SetPublicKey(string key) { } }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener);
            store.Add(builder.Products);
            // OnInitialized is called before Initialize returns, unlike Unity IAP, which reports
            // initialization later, once the store has answered.
            listener.OnInitialized(store, store);
        }

        /// <summary>The store with nobody paying: a purchase ends canceled, a restore finds no receipt.</summary>
        private class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            private readonly IStoreListener listener;
            private readonly ProductCollection collection = new ProductCollection();
            public Store(IStoreListener listener) { this.listener = listener; }
            public ProductCollection products { get { return collection; } }
            internal void Add(IEnumerable<ProductDefinition> definitions)
            {
                foreach (var d in definitions) if (collection.WithID(d.id) == null) collection.Items.Add(new Product(d));
            }
            // Like a store's purchase dialog, the answer comes on a later frame.
            public void InitiatePurchase(Product product) { Engine.OnNextFrame(() => listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled)); }
            public void FetchAdditionalProducts(HashSet<ProductDefinition> additionalProducts, Action successCallback, Action<InitializationFailureReason> failCallback)
            {
                Add(additionalProducts);
                // Fetching always succeeds at once here; the failure callback is never called.
                successCallback();
            }
            public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
            public void RestoreTransactions(Action<bool> callback) { callback(true); }
            public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
        }
    }
}

namespace UnityEngine.Purchasing.Security
{
}
