/*
 * Wraps a Java ad client built against the current Unity activity and forwards create, load, show,
 * hide and destroy requests to it by method name. The class is also a proxy for the Java listener
 * interface. The Java side calls its lower-case on… methods by name, and each one raises the
 * matching C# event, wrapping any string it receives in AdCallbackEventArgs. Some callbacks have
 * overloads with and without a string, so either form of the Java call is matched.
 */
using System;
using UnityEngine;


namespace EvneTix.ChannelAds.Common
{
    public class ChannelAdsClient : AndroidJavaProxy
    {
        /// <summary>
        /// Set once in the constructor and used by every request and pass-through method below.
        /// </summary>
        private AndroidJavaObject channelAdsClient;

        /// <summary>
        /// Events typed with EventArgs may receive either EventArgs.Empty or an
        /// AdCallbackEventArgs, depending on which overload Java invoked; a handler needing Message
        /// must cast and check.
        /// </summary>
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdCallbackEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<AdCallbackEventArgs> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClick;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
        public event EventHandler<EventArgs> OnVideoCloseAfterComplete;
        public event EventHandler<EventArgs> OnFrequency;
        public event EventHandler<AdCallbackEventArgs> OnNetError;



        /// <summary>
        /// 构造函数
        /// </summary>
        public ChannelAdsClient() : base("com.calralor.channelAds.IChannelAdsListener")
        {
            // Passes the current activity and this proxy to the Java constructor, so the Java
            // client can report back through the on… methods. This only works on Android, where
            // the UnityPlayer class exists.
            AndroidJavaObject _currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            channelAdsClient = new AndroidJavaObject("com.calralor.channelAds.ChannelAdsClient", _currentActivity, this);
        }

        /// <summary>
        /// 给Android端创建一个广告实例
        /// </summary>
        /// <param name="adUnitId"></param>
        public void CreateChannelAds(object adUnitId)
        {
            // Wrapping the id in an array makes it a single Java argument, even if the object is
            // itself an array.
            this.CreateChannelAds(new object[]{
                adUnitId
             });
        }

        /// <summary>
        /// 给Android端创建一个广告实例
        /// </summary>
        /// <param name="adUnitId"></param>
        public void CreateChannelAds(object[] adUnitId)
        {
            // The array's elements become the Java method's arguments, so their count and types
            // must match a CreateChannelAds signature on the Java side.
            channelAdsClient.Call("CreateChannelAds", adUnitId);
        }

        /// <summary>
        /// 通知Android端加载广告
        /// </summary>
        public void LoadChannelAds()
        {
            channelAdsClient.Call("LoadChannelAds");
        }

        /// <summary>
        /// 读取广告是否可以播放
        /// </summary>
        /// <returns>true 可以播放，false 不可以播放</returns>
        public bool IsLoaded()
        {
            // A synchronous JNI call: it returns once the Java method has produced its boolean.
            return channelAdsClient.Call<bool>("IsLoaded");
        }

        /// <summary>
        /// 判断广告播放后是否可以继续播放
        /// </summary>
        /// <returns></returns>
        public bool IsCanShow()
        {
            return channelAdsClient.Call<bool>("IsCanShow");
        }

        /// <summary>
        /// 通知Andriod显示广告
        /// </summary>
        public void ShowChannelAds()
        {
            channelAdsClient.Call("ShowChannelAds");
        }

        public void ShowChannelAds(string node)
        {
            // Same Java method name as the parameterless overload; the single string argument
            // selects the Java overload taking one parameter.
            channelAdsClient.Call("ShowChannelAds", new object[] { node });
        }

        /// <summary>
        /// 通知Andriod端隐藏广告
        /// </summary>
        public void HideChannelAds()
        {
            channelAdsClient.Call("HideChannelAds");
        }

        /// <summary>
        /// 通知Android端销毁广告
        /// </summary>
        public void DestroyChannelAds()
        {
            channelAdsClient.Call("DestroyChannelAds");
        }

        /// <summary>
        /// 查询当前是否有中介方
        /// </summary>
        /// <returns>中介方的类名</returns>
        public string MediationAdapterClassName()
        {
            return channelAdsClient.Call<string>("MediationAdapterClassName");
        }


        /// <summary>
        /// 广告加载成功
        /// </summary>
        /// <param name="msg"></param>
        public void onAdLoaded(string msg)
        {
            // Every callback checks for subscribers first, because invoking an event with none
            // attached throws a NullReferenceException.
            if (OnAdLoaded != null)
            {
                // OnAdLoaded is declared with EventArgs, so handlers receive the message only by
                // downcasting to AdCallbackEventArgs.
                AdCallbackEventArgs args = new AdCallbackEventArgs()
                {
                    Message = msg
                };
                OnAdLoaded(this, args);
            }
        }

        /// <summary>
        /// 广告加载失败
        /// </summary>
        /// <param name="errorReason"></param>
        public void onAdFailedToLoad(string errorReason)
        {
            if (OnAdFailedToLoad != null)
            {
                AdCallbackEventArgs args = new AdCallbackEventArgs()
                {
                    Message = errorReason
                };
                OnAdFailedToLoad(this, args);
            }
        }

        /// <summary>
        /// 广告展示成功，可以调用  ShowChannelAds() 开始播放
        /// </summary>
        /// <param name="msg"></param>
        public void onAdOpening(string msg)
        {
            if (OnAdOpening != null)
            {
                AdCallbackEventArgs args = new AdCallbackEventArgs()
                {
                    Message = msg
                };
                OnAdOpening(this, args);
            }
        }

        /// <summary>
        /// 广告开始播放（仅限激励广告）
        /// </summary>
        public void onAdStarted()
        {
            if (OnAdStarted != null)
            {
                OnAdStarted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Overload for the Java call without a string: OnAdOpening is raised with EventArgs.Empty,
        /// so no Message is available.
        /// </summary>
        public void onAdOpening() { 
            if (OnAdOpening != null)
            {
                OnAdOpening(this, EventArgs.Empty);
            }
        }

        public void onAdLoaded()
        {
            if (OnAdLoaded != null)
            {
                OnAdLoaded(this, EventArgs.Empty);
            }
        }
        public void onAdClosed() {
            if (OnAdClosed != null)
            {
                OnAdClosed(this,EventArgs.Empty);
            }
        }
        public void onAdClick() {
            if (OnAdClick != null)
            {
                OnAdClick(this, EventArgs.Empty);
            }
        }
        

        /// <summary>
        /// 广告关闭，当退回到游戏画面时
        /// </summary>
        public void onAdClosed(string msg)
        {
            if (OnAdClosed != null)
            {
                AdCallbackEventArgs args = new AdCallbackEventArgs()
                {
                    Message = msg
                };
                OnAdClosed(this, args);
            }
        }

        /// <summary>
        /// 广告奖励回调
        /// </summary>
        /// <param name="type">奖励类型</param>
        public void onAdRewarded(string type)
        {
            // The reward type string is passed on unchanged in Message.
            if (OnAdRewarded != null)
            {
                AdCallbackEventArgs args = new AdCallbackEventArgs()
                {
                    Message = type
                };
                OnAdRewarded(this, args);
            }
        }

        /// <summary>
        /// 广告将跳转到桌面
        /// </summary>
        public void onAdLeftApplication()
        {
            // Java calls this by the name onAdLeftApplication, while the event is named
            // OnAdLeavingApplication. Renaming the method breaks the callback, because proxy
            // methods are matched by name.
            if (OnAdLeavingApplication != null)
            {
                OnAdLeavingApplication(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 视频播放完成，关闭按钮显示后
        /// </summary>
        public void onVideoCloseAfterComplete()
        {
            if (OnVideoCloseAfterComplete != null)
            {
                OnVideoCloseAfterComplete(this, EventArgs.Empty);   
            }
        }

        /// <summary>
        /// 达到当前广告频次
        /// </summary>
        public void onFrequency()
        {
            if (OnFrequency != null)
            {
                OnFrequency(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 广告请求失败（网络超时）
        /// </summary>
        public void onNetError(string error)
        {
            if (OnNetError != null)
            {
                AdCallbackEventArgs args = new AdCallbackEventArgs()
                {
                    Message = error
                };
                OnNetError(this, args);
            }
        }







        /// <summary>
        /// These pass-throughs let callers invoke any Java method on the ad client by name,
        /// including ones not wrapped above; an empty array means no arguments.
        /// </summary>
        public T Call<T>(string _methodName)
        {
            return Call<T>(_methodName,new object[] { });
        }
        public T Call<T>(string _methodName, object[] _content)
        {
            return channelAdsClient.Call<T>(_methodName, _content);
        }

        public void Call(string _methodName)
        {
            Call(_methodName,new object[] { });
        }
        public void Call(string _methodName, object[] _content)
        {
            channelAdsClient.Call(_methodName, _content);
        }



    }
}
