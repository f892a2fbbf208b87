using System;

namespace DalraVo.GDPRService
{
    // Answer of the consent service: status is the service's own code (hundreds digit 0 = success),
    // data carries the compliancy flag or the policy version asked for.
    [Serializable]
    public class GDPRResponse
    {
        public int status;
        public GDPRResponseData data;
    }

    [Serializable]
    public class GDPRResponseData
    {
        public bool gdpr_compliant;
        public bool is_modified;
        public string hash;
        public string content;
    }
}
