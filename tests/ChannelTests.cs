using System;
using System.Linq;
using EvneTix.ChannelSDK.Common;
using StandIn;
using Xunit;

public class ChannelTests : IDisposable
{
    public ChannelTests() { TestGame.NewDevice(); Engine.Step(); }
    /// <summary>
    /// Removing the no-fill setting and clearing the static flag keeps one test's ad state from
    /// reaching the next.
    /// </summary>
    public void Dispose() { Engine.Settings.Remove("STANDIN_CHANNEL_ADS_NOFILL"); GalroMexSDKManager.isAdClose = false; }

    static GalroMexSDKManager Sdk => GalroMexSDKManager.instance;
    /// <summary>
    /// Counts exact matches only, so a call logged with other arguments is not counted.
    /// </summary>
    static int Count(string call) => Java.Calls.FindAll(c => c == call).Count;

    [Fact]
    public void RewardedVideoAnswersSuccessOnCloseOnceAndTheSkinPairOnlyWithIsSkins()
    {
        string answers = "";
        bool rewarded = false;
        // The success callback records isAdClose at the moment it runs, so the test shows the flag
        // is already set when success is reported.
        Sdk.WatchRewardVideo(() => { answers += "ok"; rewarded = GalroMexSDKManager.isAdClose; }, () => answers += "fail");
        Engine.Step();
        Assert.Equal("ok", answers);
        Assert.True(rewarded);

        // With false as the third argument, neither callback runs, so the answers stay "ok".
        Sdk.WatchRewardVideo2(() => answers += " ok2", () => answers += " fail2", false);
        Engine.Step();
        Assert.Equal("ok", answers);

        // After 3.1 simulated seconds, the same call with true does answer success.
        Engine.Run(3.1f);
        Sdk.WatchRewardVideo2(() => answers += " ok2", () => answers += " fail2", true);
        Engine.Step();
        Assert.Equal("ok ok2", answers);
    }

    [Fact]
    public void InterstitialIsOneOfFiveNodesAndAClosedOneIsRequestedAgain()
    {
        // Exactly one full-screen ad line must be printed, and its node must be one of the five
        // listed.
        IAPHandler.Instance.AllGGTimeChaPin();
        var shown = Java.Printed.FindAll(l => l.StartsWith("full-screen ad shown"));
        Assert.Single(shown);
        Assert.Contains(shown[0], new[] { 2, 3, 6, 7, 8 }.Select(n => "full-screen ad shown (node " + n + ")"));

        TestGame.Restart();
        Engine.Step();
        // After a restart, the closed ad is requested again, so CreateChannelAds(2) shows up twice
        // in the log.
        Sdk.ShowInterstitalImage();
        Engine.Run(3.1f);
        Assert.Contains("full-screen ad shown (node 3)", Java.Printed);
        Assert.Equal(2, Count("ChannelAdsClient.CreateChannelAds(2)"));
    }

    [Fact]
    public void CatalogRoundTripAndPurchaseAnsweredUnpaid()
    {
        var client = Sdk.channelClient;
        client.ConstructItem(new ProductInfo("skin.ninja", "Ninja", "A skin", "6"));
        client.ConstructItem(new ProductInfo("skin.robot", "Robot", "B skin", "12"));

        var robot = client.GetProductInfo("skin.robot");
        Assert.Equal(new[] { "skin.robot", "Robot", "B skin", "12" }, new[] { robot.getProductID(), robot.getProductName(), robot.getProductDes(), robot.getProductPrice() });
        // Products come back in the order they were added.
        Assert.Equal(new[] { "skin.ninja", "skin.robot" }, Array.ConvertAll(client.GetProductInfos(), p => p.getProductID()));
        Assert.Null(client.GetProductInfo("none"));

        string result = "";
        client.OnPurchaseSuccess += (s, e) => result += "paid";
        client.OnPurchaseFailed += (s, e) => result += e.Message;
        client.InitiatePurchase(robot);
        Engine.Step();
        // Only the failure handler runs, and its message names the product, so the purchase is
        // answered as unpaid.
        Assert.Equal("skin.robot: not paid", result);
    }
}
