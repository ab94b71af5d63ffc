// Stand-in for the Unity IAP billing service (UnityEngine.Purchasing): products initialize with the prices of the store's own
// catalog (catalog.json beside this file: product id -> "price ISO-currency"); a purchase is declined unless a test has paid for it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable }

    public enum PurchaseProcessingResult { Complete, Pending }

    public enum PurchaseFailureReason { ExistingPurchasePending, ProductUnavailable, PaymentDeclined }

    public enum InitializationFailureReason { NoProductsAvailable }

    public interface IPurchasingModule { }

    public interface IExtensionProvider { }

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
        void InitiatePurchase(string productId, string payload);
        void ConfirmPendingPurchase(Product product);
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static StandardPurchasingModule instance;

        public static StandardPurchasingModule Instance()
        {
            if (instance == null)
                instance = new StandardPurchasingModule();
            return instance;
        }
    }

    public class ProductDefinition
    {
        public string id { get; private set; }

        public ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }
        public string localizedTitle { get; private set; }
        public decimal localizedPrice { get; private set; }

        public ProductMetadata(string priceString, string title, decimal price)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedPrice = price;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; internal set; }
        public string receipt { get; internal set; }
        public string transactionID { get; internal set; }

        public Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
        }
    }

    public class ProductCollection
    {
        readonly List<Product> list = new List<Product>();

        internal void Add(Product p) { list.Add(p); }

        public Product WithID(string id)
        {
            foreach (Product p in list)
                if (p.definition.id == id)
                    return p;
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        ConfigurationBuilder() { }

        /// <summary>
        /// The modules passed in are ignored; in Unity IAP they decide which store the products are
        /// fetched from.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest)
        {
            return new ConfigurationBuilder();
        }

        /// <summary>
        /// The product type is dropped here, and a repeated id replaces the earlier definition;
        /// Unity IAP keeps the type on each definition.
        /// </summary>
        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.RemoveAll(p => p.id == id);
            products.Add(new ProductDefinition(id));
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// OnInitialized or OnInitializeFailed is called before Initialize returns, whereas Unity
        /// IAP answers later, once the store has replied.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            StandinStoreController controller = new StandinStoreController(listener);
            foreach (ProductDefinition d in builder.products)
                controller.products.Add(new Product(d, StandinStore.Metadata(d.id)));
            listener.OnInitialized(controller, new StandinExtensionProvider());
        }
    }

    class StandinExtensionProvider : IExtensionProvider { }

    class StandinStoreController : IStoreController
    {
        readonly IStoreListener listener;
        readonly ProductCollection collection = new ProductCollection();
        readonly List<Product> pending = new List<Product>();

        public StandinStoreController(IStoreListener listener)
        {
            this.listener = listener;
        }

        public ProductCollection products { get { return collection; } }

        public void InitiatePurchase(string productId, string payload)
        {
            Product product = collection.WithID(productId);
            if (product == null)
            {
                listener.OnPurchaseFailed(new Product(new ProductDefinition(productId), StandinStore.Metadata(productId)), PurchaseFailureReason.ProductUnavailable);
                return;
            }
            if (pending.Contains(product))
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.ExistingPurchasePending);
                return;
            }
            if (!StandinStore.TakePayment(productId))
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                return;
            }

            product.transactionID = Guid.NewGuid().ToString("N");
            product.receipt = StandinStore.Receipt(product, payload);
            pending.Add(product);
            // ProcessPurchase runs before InitiatePurchase returns; Unity IAP calls it later,
            // after the store's own purchase flow ends.
            if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                ConfirmPendingPurchase(product);
        }

        public void ConfirmPendingPurchase(Product product)
        {
            if (pending.Remove(product))
            {
                product.receipt = null;
                product.transactionID = null;
            }
        }
    }

    /// <summary>
    /// Test side of the stand-in store: prices shown for products (from its catalog), and payments.
    /// Nothing but a test's own call makes a purchase paid.
    /// </summary>
    public static class StandinStore
    {
        static Dictionary<string, string> catalog;
        static readonly Dictionary<string, int> paid = new Dictionary<string, int>();

        /// <summary>Pays for one purchase of the product; the next InitiatePurchase of it succeeds.</summary>
        public static void SetPaid(string productId)
        {
            int n;
            paid.TryGetValue(productId, out n);
            paid[productId] = n + 1;
        }

        public static void Reset()
        {
            paid.Clear();
        }

        internal static bool TakePayment(string productId)
        {
            int n;
            if (!paid.TryGetValue(productId, out n) || n <= 0)
                return false;
            if (n == 1)
                paid.Remove(productId);
            else
                paid[productId] = n - 1;
            return true;
        }

        internal static ProductMetadata Metadata(string productId)
        {
            if (catalog == null)
                catalog = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Purchasing", "catalog.json")));
            string entry;
            // a product the store doesn't sell has no price
            if (!catalog.TryGetValue(productId, out entry))
                return new ProductMetadata(string.Empty, productId, 0m);
            string[] parts = entry.Split(' ');
            decimal price = decimal.Parse(parts[0], CultureInfo.InvariantCulture);
            // The title is the product id itself, unlike a real store, which supplies its own
            // localized title.
            return new ProductMetadata(PriceString(price, parts[1]), productId, price);
        }

        static string PriceString(decimal price, string iso)
        {
            // Prices ignore the device locale and use a fixed symbol list. For example, 1200 KRW
            // gives "₩1,200" and 4.99 CAD gives "4.99 CAD", whereas real stores localize the price
            // string.
            string digits = price == decimal.Truncate(price) ? "#,0" : "#,0.00";
            string num = price.ToString(digits, CultureInfo.InvariantCulture);
            switch (iso)
            {
                case "USD": return "$" + num;
                case "EUR": return "€" + num;
                case "GBP": return "£" + num;
                case "KRW": return "₩" + num;
                case "JPY": return "¥" + num;
                default: return num + " " + iso;
            }
        }

        // A Google Play style receipt: the payload and its purchase json are nested JSON strings.
        internal static string Receipt(Product product, string payload)
        {
            long time = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
            string json = "{\"orderId\":" + Quote("GPA.STANDIN-" + product.transactionID)
                + ",\"productId\":" + Quote(product.definition.id)
                + ",\"purchaseTime\":" + time.ToString(CultureInfo.InvariantCulture)
                + ",\"purchaseState\":0"
                + ",\"developerPayload\":" + Quote(payload ?? string.Empty)
                + ",\"purchaseToken\":" + Quote(product.transactionID) + "}";
            // The signature is left empty, while Google Play fills it with a signature of the
            // purchase json.
            string inner = "{\"json\":" + Quote(json) + ",\"signature\":\"\"}";
            return "{\"Store\":\"GooglePlay\",\"TransactionID\":" + Quote(product.transactionID)
                + ",\"Payload\":" + Quote(inner) + "}";
        }

        static string Quote(string s)
        {
            StringBuilder sb = new StringBuilder("\"");
            foreach (char c in s)
            {
                if (c == '"' || c == '\\') sb.Append('\\');
                sb.Append(c);
            }
            return sb.Append('"').ToString();
        }
    }
}
