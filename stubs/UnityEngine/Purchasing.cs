// Stand-in for the Unity IAP package: initializing answers with the products the builder added, on a
// later frame. The store answers unpaid: a purchase ends in OnPurchaseFailed(PaymentDeclined), unless a
// test called StandardPurchasingModule.ApproveNextPurchaseForTest() to let the next one through.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum PurchaseFailureReason { PaymentDeclined }
    public enum InitializationFailureReason { NoProductsAvailable }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        /// <summary>
        /// Always the plain id here, while Unity IAP can map a product to other ids per store.
        /// </summary>
        public string storeSpecificId { get { return id; } }
        public ProductType type { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        /// <summary>
        /// Always true here, while Unity IAP gives false for products the store could not supply.
        /// </summary>
        public bool availableToPurchase { get { return true; } }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs { public Product purchasedProduct { get; internal set; } }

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
    }

    public interface IStoreExtension { }
    public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        internal static bool approveNext;
        static StandardPurchasingModule() { EngineHost.Resetting += () => approveNext = false; }
        public static StandardPurchasingModule Instance() { return instance; }
        // Test only: the next InitiatePurchase (one) goes through to ProcessPurchase as if paid.
        public static void ApproveNextPurchaseForTest() { approveNext = true; }
    }

    public class ConfigurationBuilder
    {
        internal readonly ProductCollection products = new ProductCollection();
        /// <summary>
        /// The modules passed in are ignored here. In Unity IAP they decide which store is used.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (products.WithID(id) == null) products.all.Add(new Product { definition = new ProductDefinition { id = id, type = type } });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store { listener = listener, products = builder.products };
            EngineHost.Post(() =>
            {
                if (store.products.all.Count == 0) listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                else listener.OnInitialized(store, store);
            });
        }
    }

    class Store : IStoreController, IExtensionProvider, IAppleExtensions
    {
        internal IStoreListener listener;
        public ProductCollection products { get; internal set; }
        public void InitiatePurchase(Product product)
        {
            bool paid = StandardPurchasingModule.approveNext;
            StandardPurchasingModule.approveNext = false;
            EngineHost.Post(() =>
            {
                if (paid) listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
                else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            });
        }
        public T GetExtension<T>() where T : IStoreExtension { return this is T t ? t : default(T); }
        // Nothing was ever paid for, so there is nothing to restore; the restore itself succeeds.
        public void RestoreTransactions(Action<bool> callback) { EngineHost.Post(() => callback(true)); }
    }
}
