/*
 * Tests the in-app purchase manager against a local billing service and a receipt-validation
 * server started on a free port, plus the native store's page opening. Each test gets a fresh
 * device, a running server, a two-product catalog and a list that records every store event in
 * order; Dispose stops the server and clears the store host. Initialize must run before purchases
 * succeed. BuyCoins runs a paid purchase whose receipt the server answers in a chosen state, then
 * waits for the validation round trip with Answered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalraVo.TransportLayer;
using DalraVo.TransportLayer.Production;
using StandIn;
using StandIn.Servers;
using StandIn.Services;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// An empty MonoBehaviour that gives Initialize a component on a GameObject to host the store.
/// </summary>
public class StoreContainer : MonoBehaviour { }

// S1, S2: IAPStoreManager against the billing stand-in and the receipt server stand-in (on a free port); S3: NativeStore.
public class StoreTests : IDisposable
{
    readonly ReceiptServer server = new ReceiptServer();
    readonly IAPStoreManager store = new IAPStoreManager();
    readonly IAPStoreCatalog catalog = new IAPStoreCatalog();
    readonly List<string> events = new List<string>();

    public StoreTests()
    {
        TestGame.NewDevice();
        // Start(0) lets the server pick a free port and returns it, so the store host points at
        // that port.
        HostMap.Set(HostMap.StoreHost, "http://127.0.0.1:" + server.Start(0));
        catalog.productList.Add(new IAPStoreProduct { id = "coins_100", type = ProductType.Consumable });
        catalog.productList.Add(new IAPStoreProduct { id = "remove_ads", type = ProductType.NonConsumable });
        store.StoreInitialized += () => events.Add("initialized");
        // A null id is written as "null", so a failure before initialization shows in the event
        // list.
        store.PurchaseFailed += id => events.Add("failed " + (id ?? "null"));
        store.PurchasePending += id => events.Add("pending " + id);
        store.PurchaseCompleted += id => events.Add("completed " + id);
        store.TransactionsRestored += restored => events.Add("restored " + restored);
    }

    public void Dispose()
    {
        server.Stop();
        HostMap.Set(HostMap.StoreHost, null);
    }

    void Initialize()
    {
        var settings = ScriptableObject.CreateInstance<IAPServerValidatorSettings>();
        // The validator uses the server's shared key, so the server accepts its requests.
        settings.securityKey = server.SharedKey;
        store.Initialize(new GameObject("Store").AddComponent<StoreContainer>(), settings, catalog);
        // One step lets the initialization callbacks run, and they fire the initialized event.
        Engine.Step();
    }

    string Receipt(string productId) => store.StoreController.products.WithID(productId).receipt;

    // Paid purchase of coins_100; the server holds its receipt in the given state.
    void BuyCoins(ReceiptState serverState)
    {
        Initialize();
        Billing.Paid = true;
        // The receipt is registered with the server as soon as the purchase is pending, before the
        // validation request arrives.
        store.PurchasePending += id => server.RegisterReceipt(Receipt(id), serverState);
        store.InitiatePurchase("coins_100");
        Engine.Step();
        Assert.Equal(PurchaseStatus.Pending, catalog.productList[0].purchaseStatus);
        // The purchase stays pending until the first validation request is answered, which must
        // happen within 5 s.
        Answered(1, 5);
    }

    void Answered(int requests, float maxSeconds)
    {
        // The wait ends when the server has seen exactly this many requests and no external call
        // is pending. The extra step lets the answer's callbacks run.
        Assert.True(Engine.RunUntil(() => server.Requests.Count == requests && Engine.PendingExternal == 0, maxSeconds));
        Engine.Step();
    }

    [Fact]
    public void InitializeFillsTheCatalogAndRestoreFindsNothing()
    {
        Initialize();

        Assert.Equal(new[] { "initialized" }, events);
        foreach (var product in catalog.productList)
        {
            var meta = store.StoreController.products.WithID(product.id).metadata;
            // Each catalog entry takes its title, description, currency and price from the store's
            // product metadata.
            Assert.Equal((meta.localizedTitle, meta.localizedDescription, meta.isoCurrencyCode, (float)meta.localizedPrice),
                         (product.title, product.description, product.currencyCode, product.price));
        }
        Assert.False(string.IsNullOrEmpty(catalog.productList[0].title));

        store.RestorePurchase();
        Engine.Step();
        // A restore with nothing to restore still reports True as its last event.
        Assert.Equal("restored True", events[^1]);
    }

    [Fact]
    public void PurchasesAreUnpaidAndFailWithNullBeforeInitialize()
    {
        store.InitiatePurchase("coins_100");
        Initialize();
        store.InitiatePurchase("coins_100");
        Engine.Step();

        // Before initialization a purchase fails with a null id. After it, an unpaid purchase
        // fails with the product id and leaves no receipt.
        Assert.Equal(new[] { "failed null", "initialized", "failed coins_100" }, events);
        Assert.Equal(PurchaseStatus.NotPurchased, catalog.productList[0].purchaseStatus);
        Assert.Null(Receipt("coins_100"));
    }

    [Theory]
    [InlineData(ReceiptState.Verified, PurchaseStatus.Purchased, "completed coins_100", "IAP_coins_100_Success_Server")]
    [InlineData(ReceiptState.Invalid, PurchaseStatus.Invalid, "failed coins_100", "IAP_coins_100_Failed_Server")]
    public void APaidPurchaseEndsAsTheServerAnswers(ReceiptState serverState, PurchaseStatus status, string lastEvent, string analytic)
    {
        BuyCoins(serverState);

        Assert.Equal(status, catalog.productList[0].purchaseStatus);
        Assert.Equal(new[] { "initialized", "pending coins_100", lastEvent }, events);
        // The distinct IAP analytics are the client success followed by the server's verdict.
        Assert.Equal(new[] { "IAP_coins_100_Success_Client", analytic }, Analytics.Events.Select(e => e.Name).Where(n => n.StartsWith("IAP_")).Distinct());
    }

    [Fact]
    public void APendingAnswerIsAskedAgainWithTheEncryptedMetaAndReceipt()
    {
        BuyCoins(ReceiptState.Pending);

        Assert.Equal(PurchaseStatus.Pending, catalog.productList[0].purchaseStatus);
        var request = server.Requests[0];
        Assert.Equal(Receipt("coins_100"), request.Receipt);
        // The validation request carries the receipt, plus bundle id, device id, connection type
        // and build number in its meta.
        Assert.Equal(new[] { Application.identifier, SystemInfo.deviceUniqueIdentifier, "wifi", "1" },
                     new[] { "bundle_id", "device_id", "connection_type", "build_number" }.Select(request.MetaField));

        // Changing the server's answer to Verified lets the store's repeat request, allowed up to
        // 70 s, complete the purchase.
        server.RegisterReceipt(Receipt("coins_100"), ReceiptState.Verified);
        Answered(2, 70);
        Assert.Equal(PurchaseStatus.Purchased, catalog.productList[0].purchaseStatus);
        Assert.Equal(new[] { "initialized", "pending coins_100", "completed coins_100" }, events);
    }

    [Fact]
    public void S3_TheNativeStoreOpensTheStorePage()
    {
        INativeStore nativeStore = new NativeStore();
        nativeStore.OpenStore("market://details?id=" + Application.identifier);
        // OpenStore opens exactly the given URL, and nothing else.
        Assert.Equal("market://details?id=" + Application.identifier, Engine.OpenedUrls.Single());
    }
}
