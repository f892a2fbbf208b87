using System;

namespace DalraVo.GDPRService
{
    // Body of the consent service's POST /v1/consent, POST /v1/info and DELETE /v1/info requests.
    [Serializable]
    public class GDPRRequest
    {
        public string advertising_id;
        public string platform;
        public string privacy_hash;
        public string email;
        public string consent;

        public GDPRRequest(string advertisingId, string platform, string privacyHash, string email, string consent)
        {
            this.advertising_id = advertisingId;
            this.platform = platform;
            this.privacy_hash = privacyHash;
            this.email = email;
            this.consent = consent;
        }
    }
}
