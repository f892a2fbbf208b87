/*
 * Runs the named example sections in the order given on the command line, or every key of Sections
 * when no name is given, and prints each section's output to the console. Engine.Reset is called
 * before each section runs. Channel drives a ChannelClient through its messaging, tracking,
 * product, purchase, backend-value, list and settings calls. Shake builds a text with VertexShakeB
 * and prints each character's quad corners as simulated time advances, using Print to turn a
 * vertex array into one line.
 */
using System;
using EvneTix.ChannelSDK.Common;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using StandIn;
using TMPro;
using TMPro.Examples;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// Runs the SDK parts nothing in the game calls, one section each: `dotnet run --project example -- NAME`
    /// runs one section, no name runs them all.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// The keys are also the default run list and the names shown in the unknown-section
        /// message.
        /// </summary>
        static readonly Dictionary<string, Action> Sections = new Dictionary<string, Action>
        {
            { "channel", Channel },
            { "shake", Shake },
            { "store", StoreExample.Run },
        };

        public static int Main(string[] args)
        {
            // With arguments only those names run, in the given order, and a repeated name runs
            // twice.
            var names = args.Length > 0 ? args : Sections.Keys.ToArray();
            foreach (var name in names)
            {
                // An unknown name stops the run at once with exit code 1, so sections named before
                // it have already run and later ones do not: `channel bogus store` runs channel,
                // then prints the message and returns 1.
                if (!Sections.TryGetValue(name, out var run)) { Console.WriteLine("unknown section " + name + "; sections: " + string.Join(", ", Sections.Keys)); return 1; }
                Console.WriteLine("== " + name);
                // Called before every section, including a repeated one.
                Engine.Reset();
                run();
            }
            // Reached only when every name was found.
            return 0;
        }

        // S4: the channel client's calls and what comes back ("[channel]" lines are what the device shows).
        static void Channel()
        {
            var client = new ChannelClient();
            // The handlers are attached before InitStoreClient and the purchase calls, so a result
            // raised during those calls is printed.
            client.OnPurchaseSuccess += (s, e) => Console.WriteLine("onPurchaseSuccess: " + e.Message);
            client.OnPurchaseFailed += (s, e) => Console.WriteLine("onPurchaseFailed: " + e.Message);
            client.InitStoreClient();

            client.ShowTips("Welcome back!");
            client.ShowMsg("New skins this week");

            client.TrackEvent("match", "start");
            client.TrackEventUMeng("match", "start");
            client.TrackEventReyun("match", "start");
            client.TrackEventGarletra("match", "start");
            client.TrackEventTouTiao("match", "start");
            client.SetToutiaoRegister();
            // Only entries of Java.Calls that contain ".track" or ".SetRegister" are printed, so
            // other recorded calls are left out.
            foreach (var call in Java.Calls)
                if (call.Contains(".track") || call.Contains(".SetRegister")) Console.WriteLine("tracked: " + call);

            // Two products are registered before the listing, the skin.robot lookup for the
            // purchase dialog and the skin.ninja purchase; the fourth argument is the price text.
            client.ConstructItem(new ProductInfo("skin.ninja", "Ninja", "The ninja skin", "6"));
            client.ConstructItem(new ProductInfo("skin.robot", "Robot", "The robot skin", "12"));
            foreach (var p in client.GetProductInfos())
                Console.WriteLine("product: " + p.getProductID() + ", " + p.getProductName() + ", " + p.getProductDes() + ", " + p.getProductPrice());
            // skin.none was never constructed, and a null lookup result prints as "none".
            Console.WriteLine("product skin.none: " + (client.GetProductInfo("skin.none") == null ? "none" : "found"));
            client.InitiatePurchase("skin.ninja");
            // The dialog takes the ProductInfo object found by id, not an id string.
            client.InitiatePurchaseDialog(client.GetProductInfo("skin.robot"));
            client.CheckPay();
            Engine.Step();

            Console.WriteLine("backend: GGint " + client.GetGGint() + ", debug " + client.IsDebugMode() + ", revive rate " + client.GetReviveControlRate()
                + ", service time with ad " + client.GetServiceTimeWithAd());
            Console.WriteLine("switches: fail red packet " + client.GetFaiHongBaoRate() + ", win red packet " + client.GetWinHongBaoRate()
                + ", red packet auto click " + client.GetHongBaoAutoClickRate() + ", full video to rewarded " + client.GetFullVideoToRewardVideoRate()
                + ", friend game list " + client.GetFriendGameListShowRate());
            Console.WriteLine("limits: 1 yuan " + client.Get1YuanLimit() + ", 5 yuan " + client.Get5YuanLimit() + ", red packet money " + client.GetHonbaoMoneyLimit());

            client.ShowFriendGameList();
            client.HideFriendGameList();
            client.ShowMoreGameVerticalList();
            client.HideMoreGameVerticalList();
            client.ShowMoreGameHorizontalList(1);
            client.HideMoreGameHorizontalList();
            client.ShowHorizontalCecycleList(2);
            client.HideHorizontalCecycleList();
            client.MoreGame();

            client.PostWxRedPack(5);
            client.showFeedback();
            client.showPrivacy();
            // Volume is read before and after SetVolumn("40"), so the two lines show whether the
            // string value took effect.
            Console.WriteLine("volume: " + client.GetCurrentVolumn());
            client.SetVolumn("40");
            Console.WriteLine("volume: " + client.GetCurrentVolumn());
            client.CheckVersionUpdate();
            client.JumpGameCenter();
        }

        // S5: VertexShakeB shakes each character of a TextMesh Pro text every 0.1 s.
        static void Shake()
        {
            // The Title object, its TextMeshProUGUI and its VertexShakeB are all created inside
            // the BeginScene/EndScene pair.
            Engine.BeginScene();
            var text = new GameObject("Title", typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
            text.text = "SHAKE";
            text.gameObject.AddComponent<VertexShakeB>();
            Engine.EndScene();

            Console.WriteLine("character quads, bottom-left to top-right, as laid out:");
            // The first line reads textInfo.meshInfo[0].vertices, the laid-out positions. Later
            // lines read mesh.vertices after frames have run, so the two can be compared.
            Print("layout", text.textInfo.meshInfo[0].vertices, text.text);
            Engine.Step();
            Print(Time.time, text.textInfo.meshInfo[0].mesh.vertices, text.text);
            // Each Engine.Run(0.1f) advances 0.1 s, so if Time.time is t after the Step, the lines
            // show about t+0.1, t+0.2 and t+0.3.
            for (int i = 0; i < 3; i++)
            {
                Engine.Run(0.1f);
                Print(Time.time, text.textInfo.meshInfo[0].mesh.vertices, text.text);
            }
        }

        /// <summary>
        /// The invariant culture and F2 format turn 0.1 into "t=0.10 s" with a dot on any machine.
        /// </summary>
        static void Print(float time, Vector3[] v, string chars) => Print(string.Format(CultureInfo.InvariantCulture, "t={0:F2} s", time), v, chars);

        static void Print(string label, Vector3[] v, string chars)
        {
            var quads = new List<string>();
            // Each character owns four vertices, and q steps through quads while q*4 stays inside
            // the array. For "SHAKE", 20 vertices give five quads, and vertex 0 and vertex 2 of
            // each quad are printed as its two corners.
            for (int q = 0; q * 4 < v.Length; q++)
                quads.Add(string.Format(CultureInfo.InvariantCulture, "{0} ({1:F2},{2:F2})-({3:F2},{4:F2})", chars[q], v[q * 4].x, v[q * 4].y, v[q * 4 + 2].x, v[q * 4 + 2].y));
            // Padding the label to 9 characters lines up the quad columns, since "layout" (6) and
            // "t=0.10 s" (8) both fit.
            Console.WriteLine(label.PadRight(9) + string.Join("  ", quads));
        }
    }
}
