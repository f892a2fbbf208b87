using System;
using StandIn;
using UnityEngine;
using Xunit;

public class SaveTests
{
    public SaveTests() { TestGame.NewDevice(); }

    static SaveState State => SaveManager.Instance.state;

    [Fact]
    public void FirstLaunchCreatesTheSaveAndTheNextLaunchFindsIt()
    {
        Assert.True(PlayerPrefs.HasKey("save"));
        Assert.True(State.isFirstPlay);
        Assert.Equal(GameManager.Instance.defaultSkinNameList[0], State.equippedSkinName);
        Assert.DoesNotContain(State.skinsStatus, s => !s.isLocked);

        SaveManager.Instance.SetFirstPlay(false);
        TestGame.Restart();

        Assert.False(State.isFirstPlay);
    }

    [Fact]
    public void EverySetterIsKeptAcrossLaunches()
    {
        var save = SaveManager.Instance;
        save.SetBestScore(1); save.SetBestKill(2); save.SetBestSurviveTime(3); save.SetBestMaxCombo(4);
        save.SetLastScore(5); save.SetLastKill(6); save.SetLastSurviveTime(7); save.SetLastMaxCombo(8);
        save.AddTotalKillCount(4); save.AddTotalKillCount(5);
        save.SetEquippedSkinName("Ninja"); save.SetDefaultSkinColor(3);
        save.AddRewardedCount(); save.AddInterstitialCount(); save.AddInterstitialCount(); save.AddUnlockedSkinCount();

        TestGame.Restart();

        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 }, new[] { State.bestScore, State.bestKill, State.bestSurviveTime,
            State.bestMaxCombo, State.lastScore, State.lastKill, State.lastSurviveTime, State.lastMaxCombo, State.totalKillCount });
        Assert.Equal("Ninja", State.equippedSkinName);
        Assert.Equal(3, State.defaultSkinId);
        Assert.Equal(new[] { 1, 2, 1 }, new[] { State.rewardedCount, State.interstitialCount, State.unlockedSkinCount });
    }

    [Fact]
    public void SkinsUnlockAndCollectPiecesOnlyWhenGotcha()
    {
        var save = SaveManager.Instance;
        save.AddSkinStatus("Pirate", true, 3);
        save.AddSkinStatus("Robot", false, 0);
        save.AddGotchaPieceToSkinStatus("Pirate", 1);
        save.AddGotchaPieceToSkinStatus("Robot", 0);
        save.UnlockSkin("Robot");
        save.UnlockSkin("Nobody");

        TestGame.Restart();

        var pirate = State.skinsStatus.Find(x => x.name == "Pirate");
        var robot = State.skinsStatus.Find(x => x.name == "Robot");
        Assert.Equal(new[] { false, true, false }, pirate.gatchaSkinPieceArray);
        Assert.True(pirate.isLocked);
        Assert.False(robot.isLocked);
        Assert.Empty(robot.gatchaSkinPieceArray);

        SaveManager.Instance.UnlockAllSkins();
        Assert.DoesNotContain(State.skinsStatus, s => s.isLocked);
    }

    [Fact]
    public void SocialFollowsRotateTheNextButtonAndCountAsAllFollowed()
    {
        var save = SaveManager.Instance;
        save.LikeFacebook();
        Assert.Equal(1, State.socialButtonNextId);
        save.FollowTwitter();
        save.SubscribeYoutube();
        Assert.Equal(3, State.socialButtonNextId);
        Assert.False(save.IsAllSocialNetworksFollowed());
        save.FollowInstagram();

        TestGame.Restart();

        Assert.Equal(0, State.socialButtonNextId);
        Assert.True(SaveManager.Instance.IsAllSocialNetworksFollowed());
    }

    [Fact]
    public void FreeSkinPieceTimeIsKeptAsLocalTime()
    {
        Assert.True(string.IsNullOrEmpty(State.freeSkinPieceLastTime));
        DateTime before = DateTime.Now;
        SaveManager.Instance.WatchedFreeSkinPieceAd();

        TestGame.Restart();

        DateTime last = SaveManager.Instance.GetFreeSkinPieceLastTime();
        Assert.Equal(DateTimeKind.Local, last.Kind);
        Assert.InRange(last, before, DateTime.Now);
    }

    [Fact]
    public void ASecondSaveManagerLeavesTheFirstAsTheOnlyWriter()
    {
        var first = SaveManager.Instance;
        var second = new GameObject("Another").AddComponent<SaveManager>();
        Engine.Step();

        Assert.Same(first, SaveManager.Instance);
        Assert.True(second == null);
    }

    [Fact]
    public void ResetSaveDropsTheStoredKeyUntilTheNextChange()
    {
        SaveManager.Instance.ResetSave();
        Assert.False(PlayerPrefs.HasKey("save"));
        SaveManager.Instance.SetBestScore(10);
        Assert.True(PlayerPrefs.HasKey("save"));
    }
}
