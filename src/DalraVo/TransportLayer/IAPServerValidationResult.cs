/*
 * Outcome of a server receipt check: verified, failed or pending.
 */
namespace DalraVo.TransportLayer
{
    public enum IAPServerValidationResult
    {
        VERIFIED,
        FAILED,
        PENDING
    }
}
