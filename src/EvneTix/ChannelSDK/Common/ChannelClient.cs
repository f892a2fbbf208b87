/*
 * Wraps a native Android control object and forwards game calls to it by Java method name, while
 * also acting as the listener that native code calls back into. The constructor reads the current
 * Unity activity and builds the native object with itself as listener, so every other member
 * depends on that object existing. Store members turn ProductInfo values into native product
 * objects before passing them on, and read native products back through their four getters.
 * Purchase outcomes arrive on the lowercase on... methods and are raised again as C# events
 * carrying a PurchaseResultEventArgs.
 */
using UnityEngine;
using System;
using EvneTix.Channel;

namespace EvneTix.ChannelSDK.Common
{
    /// <summary>
    /// Subclassing AndroidJavaProxy with the listener interface name lets native code call the
    /// lowercase callback methods below; Unity matches each Java interface call to the C# method of
    /// the same name.
    /// </summary>
    public class ChannelClient : AndroidJavaProxy
    {
        
        /// <summary>
        /// Native control object created in the constructor; every forwarding method calls through
        /// it, so none of them may run before construction completes.
        /// </summary>
        private AndroidJavaObject channelClient;

        /// <summary>
        /// Raised from the native callbacks below only when at least one handler is subscribed; all
        /// five events share PurchaseResultEventArgs, using Message for text and Amount for the
        /// numeric case.
        /// </summary>
        public event EventHandler<PurchaseResultEventArgs> OnInitializeFailed;
        public event EventHandler<PurchaseResultEventArgs> OnPurchaseFailed;
        public event EventHandler<PurchaseResultEventArgs> OnPurchaseSuccess;
        public event EventHandler<PurchaseResultEventArgs> OnResumePurchase;
        public event EventHandler<PurchaseResultEventArgs> OnTixianSuccess;

        /// <summary>
        /// The base constructor string must name the Java listener interface exactly, or native
        /// calls cannot reach this proxy.
        /// </summary>
        public ChannelClient() : base("com.calralor.channelSDK.Common.IChannelControlListener")
        {
            // The native control needs the running activity, read from UnityPlayer's static
            // currentActivity field, and this proxy as its listener; both go to its constructor in
            // that order.
            AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            channelClient = new AndroidJavaObject("com.calralor.channelSDK.Android.ChannelControl", currentActivity, this);
        }

        public void OnExit()
        {
            channelClient.Call("OnExit");
        }

        public bool IsDebugMode(){
            return channelClient.Call<bool>("IsDebugMode");
        }

        public void ShowTips(string msg)
        {
            channelClient.Call("ShowTips", msg);
        }

        public void CheckVersionUpdate()
        {
            // The C# name differs from the Java one; the string passed to Call must match the Java
            // method name exactly, including case, as in every forwarding method here.
            channelClient.Call("CheckUpdate");
        }

        public int GetReviveControlRate()
        {
            return channelClient.Call<int>("GetReviveControlRate");
        }

        public int GetServiceTimeWithAd()
        {
            return channelClient.Call<int>("GetServiceTimeWithAd");
        }

        /// <summary>
        /// Each bool and int getter crosses into native code on every call and returns what the
        /// native method reports; nothing is cached on this side.
        /// </summary>
        public bool GetFaiHongBaoRate()
        {
            return channelClient.Call<bool>("GetFaiHongBaoRate");
        }

        public bool GetWinHongBaoRate()
        {
            return channelClient.Call<bool>("GetWinHongBaoRate");
        }

        public bool GetHongBaoAutoClickRate()
        {
            return channelClient.Call<bool>("GetHongBaoAutoClickRate");
        }

        public bool GetFullVideoToRewardVideoRate()
        {
            return channelClient.Call<bool>("GetFullVideoToRewardVideoRate");
        }

        public void ShowMsg(string msg)
        {
            channelClient.Call("ShowMsg", msg);
        }

        public void InitStoreClient()
        {
            channelClient.Call("InitStoreClient");
        }

        public void ConstructItem(ProductInfo product)
        {
            // Builds a native product object from the four ProductInfo fields in id, name,
            // description, price order, then hands that object, not the C# instance, to
            // ConstructItem.
            AndroidJavaObject data = channelClient.Call<AndroidJavaObject>("ConstructProductInfo", product.getProductID(), product.getProductName(), product.getProductDes(), product.getProductPrice());
            channelClient.Call("ConstructItem", data);
        }

        public void ConstructItem(ProductInfo[] _info)
        {
            foreach (ProductInfo product in _info)
                ConstructItem(product);
        }

        public ProductInfo GetProductInfo(string _itemID)
        {
            // A null native result is returned to the caller as null instead of being read.
            AndroidJavaObject data = channelClient.Call<AndroidJavaObject>("GetProductInfo", _itemID);

            if (data == null)
                return null;

            // Reads the four getters in the same order the ProductInfo constructor takes them.
            return new ProductInfo(data.Call<string>("getProductID"), data.Call<string>("getProductName"), data.Call<string>("getProductDes"), data.Call<string>("getProductPrice"));
        }

        public ProductInfo[] GetProductInfos()
        {
            // A null array gives null; an empty one gives an empty ProductInfo array, since the
            // loop then never runs.
            AndroidJavaObject[] data = channelClient.Call<AndroidJavaObject[]>("GetProductInfos");
            if (data == null)
                return null;

            ProductInfo[] info = new ProductInfo[data.Length];

            for (int i = 0; i < data.Length; ++i)
            {
                // Each native element maps to the ProductInfo at the same index, e.g. three native
                // products yield a three-element array in the same order.
                info[i] = new ProductInfo(data[i].Call<string>("getProductID"), data[i].Call<string>("getProductName"), data[i].Call<string>("getProductDes"), data[i].Call<string>("getProductPrice"));
            }
            return info;
        }

        public void InitiatePurchase(string ID)
        {
            // This overload sends only the id string, whereas the ProductInfo overloads send a
            // full native product object built through ConstructProductInfo.
            channelClient.Call("InitiatePurchase", ID);
        }

        public void InitiatePurchase(ProductInfo product)
        {
            AndroidJavaObject data = channelClient.Call<AndroidJavaObject>("ConstructProductInfo", product.getProductID(), product.getProductName(), product.getProductDes(), product.getProductPrice());
            channelClient.Call("InitiatePurchase", data);
        }

        public void InitiatePurchaseDialog(ProductInfo product)
        {
            AndroidJavaObject data = channelClient.Call<AndroidJavaObject>("ConstructProductInfo", product.getProductID(), product.getProductName(), product.getProductDes(), product.getProductPrice());
            channelClient.Call("InitiatePurchaseDialog", data);
        }

        /// <summary>
        /// Called from native code through the proxy; the error text becomes Message, and the log
        /// line is written even when no handler is subscribed.
        /// </summary>
        public void onInitializeFailed(string error)
        {
            GarletraUtils.Log("onInitializeFailed");
            if (OnInitializeFailed != null)
            {
                PurchaseResultEventArgs e = new PurchaseResultEventArgs();
                e.Message = error;
                OnInitializeFailed(this, e);
            }
        }

        /// <summary>
        /// Unlike the failure callbacks, this raises the event first and logs afterwards; the
        /// received string is passed through unchanged as Message.
        /// </summary>
        public void onPurchaseSuccess(string message)
        {

            if (OnPurchaseSuccess != null)
            {
                PurchaseResultEventArgs e = new PurchaseResultEventArgs();
                e.Message = message;
                OnPurchaseSuccess(this, e);

            }
            GarletraUtils.Log("onPurchaseSuccess");
        }

        public void onPurchaseFailed(string error)
        {
            GarletraUtils.Log("onPurchaseFailed");
            if (OnPurchaseFailed != null)
            {
                PurchaseResultEventArgs e = new PurchaseResultEventArgs();
                e.Message = error;
                OnPurchaseFailed(this, e);
            }
        }

        /// <summary>
        /// The product id is carried in Message, not in a separate field, so handlers must read it
        /// from there.
        /// </summary>
        public void onResumePurchase(string ProductId)
        {
            GarletraUtils.Log("onResumePurchase");
            if (OnResumePurchase != null)
            {
                PurchaseResultEventArgs e = new PurchaseResultEventArgs();
                e.Message = ProductId;
                OnResumePurchase(this, e);
            }
        }

        /// <summary>
        /// The only callback that fills Amount instead of Message; the float is passed through
        /// unchanged, e.g. 1.5 arrives as Amount 1.5.
        /// </summary>
        public void onTixianSuccess(float amount)
        {
            
            if (OnTixianSuccess != null)
            {
                PurchaseResultEventArgs e = new PurchaseResultEventArgs();
                e.Amount = amount;
                OnTixianSuccess(this, e);
            }
            GarletraUtils.Log("onTixianSuccess");
        }

        /// <summary>
        /// General path for native methods without a dedicated wrapper; this overload sends no
        /// arguments.
        /// </summary>
        public T Call<T>(string _methodName)
        {
            return Call<T>(_methodName, new object[]{});
        }

        /// <summary>
        /// Elements of _content become the Java arguments in array order, so their count and types
        /// must fit the Java method's signature.
        /// </summary>
        public T Call<T>(string _methodName, object[] _content)
        {
            return channelClient.Call<T>(_methodName, _content);
        }

        public void Call(string _methodName)
        {
            Call(_methodName, new object[] { });
        }

        /// <summary>
        /// Same argument rules as the generic overload, for native methods that return nothing.
        /// </summary>
        public void Call(string _methodName, object[] _content)
        {
            channelClient.Call(_methodName, _content);
        }

        public void CheckPay()
        {
            channelClient.Call("checkPay");
        }

        public void JumpGameCenter(){
            channelClient.Call("JumpGameCenter");
        }

        /// <summary>
        /// All tracking methods forward the name and type strings unchanged and differ only in the
        /// native method they call.
        /// </summary>
        public void TrackEvent(string event_name, string event_type)
        {
            channelClient.Call("trackEvent", event_name, event_type);
        }

        public void SetToutiaoRegister(){
            // Always sends the same fixed tag string; callers cannot choose another.
            channelClient.Call("SetRegister","Creator_Role_Register");
        }

        public void TrackEventUMeng(string event_name, string event_type)
        {
            channelClient.Call("trackEventUMeng", event_name, event_type);
        }

        public void TrackEventReyun(string event_name, string event_type)
        {
            channelClient.Call("trackEventReYun", event_name, event_type);
        }

        public void TrackEventGarletra(string event_name, string event_type)
        {
            channelClient.Call("trackEventGarletra", event_name, event_type);
        }

        public void TrackEventTouTiao(string event_name, string event_type)
        {
            channelClient.Call("trackEventTouTiao", event_name, event_type);
        }

        public int Get1YuanLimit()
        {
            return channelClient.Call<int>("Get1YuanLimit");
        }

        public int Get5YuanLimit()
        {
            return channelClient.Call<int>("Get5YuanLimit");
        }


        public float GetHonbaoMoneyLimit()
        {
            return channelClient.Call<float>("GetHonbaoMoneyLimit");
        }

        public bool GetFriendGameListShowRate()
        {
            return channelClient.Call<bool>("GetFriendGameListShowRate");
        }

        /// <summary>
        /// 用于发送微信红包
        /// </summary>
        public void PostWxRedPack(int amount)
        {
            channelClient.Call("postWxRedPack", amount);
        }

        /// <summary>
        /// 显示好友推荐Banner列表
        /// </summary>
        public void ShowFriendGameList()
        {
            channelClient.Call("showFriendGameList");
        }

        /// <summary>
        /// 关闭好友推荐Banner的列表显示 
        /// </summary>
        public void HideFriendGameList()
        {
            channelClient.Call("hideFriendGameList");
        }

        /// <summary>
        /// 显示底部的横版轮播游戏列表
        /// </summary>
        public void ShowMoreGameVerticalList()
        {
            channelClient.Call("showMoreGameVList");
        }

        /// <summary>
        /// 关闭底部横版轮播游戏列表的显示 
        /// </summary>
        public void HideMoreGameVerticalList()
        {
            channelClient.Call("hideMoreGameVList");
        }

        /// <summary>
        /// 显示左侧的更多游戏的图片
        /// </summary>
        public void ShowMoreGameHorizontalList(int position)
        {
            channelClient.Call("showMoreGameHList", position);
        }

        /// <summary>
        /// 关闭左侧的更多游戏列表的显示  
        /// </summary>
        public void HideMoreGameHorizontalList()
        {
            channelClient.Call("hideMoreGameHList");
        }

        /// <summary>
        /// 显示横向轮播列表推荐游戏 
        /// </summary>
        public void ShowHorizontalCecycleList(int position)
        {
            channelClient.Call("showHorizontalCecycleList", position);
        }

        /// <summary>
        /// 关闭横向轮训推荐游戏列表的显示
        /// </summary>
        public void HideHorizontalCecycleList()
        {
            channelClient.Call("hideHorizontalCecycleList");
        }

        /// <summary>
        /// 打开更多游戏
        /// </summary>
        public void MoreGame()
        {
            channelClient.Call("MoreGame");
        }

        /// <summary>
        /// 获取工管后台下发的int值
        /// </summary>
        public int GetGGint()
        {
            return channelClient.Call<int>("getGGint");
        }

        public int GetCurrentVolumn()
        {
            return channelClient.Call<int>("GetCurrentVolumn");
        }

        /// <summary>
        /// The volume travels to native code as a string, while GetCurrentVolumn returns an int.
        /// </summary>
        public void SetVolumn(string volumn)
        {
            channelClient.Call("setVolumn", volumn);
        }

        public void showPrivacy(){
            channelClient.Call("showPrivacy");
        }

        public void showFeedback(){
            channelClient.Call("showFeedback");
        }
        public void showSettingDialog(){
             channelClient.Call("showSettingDialog");
        }
    }
}
