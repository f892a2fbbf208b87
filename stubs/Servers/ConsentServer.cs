// Stands in for the consent (GDPR) service that DalraVo.GDPRService.GDPRService talks to (https://consent.example/v1...): compliancy check, privacy and terms versions, consents, data requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StandIn.Servers
{
    public enum PolicyKind
    {
        Privacy,
        Terms
    }

    /// <summary>A consent posted by a device (POST /v1/consent).</summary>
    public sealed class ConsentRecord
    {
        public string AdvertisingId { get; set; }
        public string Platform { get; set; }
        public string PrivacyHash { get; set; }
        /// <summary>The consent scope as sent: "all" or empty.</summary>
        public string Consent { get; set; }
        public bool Given { get; set; }
        /// <summary>True when PrivacyHash was the current privacy version when posted.</summary>
        public bool ForCurrentPolicy { get; set; }
        public string ApiKey { get; set; }
        public DateTime ReceivedUtc { get; set; }
    }

    /// <summary>A "request my data" (POST /v1/info) or "delete my data" (DELETE /v1/info) request.</summary>
    public sealed class DataRequestRecord
    {
        public string AdvertisingId { get; set; }
        public string Platform { get; set; }
        public string PrivacyHash { get; set; }
        public string Email { get; set; }
        public string ApiKey { get; set; }
        public DateTime ReceivedUtc { get; set; }
    }

    /// <summary>
    /// Consent service stand-in. Routes (all take ?api_key=):
    ///   GET    /v1                      compliancy: {"status":1000,"data":{"gdpr_compliant":bool}}
    ///   GET    /v1/privacy?version=H    {"status":1000,"data":{"is_modified":bool,"hash":current[,"content":text when modified]}}
    ///   GET    /v1/terms?version=H      same for the terms of use
    ///   POST   /v1/consent              body GDPRRequest {advertising_id, platform, privacy_hash, consent:"all"|""} -> {"status":1000}
    ///   POST   /v1/info                 body GDPRRequest with email: request my data -> {"status":1000}
    ///   DELETE /v1/info                 body GDPRRequest with email: delete my data (forgets the device's consents) -> {"status":1000}
    /// Errors: 400 {"status":1400} bad body or parameter, 401 {"status":1401} api key missing or refused,
    /// 404 {"status":1404} unknown path, 500 {"status":1500}.
    /// Body status codes: the hundreds digit 0 means success (the game checks status / 100 % 10 == 0).
    /// </summary>
    public sealed class ConsentServer : LoopbackHttpServer
    {
        public const int StatusOk = 1000;
        public const int StatusBadRequest = 1400;
        public const int StatusUnauthorized = 1401;
        public const int StatusNotFound = 1404;

        private readonly object gate = new object();
        private string privacyHash, privacyContent, termsHash, termsContent;
        private bool regionRequiresConsent;
        private string requiredApiKey;
        private readonly string stateFile;
        private readonly Dictionary<string, ConsentRecord> consents = new Dictionary<string, ConsentRecord>(StringComparer.Ordinal);
        private readonly List<ConsentRecord> consentHistory = new List<ConsentRecord>();
        private readonly List<DataRequestRecord> infoRequests = new List<DataRequestRecord>();
        private readonly List<DataRequestRecord> deleteRequests = new List<DataRequestRecord>();
        private readonly List<string> requestLog = new List<string>();

        /// <summary>
        /// Settings: STANDIN_CONSENT_DATA_DIR (folder with terms.txt and privacy.txt; default src/Resources/GDPR, the game's own texts),
        /// STANDIN_CONSENT_PRIVACY_VERSION / STANDIN_CONSENT_TERMS_VERSION (default: SHA-256 hex of the text),
        /// STANDIN_CONSENT_GDPR (the user's region requires consent; default true),
        /// STANDIN_CONSENT_API_KEY (the only api key accepted; default: any),
        /// STANDIN_CONSENT_STATE_FILE (JSON file keeping consents and data requests; default: memory only).
        /// </summary>
        public ConsentServer()
        {
            string dataDir = FindDataDirectory();
            termsContent = File.ReadAllText(Path.Combine(dataDir, "terms.txt"));
            privacyContent = File.ReadAllText(Path.Combine(dataDir, "privacy.txt"));
            termsHash = StandIn.Engine.Setting("STANDIN_CONSENT_TERMS_VERSION", HashOf(termsContent));
            privacyHash = StandIn.Engine.Setting("STANDIN_CONSENT_PRIVACY_VERSION", HashOf(privacyContent));
            regionRequiresConsent = ServerSettings.GetBool("STANDIN_CONSENT_GDPR", true);
            requiredApiKey = StandIn.Engine.Setting("STANDIN_CONSENT_API_KEY", null);
            stateFile = StandIn.Engine.Setting("STANDIN_CONSENT_STATE_FILE", null);
            LoadState();
        }

        #region Admin (in-process)
        public string PrivacyContent { get { lock (gate) return privacyContent; } }
        public string TermsContent { get { lock (gate) return termsContent; } }

        /// <summary>Publishes a new version (hash) of the privacy policy or terms; content null keeps the text.</summary>
        public void SetPolicyVersion(PolicyKind kind, string hash, string content = null)
        {
            if (string.IsNullOrEmpty(hash)) throw new ArgumentException("empty version", nameof(hash));
            lock (gate)
            {
                if (kind == PolicyKind.Privacy)
                {
                    privacyHash = hash;
                    if (content != null) privacyContent = content;
                }
                else
                {
                    termsHash = hash;
                    if (content != null) termsContent = content;
                }
            }
        }

        /// <summary>Latest consent per advertising id.</summary>
        public IReadOnlyDictionary<string, ConsentRecord> Consents
        {
            get { lock (gate) return new Dictionary<string, ConsentRecord>(consents, StringComparer.Ordinal); }
        }

        public IReadOnlyList<DataRequestRecord> InfoRequests { get { lock (gate) return infoRequests.ToList(); } }
        public IReadOnlyList<DataRequestRecord> DeleteRequests { get { lock (gate) return deleteRequests.ToList(); } }
        /// <summary>"METHOD /path?query" of every request received, oldest first.</summary>
        public IReadOnlyList<string> RequestLog { get { lock (gate) return requestLog.ToList(); } }

        public static string HashOf(string content)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(content ?? string.Empty))).ToLowerInvariant();
        }
        #endregion

        protected override ServerResponse Handle(ServerRequest request)
        {
            lock (gate) requestLog.Add(request.Method + " " + request.Path + (request.RawQuery.Length > 0 ? "?" + request.RawQuery : ""));

            switch (request.Path)
            {
                case "/v1": case "/v1/privacy": case "/v1/terms": case "/v1/consent": case "/v1/info": break;
                default: return Error(404, StatusNotFound, "unknown path " + request.Path);
            }

            string apiKey = request.Query["api_key"];
            if (apiKey == null) return Error(401, StatusUnauthorized, "api_key missing");
            lock (gate)
            {
                if (requiredApiKey != null && apiKey != requiredApiKey) return Error(401, StatusUnauthorized, "api_key refused");
            }

            switch (request.Path)
            {
                case "/v1": return Compliancy();
                case "/v1/privacy": return Policy(PolicyKind.Privacy, request);
                case "/v1/terms": return Policy(PolicyKind.Terms, request);
                case "/v1/consent": return PostConsent(request, apiKey);
                default: return DataRequest(request, apiKey, delete: request.Method == "DELETE");
            }
        }

        private ServerResponse Compliancy()
        {
            bool compliant;
            // The answer is this one setting, the same for every caller; nothing in the request is
            // looked at to find a region.
            lock (gate) compliant = regionRequiresConsent;
            return Ok(new JsonObject { ["gdpr_compliant"] = compliant });
        }

        private ServerResponse Policy(PolicyKind kind, ServerRequest request)
        {
            string asked = request.Query["version"];
            if (asked == null) return Error(400, StatusBadRequest, "version missing");
            string hash, content;
            lock (gate)
            {
                hash = kind == PolicyKind.Privacy ? privacyHash : termsHash;
                content = kind == PolicyKind.Privacy ? privacyContent : termsContent;
            }
            // Any difference counts as a change, so an older version and an unknown one alike get
            // the current hash and text back.
            bool modified = asked != hash;
            var data = new JsonObject { ["is_modified"] = modified, ["hash"] = hash };
            if (modified) data["content"] = content;
            return Ok(data);
        }

        private ServerResponse PostConsent(ServerRequest request, string apiKey)
        {
            if (!TryReadBody(request, out JsonElement body, out ServerResponse error)) return error;
            string advertisingId = Field(body, "advertising_id");
            string consent = Field(body, "consent") ?? string.Empty;
            if (string.IsNullOrEmpty(advertisingId)) return Error(400, StatusBadRequest, "advertising_id missing");
            if (consent.Length > 0 && consent != "all") return Error(400, StatusBadRequest, "unknown consent scope " + consent);

            lock (gate)
            {
                var record = new ConsentRecord
                {
                    AdvertisingId = advertisingId,
                    Platform = Field(body, "platform") ?? string.Empty,
                    PrivacyHash = Field(body, "privacy_hash") ?? string.Empty,
                    Consent = consent,
                    Given = consent == "all",
                    ApiKey = apiKey,
                    ReceivedUtc = DateTime.UtcNow,
                };
                // Only the privacy version is compared; a consent posted for an outdated one is
                // still stored and replaces the id's earlier consent.
                record.ForCurrentPolicy = record.PrivacyHash == privacyHash;
                consents[advertisingId] = record;
                consentHistory.Add(record);
                SaveState();
            }
            return Ok(null);
        }

        private ServerResponse DataRequest(ServerRequest request, string apiKey, bool delete)
        {
            if (!TryReadBody(request, out JsonElement body, out ServerResponse error)) return error;
            string email = (Field(body, "email") ?? string.Empty).Trim();
            if (!LooksLikeEmail(email)) return Error(400, StatusBadRequest, "a valid email is required");
            string advertisingId = Field(body, "advertising_id") ?? string.Empty;

            lock (gate)
            {
                var record = new DataRequestRecord
                {
                    AdvertisingId = advertisingId,
                    Platform = Field(body, "platform") ?? string.Empty,
                    PrivacyHash = Field(body, "privacy_hash") ?? string.Empty,
                    Email = email,
                    ApiKey = apiKey,
                    ReceivedUtc = DateTime.UtcNow,
                };
                if (delete)
                {
                    deleteRequests.Add(record);
                    consents.Remove(advertisingId);
                }
                else
                {
                    // The request is only recorded; nothing is gathered or sent to the email
                    // address.
                    infoRequests.Add(record);
                }
                SaveState();
            }
            return Ok(null);
        }

        #region Helpers
        private static bool LooksLikeEmail(string email)
        {
            int at = email.IndexOf('@');
            return at > 0 && at == email.LastIndexOf('@') && at < email.Length - 1 && email.IndexOf(' ') < 0;
        }

        private static bool TryReadBody(ServerRequest request, out JsonElement body, out ServerResponse error)
        {
            body = default;
            error = null;
            try
            {
                using (var doc = JsonDocument.Parse(string.IsNullOrWhiteSpace(request.Body) ? "null" : request.Body))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object)
                    {
                        error = Error(400, StatusBadRequest, "JSON object body required");
                        return false;
                    }
                    body = doc.RootElement.Clone();
                    return true;
                }
            }
            catch (JsonException)
            {
                error = Error(400, StatusBadRequest, "body is not JSON");
                return false;
            }
        }

        private static string Field(JsonElement obj, string name)
        {
            if (!obj.TryGetProperty(name, out JsonElement value)) return null;
            return value.ValueKind == JsonValueKind.String ? value.GetString() : null;
        }

        private static ServerResponse Ok(JsonObject data)
        {
            var body = new JsonObject { ["status"] = StatusOk };
            if (data != null) body["data"] = data;
            return ServerResponse.Json(200, body);
        }

        private static ServerResponse Error(int httpStatus, int status, string message)
        {
            return ServerResponse.Json(httpStatus, new JsonObject { ["status"] = status, ["message"] = message });
        }

        private static string FindDataDirectory([CallerFilePath] string sourceFile = "")
        {
            var candidates = new List<string>();
            string configured = StandIn.Engine.Setting("STANDIN_CONSENT_DATA_DIR", null);
            if (configured != null) candidates.Add(configured);
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                candidates.Add(Path.Combine(start, "Resources", "GDPR"));
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    candidates.Add(Path.Combine(dir.FullName, "src", "Resources", "GDPR"));
                }
            }
            if (!string.IsNullOrEmpty(sourceFile)) candidates.Add(Path.Combine(Path.GetDirectoryName(sourceFile) ?? ".", "..", "..", "src", "Resources", "GDPR"));

            foreach (string candidate in candidates)
            {
                if (File.Exists(Path.Combine(candidate, "terms.txt")) && File.Exists(Path.Combine(candidate, "privacy.txt")))
                    return candidate;
            }
            throw new FileNotFoundException("consent server: terms.txt and privacy.txt not found; set STANDIN_CONSENT_DATA_DIR");
        }

        private sealed class StateFileContent
        {
            public List<ConsentRecord> ConsentHistory { get; set; }
            public Dictionary<string, ConsentRecord> Consents { get; set; }
            public List<DataRequestRecord> InfoRequests { get; set; }
            public List<DataRequestRecord> DeleteRequests { get; set; }
        }

        private void LoadState()
        {
            if (stateFile == null || !File.Exists(stateFile)) return;
            var state = JsonSerializer.Deserialize<StateFileContent>(File.ReadAllText(stateFile));
            if (state == null) return;
            if (state.ConsentHistory != null) consentHistory.AddRange(state.ConsentHistory);
            if (state.Consents != null) foreach (var pair in state.Consents) consents[pair.Key] = pair.Value;
            if (state.InfoRequests != null) infoRequests.AddRange(state.InfoRequests);
            if (state.DeleteRequests != null) deleteRequests.AddRange(state.DeleteRequests);
        }

        // Called with gate held.
        private void SaveState()
        {
            if (stateFile == null) return;
            var state = new StateFileContent
            {
                ConsentHistory = consentHistory,
                Consents = consents,
                InfoRequests = infoRequests,
                DeleteRequests = deleteRequests,
            };
            string dir = Path.GetDirectoryName(Path.GetFullPath(stateFile));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            // The state is written to a side file first and then moved over the state file, so a
            // failed write leaves the earlier state file as it was.
            string tmp = stateFile + ".tmp";
            File.WriteAllText(tmp, JsonSerializer.Serialize(state, new JsonSerializerOptions { WriteIndented = true }));
            File.Move(tmp, stateFile, overwrite: true);
        }
        #endregion
    }
}
