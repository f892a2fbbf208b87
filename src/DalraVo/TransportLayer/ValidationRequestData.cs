using System;

namespace DalraVo.TransportLayer
{
    // Plain text of the receipt validation request (sent AES-encrypted as {"data":"..."}).
    [Serializable]
    public class ValidationRequestData
    {
        public IAPValidationMeta meta;
        public string receipt;

        public ValidationRequestData(IAPValidationMeta meta, string receipt)
        {
            this.meta = meta;
            this.receipt = receipt;
        }
    }
}
