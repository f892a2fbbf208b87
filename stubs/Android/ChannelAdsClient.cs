// Stand-in for the channel SDK's Android ad client (com.calralor.channelAds.ChannelAdsClient): one ad node each; loads (or no fill, per setting) and shows, answering its listener on the main loop.
using System;
using UnityEngine;

namespace StandIn.Android
{
    public class ChannelAdsClient
    {
        readonly AndroidJavaProxy listener;
        string node;
        bool loaded, onScreen;

        public ChannelAdsClient(Activity activity, AndroidJavaProxy listener) { this.listener = listener; }

        // The backend's node set-up: banner nodes stay on screen once shown; rewarded nodes reward before they close; the others are full-screen and close.
        static bool Is(string setting, string defaultNodes, string node) => Array.IndexOf(Engine.Setting(setting, defaultNodes).Split(','), node) >= 0;
        bool Banner => Is("STANDIN_CHANNEL_BANNER_NODES", "1,5", node);

        public void CreateChannelAds(string node) { this.node = node; LoadChannelAds(); }

        public void LoadChannelAds()
        {
            loaded = Engine.Setting("STANDIN_CHANNEL_ADS_NOFILL", "0") != "1";
            if (loaded) Java.Answer(listener, "onAdLoaded", node);
            else Java.Answer(listener, "onAdFailedToLoad", "no fill");
        }

        public bool IsLoaded() => loaded;
        public bool IsCanShow() => loaded && !onScreen;

        public void ShowChannelAds(string node) => ShowChannelAds();
        public void ShowChannelAds()
        {
            if (Banner)
            {
                if (!loaded || onScreen) return;
                onScreen = true;
                Java.Print("banner ad shown (node " + node + ")");
                Java.Answer(listener, "onAdOpening", node);
                return;
            }
            if (!loaded) { Java.Answer(listener, "onAdFailedToLoad", "not loaded"); return; }
            loaded = false;
            bool rewarded = Is("STANDIN_CHANNEL_REWARDED_NODES", "4", node);
            Java.Print("full-screen ad shown (node " + node + ")" + (rewarded ? ", rewarded" : ""));
            Java.Answer(listener, "onAdOpening", node);
            if (rewarded) Java.Answer(listener, "onAdRewarded", node);
            Java.Answer(listener, "onAdClosed", node);
        }

        public void HideChannelAds()
        {
            if (!onScreen) return;
            onScreen = false;
            Java.Print("banner ad hidden (node " + node + ")");
        }

        public void DestroyChannelAds() { HideChannelAds(); loaded = false; }
        public string MediationAdapterClassName() => null;
    }
}
