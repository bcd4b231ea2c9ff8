// Stand-in for Unity IAP's UnityPurchasing and the store behind it. There is no real store: a purchase answers
// unpaid (OnPurchaseFailed, PaymentDeclined) unless a test has set TestStore.PayNext.
using System;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new Store(listener, new ProductCollection(builder.products));
            listener.OnInitialized(store, store);
        }

        class Store : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            public Store(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public ProductCollection products { get; }

            public void InitiatePurchase(Product product)
            {
                if (!TestStore.PayNext)
                {
                    listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
                    return;
                }
                TestStore.PayNext = false;
                product.receipt = "{\"Store\":\"TestStore\",\"TransactionID\":\"" + Guid.NewGuid() + "\",\"Payload\":\"\"}";
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return this is T extension ? extension : default;
            }

            // Nothing was ever bought from this store, so there is nothing to restore.
            public void RestoreTransactions(Action<bool> callback)
            {
                callback?.Invoke(true);
            }
        }
    }

    /// Stand-in only, for tests: `TestStore.PayNext = true` makes the next purchase pay (one purchase, then it
    /// answers unpaid again). The game never sets it.
    public static class TestStore
    {
        public static bool PayNext;
    }
}
