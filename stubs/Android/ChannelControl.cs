// Stand-in for the channel SDK's Android control (com.calralor.channelSDK.Android.ChannelControl): tips and dialogs shown as lines, backend values from settings, a product catalog, purchases answered unpaid.
using System.Collections.Generic;
using UnityEngine;

namespace StandIn.Android
{
    public class ChannelControl
    {
        readonly AndroidJavaProxy listener;
        readonly List<ProductInfo> catalog = new List<ProductInfo>();
        int volume = Backend("VOLUME", 100);

        public ChannelControl(Activity activity, AndroidJavaProxy listener) { this.listener = listener; }

        // Backend values: STANDIN_CHANNEL_<NAME>.
        static int Backend(string name, int defaultValue) => Engine.SettingInt("STANDIN_CHANNEL_" + name, defaultValue);
        static bool Switch(string name) => Backend(name, 0) != 0;

        public int getGGint() => Backend("GGINT", 1);
        public bool IsDebugMode() => Switch("DEBUG");
        public int GetReviveControlRate() => Backend("REVIVE_RATE", 100);
        public int GetServiceTimeWithAd() => Backend("SERVICE_TIME", 0);
        public bool GetFaiHongBaoRate() => Switch("FAIHONGBAO");
        public bool GetWinHongBaoRate() => Switch("WINHONGBAO");
        public bool GetHongBaoAutoClickRate() => Switch("HONGBAO_AUTOCLICK");
        public bool GetFullVideoToRewardVideoRate() => Switch("FULLVIDEO_TO_REWARDVIDEO");
        public bool GetFriendGameListShowRate() => Switch("FRIEND_GAMELIST");
        public int Get1YuanLimit() => Backend("1YUAN_LIMIT", 0);
        public int Get5YuanLimit() => Backend("5YUAN_LIMIT", 0);
        public float GetHonbaoMoneyLimit() => Engine.SettingFloat("STANDIN_CHANNEL_HONGBAO_LIMIT", 0f);

        public int GetCurrentVolumn() => volume;
        public void setVolumn(string v) { volume = int.Parse(v); Java.Print("volume " + volume); }

        public void OnExit() => Java.Print("exit dialog: quit the game?");
        public void ShowTips(string msg) => Java.Print("tip: " + msg);
        public void ShowMsg(string msg) => Java.Print("message: " + msg);
        public void CheckUpdate() => Java.Print("update check: this is the latest version");
        public void showPrivacy() => Java.Print("privacy policy shown");
        public void showFeedback() => Java.Print("feedback form shown");
        public void showSettingDialog() => Java.Print("settings dialog shown");
        public void JumpGameCenter() => Java.Print("game centre opened");
        public void MoreGame() => Java.Print("more games opened");
        public void showFriendGameList() => Java.Print("friend game list shown");
        public void hideFriendGameList() => Java.Print("friend game list hidden");
        public void showMoreGameVList() => Java.Print("more-games bottom list shown");
        public void hideMoreGameVList() => Java.Print("more-games bottom list hidden");
        public void showMoreGameHList(int position) => Java.Print("more-games side list shown at " + position);
        public void hideMoreGameHList() => Java.Print("more-games side list hidden");
        public void showHorizontalCecycleList(int position) => Java.Print("more-games carousel shown at " + position);
        public void hideHorizontalCecycleList() => Java.Print("more-games carousel hidden");
        // No WeChat wallet on this device: the red packet is not paid out, so onTixianSuccess never comes.
        public void postWxRedPack(int amount) => Java.Print("red packet of " + amount + ": no WeChat wallet, not paid out");

        // Event tracking: recorded in Java.Calls.
        public void trackEvent(string name, string type) { }
        public void trackEventUMeng(string name, string type) { }
        public void trackEventReYun(string name, string type) { }
        public void trackEventGarletra(string name, string type) { }
        public void trackEventTouTiao(string name, string type) { }
        public void SetRegister(string tag) { }

        // Billing: nothing was ever paid, so there is nothing to resume or deliver.
        public void InitStoreClient() { }
        public void checkPay() { }

        public ProductInfo ConstructProductInfo(string id, string name, string des, string price) => new ProductInfo { id = id, name = name, des = des, price = price };
        public void ConstructItem(ProductInfo p) { catalog.RemoveAll(x => x.id == p.id); catalog.Add(p); }
        public ProductInfo GetProductInfo(string id) => catalog.Find(x => x.id == id);
        public ProductInfo[] GetProductInfos() => catalog.ToArray();

        public void InitiatePurchase(string id) => Unpaid(id);
        public void InitiatePurchase(ProductInfo p) => Unpaid(p.id);
        public void InitiatePurchaseDialog(ProductInfo p) => Unpaid(p.id);
        void Unpaid(string id)
        {
            Java.Print("payment for " + id + ": not paid");
            Java.Answer(listener, "onPurchaseFailed", id + ": not paid");
        }
    }

    // com.calralor.channelSDK.Common.ProductInfo
    public class ProductInfo
    {
        internal string id, name, des, price;
        public string getProductID() => id;
        public string getProductName() => name;
        public string getProductDes() => des;
        public string getProductPrice() => price;
    }
}
