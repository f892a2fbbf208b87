/*
 * Holds the device and app fields of a receipt validation request, and the snake_case field names
 * are what serialization writes. The constructor sets all thirteen fields. SetValues refreshes
 * only session count, connection type and timestamp, the three that can change between requests
 * that share one object.
 */
using System;

namespace DalraVo.TransportLayer
{
    // Device and app description sent with every receipt validation request.
    [Serializable]
    public class IAPValidationMeta
    {
        public string device_id;
        public string platform;
        public string advertising_id;
        public string bundle_id;
        public int session_count;
        public string sdk_version;
        public string os_version;
        public string device_model;
        public string connection_type;
        public string app_version;
        public string build_number;
        public string engine_version;
        public long timestamp;

        public IAPValidationMeta(string deviceId, string platform, string advertisingId, string bundleId,
                                 int sessionCount, string sdkVersion, string osVersion, string deviceModel,
                                 string connectionType, string appVersion, string buildNumber,
                                 string engineVersion, long timestamp)
        {
            this.device_id = deviceId;
            this.platform = platform;
            this.advertising_id = advertisingId;
            this.bundle_id = bundleId;
            this.session_count = sessionCount;
            this.sdk_version = sdkVersion;
            this.os_version = osVersion;
            this.device_model = deviceModel;
            this.connection_type = connectionType;
            this.app_version = appVersion;
            this.build_number = buildNumber;
            this.engine_version = engineVersion;
            this.timestamp = timestamp;
        }

        /// <summary>
        /// The other ten fields keep their constructor values, so one instance can be reused for
        /// later requests.
        /// </summary>
        public void SetValues(int sessionCount, string connectionType, long timestamp)
        {
            this.session_count = sessionCount;
            this.connection_type = connectionType;
            this.timestamp = timestamp;
        }
    }
}
