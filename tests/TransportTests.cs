/*
 * Checks what the ad and analytics helpers leave behind: the counts kept in the save, and the
 * events and user properties recorded by the analytics service. The constructor gives every test a
 * new device, so saved counts and recorded analytics start from an empty data folder. Rewarded and
 * Interstitial take the first configured ad unit of each kind.
 */
using System.Collections.Generic;
using System.Linq;
using DalraVo.TransportLayer;
using StandIn;
using StandIn.Services;
using Xunit;

public class TransportTests
{
    public TransportTests() { TestGame.NewDevice(); }

    static string Rewarded => TransportLayer.MoPubAdManagerConfig.RewardedAdUnits[0].id;
    static string Interstitial => TransportLayer.MoPubAdManagerConfig.InterstitialAdUnits[0].id;

    [Fact]
    public void AdUtilityCountsOnlyFinishedAdsIntoTheSave()
    {
        // One REWARD and one FAIL for rewarded ads, and two CLOSE and one FAIL for interstitials:
        // only REWARD and CLOSE are expected to count, giving 1 and 2.
        AdUtility.HandleRewardedAdShow(Rewarded, AdUtility.Revive, AdResult.REWARD);
        AdUtility.HandleRewardedAdShow(Rewarded, AdUtility.Revive, AdResult.FAIL);
        AdUtility.HandleInterstitialAdShow(Interstitial, AdResult.CLOSE);
        AdUtility.HandleInterstitialAdShow(Interstitial, AdResult.CLOSE);
        AdUtility.HandleInterstitialAdShow(Interstitial, AdResult.FAIL);

        // Restarting on the same device reloads the save, so the counts must have been written out
        // and not only held in memory.
        TestGame.Restart();

        Assert.Equal(1, SaveManager.Instance.state.rewardedCount);
        Assert.Equal(2, SaveManager.Instance.state.interstitialCount);
    }

    [Fact]
    public void AnalyticsEventsReachTheirPlatformsWithTheirParameters()
    {
        AnalyticUtility.SendEvent("UI_Popup_Test");
        AnalyticUtility.SendEvent("AD_Test", AnalyticPlatform.Facebook, AnalyticPlatform.Firebase, AnalyticPlatform.GameAnalytics);
        // A one-element array holds the enum's default value, which the assert expects to reach
        // GameAnalytics alone.
        AnalyticUtility.SendEvent("GD_Test", new AnalyticPlatform[1]);
        AnalyticUtility.LogUI_ButtonEvent("RevivePopup", "Yes", "Ninja");
        AnalyticUtility.LogGD_PlayerEvent("Best", "Kills", "", 12);

        string[] PlatformsOf(string name) => Analytics.Events.Where(e => e.Name == name).Select(e => e.Platform).ToArray();
        // When no platforms are given, the event reaches all three in this order; given platforms
        // keep the order in which they were passed.
        Assert.Equal(new[] { "GameAnalytics", "Firebase", "Facebook" }, PlatformsOf("UI_Popup_Test"));
        Assert.Equal(new[] { "Facebook", "Firebase", "GameAnalytics" }, PlatformsOf("AD_Test"));
        Assert.Equal(new[] { "GameAnalytics" }, PlatformsOf("GD_Test"));
        var button = Analytics.Events.First(e => e.Name == AnalyticUtility.EventLabel.UIButtonLabel);
        Assert.Equal(new Dictionary<string, object> { { "ScreenType", "RevivePopup" }, { "ButtonName", "Yes" }, { "SkinName", "Ninja" } }, button.Parameters);
        var best = Analytics.Events.First(e => e.Name == AnalyticUtility.EventLabel.GDPlayerLabel);
        // The integer 12 is recorded as the float value, and the stat name goes under the Stats
        // parameter.
        Assert.Equal(12f, best.Value);
        Assert.Equal("Kills", best.Parameters["Stats"]);
    }

    [Fact]
    public void ScalesRecordTheHighestStepReached()
    {
        AnalyticUtility.SetCustomDimension01(12, AnalyticUtility.KillDimension);
        AnalyticUtility.SetCustomDimension(AnalyticUtility.PropertyLabel.ScorePropertyLabel, 99, AnalyticUtility.ScoreDimension);
        AdUtility.HandleRewardedAdShow(Rewarded, AdUtility.Revive, AdResult.REWARD);

        // Properties are keyed Platform/Name; a kill count of 12 is stored as step 10, the highest
        // step it reached, while a score of 99 reaches only step 0.
        Assert.Equal("Kills_10", Analytics.UserProperties["GameAnalytics/CustomDimension01"]);
        Assert.Equal("Score_0", Analytics.UserProperties["Firebase/Score"]);
        // One rewarded ad sets Facebook's Rewarded property to 1 and sends AT_Rewarded_1 to
        // Facebook.
        Assert.Equal("1", Analytics.UserProperties["Facebook/Rewarded"]);
        Assert.Contains(Analytics.Events, e => e.Name == "AT_Rewarded_1" && e.Platform == "Facebook");
    }
}
