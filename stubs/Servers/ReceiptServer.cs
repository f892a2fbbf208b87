// Stands in for the store's receipt validation server that DalraVo.TransportLayer.IAPServerValidator posts to (https://store.example/api/v1/validation/receipt).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StandIn.Servers
{
    /// <summary>What the store says about a receipt / transaction.</summary>
    public enum ReceiptState
    {
        Verified = 0,
        Pending = 1,
        Invalid = 2
    }

    /// <summary>A receipt the server knows.</summary>
    public sealed class KnownReceipt
    {
        /// <summary>The whole receipt text or its transaction id (Unity IAP receipt "TransactionID").</summary>
        public string Key { get; set; }
        public ReceiptState State { get; set; }
    }

    /// <summary>A decrypted validation request.</summary>
    public sealed class ReceiptRequestRecord
    {
        /// <summary>The decrypted ValidationRequestData JSON.</summary>
        public string PlainJson { get; set; }
        /// <summary>The "meta" object (IAPValidationMeta fields) as JSON.</summary>
        public string MetaJson { get; set; }
        public string Receipt { get; set; }
        public string TransactionId { get; set; }
        /// <summary>The HTTP status and body answered.</summary>
        public int AnsweredStatusCode { get; set; }
        public string AnsweredBody { get; set; }
        public DateTime ReceivedUtc { get; set; }

        /// <summary>A string field of the meta object (e.g. "bundle_id", "advertising_id"), null when absent.</summary>
        public string MetaField(string name)
        {
            if (MetaJson == null) return null;
            using (var doc = JsonDocument.Parse(MetaJson))
            {
                if (!doc.RootElement.TryGetProperty(name, out JsonElement value)) return null;
                return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
            }
        }
    }

    /// <summary>
    /// Receipt validation server stand-in.
    /// POST /api/v1/validation/receipt with body {"data":"BASE64(IV || AES-256-CBC(ValidationRequestData JSON))"},
    /// key = PBKDF2-HMAC-SHA256(shared key, "DalraVo.IAP.ReceiptValidation", 10000, 32 bytes) (DalraVoSecurity.EncryptStringAES).
    /// Answers (body = ValidateResponseData {status, state}):
    ///   200 {"status":200,"state":0}     receipt verified                       -> VERIFIED
    ///   202 {"status":1004,"state":1}    purchase still pending at the store    -> PENDING
    ///   422 {"status":1003,"state":2}    receipt known as invalid               -> FAILED
    ///   404 {"status":1003,"state":2}    receipt / transaction unknown          -> FAILED
    ///   400 {"status":1001}              body not {"data":...}, not Base64, no receipt, not JSON -> PENDING
    ///   403 {"status":1005}              cannot decrypt with the shared key     -> PENDING
    ///   404 {"status":1003}              other paths
    /// </summary>
    public sealed class ReceiptServer : LoopbackHttpServer
    {
        public const string Route = "/api/v1/validation/receipt";

        // ValidationResponseCode values (the game's DalraVo.TransportLayer.ValidationResponseCode).
        public const int SUCCESS = 200;
        public const int INVALID_TOKEN_ERROR = 1001;
        public const int TOKEN_NOT_FOUND_ERROR = 1003;
        public const int TIMEOUT = 1004;
        public const int CONFIG_NOT_FOUND = 1005;

        private static readonly byte[] SALT = Encoding.ASCII.GetBytes("DalraVo.IAP.ReceiptValidation");
        private const int ITERATIONS = 10000;
        private const int KEY_SIZE = 32;

        private readonly object gate = new object();
        private readonly Dictionary<string, KnownReceipt> receipts = new Dictionary<string, KnownReceipt>(StringComparer.Ordinal);
        private readonly List<ReceiptRequestRecord> requests = new List<ReceiptRequestRecord>();
        private string sharedKey;
        private byte[] aesKey;

        /// <summary>sharedKey null: the setting STANDIN_RECEIPT_KEY (default "dalravo-standin-receipt-key").</summary>
        public ReceiptServer(string sharedKey = null)
        {
            SharedKey = sharedKey ?? ServerSettings.ReceiptKey;
        }

        #region Admin (in-process)
        public string SharedKey
        {
            get { lock (gate) return sharedKey; }
            set
            {
                if (string.IsNullOrEmpty(value)) throw new ArgumentException("empty key");
                byte[] key = DeriveKey(value);
                lock (gate)
                {
                    sharedKey = value;
                    aesKey = key;
                }
            }
        }

        /// <summary>Registers (or changes) a receipt, by its whole text or its transaction id.</summary>
        public void RegisterReceipt(string receiptOrTransactionId, ReceiptState state)
        {
            if (string.IsNullOrEmpty(receiptOrTransactionId)) throw new ArgumentException("empty receipt", nameof(receiptOrTransactionId));
            lock (gate) receipts[receiptOrTransactionId] = new KnownReceipt { Key = receiptOrTransactionId, State = state };
        }

        /// <summary>Every request that decrypted, oldest first.</summary>
        public IReadOnlyList<ReceiptRequestRecord> Requests { get { lock (gate) return requests.ToList(); } }

        #endregion

        protected override ServerResponse Handle(ServerRequest request)
        {
            if (request.Path != Route) return Answer(404, new JsonObject { ["status"] = TOKEN_NOT_FOUND_ERROR, ["message"] = "unknown path " + request.Path });

            byte[] key;
            lock (gate)
            {
                key = aesKey;
            }

            string cipherText;
            try
            {
                using (var doc = JsonDocument.Parse(request.Body ?? string.Empty))
                {
                    if (doc.RootElement.ValueKind != JsonValueKind.Object
                        || !doc.RootElement.TryGetProperty("data", out JsonElement data)
                        || data.ValueKind != JsonValueKind.String)
                        return BadRequest("body must be {\"data\":\"...\"}");
                    cipherText = data.GetString();
                }
            }
            catch (JsonException)
            {
                return BadRequest("body is not JSON");
            }

            string plain;
            try
            {
                plain = Decrypt(cipherText, key);
            }
            catch (FormatException)
            {
                return BadRequest("data is not Base64");
            }
            catch (CryptographicException)
            {
                return Answer(403, new JsonObject { ["status"] = CONFIG_NOT_FOUND, ["message"] = "cannot decrypt with the shared key" });
            }

            string receipt, metaJson;
            try
            {
                using (var doc = JsonDocument.Parse(plain))
                {
                    var root = doc.RootElement;
                    if (root.ValueKind != JsonValueKind.Object) return BadRequest("request is not a JSON object");
                    receipt = root.TryGetProperty("receipt", out JsonElement r) && r.ValueKind == JsonValueKind.String ? r.GetString() : null;
                    metaJson = root.TryGetProperty("meta", out JsonElement m) && m.ValueKind == JsonValueKind.Object ? m.GetRawText() : null;
                }
            }
            catch (JsonException)
            {
                return BadRequest("decrypted request is not JSON");
            }

            var record = new ReceiptRequestRecord
            {
                PlainJson = plain,
                MetaJson = metaJson,
                Receipt = receipt,
                TransactionId = TransactionIdOf(receipt),
                ReceivedUtc = DateTime.UtcNow,
            };

            ServerResponse answer;
            if (string.IsNullOrEmpty(receipt)) answer = BadRequest("receipt missing");
            else if (metaJson == null) answer = BadRequest("meta missing");
            else answer = Validate(receipt, record.TransactionId);

            record.AnsweredStatusCode = answer.StatusCode;
            record.AnsweredBody = answer.Body;
            lock (gate) requests.Add(record);
            return answer;
        }

        private ServerResponse Validate(string receipt, string transactionId)
        {
            KnownReceipt known;
            lock (gate)
            {
                if (!receipts.TryGetValue(receipt, out known) && transactionId != null)
                    receipts.TryGetValue(transactionId, out known);
            }
            if (known == null)
                return Answer(404, new JsonObject { ["status"] = TOKEN_NOT_FOUND_ERROR, ["state"] = (int)ReceiptState.Invalid, ["message"] = "receipt not found" });

            switch (known.State)
            {
                case ReceiptState.Verified:
                    return Answer(200, new JsonObject { ["status"] = SUCCESS, ["state"] = (int)ReceiptState.Verified });
                case ReceiptState.Pending:
                    return Answer(202, new JsonObject { ["status"] = TIMEOUT, ["state"] = (int)ReceiptState.Pending, ["message"] = "purchase pending at the store" });
                default:
                    return Answer(422, new JsonObject { ["status"] = TOKEN_NOT_FOUND_ERROR, ["state"] = (int)ReceiptState.Invalid, ["message"] = "receipt invalid" });
            }
        }

        #region Helpers
        private static ServerResponse Answer(int httpStatus, JsonObject body) => ServerResponse.Json(httpStatus, body);

        private static ServerResponse BadRequest(string message)
        {
            return Answer(400, new JsonObject { ["status"] = INVALID_TOKEN_ERROR, ["message"] = message });
        }

        private static byte[] DeriveKey(string sharedKey)
        {
            if (string.IsNullOrEmpty(sharedKey)) throw new ArgumentNullException(nameof(sharedKey));
            return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(sharedKey), SALT, ITERATIONS, HashAlgorithmName.SHA256, KEY_SIZE);
        }

        private static string Decrypt(string cipherText, byte[] key)
        {
            byte[] all = Convert.FromBase64String(cipherText ?? string.Empty);
            if (all.Length < 32 || all.Length % 16 != 0) throw new CryptographicException("bad cipher text length");
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                byte[] iv = all.AsSpan(0, 16).ToArray();
                byte[] plain = aes.DecryptCbc(all.AsSpan(16), iv, PaddingMode.PKCS7);
                try
                {
                    return new UTF8Encoding(false, true).GetString(plain);
                }
                catch (DecoderFallbackException)
                {
                    throw new CryptographicException("decrypted bytes are not UTF-8");
                }
            }
        }

        /// <summary>"TransactionID" of a Unity IAP receipt JSON, null when the receipt is not one.</summary>
        private static string TransactionIdOf(string receipt)
        {
            JsonElement? root = TryParse(receipt);
            if (root == null || root.Value.ValueKind != JsonValueKind.Object) return null;
            foreach (var property in root.Value.EnumerateObject())
            {
                if (string.Equals(property.Name, "TransactionID", StringComparison.OrdinalIgnoreCase) && property.Value.ValueKind == JsonValueKind.String)
                    return property.Value.GetString();
            }
            return null;
        }

        private static JsonElement? TryParse(string text)
        {
            if (string.IsNullOrEmpty(text)) return null;
            string trimmed = text.TrimStart();
            if (trimmed.Length == 0 || (trimmed[0] != '{' && trimmed[0] != '[')) return null;
            try
            {
                using (var doc = JsonDocument.Parse(text))
                    return doc.RootElement.Clone();
            }
            catch (JsonException)
            {
                return null;
            }
        }
        #endregion
    }
}
