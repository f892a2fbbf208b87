/*
 * Drives Unity IAP purchases and keeps each locally valid purchase open until a remote server
 * confirms it. Initialize registers the catalog's products with Unity Purchasing and creates the
 * shared server validator; the store then calls back into OnInitialized, ProcessPurchase and
 * OnPurchaseFailed. ProcessPurchase checks the receipt locally, marks the product pending and
 * returns Pending, so the store keeps the transaction unfinished. AddPendingProduct starts one
 * coroutine on the supplied MonoBehaviour that repeatedly sends each pending product to the server
 * validator. Handle_ServerValidationResult then either closes the transaction or leaves the
 * product pending for the next pass.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System.Collections;
using UnityEngine.Purchasing.Extension;
using System.Collections.Generic;

namespace DalraVo.TransportLayer.Production
{
    public class IAPStoreManager : IIAPStoreManager, IStoreListener
    {
        public event Action StoreInitialized;
        public event Action StoreInitializeFailed;
        /// <summary>
        /// Set only in OnInitialized; null means the store has not finished initializing, which
        /// InitiatePurchase and IsInitialized check.
        /// </summary>
        protected IStoreController controller;
        protected IExtensionProvider extensions;
        public IStoreController StoreController { get { return controller; } }
        public IExtensionProvider ExtensionProvider { get { return extensions; } }
        private ConfigurationBuilder builder;
        private CrossPlatformValidator validator;

        /// <summary>
        /// Seconds between passes over the pending list in CheckPendingProducts.
        /// </summary>
        private const float CHECK_PENDING_PRODUCTS_INTERVAL = 60;

        /// <summary>
        /// Cached yield instructions created in Initialize and reused by every pass of the
        /// pending-check coroutine.
        /// </summary>
        private WaitForSeconds waitForPendingInterval, waitForOneSecond;

        /// <summary>
        /// Ids of purchases that passed the local receipt check and await a server verdict;
        /// AddPendingProduct avoids duplicates, and ids leave the list only on a VERIFIED or FAILED
        /// verdict.
        /// </summary>
        private List<string> m_PendingProducts = new List<string>();
        public event Action<string> PurchaseCompleted;
        /// <summary>
        /// Each Send helper raises its event only when at least one handler is subscribed, because
        /// invoking a null delegate would throw.
        /// </summary>
        private void SendPurchaseCompleted(string productId)
        {
            if (PurchaseCompleted != null)
                PurchaseCompleted(productId);
        }

        public event Action<string> PurchaseFailed;
        private void SendPurchaseFailed(string productId)
        {
            if (PurchaseFailed != null)
                PurchaseFailed(productId);
        }
        public event Action<string> PurchasePending;
        private void SendPurchasePending(string productId)
        {
            if (PurchasePending != null)
                PurchasePending(productId);
        }

        public event Action<bool> TransactionsRestored;
        private void SendTransactionsRestored(bool restored)
        {
            if (TransactionsRestored != null)
                TransactionsRestored(restored);
        }

        /// <summary>
        /// Coroutines are started on this caller-supplied MonoBehaviour, so they stop if its
        /// GameObject is deactivated or destroyed.
        /// </summary>
        private MonoBehaviour container;

        /// <summary>
        /// Static, so every IAPStoreManager instance shares the validator created by the most
        /// recent Initialize call; CheckPendingProducts reaches it through the class name.
        /// </summary>
        private static IAPServerValidator IAPServerValidator = new IAPServerValidator();
        private IAPStoreCatalog storeCatalog;

        /// <summary>
        /// Must run before any other member, since it sets the container, catalog and validators
        /// the callbacks use; UnityPurchasing.Initialize reports back later through OnInitialized
        /// or OnInitializeFailed.
        /// </summary>
        public void Initialize(MonoBehaviour container, IAPServerValidatorSettings validatorSettings, IAPStoreCatalog storeCatalog)
        {
            this.container = container;
            this.storeCatalog = storeCatalog;

            IAPServerValidator = new IAPServerValidator();
            IAPServerValidator.Initialize(validatorSettings);

            waitForPendingInterval = new WaitForSeconds(CHECK_PENDING_PRODUCTS_INTERVAL);
            waitForOneSecond = new WaitForSeconds(1);
            // Local receipt validator built from the Google Play and Apple tangle data and bound
            // to this app's identifier; IsReceiptValid uses it.
            validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

            builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            // Each catalog entry is registered with its id and type, so the store only knows
            // products listed in storeCatalog.
            foreach (var product in storeCatalog.productList)
                builder.AddProduct(product.id, product.type);

            UnityPurchasing.Initialize(this, builder);
        }

        public bool IsInitialized()
        {
            return controller != null && extensions != null;
        }

        public bool IsProductInList(string productId)
        {
            foreach (var product in storeCatalog.productList)
            {
                if (product.id == productId)
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// True only when the store is initialized, the id is non-empty and the store marks that
        /// product purchasable.
        /// </summary>
        public bool IsProductAvailabletoPurchase(string productId)
        {
            return IsInitialized()
                && controller.products != null
                && !string.IsNullOrEmpty(productId)
                && controller.products.WithID(productId).availableToPurchase;
        }
        /// <summary>
        /// Returns null when the store is not initialized or the id is empty.
        /// </summary>
        private Product GetProduct(string productId)
        {
            if (controller != null && controller.products != null && !string.IsNullOrEmpty(productId))
                return controller.products.WithID(productId);
            else
                return null;
        }

        /// <summary>
        /// Without a controller the purchase fails at once with PurchasingUnavailable and a null id
        /// in PurchaseFailed; otherwise the outcome arrives later through ProcessPurchase or
        /// OnPurchaseFailed.
        /// </summary>
        public void InitiatePurchase(string productId)
        {
            if (controller == null)
            {
                Debug.Log("Purchase failed because Purchasing was not initialized correctly");
                SendFailEvent(null, PurchaseFailureReason.PurchasingUnavailable);
            }
            else
                controller.InitiatePurchase(productId);
        }
        /// <summary>
        /// Called by Unity Purchasing after a successful initialization: it stores the controller
        /// and extensions and copies the store's localized title, description, currency code and
        /// price into matching catalog entries before raising StoreInitialized.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            this.controller = controller;
            this.extensions = extensions;


            var products = controller.products.all;
            foreach (Product product in products)
            {
                // Store products with no catalog entry (index -1) are skipped.
                int index = storeCatalog.productList.FindIndex(x => x.id == product.definition.id);
                if (index != -1)
                    storeCatalog.productList[index].SetMeta(product.metadata.localizedTitle, product.metadata.localizedDescription, product.metadata.isoCurrencyCode, (float)product.metadata.localizedPrice);
            }

            if (StoreInitialized != null)
                StoreInitialized();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log(string.Format("Purchasing failed to initialize. Reason: {0}", error.ToString()));
            if (StoreInitializeFailed != null)
                StoreInitializeFailed();
        }

        /// <summary>
        /// A locally valid receipt is marked pending and returned as Pending, so the transaction
        /// stays open until Handle_ServerValidationResult confirms it; an invalid receipt raises
        /// PurchaseFailed and returns Complete, which finishes the transaction without granting
        /// anything.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs eventArgs)
        {
            if (IsReceiptValid(eventArgs.purchasedProduct.receipt))
            {
                string productId = eventArgs.purchasedProduct.definition.id;
                SendPurchasePending(productId);
                AddPendingProduct(productId);
                storeCatalog.SetPurchaseStatus(productId, PurchaseStatus.Pending);

                SendAnalytics($"IAP_{eventArgs.purchasedProduct.definition.id}_Success_Client");
                return PurchaseProcessingResult.Pending;
            }

            SendFailEvent(eventArgs.purchasedProduct, PurchaseFailureReason.PaymentDeclined);


            SendAnalytics($"IAP_{eventArgs.purchasedProduct.definition.id}_Failed_Client");

            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {

            // A duplicate transaction is checked against the receipt: if it still validates
            // locally, it is reported as completed, or as pending again when it is still awaiting
            // the server; otherwise it fails.
            if (reason == PurchaseFailureReason.DuplicateTransaction)
            {
                Debug.Log("Duplicate transaction detected, check validation");
                if (product.hasReceipt && IsReceiptValid(product.receipt))
                {
                    if (!m_PendingProducts.Contains(product.definition.id))
                    {
                        storeCatalog.SetPurchaseStatus(product.definition.id, PurchaseStatus.Purchased);
                        SendPurchaseCompleted(product.definition.id);
                    }
                    else
                        SendPurchasePending(product.definition.id);
                }
                else
                    SendFailEvent(product, reason);
            }
            else
            {
                // A user cancellation is logged to analytics and then handled like any other
                // failure reason.
                if (reason == PurchaseFailureReason.UserCancelled)
                {
                    SendAnalytics($"IAP_{product.definition.id}_Cancelled");
                }

                SendFailEvent(product, reason);
            }


        }

        /// <summary>
        /// Acts only when the Apple extension is available; otherwise nothing happens and
        /// TransactionsRestored is not raised.
        /// </summary>
        public void RestorePurchase()
        {
            if (ExtensionProvider != null && ExtensionProvider.GetExtension<IAppleExtensions>() != null)
                ExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions(HandleRestoreTransactionsCallback);
        }

        private void HandleRestoreTransactionsCallback(bool success)
        {
            Debug.Log("Transactions restored: " + success);
            SendTransactionsRestored(success);
        }

        /// <summary>
        /// Callback for ValidateReceiptOnServer. VERIFIED and FAILED both remove the product from
        /// the pending list and call ConfirmPendingPurchase to close the store transaction; they
        /// differ in the catalog status (Purchased or Invalid) and the event raised. PENDING keeps
        /// the product queued for the next pass.
        /// </summary>
        private void Handle_ServerValidationResult(IAPServerValidationResult result, Product product)
        {
            if (result == IAPServerValidationResult.VERIFIED)
            {
                Debug.Log(string.Format("Server validated"));
                m_PendingProducts.Remove(product.definition.id);
                controller.ConfirmPendingPurchase(product);
                storeCatalog.SetPurchaseStatus(product.definition.id, PurchaseStatus.Purchased);
                SendPurchaseCompleted(product.definition.id);

                SendAnalytics($"IAP_{product.definition.id}_Success_Server");
            }
            else if (result == IAPServerValidationResult.FAILED)
            {
                Debug.Log(string.Format("Server failed"));
                m_PendingProducts.Remove(product.definition.id);
                controller.ConfirmPendingPurchase(product);
                storeCatalog.SetPurchaseStatus(product.definition.id, PurchaseStatus.Invalid);
                SendFailEvent(product, PurchaseFailureReason.PaymentDeclined);

                SendAnalytics($"IAP_{product.definition.id}_Failed_Server");
            }
            else if (result == IAPServerValidationResult.PENDING)
            {
                storeCatalog.SetPurchaseStatus(product.definition.id, PurchaseStatus.Pending);
                AddPendingProduct(product.definition.id);
            }

        }

        #region helper_methods
        /// <summary>
        /// product is null when InitiatePurchase runs without a controller; in that case the event
        /// carries a null id.
        /// </summary>
        private void SendFailEvent(Product product, PurchaseFailureReason reason)
        {
            string productId = product != null ? product.definition.id : null;
            Debug.Log(string.Format("PurchaseFailed(Product {0}, PurchaseFailureReason {1})", productId, reason));
            SendPurchaseFailed(productId);
        }

        /// <summary>
        /// Local check only: on Android at least one decoded receipt must be a GooglePlayReceipt,
        /// and on iOS an AppleInAppPurchaseReceipt. An IAPSecurityException counts as invalid, and
        /// any other platform always returns false.
        /// </summary>
        private bool IsReceiptValid(string receipt)
        {
            bool valid = false;


            if (Application.platform == RuntimePlatform.Android)
            {
                try
                {
                    IPurchaseReceipt[] result = this.validator.Validate(receipt);
                    foreach (IPurchaseReceipt productReceipt in result)
                    {
                        if (productReceipt is GooglePlayReceipt)
                            valid = true;
                    }
                }
                catch (IAPSecurityException e)
                {
                    Debug.Log("Invalid receipt, not unlocking content." + e);
                    return false;
                }

                return valid;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                try
                {
                    IPurchaseReceipt[] result = this.validator.Validate(receipt);
                    foreach (IPurchaseReceipt productReceipt in result)
                    {
                        if (productReceipt is AppleInAppPurchaseReceipt)
                            valid = true;
                    }
                }
                catch (IAPSecurityException e)
                {
                    Debug.Log("Invalid receipt, not unlocking content." + e);
                    return false;
                }
                return valid;
            }
            else
            {
                Debug.Log("Invalid receipt, unsupported platform.");

            }
            return false;
        }

        /// <summary>
        /// Adds the id once, then starts the checker coroutine if it is not already running.
        /// </summary>
        private void AddPendingProduct(string productId)
        {
            if (!m_PendingProducts.Contains(productId))
                m_PendingProducts.Add(productId);

            // StartCoroutine runs CheckPendingProducts up to its first yield before returning, so
            // the flag is already set when the next call checks it, and only one checker runs at a
            // time.
            if (!checkingPendingProducts)
                container.StartCoroutine(CheckPendingProducts());
        }

        private bool checkingPendingProducts;
        /// <summary>
        /// Loops while any product is pending: each pass validates the ids one at a time, waiting
        /// for each server call to finish, then waits CHECK_PENDING_PRODUCTS_INTERVAL seconds. The
        /// flag is cleared when the list empties, which lets AddPendingProduct start a new checker
        /// later.
        /// </summary>
        private IEnumerator CheckPendingProducts()
        {
            if (!checkingPendingProducts)
            {
                checkingPendingProducts = true;
                while ((m_PendingProducts.Count > 0))
                {
                    // Copies the list first because Handle_ServerValidationResult removes or adds
                    // ids during a pass, and iterating the live list with foreach would throw on
                    // that change.
                    string[] pending = new string[m_PendingProducts.Count];
                    for (int i = 0; i < m_PendingProducts.Count; i++)
                    {
                        pending[i] = m_PendingProducts[i];
                    }

                    foreach (var productId in pending)
                    {
                        // Ids missing from the catalog are not sent to the server in this pass.
                        if (IsProductInList(productId))
                        {
                            // Yielding on the nested coroutine makes the pass wait until this
                            // product's request and callback have finished.
                            yield return container.StartCoroutine(IAPStoreManager.IAPServerValidator.ValidateReceiptOnServer(GetProduct(productId), Handle_ServerValidationResult));
                            yield return waitForOneSecond;//Wait for a second to avoid server limits
                        }

                    }
                    yield return waitForPendingInterval;
                }
                checkingPendingProducts = false;
            }
        }


        /// <summary>
        /// Sends the event to GameAnalytics, Firebase and Facebook; any exception is caught and
        /// logged, so an analytics failure never interrupts purchase handling.
        /// </summary>
        private void SendAnalytics(string eventName)
        {

            try
            {
                TransportLayer.AnalyticManager.SendEvent(eventName, new AnalyticPlatform[] { AnalyticPlatform.GameAnalytics, AnalyticPlatform.Firebase, AnalyticPlatform.Facebook });

            }
            catch (Exception e)
            {

                Debug.Log("Send Analytic exception - IAPStoreManager");
            }
        }
        #endregion
    }
}
