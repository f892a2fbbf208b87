using System;
using StandIn.Services;

namespace DalraVo.TransportLayer
{
    public enum AdResult
    {
        REWARD,
        CLOSE,
        FAIL
    }

    public partial class TransportLayer
    {
        /// <summary>
        /// Loads and shows the ad network's rewarded videos and interstitials and tells how each show ended:
        /// a rewarded video played to the end gives REWARD, an interstitial CLOSE, an ad that was not there FAIL.
        /// </summary>
        public static class AdManager
        {
            public static event Action<string, string, AdResult> OnRewardedVideoShowEvent;
            public static event Action<string, AdResult> OnInterstitialShowEvent;

            // A launch starts without the listeners of the last one.
            internal static void Initialize()
            {
                OnRewardedVideoShowEvent = null;
                OnInterstitialShowEvent = null;
            }

            public static void RequestRewardedVideo(string adUnitId)
            {
                AdNetwork.Load(adUnitId);
            }

            public static void RequestInterstitialAd(string adUnitId)
            {
                AdNetwork.Load(adUnitId);
            }

            public static bool HasRewardedVideo(string adUnitId)
            {
                return AdNetwork.IsReady(adUnitId);
            }

            public static bool IsInterstitialReady(string adUnitId)
            {
                return AdNetwork.IsReady(adUnitId);
            }

            public static void ShowRewardedVideo(string adUnitId, string from)
            {
                AdNetwork.Show(adUnitId, finished =>
                {
                    if (OnRewardedVideoShowEvent != null)
                        OnRewardedVideoShowEvent(adUnitId, from, finished ? AdResult.REWARD : AdResult.FAIL);
                });
            }

            public static void ShowInterstitialAd(string adUnitId)
            {
                AdNetwork.Show(adUnitId, finished =>
                {
                    if (OnInterstitialShowEvent != null)
                        OnInterstitialShowEvent(adUnitId, finished ? AdResult.CLOSE : AdResult.FAIL);
                });
            }
        }
    }
}
