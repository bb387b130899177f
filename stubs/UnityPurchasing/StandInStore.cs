// Stand-in only (not Unity IAP API): the billing stand-in behind UnityEngine.Purchasing, and its test switches.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    /// <summary>
    /// Initializing answers OnInitialized with the products the game added, priced from a small
    /// table by the order they were added. Every purchase answers OnPurchaseFailed (UserCancelled)
    /// unless a test set PayNextPurchase, which makes the next one call ProcessPurchase. Restore
    /// answers with no transactions. Each answer comes on the next frame, as a store's would.
    /// </summary>
    public static class StandInStore
    {
        /// <summary>Set by a test only: the next purchase is paid. Cleared when used and on reset.</summary>
        public static bool PayNextPurchase;

        /// <summary>The last purchase answer, e.g. "purchase failed: id (UserCancelled)"; null before any.</summary>
        public static string LastAnswer;

        static readonly decimal[] Prices = { 0.99m, 1.99m, 2.99m, 4.99m, 9.99m };
        const string Currency = "USD";

        static StandInStore()
        {
            Engine.Resetting += () =>
            {
                PayNextPurchase = false;
                LastAnswer = null;
            };
        }

        internal static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var products = new List<Product>();
            for (int i = 0; i < builder.products.Count; i++)
            {
                decimal price = Prices[Math.Min(i, Prices.Length - 1)];
                products.Add(new Product(builder.products[i], new ProductMetadata(price, Currency)));
            }
            var controller = new Controller(listener, new ProductCollection(products));
            Engine.NextFrame(() => listener.OnInitialized(controller, controller));
        }

        class Controller : IStoreController, IExtensionProvider, IAppleExtensions
        {
            readonly IStoreListener listener;

            public ProductCollection products { get; private set; }

            public Controller(IStoreListener listener, ProductCollection products)
            {
                this.listener = listener;
                this.products = products;
            }

            public void InitiatePurchase(Product product)
            {
                Engine.NextFrame(() =>
                {
                    if (PayNextPurchase)
                    {
                        PayNextPurchase = false;
                        PurchaseProcessingResult result = listener.ProcessPurchase(new PurchaseEventArgs(product));
                        LastAnswer = "purchase paid: " + product.definition.id + " (" + result + ")";
                    }
                    else
                    {
                        LastAnswer = "purchase failed: " + product.definition.id + " (" + PurchaseFailureReason.UserCancelled + ")";
                        listener.OnPurchaseFailed(product, PurchaseFailureReason.UserCancelled);
                    }
                });
            }

            public T GetExtension<T>() where T : IStoreExtension
            {
                return (T)(object)this;
            }

            public void RestoreTransactions(Action<bool> callback)
            {
                Engine.NextFrame(() =>
                {
                    LastAnswer = "restore: no transactions";
                    callback(true);
                });
            }
        }
    }
}
