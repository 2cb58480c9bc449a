// Stand-in for Unity IAP: no billing, so every purchase is declined unless a test approves it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
    }

    public enum FakeStoreUIMode
    {
        StandardUser
    }

    public interface IExtensionProvider
    {
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class ProductDefinition
    {
        public string id { get; }

        internal ProductDefinition(string id)
        {
            this.id = id;
        }
    }

    public class ProductMetadata
    {
        public string localizedPriceString { get; }

        internal ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }
    }

    public class Product
    {
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }

        internal Product(string id, string price)
        {
            definition = new ProductDefinition(id);
            metadata = new ProductMetadata(price);
        }
    }

    public class ProductCollection
    {
        public Product[] all { get; }

        internal ProductCollection(Product[] all)
        {
            this.all = all;
        }

        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public class ProductCatalogItem
    {
        public string id;
        public string price;
    }

    public class ProductCatalog
    {
        private readonly List<ProductCatalogItem> _products = new List<ProductCatalogItem>();

        public ICollection<ProductCatalogItem> allProducts
        {
            get { return _products; }
        }

        // Reads Resources/IAPProductCatalog.json next to the program: {"products":[{"id":..,"price":..}]}.
        public static ProductCatalog LoadDefaultCatalog()
        {
            var catalog = new ProductCatalog();
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "IAPProductCatalog.json");
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                foreach (JsonElement item in doc.RootElement.GetProperty("products").EnumerateArray())
                {
                    catalog._products.Add(new ProductCatalogItem
                    {
                        id = item.GetProperty("id").GetString(),
                        price = item.GetProperty("price").GetString()
                    });
                }
            }
            return catalog;
        }
    }

    public class StandardPurchasingModule
    {
        private static readonly StandardPurchasingModule _instance = new StandardPurchasingModule();

        /// <summary>
        /// Setting this has no effect in the stub.
        /// </summary>
        public FakeStoreUIMode useFakeStoreUIMode { get; set; }

        public static StandardPurchasingModule Instance()
        {
            return _instance;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<ProductCatalogItem> products = new List<ProductCatalogItem>();

        public static ConfigurationBuilder Instance(StandardPurchasingModule module)
        {
            // The module argument is ignored, and each call gives a new, empty builder.
            return new ConfigurationBuilder();
        }
    }

    public static class IAPConfigurationHelper
    {
        public static void PopulateConfigurationBuilder(ref ConfigurationBuilder builder, ProductCatalog catalog)
        {
            builder.products.AddRange(catalog.allProducts);
        }
    }

    public static class UnityPurchasing
    {
        // Answers at once with a controller holding the configured products.
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            Product[] products = builder.products.Select(item => new Product(item.id, item.price)).ToArray();
            listener.OnInitialized(new StandInController(listener, new ProductCollection(products)), new StandInExtensions());
        }
    }

    // The only way to get a purchase through: a test's own call approves the next one.
    public static class StandInStore
    {
        private static bool _approveNext;

        public static void ApproveNextPurchase()
        {
            _approveNext = true;
        }

        internal static bool TakeApproval()
        {
            bool approved = _approveNext;
            _approveNext = false;
            return approved;
        }
    }

    internal sealed class StandInExtensions : IExtensionProvider
    {
    }

    internal sealed class StandInController : IStoreController
    {
        private readonly IStoreListener _listener;

        public ProductCollection products { get; }

        public StandInController(IStoreListener listener, ProductCollection products)
        {
            _listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            if (product == null)
            {
                Debug.LogWarning("Unable to purchase unknown product with id: " + productId);
                return;
            }
            if (StandInStore.TakeApproval())
            {
                // The returned PurchaseProcessingResult is ignored, so a Pending answer is
                // dropped, unlike Unity IAP, which keeps pending purchases and delivers them again
                // until they are confirmed.
                _listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }

    public class IAPListener : MonoBehaviour
    {
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Debug.Log("Purchase complete: " + e.purchasedProduct.definition.id);
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            Debug.Log("Purchase failed: " + product.definition.id + ", " + reason);
        }
    }
}
