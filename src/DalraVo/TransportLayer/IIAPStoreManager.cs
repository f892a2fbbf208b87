/*
 * Contract of the store manager: Initialize takes the coroutine host, validator settings and
 * catalog, and purchases start by product id. Outcomes arrive only through the events, with
 * TransactionsRestored carrying a bool.
 */
using System;
using UnityEngine;

namespace DalraVo.TransportLayer
{
    public interface IIAPStoreManager
    {
        event Action StoreInitialized;
        event Action StoreInitializeFailed;
        event Action<string> PurchaseCompleted;
        event Action<string> PurchaseFailed;
        event Action<string> PurchasePending;
        event Action<bool> TransactionsRestored;

        void Initialize(MonoBehaviour container, IAPServerValidatorSettings validatorSettings, IAPStoreCatalog storeCatalog);
        bool IsInitialized();
        bool IsProductInList(string productId);
        bool IsProductAvailabletoPurchase(string productId);
        void InitiatePurchase(string productId);
        void RestorePurchase();
    }
}
