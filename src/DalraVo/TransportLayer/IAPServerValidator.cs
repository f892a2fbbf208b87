/*
 * Sends an in-app purchase receipt to a remote validation endpoint and turns the reply into a
 * verified, failed or pending verdict. Initialize must run first: it copies the timeout and key
 * from the settings, builds the device and app metadata object that every request reuses, and asks
 * Unity for the advertising identifier. Each validation coroutine waits until that identifier has
 * arrived and the network is reachable. It then refreshes the session, connection and time fields
 * in the shared metadata, serializes them with the receipt to JSON, AES-encrypts the text and
 * POSTs it. ValidateReceiptOnServer reports through a callback, while ValidateReceiptTest only
 * logs each step.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Purchasing;
using System.Collections;
using DalraVo.Security;
using System.Collections.Generic;

namespace DalraVo.TransportLayer
{
 
    /// <summary>
    /// Holds per-instance state filled by Initialize and by the advertising-identifier callback;
    /// both validation coroutines read that state, so they depend on Initialize having been called
    /// on the same instance.
    /// </summary>
    public class IAPServerValidator 
    {
        private Dictionary<string, string> headers = new Dictionary<string, string>();
        private IAPServerValidatorSettings validatorSettings;
        /// <summary>
        /// Base address; both request methods append "/validation/receipt" to it.
        /// </summary>
        private readonly string ROOT_URL = "https://store.example/api/v1";
        private const string SDK_VERSION = "1.0";
        /// <summary>
        /// Seconds, assigned to UnityWebRequest.timeout; Initialize replaces this default with the
        /// value from the settings.
        /// </summary>
        private int requestTimeout = 5;
        /// <summary>
        /// Shared, mutable request metadata: built once in Initialize, then updated in place before
        /// each request and by the advertising callback.
        /// </summary>
        private IAPValidationMeta validationMeta;
        /// <summary>
        /// Reference point for GetUTCTimeAsMilliseconds; it is marked as UTC so the subtraction
        /// there compares two UTC values.
        /// </summary>
        private readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// advertisingId stays null until HandleAdvertisingIdentifierCallback runs, and the
        /// coroutines use null to mean "not yet known".
        /// </summary>
        private string advertisingId, runtimePlatform, securityKey;
       
        /// <summary>
        /// Precondition for both coroutines. Call it once per instance: a second call adds the
        /// Content-Type key to the headers dictionary again, and Dictionary.Add throws
        /// ArgumentException on a duplicate key.
        /// </summary>
        public void Initialize(IAPServerValidatorSettings validatorSettings)
        {
            this.validatorSettings = validatorSettings;
            // Reset to null so that the coroutines wait for the identifier requested at the end of
            // this method.
            this.advertisingId = null;
           
            headers.Add("Content-Type", "application/json");
            runtimePlatform = Application.platform.ToString();
            runtimePlatform = RuntimePlatform.Android.ToString();

            securityKey = validatorSettings.securityKey;
            requestTimeout = validatorSettings.requestTimeOut;
           
            // Filled once with values that do not change during the session; the time captured
            // here is replaced by SetValues before every request.
            validationMeta = new IAPValidationMeta(SystemInfo.deviceUniqueIdentifier,
                                                   runtimePlatform, string.Empty,
                                                   Application.identifier, 0, SDK_VERSION,
                                                   SystemInfo.operatingSystem, SystemInfo.deviceModel,
                                                   string.Empty, Application.version,
                                                   validatorSettings.buildNumber, Application.unityVersion,
                                                   GetUTCTimeAsMilliseconds());

            // Asynchronous: the answer arrives later in HandleAdvertisingIdentifierCallback, which
            // is what releases the waiting coroutines.
            Application.RequestAdvertisingIdentifierAsync(HandleAdvertisingIdentifierCallback);
        }

        
       

        /// <summary>
        /// Coroutine the caller runs with StartCoroutine; it yields until its prerequisites hold,
        /// sends one request, and reports the outcome for the given product through resultCallback.
        /// </summary>
        internal IEnumerator ValidateReceiptOnServer(Product product, Action<IAPServerValidationResult, Product> resultCallback)
        {
            // Blocks until the advertising-identifier callback has run; an empty string counts as
            // arrived.
            while (advertisingId == null)
                yield return new WaitUntil(() => advertisingId != null);

            // Waits out periods with no connectivity instead of sending a request that would fail.
            while (Application.internetReachability == NetworkReachability.NotReachable)
                yield return new WaitUntil(() => (Application.internetReachability != NetworkReachability.NotReachable));

            // Refreshes the fields that change between requests, so the metadata sent carries the
            // current session count, connection type and time.
            validationMeta.SetValues(SessionCounter.SessionCount, GetConnetionType(), GetUTCTimeAsMilliseconds());
            var requestedData = JsonUtility.ToJson(new ValidationRequestData(validationMeta, product.receipt));
            // The encrypted request JSON becomes the string value of a single "data" member,
            // giving a body shaped like {"data":"<ciphertext>"}.
            string data = "{\"data\":\"" + DalraVoSecurity.EncryptStringAES(requestedData, securityKey) + "\"}";

            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(data);


            UnityWebRequest request = new UnityWebRequest(ROOT_URL + "/validation/receipt", UnityWebRequest.kHttpVerbPOST);


            request.uploadHandler = new UploadHandlerRaw(bytes);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");
            request.timeout = requestTimeout;
            // Yields until the request completes or requestTimeout seconds elapse.
            yield return request.SendWebRequest();

            // On the success code the body is parsed and VERIFIED is reported only when its state
            // is 0; a body that fails to parse is reported as PENDING, so the store manager queues
            // it again rather than rejecting it.
            if (request.responseCode == ValidationResponseCode.SUCCESS)
            {
                try
                {
                    ValidateResponseData response = JsonUtility.FromJson<ValidateResponseData>(request.downloadHandler.text);
                    if(response.state == 0)
                      resultCallback(IAPServerValidationResult.VERIFIED, product);
                }catch(Exception e)
                {
                    resultCallback(IAPServerValidationResult.PENDING, product);
                }
            }
            else
            {
                // SYSTEM_ERROR is reported as PENDING without reading the body.
                if (request.responseCode == ValidationResponseCode.SYSTEM_ERROR)
                {
                    resultCallback(IAPServerValidationResult.PENDING, product);
                }
                else
                {
                    // For any other HTTP code the body's status decides: only
                    // PRODUCT_MISMATCH_ERROR and TOKEN_NOT_FOUND_ERROR give FAILED, and every
                    // other status, as well as any parse exception, gives PENDING.
                    try{
                        ValidateResponseData response = JsonUtility.FromJson<ValidateResponseData>(request.downloadHandler.text);
                        
                        if (response.status == ValidationResponseCode.INTERNAL_SERVER_ERROR)
                        {
                            resultCallback(IAPServerValidationResult.PENDING, product);
                        }
                        else if (response.status == ValidationResponseCode.PRODUCT_MISMATCH_ERROR ||
                                 response.status == ValidationResponseCode.TOKEN_NOT_FOUND_ERROR)
                        {
                            resultCallback(IAPServerValidationResult.FAILED, product);
                        }
                        else if (response.status == ValidationResponseCode.INVALID_TOKEN_ERROR)
                        {
                            resultCallback(IAPServerValidationResult.PENDING, product);
                        }
                        else if (response.status == ValidationResponseCode.TIMEOUT)
                        {
                            resultCallback(IAPServerValidationResult.PENDING, product);
                        }
                        else if (response.status == ValidationResponseCode.CONFIG_NOT_FOUND)
                        {
                            resultCallback(IAPServerValidationResult.PENDING, product);
                        }
                        else
                        {
                            resultCallback(IAPServerValidationResult.PENDING, product);
                        }
                    }catch(Exception e)
                    {
                        resultCallback(IAPServerValidationResult.PENDING, product);
                    }
                    
                }
                
            }

            yield return null;
        }
        /// <summary>
        /// Diagnostic variant of ValidateReceiptOnServer: it takes a raw receipt string and a
        /// bundle id instead of a Product, and logs each stage and the response branch instead of
        /// invoking a callback.
        /// </summary>
        internal IEnumerator ValidateReceiptTest(string receipt, string bundleId)
        {
            Debug.Log("Checking adid");
            while (advertisingId == null)
                yield return new WaitUntil(() => advertisingId != null);

            Debug.Log("Checking connection");
            while (Application.internetReachability == NetworkReachability.NotReachable)
                yield return new WaitUntil(() => (Application.internetReachability != NetworkReachability.NotReachable));

            Debug.Log("Validate Receipt On Server");

            validationMeta.SetValues(SessionCounter.SessionCount, GetConnetionType(), GetUTCTimeAsMilliseconds());
            // Writes the given bundle id into the shared metadata before it is serialized.
            validationMeta.bundle_id = bundleId;
            // The second argument, true, makes JsonUtility produce indented JSON, which keeps the
            // log on the next line readable.
            var requestedData = JsonUtility.ToJson(new ValidationRequestData(validationMeta, receipt), true);

            Debug.Log(requestedData);

            string data = "{\"data\":\"" + DalraVoSecurity.EncryptStringAES(requestedData, securityKey) + "\"}";

            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(data);


            UnityWebRequest request = new UnityWebRequest(ROOT_URL + "/validation/receipt", UnityWebRequest.kHttpVerbPOST);


            request.uploadHandler = new UploadHandlerRaw(bytes);
            request.downloadHandler = new DownloadHandlerBuffer();
            request.SetRequestHeader("Content-Type", "application/json");
            request.timeout = requestTimeout;

            yield return request.SendWebRequest();

            Debug.Log("response code : " + request.responseCode);
            Debug.Log("response : " + request.downloadHandler.text);

            if (request.responseCode == ValidationResponseCode.SUCCESS)
            {
                Debug.Log("success : " + request.downloadHandler.text);
                     
            }
            else
            {
                if (request.responseCode == ValidationResponseCode.SYSTEM_ERROR)
                {
                    Debug.Log("system error : " + request.error);

                }
                else
                {
                    try
                    {
                        var response = JsonUtility.FromJson<ValidateResponseData>(request.downloadHandler.text);

                        if (response.status == ValidationResponseCode.INTERNAL_SERVER_ERROR)
                        {
                            Debug.Log("internal server : " + request.downloadHandler.text);
                        }
                        else if (response.status == ValidationResponseCode.PRODUCT_MISMATCH_ERROR ||
                                 response.status == ValidationResponseCode.TOKEN_NOT_FOUND_ERROR)
                        {
                            Debug.Log("not valid : " + request.downloadHandler.text);

                        }
                        else if (response.status == ValidationResponseCode.INVALID_TOKEN_ERROR)
                        {
                            Debug.Log("invalid token : " + request.downloadHandler.text);

                        }
                        else if (response.status == ValidationResponseCode.TIMEOUT)
                        {
                            Debug.Log("timeout : " + request.downloadHandler.text);
                        }
                        else if (response.status == ValidationResponseCode.CONFIG_NOT_FOUND)
                        {
                            Debug.Log("config not found : " + request.downloadHandler.text);
                        }
                        else
                        {
                            Debug.Log("unknown : " + request.downloadHandler.text);
                        }
                    }
                    catch(Exception e)
                    {
                        Debug.LogError(e);
                        Debug.Log("unknown response : " + e);
                        
                    }
                    

                }
                  
            }

            yield return null;
        }

        /// <summary>
        /// Unity callback for RequestAdvertisingIdentifierAsync; only the identifier is used, and
        /// the tracking flag and error message are ignored.
        /// </summary>
        void HandleAdvertisingIdentifierCallback(string advertisingID, bool trackingEnabled, string errorMsg)
        {
            advertisingId = advertisingID;
            // Null becomes an empty string because the coroutines treat null as "still waiting";
            // without this step they would never proceed when no identifier is available.
            if (advertisingId == null)
                advertisingId = string.Empty;

            validationMeta.advertising_id = advertisingId;
        }

        /// <summary>
        /// Milliseconds since the Unix epoch: local time is converted to UTC before UnixEpoch is
        /// subtracted, so 1970-01-01 00:00:01 UTC gives 1000.
        /// </summary>
        private long GetUTCTimeAsMilliseconds()
        {
            DateTime dt = System.DateTime.Now;
            return (long)(dt.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
        }

        /// <summary>
        /// Maps Unity's reachability to the label sent in the metadata: carrier data gives
        /// "carrier", a local network gives "wifi", and no connection or any other value gives
        /// "none".
        /// </summary>
        private string GetConnetionType()
        {
            switch (Application.internetReachability)
            {
                case NetworkReachability.NotReachable:
                    return "none";
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    return "carrier";
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    return "wifi";               
                default:
                    return "none";
            }
        }
    }
}
