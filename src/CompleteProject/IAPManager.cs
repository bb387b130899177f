using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine.Purchasing.Extension;

namespace CompleteProject
{
    // Deriving the Store Listener
    public class IAPManager : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// Static, so the references outlive this component and are shared by every IAPManager;
        /// IsInitialized reads these rather than any per-instance state.
        /// </summary>
        private static IStoreController m_StoreController; // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.


        // --------------------------------
        public ShopWindow shopWindow;
        public System.Action InitSucceededAction;
        // --------------------------------

        public void InitializePurchasing() {
            Debug.Log("1 IAPManager::InitializePurchasing");
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance()); // Create a builder, first passing in a suite of Unity provided stores.
            // All three are consumables, so each purchase is delivered through ProcessPurchase and
            // the same product can be bought again.
            builder.AddProduct(Const.IAP_PRODUCT_ENERGYBAR5, ProductType.Consumable);
            builder.AddProduct(Const.IAP_PRODUCT_ENERGYBAR12, ProductType.Consumable);
            builder.AddProduct(Const.IAP_PRODUCT_ENERGYBAR20, ProductType.Consumable);

            // Returns before setup finishes, so BuyProductID and RestorePurchases only log a
            // failure if they are called before OnInitialized has run.
            UnityPurchasing.Initialize(this, builder); // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        }


        private bool IsInitialized() {
            return m_StoreController != null && m_StoreExtensionProvider != null; // Only say we are initialized if both the Purchasing references are set.
        }

        public void BuyEnergyBar5() {
            BuyProductID(Const.IAP_PRODUCT_ENERGYBAR5);
        }

        public void BuyEnergyBar12() {
            BuyProductID(Const.IAP_PRODUCT_ENERGYBAR12);
        }

        public void BuyEnergyBar20() {
            BuyProductID(Const.IAP_PRODUCT_ENERGYBAR20);
        }


        /// <summary>
        /// Failures are only logged and the caller gets no result; a successful purchase arrives
        /// later through ProcessPurchase.
        /// </summary>
        void BuyProductID(string productId) {
            // If Purchasing has been initialized ...
            if (IsInitialized()) {
                Product product = m_StoreController.products.WithID(productId);// Lookup the product by target id (result will be null if not found)

                if (product != null && product.availableToPurchase) {// If the look up found a product for this device's store and that product is ready to be sold ... 
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                    m_StoreController.InitiatePurchase(product);
                } else {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            } else { // Otherwise ...                                    
                Debug.Log("BuyProductID FAIL. Not initialized.");// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initiailization.
            }
        }

        public void RestorePurchases() {
            if (!IsInitialized()) {// If Purchasing has not yet been set up ...
                Debug.Log("RestorePurchases FAIL. Not initialized.");// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
                return;
            }

            // Restore runs only on iOS and macOS players; every other platform logs and returns
            // without contacting the store.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer) {// If we are running on an Apple device ... 
                Debug.Log("RestorePurchases started ...");// ... begin restoring purchases

                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();// Fetch the Apple store-specific subsystem.
                                                                                      // Begin the asynchronous process of restoring purchases. Expect a confirmation response in the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) => {
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");// The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases are available to be restored.
                });
            } else {// Otherwise ...
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);// ... we are not running on an Apple device. No work is necessary to restore purchases.
            }
        }

        // Unities method
        // called when the app is started and initialized
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
            Debug.Log("OnInitialized: PASS");// Purchasing has succeeded initializing. Collect our Purchasing references.
            // The references must be stored before the prices are read, because GetLocalizedPrice
            // returns an empty string while m_StoreController is null.
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;

            // store value in data holder
            DataManager.Instance.EnergyBar5Price = GetLocalizedPrice(Const.IAP_PRODUCT_ENERGYBAR5);
            DataManager.Instance.EnergyBar12Price = GetLocalizedPrice(Const.IAP_PRODUCT_ENERGYBAR12);
            DataManager.Instance.EnergyBar20Price = GetLocalizedPrice(Const.IAP_PRODUCT_ENERGYBAR20);

            // Runs after all three prices are in DataManager, so a listener can display them
            // straight away.
            if (InitSucceededAction != null) {
                InitSucceededAction();
            }

        }


        /// <summary>
        /// Joins the store price and currency code with a space, for example 0.99 and USD give
        /// "0.99 USD"; returns an empty string before initialization. targetProduct must be one of
        /// the IDs registered in InitializePurchasing, because the lookup result is dereferenced
        /// directly.
        /// </summary>
        public string GetLocalizedPrice(string targetProduct) {
            string localizedPrice = string.Empty;

            if (m_StoreController != null) {
                localizedPrice = m_StoreController.products.WithID(targetProduct).metadata.localizedPrice.ToString();
                localizedPrice += " ";
                localizedPrice += m_StoreController.products.WithID(targetProduct).metadata.isoCurrencyCode;
            }

            return localizedPrice;
        }


        // Unities method
        // called when Unity IAP encounters an unrecoverable initialization error.
        //
        // Note that this will not be called if Internet is unavailable; Unity IAP
        // will attempt initialization until it becomes available.
        public void OnInitializeFailed(InitializationFailureReason error) {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);// Purchasing set-up has not succeeded. Check error for reason. This maybe due to a state we cannot recover from or an initialzation step failing.
        }

        // --------------------------------
        // complete
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
            // Every branch, including an unrecognized ID, returns Complete, so the store treats
            // the transaction as finished once this returns; the shop window is told later by a
            // coroutine. IDs are compared ordinally, so they must match exactly, including case.
            if (string.Equals(args.purchasedProduct.definition.id, Const.IAP_PRODUCT_ENERGYBAR5, System.StringComparison.Ordinal)) {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));// A consumable product has been purchased by this user.

                // use coroutine, IAP system run error, when messagebox show
                StartCoroutine("WaitForBuyEnergyBar5Action");
            } else if (string.Equals(args.purchasedProduct.definition.id, Const.IAP_PRODUCT_ENERGYBAR12, System.StringComparison.Ordinal)) {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));// A consumable product has been purchased by this user.
                // Coroutines are started by name, so renaming a WaitFor method breaks this call
                // without a compile error.
                StartCoroutine("WaitForBuyEnergyBar12Action");
            } else if (string.Equals(args.purchasedProduct.definition.id, Const.IAP_PRODUCT_ENERGYBAR20, System.StringComparison.Ordinal)) {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));// A consumable product has been purchased by this user.
                StartCoroutine("WaitForBuyEnergyBar20Action");
            } else {
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));// Or ... an unknown product has been purchased by this user. Fill in additional products here....
            }


            return PurchaseProcessingResult.Complete; // Return a flag indicating whether this product has completely been received, or if the application needs to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still saving purchased products to the cloud, and when that save is delayed.
        }
        // --------------------------------

        // Unities method
        // called when a purchase failed.
        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing this reason with the user.
        }

        /// <summary>
        /// Waits 0.2 seconds before notifying shopWindow, which must be assigned. The coroutine
        /// runs on this component, so it stops if the component is destroyed or its GameObject is
        /// deactivated during the wait.
        /// </summary>
        private IEnumerator WaitForBuyEnergyBar5Action() {
            // 体感待ち
            yield return new WaitForSeconds(0.2f);
            Debug.Log("1 masaka WaitForBuyEnergyBar5Action");
            this.shopWindow.OnBuyEnergyBar5Complete();
        }

        private IEnumerator WaitForBuyEnergyBar12Action() {
            yield return new WaitForSeconds(0.2f); // 体感待ち
            Debug.Log("2 masaka WaitForBuyEnergyBar12Action");
            this.shopWindow.OnBuyEnergyBar12Complete();
        }

        private IEnumerator WaitForBuyEnergyBar20Action() {
            yield return new WaitForSeconds(0.2f); // 体感待ち
            this.shopWindow.OnBuyEnergyBar20Complete();
        }
    }
}
