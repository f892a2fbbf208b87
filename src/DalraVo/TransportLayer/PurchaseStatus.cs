/*
 * Purchase state of a catalog product, as set by IAPStoreCatalog.SetPurchaseStatus.
 */
namespace DalraVo.TransportLayer
{
    public enum PurchaseStatus
    {
        NotPurchased,
        Pending,
        Purchased,
        Invalid
    }
}
