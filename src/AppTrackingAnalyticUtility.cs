/*
 * Sends fixed "AT_"-prefixed event names only to Facebook and Firebase, through
 * TransportLayer.AnalyticManager.SendEvent with the TrackingPlatforms list. Ad count events are
 * sent only for counts listed in AnalyticUtility.InterstitialList or RewardedList. A PlayerPrefs
 * flag records whether app tracking has been initialized once.
 */
using DalraVo.TransportLayer;
using UnityEngine;

/// <summary>
/// Sends the events the ad campaigns track (to Facebook and Firebase): the game's key actions and the
/// steps of the player's rewarded and interstitial ad counts.
/// </summary>
public class AppTrackingAnalyticUtility
{
    private static readonly AnalyticPlatform[] TrackingPlatforms = { AnalyticPlatform.Facebook, AnalyticPlatform.Firebase };

    public static bool IsAppTrackingInitializedFirstTime
    {
        // Stored as int 1 or 0; a missing key reads as 0, which is false.
        get { return PlayerPrefs.GetInt("IsAppTrackingInitializedFirstTime", 0) != 0; }
        set { PlayerPrefs.SetInt("IsAppTrackingInitializedFirstTime", value ? 1 : 0); }
    }

    public static void InterstitialAdCountEvent(int count)
    {
        // Only listed milestones are sent: if the list holds 5, count 5 sends "AT_Interstitial_5"
        // and count 4 sends nothing.
        if (AnalyticUtility.InterstitialList.Contains(count))
            SendEvent("AT_Interstitial_" + count);
    }

    public static void RewardedAdCountEvent(int count)
    {
        if (AnalyticUtility.RewardedList.Contains(count))
            SendEvent("AT_Rewarded_" + count);
    }

    public static void GameStartEvent() { SendEvent("AT_GameStart"); }
    public static void GameEndEvent() { SendEvent("AT_GameEnd"); }
    public static void TutorialCompletedEvent() { SendEvent("AT_TutorialCompleted"); }
    public static void RateEvent() { SendEvent("AT_Rate"); }
    public static void ShareScreenshotEvent(string media) { SendEvent("AT_ShareScreenshot_" + media); }
    public static void ShareSkinEvent(string media) { SendEvent("AT_ShareSkin_" + media); }
    public static void NativeShareEvent() { SendEvent("AT_NativeShare"); }
    public static void ReviveEvent() { SendEvent("AT_Revive"); }
    public static void WatchAdSkinEvent() { SendEvent("AT_WatchAdSkin"); }
    public static void TrySkinEvent() { SendEvent("AT_TrySkin"); }
    public static void FreeSkinPieceEvent() { SendEvent("AT_FreeSkinPiece"); }

    private static void SendEvent(string eventName)
    {
        // TrackingPlatforms is never empty, so AnalyticManager's fallback to all platforms for an
        // empty array does not apply here.
        TransportLayer.AnalyticManager.SendEvent(eventName, TrackingPlatforms);
    }
}
