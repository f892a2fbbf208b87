/*
 * Plays the built game end to end by issuing UI commands and advancing simulated frame time, then
 * checks what each match and menu feature leaves behind. Each test first reaches a starting point
 * with the statically imported helpers (NewDevice, Restart, Launch, Menu, Match). It then drives
 * time with Engine.Run, Step or RunUntil, and reads the outcome from the player, the fighters,
 * PlayerPrefs, printed platform output, the ad log and analytics events. Victim and Bite are the
 * shared steps for combat: Victim parks a motionless fighter where the player's attack lands, and
 * Bite performs one attack and waits for it to resolve. Each test here that writes Engine.Settings
 * removes the entry in a finally block, so later tests run with the default channel and network
 * behaviour.
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using StandIn.Services;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>
/// The game as the start builds it, played through the console host's commands and the frame loop: one test per
/// job of the match and the menus around it (JOBS.md G1-G10, G22-G28, G30), then the rules they rest on.
/// </summary>
public class GameTests
{
    // A fighter that stands still right in front of the player, who faces down when a match starts.
    static Human Victim(int index = 0)
    {
        var fighter = Gm.humans[index];
        // Disabling the Brain component stops its per-frame updates, so the fighter keeps the spot
        // set below instead of wandering off before the bite.
        fighter.GetComponent<Brain>().enabled = false;
        // Zeroing the velocity clears any motion already under way, so physics does not carry the
        // fighter out of reach.
        fighter.rgbd.velocity = Vector2.zero;
        // The fighter goes 1.2 units straight below the player. For example, a player at (3, 4)
        // puts the fighter at (3, 2.8).
        fighter.transform.position = Player.transform.position + Vector3.up * -1 * 1.2f;
        // Calling Victim again on the same index, as G5 does before its killing bite, puts the
        // fighter back in place after the frames of the previous bite.
        return fighter;
    }

    // One bite: the finger on the attack button for a frame, then the bite's time.
    static void Bite()
    {
        // The hold and release commands together make one tap of the attack button.
        Do("hold AttackButton");
        Do("release AttackButton");
        // Half a second of frames lets the bite's damage, score and pickups settle before the
        // caller checks them. The pooled-potion test needs finer timing, so it waits with RunUntil
        // instead.
        Engine.Run(0.5f);
    }

    [Fact]
    public void G1_FirstLaunchShowsTheFirstPanelAndTheBannerLaterOnesTheMenuWithScores()
    {
        TestGame.NewDevice();
        // On a fresh device the launch itself must have written the "save" key.
        Assert.True(PlayerPrefs.HasKey("save"));
        Assert.True(Top(Panel.Type.First));
        Assert.Contains("FirstPlayButton [button]", Screen());
        Assert.Contains("banner ad shown (node 1)", Java.Printed);

        // First-play off plus a stored last and best score, then a relaunch, stands for a
        // returning player. The menu then opens on the Dead panel, which also shows those scores.
        SaveManager.Instance.SetFirstPlay(false);
        SaveManager.Instance.SetLastScore(120);
        SaveManager.Instance.SetBestScore(300);
        TestGame.Restart();

        Assert.True(Top(Panel.Type.Dead));
        Assert.Contains("LastScoreValue: \"120\"", Screen());
        Assert.Contains("BestScoreValue: \"300\"", Screen());
        Assert.Contains("banner ad shown (node 1)", Java.Printed);
    }

    [Fact]
    public void G2_ATypedNameIsSavedAndWornAndAnEmptyOneGivesTheDefault()
    {
        Menu();
        // Typing alone, with no Play tap, already stores the name in PlayerPrefs and puts it on
        // the player's name label.
        Do("type DeadNameInput Bob");
        Assert.Equal("Bob", PlayerPrefs.GetString("PlayerName"));
        Assert.Equal("Bob", Player.playerName.text);

        // An empty typed name is replaced by the default only when Play is tapped, and that
        // default then overwrites the stored name too.
        Do("type DeadNameInput");
        Do("tap PlayButton");
        Assert.Equal("玩家1号", Player.humanName);
        Assert.Equal("玩家1号", PlayerPrefs.GetString("PlayerName"));
    }

    [Fact]
    public void G3_TheFirstPlayOpensTheTutorialClosingStartsTheMatchHelpOpensItAgain()
    {
        TestGame.NewDevice();
        // On a new device the first Play opens the Tutorial panel rather than the match.
        Do("tap FirstPlayButton");
        Assert.True(Top(Panel.Type.Tutorial));
        var tutorial = Ui.tutorialPanel;
        Assert.Equal(tutorial.attackString, tutorial.tutorialText.text);
        // Just over 3 seconds of frames is enough for the tutorial text to move from the attack
        // string to the sprint string.
        Engine.Run(3.1f);
        Assert.Equal(tutorial.sprintString, tutorial.tutorialText.text);

        // Closing the tutorial at first play records TutorialSeen as 1, then starts the match with
        // the player active.
        Do("tap TutorialCloseButton");
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialSeen"));
        Assert.True(Top(Panel.Type.Game));
        Assert.True(Player.gameObject.activeSelf);

        // The fighter sent to the player dashes at what it bumps on the way, and after that still reacts to a crate.
        var fighter = Gm.humans.Single(h => h.isSetForTutorial);
        var brain = fighter.GetComponent<Brain>();
        // One step first, so NewDirection holds the fighter's current heading before the crate is
        // placed along it.
        Engine.Step();
        // The crate sits half a unit ahead on that heading, right in the fighter's path.
        Gm.crates[0].transform.position = fighter.transform.position + (Vector3)(brain.NewDirection * 0.5f);
        // Up to 10 seconds for the fighter to leave the Tutorial state and finish the attack it
        // made on the bump.
        Assert.True(Engine.RunUntil(() => brain.state != Brain.AIState.Tutorial && !fighter.isAttacking, 10));
        Gm.crates[1].transform.position = fighter.transform.position + (Vector3)(brain.NewDirection * 0.5f);
        // A second crate ahead must trigger an attack within 0.2 s, showing the fighter still
        // reacts after its tutorial role ends.
        Assert.True(Engine.RunUntil(() => fighter.isAttacking, 0.2f));

        Menu();
        // The panel is read again after Menu(), so the checks below use the panel the menu now
        // holds.
        tutorial = Ui.tutorialPanel;
        Do("tap HelpButton");
        Assert.True(Top(Panel.Type.Tutorial));
        Do("tap TutorialCloseButton");
        // Unlike the first-play close, closing a tutorial opened with Help goes back to the Dead
        // panel and does not start a match.
        Assert.True(Top(Panel.Type.Dead));
        Do("tap HelpButton");
        // Reopening Help starts the text over at the attack string.
        Assert.Equal(tutorial.attackString, tutorial.tutorialText.text);
        Engine.Run(3.1f);
        Assert.Equal(tutorial.sprintString, tutorial.tutorialText.text);
    }

    [Fact]
    public void G4_PlayStartsAMatchAmongTwentyFightersTheStickMovesThePlayerAndTheBoardsFollow()
    {
        Match();
        Assert.True(Top(Panel.Type.Game));
        // Twenty active fighters besides the player, who is also in the same humans list.
        Assert.Equal(20, Gm.humans.Count(h => h != Player && h.gameObject.activeSelf));
        Assert.Contains(Player, Gm.humans);
        Assert.Contains("UI_Button_MainMenu_Play", Analytics.Events.Select(e => e.Name));

        var start = Player.transform.position;
        Do("stick 1 0");
        Engine.Run(1);
        // Pushing the stick right for one second must move the player more than 5 units, so the
        // speed is above 5 units per second.
        Assert.True(Player.transform.position.x > start.x + 5);
        // The camera follows the player's x. The last argument is xUnit's precision, so the values
        // must match when rounded to one decimal place.
        Assert.Equal(Player.transform.position.x, Gm.playerController.gameCamera.transform.position.x, 1);
        var screen = Screen();
        Assert.Contains("TimeValue: \"1\"", screen);
        // The leaderboard row starts with its rank "1. " and, checked on the next line, ends with
        // the player's default name.
        Assert.Contains("Name: \"1. ", screen);
        Assert.Contains("玩家1号\"", screen);
    }

    [Fact]
    public void G5_BitesHurtAndKillDashesSpendStaminaUntilItRunsOut()
    {
        Match();
        var fighter = Victim();
        float health = fighter.health;
        Bite();
        // One bite takes 20 health and, on the next line, is worth 25 score.
        Assert.Equal(health - 20, fighter.health);
        Assert.Equal(25, Gm.playerScore);

        // Health 10 is below the 20 a bite deals, so the next bite kills.
        Victim().SetHealth(10);
        // The size is read before the kill because the kill reward is size times unitGainedScore,
        // truncated to int. For example, size 1.5 and 10 per unit would give 25 + 15 = 40.
        float size = fighter.bodySize;
        Bite();
        Assert.True(fighter.isDead);
        Assert.Equal(1, Gm.playerKillCount);
        Assert.Equal(1, State.totalKillCount);
        Assert.Equal(25 + (int)(size * Gm.unitGainedScore), Gm.playerScore);
        // The combo text reaches x2 after the two bites on this fighter.
        Assert.Equal("连击 x2", Ui.gamePanel.comboCountText.text);
        Assert.Equal("+1 淘汰", Ui.gamePanel.killText.text);

        float stamina = Player.stamina;
        Do("tap DashButton");
        // A dash costs 20 stamina, compared at whole-number precision.
        Assert.Equal(stamina - 20, Player.stamina, 0);
        Player.stamina = 0;
        Engine.Run(1.5f);
        // Even after 1.5 s of frames, a zeroed stamina has not regained the 20 a dash needs, so
        // the tap is refused with the indicator text.
        Do("tap DashButton");
        Assert.Equal("体力不足！", Player.indicatorText.text);

        // The leader's kill shows the kingslayer text.
        var king = Victim(2);
        // A score of 100000 makes this fighter the leader, and its first-rank cursor must appear
        // within 3 s.
        king.score = 100000;
        Assert.True(Engine.RunUntil(() => king.firstRankCursor.activeSelf, 3));
        Victim(2).SetHealth(10);
        Bite();
        Assert.True(king.isDead);
        Assert.True(Ui.gamePanel.kingslayerText.gameObject.activeSelf);
    }

    [Fact]
    public void G6_FightersRoamFightAndTheKilledComeBack()
    {
        Match();
        var positions = Gm.humans.Select(h => h.transform.position).ToArray();
        Engine.Run(2);
        // More than 15 fighters must have left their starting positions after 2 s. The snapshot is
        // matched by list index.
        Assert.True(Gm.humans.Count(h => h.transform.position != positions[Gm.humans.IndexOf(h)]) > 15);
        Assert.True(Engine.RunUntil(() => Gm.humans.Any(h => h != Player && h.isAttacking), 30));
        Assert.True(Engine.RunUntil(() => Gm.humans.Any(h => h != Player && h.isDead), 60));
        // After a death, within 2 s every non-player fighter must be alive and active at the same
        // moment, so the killed one has come back.
        Assert.True(Engine.RunUntil(() => Gm.humans.All(h => h == Player || !h.isDead && h.gameObject.activeSelf), 2));
    }

    [Fact]
    public void G7_PotionsHealAndScoreBigOnesSplitPoolsGiveStaminaAndTheHintArrowPointsAtFood()
    {
        Match();
        var arrow = Gm.playerController.healthFoodIndicator;
        Assert.True(arrow.gameObject.activeInHierarchy);
        // The hint arrow's parent carries a HealthPotion, so the arrow is attached to a potion on
        // the map.
        Assert.NotNull(arrow.parent.GetComponent<HealthPotion>());

        // One unit below the player, where a bite reaches.
        var potion = PoolManager.Instance.Spawn("HealthPotion", Player.transform.position + Vector3.up * -1, Quaternion.identity).GetComponent<HealthPotion>();
        potion.SetHealLevel(1);
        Player.SetHealth(40);
        Bite();
        // A level-1 potion on a player at 40 health gives 50 health and, on the next line, 12
        // score.
        Assert.Equal(50, Player.health);
        Assert.Equal(12, Gm.playerScore);
        Assert.Equal(1, Gm.playerCookieBiteCount);
        // The bitten potion is returned to the pool as inactive. The arrow hides, and
        // FirstCookieBitten is saved as 1.
        Assert.False(potion.gameObject.activeSelf);
        Assert.False(arrow.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("FirstCookieBitten"));

        var big = PoolManager.Instance.Spawn("HealthPotion", Player.transform.position + Vector3.up * -1, Quaternion.identity).GetComponent<HealthPotion>();
        // A level-6 potion is bitten to show the split: the active potion count must rise even
        // though the bitten one leaves the list.
        big.SetHealLevel(6);
        int potions = PoolManager.Instance.activeHealthPotionsList.Count;
        Bite();
        Assert.False(big.gameObject.activeSelf);
        Assert.True(PoolManager.Instance.activeHealthPotionsList.Count > potions);

        // A stamina potion must appear by itself within 7 s.
        Assert.True(Engine.RunUntil(() => PoolManager.Instance.activeStaminaPotionsList.Count > 0, 7));
        Player.stamina = 0;
        // This one is placed 0.8 units to the right and is never bitten. It is picked up by
        // contact within 0.1 s and gives at least 40 stamina.
        PoolManager.Instance.Spawn("StaminaPotion", Player.transform.position + Vector3.right * 0.8f, Quaternion.identity);
        Engine.Run(0.1f);
        Assert.True(Player.stamina >= 40);
    }

    [Fact]
    public void G7_APotionBittenAwayComesBackWhereItIsSpawned()
    {
        // Its knock-back tween still runs after the bite returned it to the pool.
        Match();
        var potion = PoolManager.Instance.Spawn("HealthPotion", Player.transform.position + Vector3.up * -1, Quaternion.identity).GetComponent<HealthPotion>();
        potion.SetHealLevel(1);
        Player.SetHealth(40);
        Do("hold AttackButton");
        Do("release AttackButton");
        // RunUntil catches the frame the potion goes inactive. The extra 0.1 s leaves its tween
        // running on the pooled object.
        Assert.True(Engine.RunUntil(() => !potion.gameObject.activeSelf, 0.5f));
        Engine.Run(0.1f);

        var place = new Vector3(30, -20, 0);
        // Spawning repeats until the pool hands back this same object, so the check below is on
        // the one whose tween was left running.
        while (PoolManager.Instance.Spawn("HealthPotion", place, Quaternion.identity) != potion.gameObject) { }
        Engine.Run(0.5f);
        // After 0.5 s the potion must still be within 1 unit of where it was spawned, so the
        // earlier tween has not moved it away.
        Assert.True((potion.transform.position - place).magnitude < 1);
    }

    [Fact]
    public void G8_BitesCrackACrateAndTheBreakGivesBonusScoreOrASkinPiece()
    {
        Match();
        var crate = Gm.crates[0];
        Assert.True(Gm.playerController.crateIndicator.gameObject.activeInHierarchy);
        // 1.5 units below the player, within bite reach.
        crate.transform.position = Player.transform.position + Vector3.up * -1 * 1.5f;
        Bite();
        // Each bite advances the crate to the next sprite: index 1 after the first bite, index 2
        // after the second.
        Assert.Same(Gm.crateSprites[1], crate.sprt.sprite);
        Bite();
        Assert.Same(Gm.crateSprites[2], crate.sprt.sprite);

        // With the stand-in's seed the first two breaks give the bonus score, the third a skin piece.
        Bite();
        Assert.False(crate.gameObject.activeSelf);
        // The third bite breaks the crate. It goes inactive and leaves the crates list, so the
        // next Gm.crates[0] is a different crate.
        Assert.DoesNotContain(crate, Gm.crates);
        Engine.Run(1);
        // One second lets the bonus land: 250 score and the matching "+250" text, with no skin
        // piece collected yet.
        Assert.Equal(250, Gm.playerScore);
        Assert.Equal("+250", Ui.gamePanel.crateBonusScoreText.text);
        Assert.DoesNotContain(State.skinsStatus.SelectMany(s => s.gatchaSkinPieceArray), p => p);

        for (int i = 0; i < 2; i++)
        {
            // Each pass moves the crate now first in the list to the same spot and breaks it with
            // three bites.
            Gm.crates[0].transform.position = Player.transform.position + Vector3.up * -1 * 1.5f;
            Bite(); Bite(); Bite();
            Engine.Run(1);
        }
        // After the three breaks, exactly one piece is set across all skins.
        Assert.Single(State.skinsStatus.SelectMany(s => s.gatchaSkinPieceArray), p => p);
        Assert.Contains("碎片", Ui.gamePanel.foundPieceText.text);
    }

    [Fact]
    public void G9_G30_DeathShowsTheRevivePopupNoGoesToTheMenuWithResultsAndBestsSavedAndReported()
    {
        Menu();
        // Bests of 100 score and 5 kills are stored before the match, so the result below shows
        // which bests are beaten.
        SaveManager.Instance.SetBestScore(100);
        SaveManager.Instance.SetBestKill(5);
        Do("tap PlayButton");
        Engine.Run(3);
        // The last argument of 3 is what the revive popup and the result report as 300 score, with
        // the 3 s of play giving survival time 3.
        Player.GainScore(0, 0, false, 3);
        Die();
        Assert.StartsWith("淘汰于 '", Player.indicatorText.text);
        Assert.Equal("300", Gm.reviveScoreText.text);
        Assert.Contains("NoThanksButton", Screen());
        Assert.Contains("Question: \"观看广告免费复活？\"", Screen());

        // Interstitials are counted before the No tap, so the check below proves the tap shows
        // exactly one more.
        int interstitials = AdNetwork.Log.Count(l => l == "show interstitial");
        Do("tap NoThanksButton");
        Engine.Run(0.1f);
        Assert.Equal(Panel.Type.Dead, Ui.GetCurrentPanelType());
        // Last score 300, last kill 0, and best score raised from 100 to 300. Best kill stays 5
        // because 0 does not beat it, and survival time is 3.
        Assert.Equal((300, 0, 300, 5, 3), (State.lastScore, State.lastKill, State.bestScore, State.bestKill, State.lastSurviveTime));
        Assert.Contains("BestScoreValue: \"300\"", Screen());
        Assert.Equal(interstitials + 1, AdNetwork.Log.Count(l => l == "show interstitial"));
        var events = Analytics.Events.Select(e => e.Name).ToHashSet();
        Assert.Superset(new HashSet<string> { "UI_Popup_Revive", "UI_Button_RevivePopup_No", "GD_Player_Best_Score", "GD_Player_GameResult_Score" }, events);
        // No best-kills event, because the kill best was not beaten.
        Assert.DoesNotContain("GD_Player_Best_Kills", events);
    }

    [Fact]
    public void G10_TheReviveButtonPlaysARewardedVideoAndThePlayerComesBackWithTheMatchRestored()
    {
        Match();
        Engine.Run(2);
        // The second argument of 1 is the one kill checked after the revive.
        Player.GainScore(0, 1, false, 3);
        Die();
        Do("tap ReviveButton");
        Assert.Contains("full-screen ad shown (node 4), rewarded", Java.Printed);
        Assert.True(Engine.RunUntil(() => Player.gameObject.activeSelf && !Player.isDead, 1));
        Assert.True(Top(Panel.Type.Game));
        // The revive restores 300 score, 1 kill, level 2 and the 2 s already played, rather than
        // starting a new match.
        Assert.Equal((300, 1, 2, 2), (Gm.playerScore, Gm.playerKillCount, Player.currentLevel, (int)Gm.playerDieTime));
        // A time scale of 1 means the game is not left paused after the video.
        Assert.Equal(1, Time.timeScale);

        // The revived game's end is reported as revived.
        int reported = Analytics.Events.Count;
        // 1000 damage from another fighter kills the revived player outright.
        Player.TakeDamage(Gm.humans[1], 1000, Vector2.up);
        Assert.True(Engine.RunUntil(() => Ui.GetCurrentPanelType() == Panel.Type.Dead, 5));
        var events = Analytics.Events.Skip(reported).Select(e => e.Name).ToList();
        Assert.Contains("GD_Player_GameResult_SurvivalTimeRevived", events);
        Assert.DoesNotContain("GD_Player_GameResult_SurvivalTimeNoRevived", events);
    }

    [Fact]
    public void G10_AFailedVideoShowsTheFailureTip()
    {
        // The no-fill setting makes the channel return no ad for the revive video.
        Engine.Settings["STANDIN_CHANNEL_ADS_NOFILL"] = "1";
        try
        {
            Match();
            Die();
            Do("tap ReviveButton");
            // One step lets the failure callback print its tip.
            Engine.Step();
            Assert.Contains("tip: 广告播放失败，请稍后重试", Java.Printed);
            Assert.True(Player.isDead);
            // The player stays dead, and the time scale is back to 1, not left paused.
            Assert.Equal(1, Time.timeScale);
        }
        finally { Engine.Settings.Remove("STANDIN_CHANNEL_ADS_NOFILL"); }
    }

    [Fact]
    public void G22_EscapeAsksTheChannelToExitAndShowsAnInterstitial()
    {
        Menu();
        // Shows are counted before Escape, so an increase proves Escape itself requested an
        // interstitial.
        int shows = Java.Calls.Count(c => c == "ChannelAdsClient.ShowChannelAds()");
        Do("key Escape");
        Assert.Contains("exit dialog: quit the game?", Java.Printed);
        Assert.True(Java.Calls.Count(c => c == "ChannelAdsClient.ShowChannelAds()") > shows);
    }

    [Fact]
    public void G23_TheBannerIsShownAgainEvery15SecondsAndAnIconAdWithNoFillEvery60()
    {
        // The banner countdown is the SDK manager's static: a new process starts it at 15 s.
        var flags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
        // The flags cover both static and instance fields: bannerTime is read and set as a static,
        // and isLoadIconAdTime is read from the instance.
        var bannerTime = typeof(GalroMexSDKManager).GetField("bannerTime", flags);
        var iconTime = typeof(GalroMexSDKManager).GetField("isLoadIconAdTime", flags);
        int Shows() => Java.Calls.Count(c => c == "ChannelAdsClient.ShowChannelAds()");
        // Resetting the static countdown to 15 s undoes whatever an earlier test in the same
        // process left there.
        bannerTime.SetValue(null, 15f);
        TestGame.NewDevice();
        int shows = Shows();
        Engine.Run(31);
        // 31 s covers exactly two banner reshows, at 15 s and at 30 s.
        Assert.Equal(2, Shows() - shows);
        // With an ad available, the icon timer still reads 60 after 31 s, so it does not count
        // down while the icon ad is loaded.
        Assert.Equal(60f, iconTime.GetValue(GalroMexSDKManager.instance));

        // With no fill the icon ad is not loaded: it is requested and shown again when its 60 s run out, and waits 60 s more.
        Engine.Settings["STANDIN_CHANNEL_ADS_NOFILL"] = "1";
        try
        {
            TestGame.NewDevice();
            Engine.Run(59.5f);
            // At 59.5 s the icon timer is within its last second, and only one icon request (5)
            // has been made so far.
            Assert.InRange((float)iconTime.GetValue(GalroMexSDKManager.instance), 0f, 1f);
            shows = Shows();
            Assert.Single(Java.Calls, c => c == "ChannelAdsClient.CreateChannelAds(5)");
            Engine.Run(1);
            // One second later the timer has wrapped to between 59 and 60, a second icon request
            // has been made, and a show followed.
            Assert.InRange((float)iconTime.GetValue(GalroMexSDKManager.instance), 59f, 60f);
            Assert.True(Shows() > shows);
            Assert.Equal(2, Java.Calls.Count(c => c == "ChannelAdsClient.CreateChannelAds(5)"));
        }
        finally { Engine.Settings.Remove("STANDIN_CHANNEL_ADS_NOFILL"); }
    }

    [Fact]
    public void G24_OutsideTheChristmasWindowTheNormalTitleCratesAndSkinsAreUsed()
    {
        TestGame.NewDevice();
        // No game event is active, so the normal title logo is on screen and the Christmas one is
        // not.
        Assert.Equal(GameManager.GameEvent.None, Gm.activeGameEvent);
        Assert.Contains("FirstLogo", Screen());
        Assert.DoesNotContain("FirstChristmasLogo", Screen());
        // The last two skins under the skins parent are the Christmas ones; they stay in the
        // hierarchy even outside the event.
        Assert.Equal(new[] { "Xmas_deer", "snow" }, Gm.skinsParent.Cast<Transform>().Skip(Gm.skinsParent.childCount - 2).Select(t => t.name));
        // Every crate starts on sprite 0, and the gatcha list holds only the normal skins.
        Assert.All(Gm.crates, c => Assert.Same(Gm.crateSprites[0], c.sprt.sprite));
        Assert.Equal(new[] { "ninja", "robot" }, Gm.normalGatchaSkinsList.Select(s => s.skinName));
    }

    [Fact]
    public void G25_TheTuningPanelShowsTheDefaultsAndResetWritesThemToPlayerPrefs()
    {
        TestGame.NewDevice();
        Do("tap TuningButton");
        Assert.Equal("4", Gm.attackRangeConfig.defaultValueText.text);
        Assert.Contains("Default: \"100\"", Screen());
        Do("tap ResetTuningButton");
        // GetFloat's fallback of 0 makes a missing key fail the check, so Reset must have written
        // both values.
        Assert.Equal(4f, PlayerPrefs.GetFloat("attackRangeConfig", 0));
        Assert.Equal(0.6f, PlayerPrefs.GetFloat("attackCooldownConfig", 0));
    }

    [Fact]
    public void G26_TheFpsCounterShowsAverageAndFrameTimes()
    {
        TestGame.NewDevice();
        Engine.Run(1);
        // At the 60 fps frame rate the loop runs at, the average is 1000 / 60 = 16.7 ms. The frame
        // time is checked only to its leading "16.".
        Assert.Contains("FPSText: \"Avg: 16.7 ms (60 fps) Frame: 16.", Screen());
    }

    [Fact]
    public void G27_GoingOfflineOrOnlineReachesTheSkinsTryButtons()
    {
        // The channel's getGGint turns the try buttons off; the network change is what reaches them.
        Engine.Settings["STANDIN_CHANNEL_GGINT"] = "0";
        try
        {
            TestGame.NewDevice();
            var tryButton = Skin("medic").tryButton;
            tryButton.SetActive(true);
            Assert.True(Gm.hasInternetConnection);

            Engine.Settings["STANDIN_NETWORK"] = "none";
            // One step is enough for the game to see the network as gone and hide the try button.
            Engine.Step();
            Assert.False(Gm.hasInternetConnection);
            Assert.False(tryButton.activeSelf);
        }
        finally { Engine.Settings.Remove("STANDIN_NETWORK"); Engine.Settings.Remove("STANDIN_CHANNEL_GGINT"); }
    }

    [Fact]
    public void G28_AfterTwoPlaysTheNotificationPermissionIsAskedOnceOnThatLaunch()
    {
        Menu();
        // A first launch with no prior plays asks for nothing.
        Assert.Equal(0, PushNotifications.PermissionPrompts);
        // A PlayCount of 2 saved before the relaunch is what triggers the single prompt on that
        // launch.
        PlayerPrefs.SetInt("PlayCount", 2);
        Launch();
        Assert.Equal(1, PushNotifications.PermissionPrompts);

        // The game's end and the interstitial it returns from ask nothing more.
        Do("tap PlayButton");
        DieToMenu();
        Engine.Run(2);
        // A full match, its death and the 2 s after still leave one prompt, and the shown flag is
        // saved.
        Assert.Equal(1, PushNotifications.PermissionPrompts);
        Assert.Equal(1, PlayerPrefs.GetInt("IsNotificationPermissionShown"));
        TestGame.Restart();
        // The prompt count starts over at each launch, and the saved flag keeps the new launch
        // from asking again.
        Assert.Equal(0, PushNotifications.PermissionPrompts);
    }

    [Fact]
    public void PoolRunsOutThenTakesBackWhatIsDespawned()
    {
        TestGame.NewDevice();
        // The start fills the map with every crate the pool holds.
        var pools = PoolManager.Instance;
        // Every pooled crate is already on the map, so Spawn returns null instead of making a new
        // one.
        Assert.Null(pools.Spawn("Crate", Vector3.one, Quaternion.identity));

        var crate = pools.activeCratesList[0].gameObject;
        // Despawn deactivates the crate and removes it from the active list.
        pools.Despawn(crate);
        Assert.False(crate.activeSelf);
        Assert.DoesNotContain(pools.activeCratesList, t => t == crate.transform);

        // The next Spawn hands back that same object at the requested position and lists it as
        // active again. The spawn after that is null, so the pool does not grow.
        Assert.Same(crate, pools.Spawn("Crate", new Vector3(4, 5, 0), Quaternion.identity));
        Assert.Equal(new Vector3(4, 5, 0), crate.transform.position);
        Assert.Contains(pools.activeCratesList, t => t == crate.transform);
        Assert.Null(pools.Spawn("Crate", Vector3.one, Quaternion.identity));
    }

    [Fact]
    public void LevelsFollowTheSummedScoreStepsAndGrowTheBodyToTheMaxLevel()
    {
        Match();
        // Levels go by the summed last argument: 2.99 stays level 1, and adding 0.01 reaches 3.00
        // and level 2.
        Player.GainScore(0, 0, false, 2.99f);
        Assert.Equal(1, Player.currentLevel);
        Player.GainScore(0, 0, false, 0.01f);
        Assert.Equal(2, Player.currentLevel);
        Assert.Equal("等级 2", Gm.playerController.levelBarText.text);
        Engine.Run(1.1f);
        // After 1.1 s the body has grown to a scale of 1.15 at level 2, checked to two decimals.
        Assert.Equal(1.15f, Player.body.localScale.x, 2);

        // A total of 101 reaches level 8, the maximum. The bar then shows the max-level label and
        // attack damage is 2.
        Player.GainScore(0, 0, false, 98);
        Assert.Equal(8, Player.currentLevel);
        Assert.Equal("最大等级", Gm.playerController.levelBarText.text);
        Assert.Equal(2f, Player.attackDamage);
    }

    [Fact]
    public void PanelsStackPopupsKeepThePanelUnderThemAndReturnInOrder()
    {
        Menu();
        Ui.ShowPanel(Panel.Type.Skins);
        // A panel replaces the one under it, so showing Skins hides the Dead panel.
        Assert.False(Ui.deadPanel.gameObject.activeSelf);
        Ui.ShowPanel(Panel.Type.LockUI);
        // A popup such as LockUI keeps the panel under it visible. The current panel stays Skins
        // while the top is LockUI.
        Assert.True(Ui.skinsPanel.gameObject.activeSelf);
        Assert.Equal((Panel.Type.Skins, Panel.Type.LockUI), (Ui.GetCurrentPanelType(), Ui.GetTopPanelOrPopupType()));

        // Each return pops one entry: the popup back to Skins, then Skins back to Dead, then None
        // once nothing is left.
        Assert.Equal(Panel.Type.Skins, Ui.ReturnToPreviousPanel());
        Assert.False(Ui.lockUIPanel.gameObject.activeSelf);
        Assert.Equal(Panel.Type.Dead, Ui.ReturnToPreviousPanel());
        Assert.Equal(Panel.Type.None, Ui.ReturnToPreviousPanel());
    }

    [Fact]
    public void TheReviveCountdownEndsAfterSevenAndAHalfSecondsInTheMenu()
    {
        Match();
        Die();
        Engine.Run(7.3f);
        // At 7.3 s the Revive popup is still up and its heart fill is small but above zero.
        Assert.True(Top(Panel.Type.Revive));
        Assert.InRange(Gm.reviveHeartImage.fillAmount, 0.001f, 0.1f);
        // Within 0.4 s more, 7.7 s in all, the countdown has ended on the Dead panel and logged
        // the expired event.
        Assert.True(Engine.RunUntil(() => Ui.GetCurrentPanelType() == Panel.Type.Dead, 0.4f));
        Assert.Contains("UI_Button_RevivePopup_Expired", Analytics.Events.Select(e => e.Name));
    }
}
