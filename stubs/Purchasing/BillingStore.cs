// Stands in for the phone's app store billing behind Unity IAP (Google Play): it answers every purchase unpaid; only tests switch it to paid.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;
using UnityEngine.Purchasing;

namespace StandIn
{
    public static class Billing
    {
        /// <summary>For tests only: purchases are paid (receipt, ProcessPurchase) instead of declined. Off again at Engine.Reset.</summary>
        public static bool Paid;

        /// <summary>The store's signing key (small: made at each start); GooglePlayTangle holds its public half.</summary>
        internal static readonly RSA Key = RSA.Create(1024);

        static Billing() { Engine.ResetHandlers += () => Paid = false; }
    }

    internal sealed class BillingStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener listener;
        private readonly HashSet<Product> owned = new HashSet<Product>();

        public ProductCollection products { get; }

        internal BillingStore(IStoreListener listener, List<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(definitions.ConvertAll(d => new Product(d, Metadata(d), null)).ToArray());
        }

        internal void Initialize()
        {
            if (products.all.Length == 0)
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
            else
                listener.OnInitialized(this, this);
        }

        // Title from the id's last part ("coins_100" -> "Coins 100"), price by product type, in US dollars.
        private static ProductMetadata Metadata(ProductDefinition definition)
        {
            string name = definition.id.Substring(definition.id.LastIndexOf('.') + 1).Replace('_', ' ');
            string title = CultureInfo.InvariantCulture.TextInfo.ToTitleCase(name);
            decimal price = definition.type == ProductType.Consumable ? 0.99m : definition.type == ProductType.NonConsumable ? 2.99m : 4.99m;
            return new ProductMetadata(title, title + " (" + definition.type + ")", "USD", price);
        }

        public void InitiatePurchase(string productId)
        {
            Product product = products.WithID(productId);
            if (product == null)
            {
                Debug.LogWarning("Unable to purchase unknown product with id: " + productId);
                return;
            }
            Engine.Post(() => Purchase(product));
        }

        private void Purchase(Product product)
        {
            if (!Billing.Paid)
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            else if (owned.Contains(product))
                listener.OnPurchaseFailed(product, PurchaseFailureReason.DuplicateTransaction);
            else
            {
                product.receipt = Receipt(product);
                owned.Add(product);
                if (listener.ProcessPurchase(new PurchaseEventArgs(product)) == PurchaseProcessingResult.Complete)
                    ConfirmPendingPurchase(product);
            }
        }

        // A consumed consumable can be bought again; other products stay owned.
        public void ConfirmPendingPurchase(Product product)
        {
            if (product.definition.type == ProductType.Consumable)
                owned.Remove(product);
        }

        // Unity IAP's receipt: {"Store","TransactionID","Payload"}, the payload the signed Google Play purchase.
        private static string Receipt(Product product)
        {
            string token = Guid.NewGuid().ToString("N");
            string json = JsonSerializer.Serialize(new
            {
                orderId = "GPA." + token.Substring(0, 20),
                packageName = Application.identifier,
                productId = product.definition.id,
                purchaseTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
                purchaseState = 0,
                purchaseToken = token
            });
            byte[] signature = Billing.Key.SignData(Encoding.UTF8.GetBytes(json), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
            string payload = JsonSerializer.Serialize(new { json, signature = Convert.ToBase64String(signature) });
            return JsonSerializer.Serialize(new { Store = "GooglePlay", TransactionID = token, Payload = payload });
        }

        public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

        // Nothing was bought that could be restored; the store answers done.
        public void RestoreTransactions(Action<bool> callback) => Engine.Post(() => callback(true));
    }
}
