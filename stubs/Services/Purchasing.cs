// Stand-in for UnityEngine.Purchasing (Unity IAP): products from the builder, every purchase declined unless a test lets the next one pay; not Unity's code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule
    {
    }
}

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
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
        Unknown
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() => instance;
    }

    public class ConfigurationBuilder
    {
        public readonly List<ProductDefinition> products = new List<ProductDefinition>();

        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) =>
            new ConfigurationBuilder();

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            if (!products.Any(p => p.id == id))
                products.Add(new ProductDefinition(id, type));
            return this;
        }
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            this.type = type;
        }

        public string id { get; }
        public string storeSpecificId => id;
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string price)
        {
            localizedPriceString = price;
            // The price is parsed from the host string's digits and dots, so "$1.99" gives 1.99
            // and a string with no digits gives 0. Title, description and currency code stay empty
            // here, whereas Unity fills them from the store.
            var number = new string(price.Where(c => char.IsDigit(c) || c == '.').ToArray()).Trim('.');
            decimal.TryParse(number, NumberStyles.Number, CultureInfo.InvariantCulture, out var value);
            localizedPrice = value;
        }

        public string localizedPriceString { get; }
        public decimal localizedPrice { get; }
        public string localizedTitle => "";
        public string localizedDescription => "";
        public string isoCurrencyCode => "";
    }

    public class Product
    {
        internal Product(ProductDefinition definition) => this.definition = definition;

        public ProductDefinition definition { get; }
        public ProductMetadata metadata => new ProductMetadata(PurchasingHost.prices.GetValueOrDefault(definition.id, ""));
        public bool availableToPurchase => true;
        public bool hasReceipt => receipt != null;
        public string receipt { get; internal set; }
    }

    public class ProductCollection
    {
        internal ProductCollection(Product[] all) => this.all = all;

        public Product[] all { get; }

        public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct) => this.purchasedProduct = purchasedProduct;

        public Product purchasedProduct { get; }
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
    }

    public interface IStoreExtension
    {
    }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            // OnInitialized is called before Initialize returns, and OnInitializeFailed never is;
            // Unity reports one or the other later, once the store answers.
            var store = new Store(listener, builder.products.Select(d => new Product(d)).ToArray());
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener, Product[] products)
            {
                this.listener = listener;
                this.products = new ProductCollection(products);
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                if (!PurchasingHost.payNext)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                PurchasingHost.payNext = false;
                var transaction = Guid.NewGuid().ToString("N");
                product.receipt = "{\"Store\":\"StandIn\",\"TransactionID\":\"" + transaction + "\",\"Payload\":\"\"}";
                // The returned Complete or Pending is ignored here; Unity keeps a Pending purchase
                // and delivers it again until it is confirmed.
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

            // Nothing was bought through a store here, so nothing is restored.
            public void RestoreTransactions(Action<bool> callback) => callback(false);
        }
    }

    // Host-side, not Unity API: the store's prices, and the test's permission for one purchase.
    public static class PurchasingHost
    {
        internal static readonly Dictionary<string, string> prices = new Dictionary<string, string>();
        internal static bool payNext;

        static PurchasingHost() => EngineHost.OnReset(Reset);

        static void Reset()
        {
            prices.Clear();
            payNext = false;
        }

        // Sets the localized price string the store reports for a product ("" until set).
        public static void SetPrice(string productId, string price) => prices[productId] = price ?? "";

        // test-only: lets the next purchase pay. Exactly one InitiatePurchase after this call goes to
        // ProcessPurchase; every other purchase is declined.
        public static void PayNextPurchase() => payNext = true;
    }
}
