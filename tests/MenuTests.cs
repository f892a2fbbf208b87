/*
 * Works the menus and skin screens through UI commands and simulated frame time, checking skin
 * locks, equipping, colours, ads, sharing and the channel dialogs. Tests reach the menu with the
 * imported Menu, Launch or Skins helpers, act with tap or type commands, and then read saved
 * state, panel stacks, printed platform output, opened URLs and the share log. Skin(name) gives a
 * skin card's parts, used to see which of its buttons and areas are showing. A relaunch after a
 * save shows which choices survive a restart. Tests that write Engine.Settings remove the entry in
 * finally.
 */
using System;
using System.Linq;
using StandIn;
using StandIn.Android;
using StandIn.Services;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The menus and skins as the start builds them, used through the console host's commands and the frame loop:
/// one test per job (JOBS.md G11-G21; G15 is not offered in this version), then the rules they rest on.
/// </summary>
public class MenuTests
{
    [Fact]
    public void G11_TheSkinsScreenSlidesItsTabsEquipsAnUnlockedSkinShowsQuestsAndCloses()
    {
        Menu();
        // Medic's unlock is saved, then a relaunch builds the skins screen with it already
        // unlocked.
        SaveManager.Instance.UnlockSkin("medic");
        Launch();
        Do("tap SkinsButton");
        Assert.True(Top(Panel.Type.Skins));
        Assert.Contains("Progress: \"(0/4)\"", Screen());
        Assert.Contains("Text: \"在一场游戏中淘汰75个解锁!\"", Screen());
        Assert.Contains("Header: \"选择颜色\"", Screen());

        var skins = Ui.skinsPanel;
        Engine.Run(1.3f);
        Do("tap CollectableTabButton");
        Engine.Run(0.6f);
        Assert.True(skins.proSkinsAnchoredPosX < 0);
        // The collectable tab slides the skins row to the negative proSkinsAnchoredPosX within 0.6
        // s; the standard tab slides it back to 0.
        Assert.Equal(skins.proSkinsAnchoredPosX, skins.skinsSlider.anchoredPosition.x, 1);
        Do("tap StandardTabButton");
        Engine.Run(0.6f);
        Assert.Equal(0, skins.skinsSlider.anchoredPosition.x, 1);
        // The standard tab's button shows the pressed sprite once it is selected.
        Assert.Same(skins.pressedButtonSprite, skins.normalSkinsButtonImage.sprite);

        Do("tap medicEquipButton");
        Assert.Equal("medic", State.equippedSkinName);
        // Equipping medic shows its equipped area. The jazz card shows its equip button again,
        // with its colour chooser hidden.
        Assert.True(Skin("medic").equippedArea.activeSelf);
        Assert.False(Skin("jazz").equippedArea.activeSelf);
        Assert.True(Skin("jazz").equipButton.activeSelf);
        Assert.False(Skin("jazz").chooseColorPanel.activeSelf);
        // The Christmas skin's ad button is absent outside the event.
        Assert.DoesNotContain("Xmas_deerAdButton", Screen());

        Do("tap SkinsExitButton");
        Engine.Step();
        Assert.True(Top(Panel.Type.Dead));
        // Back on the menu, the Dead panel's skin animation wears the equipped skin.
        Assert.Equal("medic", Ui.deadPanel.skinButtonAnimation.Skeleton.Skin.Name);
        Launch();
        // The equipped skin is saved, so a relaunch keeps it.
        Assert.Equal("medic", State.equippedSkinName);
    }

    [Fact]
    public void G12_ReachingAGoalShowsTheNotificationThenThePopupUnlocksAndEquipsTheSkin()
    {
        Menu();
        Do("tap PlayButton");
        // A die time of 200 meets the asian_fighter goal. The notification shows within 0.6 s,
        // while the skin itself stays locked during the match.
        Gm.playerDieTime = 200;
        Engine.Run(0.6f);
        Assert.Equal("新 皮肤\n解锁!", Ui.gamePanel.foundPieceText.text);
        Assert.Equal(Skin("asian_fighter").questText.text, Ui.gamePanel.pieceCountText.text);
        Assert.True(Skin("asian_fighter").isLocked);

        DieToMenu();
        Assert.True(Engine.RunUntil(() => Top(Panel.Type.SkinUnlock), 2));
        // The unlock popup appears within 2 s of returning to the menu, showing that skin's
        // background. About 0.2 s later the skin is unlocked and equipped.
        Assert.Same(Skin("asian_fighter").backgroundWithBody, Ui.skinUnlockPanel.unlockedSkinBackgroundImage.sprite);
        Engine.Run(0.2f);
        Assert.False(Skin("asian_fighter").isLocked);
        Assert.Equal("asian_fighter", State.equippedSkinName);
        Do("tap SkinUnlockCloseButton");
        Assert.True(Top(Panel.Type.Dead));
    }

    [Fact]
    public void G13_TheChannelVideoOfAnAdSkinsCardUnlocksItWithATip()
    {
        Skins();
        Do("tap bomber_tomatoAdButton");
        Engine.Run(0.5f);
        // The ad button plays a rewarded video on node 4. After it, the tip shows and the skin is
        // unlocked and equipped.
        Assert.Contains("full-screen ad shown (node 4), rewarded", Java.Printed);
        Assert.Contains("tip: 已获得皮肤，感谢您的支持!", Java.Printed);
        Assert.False(Skin("bomber_tomato").isLocked);
        Assert.Equal("bomber_tomato", State.equippedSkinName);
    }

    [Fact]
    public void G14_TheTryButtonPlaysTheChannelVideoAndUnlocksThatSkinAFailedVideoLeavesItLocked()
    {
        Skins();
        // Pirate has no try button; bomber_tomato has one and unlocks through it.
        Assert.DoesNotContain("pirateTryButton", Screen());
        Do("tap bomber_tomatoTryButton");
        Engine.Run(0.5f);
        Assert.Contains("full-screen ad shown (node 4), rewarded", Java.Printed);
        Assert.False(Skin("bomber_tomato").isLocked);
        Assert.Equal("bomber_tomato", State.equippedSkinName);

        // A video with no fill, or closed before its reward, fails the try: the failure tip, and the skin stays locked.
        foreach (var (setting, value) in new[] { ("STANDIN_CHANNEL_ADS_NOFILL", "1"), ("STANDIN_CHANNEL_REWARDED_NODES", "0") })
        {
            Engine.Settings[setting] = value;
            try
            {
                Skins();
                Do("tap medicTryButton");
                Engine.Run(0.5f);
                Assert.Contains("tip: 广告播放失败，请稍后重试！", Java.Printed);
                Assert.True(Skin("medic").isLocked);
            }
            finally { Engine.Settings.Remove(setting); }
        }

        // A later revive video unlocks no skin either.
        Do("tap SkinsExitButton");
        Do("tap PlayButton");
        Die();
        Do("tap ReviveButton");
        Engine.Run(0.5f);
        Assert.True(Skin("medic").isLocked);
    }

    [Fact]
    public void G16_BuyingASkinIsAnsweredUnpaidAndTheSkinStaysLocked()
    {
        Skins();
        Do("tap pirateBuyButton");
        Engine.Run(1);
        // The payment answer is not paid, so pirate stays locked and its ZF flag stays 0.
        Assert.Contains("payment for pirate: not paid", Java.Printed);
        Assert.True(Skin("pirate").isLocked);
        Assert.Equal(0, PlayerPrefs.GetInt("ZFpirate"));
    }

    [Fact]
    public void G17_NextAndPreviousChangeTheDefaultSkinsColourSavedAndWornInTheMatch()
    {
        Skins();
        var selector = Skin("jazz").chooseColorPanel.GetComponent<ColorSelector>();
        Do("tap NextColorButton");
        // Next moves the default skin colour id from 0 to 1, changing both the body colour and the
        // jazz skin variant.
        Assert.Equal(1, State.defaultSkinId);
        Assert.Equal(Gm.humanColorList[1], selector.bodyColor.color);
        Assert.Equal("jazz_blue", selector.skinAnimation.Skeleton.Skin.Name);
        Do("tap PrevColorButton");
        Do("tap PrevColorButton");
        // Two Prev taps from 1 go 1 → 0 → 4, wrapping past 0 to the last colour.
        Assert.Equal(4, State.defaultSkinId);

        Do("tap SkinsExitButton");
        Do("tap PlayButton");
        Assert.Equal("jazz_yellow", Gm.player.equippedSkinName);
        // The match wears the chosen variant, and the scoreboard background uses colour 4.
        Assert.Equal(Gm.humanColorList[4], Gm.scoreboardPlayerBackground1.color);
    }

    [Fact]
    public void G18_EachSocialFollowIsSavedOpensItsPageAndUnlocksItsSkinAfterASecondAndAHalf()
    {
        Skins();
        var follows = new (string button, string skin, Func<bool> saved)[]
        {
            ("birdmanFacebookButton", "birdman", () => State.facebookLiked),
            ("vikingTwitterButton", "viking", () => State.twitterFollowed),
            ("L_manYoutubeButton", "L_man", () => State.youtubeSubscribed),
            ("M_boyInstagramButton", "M_boy", () => State.instagramFollowed),
        };
        // Each follow must save its flag and open exactly one URL. At 1.4 s the skin is still
        // locked; by 1.6 s it is unlocked with the popup up.
        foreach (var (button, skin, saved) in follows)
        {
            int urls = Engine.OpenedUrls.Count;
            Do("tap " + button);
            Assert.True(saved());
            Assert.Equal(urls + 1, Engine.OpenedUrls.Count);
            Engine.Run(1.4f);
            Assert.True(Skin(skin).isLocked);
            Engine.Run(0.2f);
            Assert.True(Top(Panel.Type.SkinUnlock));
            Assert.False(Skin(skin).isLocked);
            // Only the followed skin unlocks: every skin later in the list is still locked.
            Assert.All(follows.SkipWhile(f => f.skin != skin).Skip(1), f => Assert.True(Skin(f.skin).isLocked));
            Do("tap SkinUnlockCloseButton");
        }
        Assert.True(SaveManager.Instance.IsAllSocialNetworksFollowed());
    }

    [Fact]
    public void G19_TheGameLinkAndAnUnlockedSkinAreShared()
    {
        Skins();
        Do("tap birdmanFacebookButton");
        // 1.7 s is past the 1.5 s unlock, so the unlock popup with its share buttons is up.
        Engine.Run(1.7f);
        foreach (var app in new[] { "Facebook", "Twitter" })
        {
            Do("tap ShareSkin" + app + "Button");
            Assert.Equal(app, ShareSheet.Shared.Last().App);
            Assert.NotNull(ShareSheet.Shared.Last().Image);
            // Each skin share goes to the named app with an image, and 1.1 s passes before the
            // next tap.
            Engine.Run(1.1f);
        }
        Do("tap SkinUnlockCloseButton");
        Do("tap SkinsExitButton");
        Do("tap ShareGameButton");
        // The game share names no app and carries the store page URL in its text.
        Assert.Null(ShareSheet.Shared.Last().App);
        Assert.Contains(DalraVo.Utils.StorePageURL, ShareSheet.Shared.Last().Text);
    }

    [Fact]
    public void G20_TheRateButtonSavesOpensTheStorePageAndHidesItself()
    {
        Menu();
        Do("tap RateButton");
        // Rating saves GameRated, opens the store page and removes the button from the screen.
        Assert.Equal(1, PlayerPrefs.GetInt("GameRated"));
        Assert.Equal(DalraVo.Utils.StorePageURL, Engine.OpenedUrls.Last());
        Assert.DoesNotContain("RateButton", Screen());
    }

    [Fact]
    public void G21_TheSettingsButtonOpensTheChannelsDialogPrivacyAndSoundReachTheChannel()
    {
        Menu();
        Do("tap SettingsButton");
        Assert.Contains("settings dialog shown", Java.Printed);
        Do("tap PrivacyButton");
        Assert.Contains("privacy policy shown", Java.Printed);
        Do("tap SoundOffButton");
        // The sound buttons set the channel volume to 0 and 100.
        Assert.Equal(0, GalroMexSDKManager.instance.GetVolumn());
        Do("tap SoundOnButton");
        Assert.Equal(100, GalroMexSDKManager.instance.GetVolumn());
    }

    [Fact]
    public void GatchaPicksFollowTheRarityWeights()
    {
        Menu();
        var picks = new int[3];
        // With weights 1, 0.5 and 0, index 2 is never picked. Index 0 should come up about twice
        // as often as index 1, about 2000 to 1000 in 3000 picks, so the ratio is checked between
        // 1.7 and 2.3.
        for (int i = 0; i < 3000; i++) picks[Gm.ChooseRandomGatchaSkinIndex(new[] { 1f, 0.5f, 0f })]++;
        Assert.Equal(0, picks[2]);
        Assert.InRange(picks[0] / (float)picks[1], 1.7f, 2.3f);
        // With weights 0 and 1, only index 1 can be picked.
        Assert.Equal(1, Gm.ChooseRandomGatchaSkinIndex(new[] { 0f, 1f }));
    }

}
