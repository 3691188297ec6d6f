// Stand-in for Unity IAP (UnityEngine.Purchasing): no store is reached. Initialize hands the
// listener a store whose every purchase fails (OnPurchaseFailed, PurchasingUnavailable), so the
// account stays unpaid; only a test's own call to the listener's ProcessPurchase can pay.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { NonConsumable }
    public enum PurchaseProcessingResult { Complete }
    public enum InitializationFailureReason { }
    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }

    public class ProductDefinition
    {
        public string id { get; private set; }
        /// <summary>
        /// The product type is ignored here, while Unity IAP's ProductDefinition also keeps it as
        /// its type property.
        /// </summary>
        public ProductDefinition(string id, ProductType type) { this.id = id; }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public Product(ProductDefinition definition) { this.definition = definition; }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
    }

    public interface IExtensionProvider { }
    public interface IStoreController { void InitiatePurchase(string productId); }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
        public static StandardPurchasingModule Instance() { return instance; }
    }

    public class ConfigurationBuilder
    {
        internal readonly Dictionary<string, Product> products = new Dictionary<string, Product>();
        public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
        public ConfigurationBuilder AddProduct(string id, ProductType type) { products[id] = new Product(new ProductDefinition(id, type)); return this; }
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // The listener is told at once, inside this call, whereas Unity IAP reports
            // initialization later, asynchronously.
            listener.OnInitialized(new UnpaidStore(listener, builder), new NoExtensions());
        }

        private class NoExtensions : IExtensionProvider { }

        private class UnpaidStore : IStoreController
        {
            private readonly IStoreListener listener;
            private readonly ConfigurationBuilder builder;
            public UnpaidStore(IStoreListener listener, ConfigurationBuilder builder) { this.listener = listener; this.builder = builder; }
            public void InitiatePurchase(string productId)
            {
                Product product = builder.products.TryGetValue(productId, out Product p) ? p : new Product(new ProductDefinition(productId, ProductType.NonConsumable));
                Player.After(0, () => listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable));
            }
        }
    }
}
