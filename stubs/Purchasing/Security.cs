// Stands in for Unity IAP's local receipt validation (UnityEngine.Purchasing.Security) and its generated tangle data.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security
{
    public interface IPurchaseReceipt { }
    /// <summary>
    /// This stub's class has no fields, unlike Unity's GooglePlayReceipt, which exposes productID,
    /// transactionID, packageName, purchaseToken, purchaseDate and purchaseState.
    /// </summary>
    public class GooglePlayReceipt : IPurchaseReceipt { }
    public class AppleInAppPurchaseReceipt : IPurchaseReceipt { }

    public class IAPSecurityException : Exception
    {
        public IAPSecurityException(string message) : base(message) { }
    }

    public static class GooglePlayTangle
    {
        public static byte[] Data() => StandIn.Billing.Key.ExportSubjectPublicKeyInfo();
    }

    public static class AppleTangle
    {
        // No Apple store on this Android device.
        public static byte[] Data() => Array.Empty<byte>();
    }

    public class CrossPlatformValidator
    {
        private readonly byte[] googlePublicKey;
        private readonly string bundleId;

        /// <summary>
        /// appleRootCert is ignored here, so App Store receipts are never checked, unlike Unity's
        /// validator, which uses that certificate to validate them.
        /// </summary>
        public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
        {
            this.googlePublicKey = googlePublicKey;
            bundleId = appBundleId;
        }

        /// <summary>Checks a Google Play receipt's signature and package; throws IAPSecurityException for any other.</summary>
        public IPurchaseReceipt[] Validate(string unityIAPReceipt)
        {
            try
            {
                using (JsonDocument receipt = JsonDocument.Parse(unityIAPReceipt))
                {
                    string store = receipt.RootElement.GetProperty("Store").GetString();
                    if (store != "GooglePlay")
                        throw new IAPSecurityException("Store not supported: " + store);
                    using (JsonDocument payload = JsonDocument.Parse(receipt.RootElement.GetProperty("Payload").GetString()))
                    {
                        string json = payload.RootElement.GetProperty("json").GetString();
                        byte[] signature = Convert.FromBase64String(payload.RootElement.GetProperty("signature").GetString());
                        using (RSA key = RSA.Create())
                        {
                            key.ImportSubjectPublicKeyInfo(googlePublicKey, out _);
                            if (!key.VerifyData(Encoding.UTF8.GetBytes(json), signature, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1))
                                throw new IAPSecurityException("Invalid signature");
                        }
                        using (JsonDocument purchase = JsonDocument.Parse(json))
                        {
                            if (purchase.RootElement.GetProperty("packageName").GetString() != bundleId)
                                throw new IAPSecurityException("Invalid bundle id");
                        }
                    }
                }
                return new IPurchaseReceipt[] { new GooglePlayReceipt() };
            }
            catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException
                                      || e is ArgumentException || e is FormatException || e is CryptographicException)
            {
                throw new IAPSecurityException("Invalid receipt data: " + e.Message);
            }
        }
    }
}
