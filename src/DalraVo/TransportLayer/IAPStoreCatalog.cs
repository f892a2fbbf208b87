using System;
using System.Collections.Generic;

namespace DalraVo.TransportLayer
{
    // The products the game sells; the store manager fills their store data and purchase status.
    [Serializable]
    public class IAPStoreCatalog
    {
        public List<IAPStoreProduct> productList = new List<IAPStoreProduct>();

        public void SetPurchaseStatus(string productId, PurchaseStatus purchaseStatus)
        {
            IAPStoreProduct product = productList.Find(x => x.id == productId);
            if (product != null)
                product.purchaseStatus = purchaseStatus;
        }
    }
}
