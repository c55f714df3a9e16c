// Stand-in for the Unity IAP package: starts the local store and hands it to the listener.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>Entry point of the store.</summary>
    public static class UnityPurchasing
    {
        /// <summary>Opens a store with the builder's products and reports it to the listener.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            List<Product> products = new List<Product>();
            for (int i = 0; i < builder.products.Count; i++)
                products.Add(new Product(builder.products[i], new ProductMetadata(StandardPurchasingModule.PriceText)));
            LocalStore store = new LocalStore(listener, new ProductCollection(products));
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>
    /// The store behind the controller: every purchase is declined as unpaid unless the product
    /// was marked paid, in which case the listener processes it.
    /// </summary>
    internal class LocalStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        readonly IStoreListener listener;

        public ProductCollection products { get; private set; }

        internal LocalStore(IStoreListener listener, ProductCollection products)
        {
            this.listener = listener;
            this.products = products;
        }

        public void InitiatePurchase(Product product)
        {
            if (StandardPurchasingModule.TakePaid(product.definition.id))
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            else
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        /// <summary>Nothing was ever bought here, so there is nothing to restore.</summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            callback(false);
        }
    }
}
