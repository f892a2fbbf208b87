/*
 * Runs three store steps with the servers StubServers starts: the store manager's initialize,
 * purchase and restore flow, receipt validation for one receipt per server state, and opening the
 * native store page. Do runs each step and then the Engine frame loop until a handler calls
 * Answer, which sets the shared answered flag, or until ten simulated seconds pass. The servers
 * are stopped in a finally block, so they are stopped even when a step throws.
 */
using System;
using DalraVo.TransportLayer;
using DalraVo.TransportLayer.Production;
using StandIn;
using StandIn.Servers;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Example
{
    // S1-S3: the store manager against the billing stand-in (it answers unpaid), receipt validation
    // against the receipt server stand-in, and the native store page.
    public static class StoreExample
    {
        /// <summary>
        /// An empty component type that gives the Store GameObject a MonoBehaviour to start
        /// coroutines on.
        /// </summary>
        private class Container : MonoBehaviour { }

        /// <summary>
        /// Do sets it false before each step and Answer sets it true. Because it is static, all
        /// steps share it and only one step can wait at a time.
        /// </summary>
        private static bool answered;

        public static void Run()
        {
            StubServers.StartAll();
            try
            {
                MonoBehaviour container = new GameObject("Store").AddComponent<Container>();
                var settings = ScriptableObject.CreateInstance<IAPServerValidatorSettings>();
                // The same settings object, carrying ServerSettings.ReceiptKey as securityKey,
                // goes to both the store manager and the validator.
                settings.securityKey = ServerSettings.ReceiptKey;

                StoreManager(container, settings);
                ReceiptValidation(container, settings);
                StorePage();
            }
            finally
            {
                StubServers.StopAll();
            }
        }

        private static void StoreManager(MonoBehaviour container, IAPServerValidatorSettings settings)
        {
            Console.WriteLine("S1 store manager");
            var catalog = new IAPStoreCatalog();
            catalog.productList.Add(new IAPStoreProduct { id = "coins_100", type = ProductType.Consumable });
            catalog.productList.Add(new IAPStoreProduct { id = "remove_ads", type = ProductType.NonConsumable });

            IIAPStoreManager store = new IAPStoreManager();
            store.StoreInitialized += () => Answer("StoreInitialized");
            store.StoreInitializeFailed += () => Answer("StoreInitializeFailed");
            // The id may be null, and a null id prints as "null".
            store.PurchaseFailed += id => Answer("PurchaseFailed " + (id ?? "null"));
            store.PurchasePending += id => Answer("PurchasePending " + id);
            store.PurchaseCompleted += id => Answer("PurchaseCompleted " + id);
            store.TransactionsRestored += restored => Answer("TransactionsRestored " + restored);

            // This purchase is tried before Initialize; if no event fires, Do prints "(no answer)"
            // after 10 simulated seconds.
            Do("purchase coins_100 before Initialize", () => store.InitiatePurchase("coins_100"));
            Do("Initialize", () => store.Initialize(container, settings, catalog));
            // Prints each product's title, description, price and currency code as the catalog
            // holds them after Initialize.
            foreach (var product in catalog.productList)
                Console.WriteLine("    {0}: \"{1}\", \"{2}\", {3} {4}", product.id, product.title, product.description, product.price, product.currencyCode);
            Do("purchase coins_100", () => store.InitiatePurchase("coins_100"));
            // productList[0] is coins_100, the first product added.
            Console.WriteLine("    coins_100 status: " + catalog.productList[0].purchaseStatus);
            Do("RestorePurchase", store.RestorePurchase);
        }

        private static void ReceiptValidation(MonoBehaviour container, IAPServerValidatorSettings settings)
        {
            Console.WriteLine("S2 receipt validation (receipt server on " + StubServers.Receipt.BaseUrl + ")");
            var validator = new IAPServerValidator();
            validator.Initialize(settings);
            // Each state gets its own transaction id, e.g. Verified gives "example-verified", and
            // the id is registered on the receipt server with that state before it is validated.
            foreach (var state in new[] { ReceiptState.Verified, ReceiptState.Pending, ReceiptState.Invalid })
            {
                string transaction = "example-" + state.ToString().ToLowerInvariant();
                StubServers.Receipt.RegisterReceipt(transaction, state);
                // The receipt JSON carries the registered transaction id, which links the request
                // to the state set above.
                string receipt = "{\"Store\":\"GooglePlay\",\"TransactionID\":\"" + transaction + "\",\"Payload\":\"{}\"}";
                var product = new Product(new ProductDefinition("coins_100", ProductType.Consumable), null, receipt);

                Do("validate receipt " + transaction + " (server holds it as " + state + ")",
                   () => container.StartCoroutine(validator.ValidateReceiptOnServer(product, (result, p) => Answer(result.ToString()))));
                var requests = StubServers.Receipt.Requests;
                // The last request the receipt server recorded is taken as the one this validation
                // made.
                var request = requests[requests.Count - 1];
                Console.WriteLine("    server got receipt of {0} from {1}, answered {2} {3}",
                                  request.TransactionId, request.MetaField("bundle_id"), request.AnsweredStatusCode, request.AnsweredBody);
            }
        }

        private static void StorePage()
        {
            Console.WriteLine("S3 native store");
            INativeStore nativeStore = new NativeStore();
            // The URL is the market scheme with Application.identifier as the id.
            nativeStore.OpenStore("market://details?id=" + Application.identifier);
        }

        // Runs the step, then the frame loop until an answer comes (at most 10 simulated seconds).
        private static void Do(string what, Action action)
        {
            Console.WriteLine("  " + what);
            answered = false;
            action();
            // A false result from RunUntil means no answer came within the limit.
            if (!Engine.RunUntil(() => answered, 10))
                Console.WriteLine("    (no answer)");
        }

        private static void Answer(string what)
        {
            answered = true;
            Console.WriteLine("    -> " + what);
        }
    }
}
