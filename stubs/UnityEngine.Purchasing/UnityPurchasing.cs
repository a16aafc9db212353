// Stand-in for Unity IAP's configuration and UnityPurchasing entry point (no app store or billing can be reached here): the stand-in store knows the configured products, takes their prices from Assets/Resources/StoreProducts.json, and answers every purchase unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// A source of store implementations for the configuration.
    /// </summary>
    public interface IPurchasingModule
    {
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        private static StandardPurchasingModule g_Instance;

        private StandardPurchasingModule()
        {
        }

        public static StandardPurchasingModule Instance()
        {
            if (g_Instance == null)
                g_Instance = new StandardPurchasingModule();
            return g_Instance;
        }
    }

    /// <summary>
    /// The products the game wants to sell, with their store-specific ids.
    /// </summary>
    public class ConfigurationBuilder
    {
        internal struct ProductEntry
        {
            public string id;
            public ProductType type;
            public IDs storeIDs;
        }

        internal readonly List<ProductEntry> m_Products = new List<ProductEntry>();

        private ConfigurationBuilder()
        {
        }

        public static ConfigurationBuilder Instance(IPurchasingModule module)
        {
            if (module == null)
                throw new ArgumentNullException("module");
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            if (string.IsNullOrEmpty(id))
                throw new ArgumentException("A product needs an id", "id");
            m_Products.RemoveAll(p => p.id == id);
            m_Products.Add(new ProductEntry { id = id, type = type, storeIDs = storeIDs });
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>
        /// Decides whether the store takes the payment for a purchase. The stand-in store has no
        /// billing, so by default it answers unpaid. Only tests replace this, to have a purchase
        /// paid; no other code may set it.
        /// </summary>
        public static Func<Product, bool> PaymentProvider = p => false;

        /// <summary>
        /// Sets the store up with the builder's products and tells the listener: OnInitialized
        /// with the store, or OnInitializeFailed when no product was configured.
        /// </summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (listener == null)
                throw new ArgumentNullException("listener");
            if (builder == null)
                throw new ArgumentNullException("builder");
            if (builder.m_Products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }
            Dictionary<string, string> prices = ReadPrices();
            List<Product> products = new List<Product>();
            foreach (ConfigurationBuilder.ProductEntry entry in builder.m_Products)
                products.Add(new Product(new ProductDefinition(entry.id), new ProductMetadata(PriceOf(entry, prices)), true));
            StoreController store = new StoreController(listener, new ProductCollection(products));
            listener.OnInitialized(store, store);
        }

        // The price is filed under the product's id, or under one of its store-specific ids.
        private static string PriceOf(ConfigurationBuilder.ProductEntry in_Entry, Dictionary<string, string> in_Prices)
        {
            string price;
            if (in_Prices.TryGetValue(in_Entry.id, out price))
                return price;
            if (in_Entry.storeIDs != null)
            {
                foreach (KeyValuePair<string, string> storeId in in_Entry.storeIDs)
                {
                    if (storeId.Value != null && in_Prices.TryGetValue(storeId.Value, out price))
                        return price;
                }
            }
            return "";
        }

        // Assets/Resources/StoreProducts.json: {"productId": "price text", ...}; none when absent.
        private static Dictionary<string, string> ReadPrices()
        {
            Dictionary<string, string> prices = new Dictionary<string, string>();
            string path = Path.Combine(Application.dataPath, "Resources", "StoreProducts.json");
            if (!File.Exists(path))
                return prices;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                {
                    foreach (JsonProperty property in doc.RootElement.EnumerateObject())
                    {
                        if (property.Value.ValueKind == JsonValueKind.String)
                            prices[property.Name] = property.Value.GetString();
                    }
                }
            }
            catch (Exception e) when (e is JsonException || e is IOException || e is InvalidOperationException)
            {
                Debug.LogError("UnityPurchasing: can't read " + path + ": " + e.Message);
            }
            return prices;
        }

        // The initialised stand-in store.
        private class StoreController : IStoreController, IExtensionProvider
        {
            private readonly IStoreListener m_Listener;
            private readonly ProductCollection m_Products;
            private readonly AppleExtensions m_Apple = new AppleExtensions();

            public StoreController(IStoreListener in_Listener, ProductCollection in_Products)
            {
                m_Listener = in_Listener;
                m_Products = in_Products;
            }

            public ProductCollection products { get { return m_Products; } }

            public void InitiatePurchase(Product product)
            {
                if (product == null || !m_Products.Contains(product) || !product.availableToPurchase)
                {
                    Debug.Log("UnityPurchasing: product " + (product != null ? product.definition.id : "(none)") + " can't be bought");
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
                    return;
                }
                Func<Product, bool> payment = PaymentProvider;
                if (payment != null && payment(product))
                {
                    Debug.Log("UnityPurchasing: payment for " + product.definition.id + " taken");
                    m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
                }
                else
                {
                    Debug.Log("UnityPurchasing: payment for " + product.definition.id + " declined");
                    m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                }
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                if (m_Apple is T)
                    return (T)(object)m_Apple;
                return default(T);
            }
        }

        // Restoring finds nothing: the stand-in store keeps no earlier purchases, and all the
        // game's products are consumables, which stores don't restore.
        private class AppleExtensions : IAppleExtensions
        {
            public void RestoreTransactions(Action<bool> callback)
            {
                if (callback != null)
                    callback(true);
            }
        }
    }
}
