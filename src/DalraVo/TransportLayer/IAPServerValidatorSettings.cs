using UnityEngine;

namespace DalraVo.TransportLayer
{
    // Read by IAPServerValidator: securityKey is the secret shared with the receipt validation server.
    [CreateAssetMenu(fileName = "IAPServerValidatorSettings", menuName = "DalraVo/TransportLayer/Create IAPServerValidatorSettings", order = 9)]
    public class IAPServerValidatorSettings : ScriptableObject
    {
        public string buildNumber = "1";
        public string securityKey;
        public int requestTimeOut = 5;
    }
}
