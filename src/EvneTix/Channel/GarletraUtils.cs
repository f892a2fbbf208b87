/*
 * Holds the Android class and interface names used to reach the Unity player, the channel SDK, the
 * ad client and their listeners, plus a logging helper.
 */
using UnityEngine;
using EvneTix.Channel;
using EvneTix.ChannelAds.Common;
using EvneTix.ChannelSDK.Common;

namespace EvneTix.Channel
{
    /**
     *  工具类
     */
    public class GarletraUtils
    {
        /// Unity进入Android的类path
        public const string UnityActivityClassName = "com.unity3d.player.UnityPlayer";
        /// Sdk进入Android的类path
        public const string ChannelClassName = "com.calralor.channelSDK.Android.ChannelControl";
        /// Sdk Android侧预留的登陆登出回调类PATH
        public const string ChannelListenerName = "com.calralor.channelSDK.Common.IChannelControlListener";

        /// 广告回调
        public const string ChannelAdsListenerName = "com.calralor.channelAds.IChannelAdsListener";

        /// 广告Client
        public const string ChannelAdsClassName = "com.calralor.channelAds.ChannelAdsClient";



        public static void CheckInitialization()
        {
        }

        public static void Log(string _str)
        {
            // Every message goes through Debug.Log with the same fixed prefix, so the messages are
            // easy to filter in the device log.
            Debug.Log("Unity_YKSDKs—Channer:" + _str);
        }

    }
}
