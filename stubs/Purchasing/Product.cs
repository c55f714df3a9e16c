// Stand-in for the Unity IAP package: a store product, its definition and its price metadata.
namespace UnityEngine.Purchasing
{
    /// <summary>A product's id as the game and the store know it, and its kind.</summary>
    public class ProductDefinition
    {
        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }

        internal ProductDefinition(string id, ProductType type)
        {
            this.id = id;
            storeSpecificId = id;
            this.type = type;
        }
    }

    /// <summary>Store-supplied text about a product.</summary>
    public class ProductMetadata
    {
        public string localizedPriceString { get; private set; }

        internal ProductMetadata(string localizedPriceString)
        {
            this.localizedPriceString = localizedPriceString;
        }
    }

    /// <summary>A product the store offers.</summary>
    public class Product
    {
        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        public bool availableToPurchase { get; private set; }

        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }
    }

    /// <summary>The store's products.</summary>
    public class ProductCollection
    {
        readonly System.Collections.Generic.List<Product> all;

        internal ProductCollection(System.Collections.Generic.List<Product> all)
        {
            this.all = all;
        }

        /// <summary>The product with that id, or null.</summary>
        public Product WithID(string id)
        {
            for (int i = 0; i < all.Count; i++)
            {
                if (all[i].definition.id == id)
                    return all[i];
            }
            return null;
        }
    }

    /// <summary>A completed (paid) purchase.</summary>
    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }
}
