// Stand-in for the Unity IAP package (UnityEngine.Purchasing, .Extension, .Security). No store is
// reached: Initialize answers OnInitialized at once with the products the builder was given; every
// product is available, priced "$0.99", and has no receipt. Every purchase fails (PaymentDeclined)
// unless a test sets StoreStandIn.paid, in which case ProcessPurchase gets a product that now has a
// receipt. Restore finds nothing; CrossPlatformValidator.Validate always throws IAPSecurityException.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing
{
    public static class StoreStandIn
    {
        /// <summary>Only tests set this: purchases then succeed.</summary>
        public static bool paid;
    }

    public enum ProductType { Consumable, NonConsumable, Subscription }
    public enum PurchaseProcessingResult { Complete, Pending }
    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
        public ProductDefinition(string id, ProductType type) { this.id = storeSpecificId = id; this.type = type; }
        public override bool Equals(object obj) { return obj is ProductDefinition d && d.id == id; }
        public override int GetHashCode() { return id.GetHashCode(); }
    }

    public class ProductMetadata
    {
        public string localizedTitle, localizedDescription = "", isoCurrencyCode = "USD", localizedPriceString = "$0.99";
        public decimal localizedPrice = 0.99m;
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get { return true; } }
        public string receipt { get; internal set; }
        public bool hasReceipt { get { return receipt != null; } }
        public string transactionID { get; internal set; }
        internal Product(ProductDefinition d) { definition = d; metadata = new ProductMetadata { localizedTitle = d.id }; }
    }

    public class ProductCollection
    {
        public Product[] all { get; private set; }
        internal ProductCollection(Product[] all) { this.all = all; }
        public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        internal PurchaseEventArgs(Product p) { purchasedProduct = p; }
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
        void InitiatePurchase(Product product);
        void InitiatePurchase(string productId);
    }

    public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
    public interface IStoreExtension { }
    public interface IStoreConfiguration { }
    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
        void RegisterPurchaseDeferredListener(Action<Product> callback);
    }
    public interface IGooglePlayConfiguration : IStoreConfiguration { void SetPublicKey(string key); }

    public class ConfigurationBuilder
    {
        public HashSet<ProductDefinition> products { get; private set; } = new HashSet<ProductDefinition>();
        /// <summary>
        /// The modules are ignored; in Unity they choose which stores are used.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { products.Add(new ProductDefinition(id, type)); return this; }
        public T Configure<T>() where T : IStoreConfiguration { return (T)(object)new StandInStore(null, null); }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StandInStore(listener, builder.products.Select(d => new Product(d)).ToArray());
            Debug.Log("[Purchasing stand-in] initialized with " + store.products.all.Length + " products");
            listener.OnInitialized(store, store);
        }
    }

    class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions, IGooglePlayConfiguration
    {
        readonly IStoreListener listener;
        public ProductCollection products { get; private set; }
        public StandInStore(IStoreListener listener, Product[] all) { this.listener = listener; products = new ProductCollection(all ?? new Product[0]); }

        public void InitiatePurchase(string productId) { InitiatePurchase(products.WithID(productId)); }
        public void InitiatePurchase(Product product)
        {
            if (product == null) return;
            if (!StoreStandIn.paid)
            {
                Debug.Log("[Purchasing stand-in] purchase of " + product.definition.id + " declined");
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }
            product.transactionID = Guid.NewGuid().ToString("N");
            product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + product.transactionID + "\",\"Payload\":\"" + product.definition.id + "\"}";
            Debug.Log("[Purchasing stand-in] purchase of " + product.definition.id + " paid");
            // The returned result is ignored, so a Pending answer is never delivered again; Unity
            // keeps a pending transaction and offers it again on a later start.
            listener.ProcessPurchase(new PurchaseEventArgs(product));
        }

        public T GetExtension<T>() where T : IStoreExtension { return (T)(object)this; }
        public void RestoreTransactions(Action<bool> callback) { callback(false); }
        /// <summary>
        /// The callback is never called; Unity calls it for purchases deferred for approval on
        /// Apple stores.
        /// </summary>
        public void RegisterPurchaseDeferredListener(Action<Product> callback) { }
        public void SetPublicKey(string key) { }
    }
}

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
    public abstract class AbstractPurchasingModule : IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
    public class StandardPurchasingModule : AbstractPurchasingModule
    {
        public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
    }
}

namespace UnityEngine.Purchasing.Security
{
    public class IAPSecurityException : Exception
    {
        public IAPSecurityException() : base("receipt validation is not available in the stand-in") { }
    }

    public interface IPurchaseReceipt
    {
        string productID { get; }
        DateTime purchaseDate { get; }
        string transactionID { get; }
    }

    public class CrossPlatformValidator
    {
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }
        public IPurchaseReceipt[] Validate(string unityIAPReceipt) { throw new IAPSecurityException(); }
    }
}
