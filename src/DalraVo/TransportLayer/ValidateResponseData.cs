using System;

namespace DalraVo.TransportLayer
{
    // Body of the receipt validation server's answer: state 0 = purchase verified;
    // status = ValidationResponseCode (SUCCESS on success, an error code otherwise).
    [Serializable]
    public class ValidateResponseData
    {
        public int status;
        public int state;
    }
}
