using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace DalraVo.GDPRService
{
    public class GDPRService : MonoBehaviour
    {
        #region Variables
        private static GDPRService instance;

        [SerializeField]
        private string privacyPolicyHash;
        [SerializeField]
        private TextAsset termsOfUse;
        [SerializeField]
        private TextAsset privacyPolicy;
        [SerializeField]
        private TextAsset consentInformation;

        private const string COMPLIANT = "GDPR_COMPLAINT";
        private const string TERMS_ACCEPTENCE = "GDPR_TERMS_ACCEPTED";
        private const string TERMS_CONTENT = "GDPR_TERMS_CONTENT";
        private const string TERMS_HASH = "GDPR_HASH_TERMS";
        private const string PRIVACY_CONSENT = "GDPR_PRIVACY_CONSENT";
        private const string PRIVACY_CONTENT = "GDPR_PRIVACY_CONTENT";
        private const string PRIVACY_HASH = "GDPR_HASH_PRVICAY";
        private const string PRIVACY_CONSENT_SENT = "GDPR_PRIVACY_CONSENT_SENT";
        private const string LAST_UPDATE = "GDPR_LASTUPDATE";
        private const string AID = "GDPR_ADID";

        private const string ROOT_URL = "https://consent.example";
        private const string API_URL = ROOT_URL + "/v1";
        private const string COMPLIANCY_URL = API_URL + "?api_key=";
        private const string PRIVACY_URL = API_URL + "/privacy?api_key=";
        private const string TERMS_URL = API_URL + "/terms?api_key=";
        private const string CONSENT_URL = API_URL + "/consent?api_key=";
        private const string INFO_URL = API_URL + "/info?api_key=";

        private string API_KEY;
        private int compliancyTimeout;
        private int updateTimeout;
        private int minimumTimeout;

        private bool compliancyCheckFailed = false;

        //AID
        private string advertisingId = null;

        private bool sendingConsent = false;
        #endregion

        #region UI
        [SerializeField]
        private SimpleDialog dialog;
        [SerializeField]
        private SimpleDialog smallDialog;
        [SerializeField]
        private MultiTabDialog settingsDialog;
        [SerializeField]
        private FormDialog dataRequestDialog;
        [SerializeField]
        private ToggleDialog toggleDialog;

        [SerializeField]
        private RectTransform loadingOverlay;
        #endregion

        #region Immutable
        [SerializeField]
        private GDPRConfig gdprConfig;
        #endregion

        #region Events and Callbacks
        public delegate void AcceptenceEvent(bool accepted);
        public static event AcceptenceEvent OnConsentChanged;
        public static event AcceptenceEvent OnTermsAcceptanceChanged;
        public static event AcceptenceEvent OnUserCompliancyChanged;
        public static event AcceptenceEvent OnUserBlockChanged;

        public delegate void AnalyticsEvent(String eventString);
        public static event AnalyticsEvent OnAnalyticsEvent;

        public delegate void Callback();
        public static event Callback OnDeleteRequest;
        public static event Callback OnUpdateDone;
        #endregion

        private bool Loading
        {
            set
            {
                if (loadingOverlay != null) loadingOverlay.gameObject.SetActive(value);
            }
        }

        #region Events
        private static string Event_DialogSettings = "UI_Dialog_Settings";
        private static string Event_DialogDeleteData = "UI_Dialog_DeleteData";
        private static string Event_DialogRequestData = "UI_Dialog_RequestData";
        private static string Event_DialogChangeConsent = "UI_Dialog_ChangeConsent";
        private static string Event_DialogTerms = "UI_Dialog_Terms";
        private static string Event_DialogPolicy = "UI_Dialog_Policy";
        private static string Event_DialogError = "UI_Dialog_Error";
        private static string Event_Update_Policy = "Update_Policy";
        private static string Event_Update_Terms = "Update_Terms";
        private static string Event_Update_Compliancy = "Update_Compliancy";
        private static string Event_Terms_Updated = "Terms_Updated";
        private static string Event_TermsAccepted = "Terms_Accepted";
        private static string Event_Policy_Updated = "Policy_Updated";
        private static string Event_ConsentGiven = "Consent_Given";
        private static string Event_ConsentNotGiven = "Consent_NotGiven";
        private static string Event_ConsentChange_Given = "ConsentChange_Given";
        private static string Event_ConsentChange_NotGiven = "ConsentChange_NotGiven";
        private static string Event_Compliancy_Compliant = "Compliancy_Compliant";
        private static string Event_Compliancy_NotCompliant = "Compliancy_NotCompliant";
        private static string Event_Compliancy_Changed = "Compliancy_Changed";
        private static string Event_ADID_NA = "ADID_NA";
        private static string Event_ADID_Changed = "ADID_Changed";
        #endregion

        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        #region Setup
        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            else
            {
                Destroy(this);
            }

            API_KEY = gdprConfig.apiKey;
            compliancyTimeout = gdprConfig.compliancyTimeout;
            minimumTimeout = gdprConfig.minimumTimeout;
            updateTimeout = gdprConfig.updateTimeout;
        }

        public static GDPRService GetInstance()
        {
            return instance;
        }

        #endregion

        #region GDPR Status Check
        public void Initialize()
        {
            Reset();
            Loading = false;

            if (settingsDialog != null) settingsDialog.Initialize();
            if (PlayerPrefs.GetInt(PRIVACY_CONSENT_SENT, -1) == 0) StartCoroutine(SendConsentInfo());

            if (!Application.RequestAdvertisingIdentifierAsync(new Application.AdvertisingIdentifierCallback(HandleAdvertisingIdentifierCallback)))
            {
                advertisingId = "NA";
                OnAnalyticsEvent?.Invoke(Event_ADID_NA);
                if (PlayerPrefs.GetInt(TERMS_ACCEPTENCE, 0) == 1) OnConsentGiven();
            }

            if (PlayerPrefs.HasKey(COMPLIANT))
            {
                OnUserCompliancyChanged?.Invoke(IsCompliant());

                if (PlayerPrefs.GetInt(COMPLIANT, 0) == 1) ShowDialogsIfNeeded();

                if (GetUTCTimeAsMilliseconds() - Convert.ToInt64(PlayerPrefs.GetString(LAST_UPDATE)) > 604800000)
                {
                    if (PlayerPrefs.GetInt(COMPLIANT) == 0)
                    {
                        OnUserCompliancyChanged += CompliancyChanged;
                        StartCoroutine(CheckIfUserGDPRCompliant());
                    }
                    else
                    {
                        OnUserCompliancyChanged?.Invoke(IsCompliant());
                        StartCoroutine(CheckNewVersions(background: true));
                    }
                }
            }
            else
            {
                OnUserBlockChanged?.Invoke(true);
                Loading = true;

                OnUserCompliancyChanged += CompliancyChanged;
                OnUpdateDone += ShowDialogsIfNeeded;
                StartCoroutine(CheckIfUserGDPRCompliant());
            }
        }

        private void Reset()
        {
            StopAllCoroutines();

            if (dialog != null) dialog.Hide();
            if (smallDialog != null) smallDialog.Hide();
            if (dataRequestDialog != null) dataRequestDialog.Hide();
            if (toggleDialog != null) toggleDialog.Hide();
            if (settingsDialog != null) settingsDialog.Hide();
            Loading = false;
            OnUserBlockChanged?.Invoke(false);
        }

        IEnumerator CheckIfUserGDPRCompliant()
        {
            OnAnalyticsEvent?.Invoke(Event_Update_Compliancy);

            UnityWebRequest www = new UnityWebRequest(COMPLIANCY_URL + API_KEY, "GET");
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("Content-Type", "application/json");
            www.timeout = compliancyTimeout;
            yield return www.Send();

            #region DEBUG
            if (!string.IsNullOrEmpty(www.error)) Debug.LogWarning("GDPR - " + www.error);
            #endregion
            if (www.responseCode == 200 && !www.isNetworkError)
            {
                compliancyCheckFailed = false;
                try
                {
                    GDPRResponse response = JsonUtility.FromJson<GDPRResponse>(www.downloadHandler.text);
                    if (response.status / 100 % 10 == 0)
                    {
                        SetCompliancy(response.data.gdpr_compliant);
                        OnUserCompliancyChanged?.Invoke(IsCompliant());
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("GDPR - " + e.Message);
                    OnUserCompliancyChanged?.Invoke(IsCompliant());
                }
            }
            else
            {
                OnAnalyticsEvent?.Invoke(GetNetworkErrorEventString("Check_Compliancy", www.responseCode, www.isNetworkError, www.error));
                compliancyCheckFailed = true;
                OnUserCompliancyChanged?.Invoke(IsCompliant());
            }
            PlayerPrefs.SetString(LAST_UPDATE, GetUTCTimeAsMilliseconds().ToString());
        }

        IEnumerator CheckNewVersions(bool background = false)
        {
            if (compliancyCheckFailed)
            {
                OnUpdateDone?.Invoke();
                yield break;
            }

            int timeout;
            if (background)
            {
                timeout = updateTimeout;
            }
            else
            {
                timeout = minimumTimeout;
            }

            OnAnalyticsEvent?.Invoke(Event_Update_Policy);
            UnityWebRequest www = new UnityWebRequest(PRIVACY_URL + API_KEY + "&version=" + PlayerPrefs.GetString(PRIVACY_HASH, privacyPolicyHash), "GET");
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("Content-Type", "application/json");
            www.timeout = timeout;
            yield return www.Send();

            #region DEBUG
            if (!string.IsNullOrEmpty(www.error)) Debug.LogWarning("GDPR - " + www.error);
            #endregion

            if (www.responseCode == 200 && !www.isNetworkError)
            {
                try
                {
                    GDPRResponse response = JsonUtility.FromJson<GDPRResponse>(www.downloadHandler.text);
                    if (response.status / 100 % 10 == 0 && response.data.is_modified)
                    {
                        OnAnalyticsEvent?.Invoke(Event_Policy_Updated);
                        PlayerPrefs.SetInt(PRIVACY_CONSENT, -1);
                        PlayerPrefs.SetString(PRIVACY_HASH, response.data.hash);
                        PlayerPrefs.SetString(PRIVACY_CONTENT, response.data.content);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("GDPR - " + e.Message);
                }
            }
            else
            {
                OnAnalyticsEvent?.Invoke(GetNetworkErrorEventString("Check_Policy", www.responseCode, www.isNetworkError, www.error));
                OnUpdateDone?.Invoke();
                yield break;
            }

            OnAnalyticsEvent?.Invoke(Event_Update_Terms);
            www = new UnityWebRequest(TERMS_URL + API_KEY + "&version=" + PlayerPrefs.GetString(TERMS_HASH), "GET");
            GDPRResponse termsResponse = null;
            www.downloadHandler = new DownloadHandlerBuffer();
            www.SetRequestHeader("Content-Type", "application/json");
            www.timeout = timeout;
            yield return www.Send();

            if (www.responseCode == 200 && !www.isNetworkError)
            {
                try
                {
                    termsResponse = JsonUtility.FromJson<GDPRResponse>(www.downloadHandler.text);
                    if (termsResponse.status / 100 % 10 == 0 && termsResponse.data.is_modified)
                    {
                        OnAnalyticsEvent?.Invoke(Event_Terms_Updated);
                        PlayerPrefs.SetInt(TERMS_ACCEPTENCE, 0);
                        OnTermsAcceptanceChanged?.Invoke(false);
                        PlayerPrefs.SetString(TERMS_HASH, termsResponse.data.hash);
                        PlayerPrefs.SetString(TERMS_CONTENT, termsResponse.data.content);
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("GDPR - " + e.Message);
                }
            }
            else
            {
                OnAnalyticsEvent?.Invoke(GetNetworkErrorEventString("Check_Terms", www.responseCode, www.isNetworkError, www.error));
                OnUpdateDone?.Invoke();
                yield break;
            }

            PlayerPrefs.SetString(LAST_UPDATE, GetUTCTimeAsMilliseconds().ToString());
            OnUpdateDone?.Invoke();
        }

        public void ShowDialogsIfNeeded()
        {
            OnUpdateDone -= ShowDialogsIfNeeded;
            OnUserBlockChanged?.Invoke(true);

            if (PlayerPrefs.GetInt(TERMS_ACCEPTENCE, 0) == 0)
            {
                ShowTermsDialog();
            }
            else if (PlayerPrefs.GetInt(PRIVACY_CONSENT, -1) == -1)
            {
                ShowConsentDialog();
            }
            else
            {
                OnConsentChanged?.Invoke(IsConsentGiven());
                OnUserBlockChanged?.Invoke(false);
            }

            Loading = false;
        }

        private void ShowConsentDialog()
        {
            if ("NA".Equals(advertisingId))
            {
                OnConsentGiven();
                OnUserBlockChanged?.Invoke(false);
                return;
            }

            OnAnalyticsEvent?.Invoke(Event_DialogPolicy);
            dialog.SetPositiveTitle("Accept");
            dialog.SetNegativeTitle("Deny");
            dialog.SetTitle("Privacy Policy");
            dialog.SetContent(GetPrivacyContent());
            dialog.SetCancelable(false);
            dialog.ActivateNegativeButton(true);
            dialog.AddOnPositiveListener(OnConsentGiven);
            dialog.AddOnPositiveListener(delegate { OnUserBlockChanged?.Invoke(false); });
            dialog.AddOnNegativeListener(delegate { OnConsentNotGiven(); OnUserBlockChanged?.Invoke(false); });
            dialog.Show();
        }

        private void ShowTermsDialog()
        {
            OnAnalyticsEvent?.Invoke(Event_DialogTerms);
            dialog.SetPositiveTitle("Accept");
            dialog.SetNegativeTitle("Deny");
            dialog.SetTitle("Terms Of Use");
            dialog.SetContent(GetTermsContent());
            dialog.SetCancelable(false);
            dialog.AddOnPositiveListener(OnTermsAccepted);
            dialog.Show();
        }

        private void OnTermsAccepted()
        {
            OnAnalyticsEvent?.Invoke(Event_TermsAccepted);
            PlayerPrefs.SetInt(TERMS_ACCEPTENCE, 1);
            OnTermsAcceptanceChanged?.Invoke(true);

            if (PlayerPrefs.GetInt(PRIVACY_CONSENT, -1) == -1)
            {
                ShowConsentDialog();
            }
            else
            {
                OnUserBlockChanged?.Invoke(false);
            }
        }

        private void OnConsentGiven()
        {
            SetConsent(given: true);
        }

        private void OnConsentNotGiven()
        {
            SetConsent(given: false);
        }

        IEnumerator SendConsentInfo()
        {
            if (!sendingConsent)
            {
                sendingConsent = true;

                var www = new UnityWebRequest(CONSENT_URL + API_KEY, "POST");
                string platform = Application.platform.ToString();

#if UNITY_IOS
            platform = RuntimePlatform.IPhonePlayer.ToString();
#elif UNITY_ANDROID
                platform = RuntimePlatform.Android.ToString();
#endif

                if (advertisingId == null) yield return new WaitUntil(() => advertisingId != null);
                if (advertisingId.Equals("NA"))
                {
                    PlayerPrefs.SetInt(PRIVACY_CONSENT, 1);
                    PlayerPrefs.SetInt(PRIVACY_CONSENT_SENT, 1);
                }
                else
                {
                    if (Application.internetReachability == NetworkReachability.NotReachable)
                        yield return new WaitUntil(() => Application.internetReachability != NetworkReachability.NotReachable);
                    string consent = string.Empty;
                    if (IsConsentGiven()) consent = "all";
                    GDPRRequest request = new GDPRRequest(
                            advertisingId,
                            platform,
                            PlayerPrefs.GetString(PRIVACY_HASH, privacyPolicyHash),
                            string.Empty,
                            consent);

                    byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(JsonUtility.ToJson(request));
                    www.uploadHandler = new UploadHandlerRaw(bodyRaw);
                    www.downloadHandler = new DownloadHandlerBuffer();
                    www.SetRequestHeader("Content-Type", "application/json");
                    www.timeout = updateTimeout;

                    yield return www.Send();

                    if (www.responseCode == 200)
                    {
                        PlayerPrefs.SetInt(PRIVACY_CONSENT_SENT, 1);
                    }
                    else
                    {
                        OnAnalyticsEvent?.Invoke(GetNetworkErrorEventString("Compliancy", www.responseCode, www.isNetworkError, www.error));
                    }
                }

                sendingConsent = false;
            }
        }

        IEnumerator SendInfoRequest(string email)
        {
            Loading = true;
            email = email.Trim();

            if (email == null || email == string.Empty)
            {
                ShowErrorDialog();
                Loading = false;
            }
            else
            {
                var www = new UnityWebRequest(INFO_URL + API_KEY, "POST");
                string platform = Application.platform.ToString();

#if UNITY_IOS
                platform = RuntimePlatform.IPhonePlayer.ToString();
#elif UNITY_ANDROID
                platform = RuntimePlatform.Android.ToString();
#endif

                if (advertisingId == null) yield return new WaitUntil(() => advertisingId != null);
                GDPRRequest request = new GDPRRequest(
                    advertisingId,
                    platform,
                    PlayerPrefs.GetString(PRIVACY_HASH, privacyPolicyHash),
                    email,
                    null);

                byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(JsonUtility.ToJson(request));
                www.uploadHandler = new UploadHandlerRaw(bodyRaw);
                www.downloadHandler = new DownloadHandlerBuffer();
                www.SetRequestHeader("Content-Type", "application/json");
                www.timeout = updateTimeout;

                yield return www.Send();
                if (www.responseCode != 200 || www.isNetworkError)
                {
                    OnAnalyticsEvent?.Invoke(GetNetworkErrorEventString("Compliancy", www.responseCode, www.isNetworkError, www.error));
                    ShowErrorDialog();
                }

                Loading = false;
            }
        }

        IEnumerator SendDeleteInfoRequest(string email)
        {
            Loading = true;
            email = email.Trim();

            if (email == null || email == string.Empty)
            {
                ShowErrorDialog();
                Loading = false;
            }
            else
            {
                var www = new UnityWebRequest(INFO_URL + API_KEY, "DELETE");
                string platform = Application.platform.ToString();

#if UNITY_IOS
                platform = RuntimePlatform.IPhonePlayer.ToString();
#elif UNITY_ANDROID
                platform = RuntimePlatform.Android.ToString();
#endif

                if (advertisingId == null) yield return new WaitUntil(() => advertisingId != null);
                GDPRRequest request = new GDPRRequest(
                    advertisingId,
                    platform,
                    PlayerPrefs.GetString(PRIVACY_HASH, privacyPolicyHash),
                    email,
                    null);

                byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(JsonUtility.ToJson(request));
                www.uploadHandler = new UploadHandlerRaw(bodyRaw);
                www.downloadHandler = new DownloadHandlerBuffer();
                www.SetRequestHeader("Content-Type", "application/json");
                www.timeout = updateTimeout;

                yield return www.Send();
                if (www.responseCode == 200 && !www.isNetworkError)
                {
                    OnDeleteRequest?.Invoke();
                }
                else
                {
                    OnAnalyticsEvent?.Invoke(GetNetworkErrorEventString("Compliancy", www.responseCode, www.isNetworkError, www.error));
                    ShowErrorDialog();
                }

                Loading = false;
            }
        }

        private void CompliancyChanged(bool compliant)
        {
            OnUserCompliancyChanged -= CompliancyChanged;
            if (compliant)
            {
                StartCoroutine(CheckNewVersions());
            }
            else
            {
                OnUpdateDone -= ShowDialogsIfNeeded;
                Loading = false;
                OnUserBlockChanged?.Invoke(false);
            }
        }
        #endregion

        #region Corporate
        public void ShowSettings()
        {
            if (settingsDialog == null) return;

            OnUpdateDone += OpenSettings;
            OnUserBlockChanged?.Invoke(true);
            Loading = true;
            StartCoroutine(CheckNewVersions());
        }

        private void OpenSettings()
        {
            OnUpdateDone -= OpenSettings;
            // Hide with auto hide on drops the listeners an earlier opening added.
            settingsDialog.SetAutoHide(true);
            settingsDialog.Hide();
            OnAnalyticsEvent?.Invoke(Event_DialogSettings);
            settingsDialog.SetTitle("DalraVo");
            settingsDialog.SetContent(0, GetPrivacyContent());
            settingsDialog.SetContent(1, GetTermsContent());
            settingsDialog.SetTabTitle(0, "Privacy Policy");
            settingsDialog.SetTabTitle(1, "Terms of Use");
            settingsDialog.SetPositiveTitle("Request My Data");
            settingsDialog.SetNegativeTitle("Delete My Data");
            settingsDialog.SetNeutralTitle("Change Consent Status");
            settingsDialog.AddOnPositiveListener(RequestData);
            settingsDialog.AddOnNegativeListener(DeleteData);
            settingsDialog.AddOnNeutralListener(ChangeConsent);
            settingsDialog.AddOnCloseListener(delegate { OnUserBlockChanged?.Invoke(false); });
            settingsDialog.SetCancelable(false);
            settingsDialog.SetAutoHide(false);
            settingsDialog.ActivateNegativeButton(true);
            if ("NA".Equals(advertisingId) || !IsCompliant())
            {
                settingsDialog.ActivateNeutralButton(false);
            }

            settingsDialog.Show();
            Loading = false;
        }

        private void RequestData()
        {
            OnAnalyticsEvent?.Invoke(Event_DialogRequestData);
            dataRequestDialog.Clear();
            dataRequestDialog.SetTitle("Request My Data");
            dataRequestDialog.SetPositiveTitle("Send");
            dataRequestDialog.SetNegativeTitle("Cancel");
            dataRequestDialog.SetContent("Please enter your email address below to view your data. We will send your data to this email address as soon as possible.");
            dataRequestDialog.SetCancelable(true);
            dataRequestDialog.ActivateNegativeButton(true);
            dataRequestDialog.AddOnPositiveListener(delegate {
                StartCoroutine(SendInfoRequest(dataRequestDialog.GetData()));
            });
            dataRequestDialog.Show();
        }

        private void DeleteData()
        {
            OnAnalyticsEvent?.Invoke(Event_DialogDeleteData);
            dataRequestDialog.Clear();
            dataRequestDialog.SetTitle("Delete My Data");
            dataRequestDialog.SetPositiveTitle("Cancel");
            dataRequestDialog.SetNegativeTitle("Delete");
            dataRequestDialog.SetContent("Once you delete your data you will lose all progress and will no longer be able to continue your current game.\n" +
                "\nPlease enter your email address below so that we can inform you once all your data is deleted." +
                "\n\n<b>Are you sure you want to delete your data?</b>");
            dataRequestDialog.SetCancelable(true);
            dataRequestDialog.ActivateNegativeButton(true);
            dataRequestDialog.AddOnNegativeListener(delegate { StartCoroutine(SendDeleteInfoRequest(dataRequestDialog.GetData())); });
            dataRequestDialog.Show();
        }

        private void ChangeConsent()
        {
            OnAnalyticsEvent?.Invoke(Event_DialogChangeConsent);
            toggleDialog.SetTitle("Change Consent Status");
            toggleDialog.SetPositiveTitle("Close");
            toggleDialog.SetContent(GetConsentInformationContent());
            toggleDialog.SetCancelable(false);
            toggleDialog.ActivateToggle(true);
            toggleDialog.SetToggle(IsConsentGiven());
            toggleDialog.ActivateNegativeButton(false);
            toggleDialog.AddOnPositiveListener(delegate { SetConsent(toggleDialog.GetToggle()); });
            toggleDialog.Show();
        }

        private void ShowErrorDialog()
        {
            OnAnalyticsEvent?.Invoke(Event_DialogError);
            smallDialog.SetTitle("Something Went Wrong");
            smallDialog.SetContent("We couldn't handle your request. Please check the information you provided and your connection. Then try again.");
            smallDialog.SetPositiveTitle("Close");
            smallDialog.ActivateNegativeButton(false);
            smallDialog.SetCancelable(true);
            smallDialog.Show();
        }

        public string GetPrivacyContent()
        {
            if (PlayerPrefs.HasKey(PRIVACY_CONTENT)) return PlayerPrefs.GetString(PRIVACY_CONTENT);
            if (privacyPolicy != null) return privacyPolicy.text;
            return string.Empty;
        }

        public string GetTermsContent()
        {
            if (PlayerPrefs.HasKey(TERMS_CONTENT)) return PlayerPrefs.GetString(TERMS_CONTENT);
            if (termsOfUse != null) return termsOfUse.text;
            return string.Empty;
        }

        public string GetConsentInformationContent()
        {
            if (consentInformation != null) return consentInformation.text;
            return string.Empty;
        }

        private string GetNetworkErrorEventString(string context, long code, bool isError, string error)
        {
            return string.Format("Context: {0} - ResponseCode: {1} - IsError: {2} - Error: {3}", context, code, isError, error);
        }
        #endregion

        #region Privacy Status
        public bool IsConsentGiven()
        {
            return (PlayerPrefs.HasKey(PRIVACY_CONSENT) && PlayerPrefs.GetInt(PRIVACY_CONSENT) == 1);
        }

        public bool IsCompliant()
        {
            return PlayerPrefs.HasKey(COMPLIANT) && PlayerPrefs.GetInt(COMPLIANT) == 1;
        }

        private void SetConsent(bool given)
        {
            if (PlayerPrefs.HasKey(PRIVACY_CONSENT) && PlayerPrefs.GetInt(PRIVACY_CONSENT) == (given ? 1 : 0))
                return;

            if (given)
            {
                if (PlayerPrefs.HasKey(PRIVACY_CONSENT) && PlayerPrefs.GetInt(PRIVACY_CONSENT) != 1 && OnAnalyticsEvent != null)
                    OnAnalyticsEvent(Event_ConsentChange_Given);
                else if (OnAnalyticsEvent != null)
                    OnAnalyticsEvent(Event_ConsentGiven);
                PlayerPrefs.SetInt(PRIVACY_CONSENT, 1);
            }
            else
            {
                if (PlayerPrefs.HasKey(PRIVACY_CONSENT) && PlayerPrefs.GetInt(PRIVACY_CONSENT) != 0 && OnAnalyticsEvent != null)
                    OnAnalyticsEvent(Event_ConsentChange_NotGiven);
                else if (OnAnalyticsEvent != null)
                    OnAnalyticsEvent(Event_ConsentNotGiven);
                PlayerPrefs.SetInt(PRIVACY_CONSENT, 0);
            }

            PlayerPrefs.SetInt(PRIVACY_CONSENT_SENT, 0);
            StartCoroutine(SendConsentInfo());
            Debug.Log("GDPR - Consent changed to: " + given);

            OnConsentChanged?.Invoke(given);
        }

        private void SetCompliancy(bool status)
        {
            if (PlayerPrefs.HasKey(COMPLIANT))
            {
                if (PlayerPrefs.GetInt(COMPLIANT) == (status ? 1 : 0)) return;
                if (OnAnalyticsEvent != null) OnAnalyticsEvent(Event_Compliancy_Changed);
            }

            if (status)
            {
                if (OnAnalyticsEvent != null) OnAnalyticsEvent(Event_Compliancy_Compliant);
                PlayerPrefs.SetInt(COMPLIANT, 1);
            }
            else
            {
                if (OnAnalyticsEvent != null) OnAnalyticsEvent(Event_Compliancy_NotCompliant);
                PlayerPrefs.SetInt(COMPLIANT, 0);
            }
        }
        #endregion

        private long GetUTCTimeAsMilliseconds()
        {
            return (long)(DateTime.Now.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
        }

        private void HandleAdvertisingIdentifierCallback(string advertisingID, bool trackingEnabled, string errorMsg)
        {
            advertisingId = advertisingID;
            if (advertisingId == null)
            {
                advertisingId = "NA";
                OnAnalyticsEvent?.Invoke(Event_ADID_NA);
                OnConsentGiven();
            }
            else if (PlayerPrefs.HasKey(AID) && !PlayerPrefs.GetString(AID).Equals(advertisingId))
            {
                OnAnalyticsEvent?.Invoke(Event_ADID_Changed);
                PlayerPrefs.SetInt(PRIVACY_CONSENT, -1);
                OnConsentChanged?.Invoke(false);
            }
            PlayerPrefs.SetString(AID, advertisingId);
        }
    }
}
