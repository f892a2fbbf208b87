using System;
using EvneTix.ChannelSDK.Common;
using StandIn;

namespace Example
{
    // Runs one section of the example: dotnet run --project example -- SECTION
    public static class Program
    {
        public static int Main(string[] args)
        {
            switch (args.Length > 0 ? args[0] : "")
            {
                case "store": StoreExample.Run(); return 0;
                case "channel": Channel(); return 0;
                default:
                    Console.Error.WriteLine("usage: dotnet run --project example -- store|channel");
                    return 1;
            }
        }

        // S4: the channel client's calls and what comes back ("[channel]" lines are what the device shows).
        static void Channel()
        {
            var client = new ChannelClient();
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
            foreach (var call in Java.Calls)
                if (call.Contains(".track") || call.Contains(".SetRegister")) Console.WriteLine("tracked: " + call);

            client.ConstructItem(new ProductInfo("skin.ninja", "Ninja", "The ninja skin", "6"));
            client.ConstructItem(new ProductInfo("skin.robot", "Robot", "The robot skin", "12"));
            foreach (var p in client.GetProductInfos())
                Console.WriteLine("product: " + p.getProductID() + ", " + p.getProductName() + ", " + p.getProductDes() + ", " + p.getProductPrice());
            Console.WriteLine("product skin.none: " + (client.GetProductInfo("skin.none") == null ? "none" : "found"));
            client.InitiatePurchase("skin.ninja");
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
            Console.WriteLine("volume: " + client.GetCurrentVolumn());
            client.SetVolumn("40");
            Console.WriteLine("volume: " + client.GetCurrentVolumn());
            client.CheckVersionUpdate();
            client.JumpGameCenter();
        }
    }
}
