// Stand-in for Unity IAP's product types (the store can't be reached here): products as the stand-in store reports them, with their definition and store metadata.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// A product's store-specific ids, each filed under a store name.
    /// </summary>
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        private readonly List<KeyValuePair<string, string>> m_Ids = new List<KeyValuePair<string, string>>();

        public void Add(string id, string store)
        {
            m_Ids.Add(new KeyValuePair<string, string>(store, id));
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return m_Ids.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ProductDefinition
    {
        internal ProductDefinition(string in_Id)
        {
            id = in_Id;
        }

        /// <summary>
        /// The id the game configured the product under.
        /// </summary>
        public string id { get; private set; }
    }

    public class ProductMetadata
    {
        internal ProductMetadata(string in_LocalizedPriceString)
        {
            localizedPriceString = in_LocalizedPriceString;
        }

        /// <summary>
        /// The price as the store shows it to the player.
        /// </summary>
        public string localizedPriceString { get; private set; }
    }

    public class Product
    {
        internal Product(ProductDefinition in_Definition, ProductMetadata in_Metadata, bool in_AvailableToPurchase)
        {
            definition = in_Definition;
            metadata = in_Metadata;
            availableToPurchase = in_AvailableToPurchase;
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }
    }

    /// <summary>
    /// The products the store knows.
    /// </summary>
    public class ProductCollection
    {
        private readonly List<Product> m_Products;

        internal ProductCollection(List<Product> in_Products)
        {
            m_Products = in_Products;
        }

        /// <summary>
        /// The product configured under id, or null.
        /// </summary>
        public Product WithID(string id)
        {
            foreach (Product p in m_Products)
            {
                if (p.definition.id == id)
                    return p;
            }
            return null;
        }

        internal bool Contains(Product in_Product)
        {
            return m_Products.Contains(in_Product);
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product in_Product)
        {
            purchasedProduct = in_Product;
        }

        public Product purchasedProduct { get; private set; }
    }
}
