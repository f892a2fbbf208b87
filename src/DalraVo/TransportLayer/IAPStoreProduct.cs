/*
 * One catalog product: id and type identify it, purchaseStatus tracks its purchase, and SetMeta
 * fills the store title, description, currency code and price together.
 */
using System;
using UnityEngine.Purchasing;

namespace DalraVo.TransportLayer
{
    [Serializable]
    public class IAPStoreProduct
    {
        public string id;
        public ProductType type;
        public PurchaseStatus purchaseStatus;

        public string title;
        public string description;
        public string currencyCode;
        public float price;

        public void SetMeta(string title, string description, string currencyCode, float price)
        {
            this.title = title;
            this.description = description;
            this.currencyCode = currencyCode;
            this.price = price;
        }
    }
}
