/*
 * Records finished ads. When an interstitial closes or a rewarded ad grants its reward, the saved
 * count goes up first, and then the new count is sent as a bucketed user property and as a
 * tracking event.
 */
using DalraVo.TransportLayer;

public class AdUtility
{
    /// <summary>
    /// These are placement keys. TrySkin.ShowAd passes the literal "trySkin", which is the same
    /// text as the TrySkin constant.
    /// </summary>
    public const string Revive = "revive";
    public const string OpenSkin = "openSkin";
    public const string TrySkin = "trySkin";
    public const string FreeSkinPiece = "freeSkinPiece";

    public static void HandleInterstitialAdShow(string unitId, AdResult result)
    {
        // Only a closed interstitial is counted. Any other result leaves the saved count and
        // analytics unchanged.
        if (result == AdResult.CLOSE)
        {
            // The count is incremented before state.interstitialCount is read, so both reports
            // below carry the new value.
            SaveManager.Instance.AddInterstitialCount();

            AnalyticUtility.SetUserProperty(AnalyticUtility.PropertyLabel.InterstitialPropertyLabel, SaveManager.Instance.state.interstitialCount, AnalyticUtility.InterstitialList);         
            AppTrackingAnalyticUtility.InterstitialAdCountEvent(SaveManager.Instance.state.interstitialCount);
        }
    }

    public static void HandleRewardedAdShow(string unitId, string from, AdResult result)
    {
        // Only a granted reward is counted, and the count is raised before both reports read it.
        if (result == AdResult.REWARD)
        {
            SaveManager.Instance.AddRewardedCount();

            AnalyticUtility.SetUserProperty(AnalyticUtility.PropertyLabel.RewardedPropertyLabel, SaveManager.Instance.state.rewardedCount, AnalyticUtility.RewardedList);
            AppTrackingAnalyticUtility.RewardedAdCountEvent(SaveManager.Instance.state.rewardedCount);
        }
    }
}
