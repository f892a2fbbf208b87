using System.Collections.Generic;
using DalraVo.TransportLayer;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The scene's managers and the game manager's inspector: its tuning values, levels and colours (designer data)
/// and its references into the scene built by the other parts.
/// </summary>
public partial class GameScene
{
    GameManager gm;

    // The managers, in the order they wake: the save, the channel's ad switch, the studio SDK, the panels, the
    // fighters' registry and the screenshots, then the game manager that reads them all.
    internal void Managers()
    {
        Add<SaveManager>(Obj("SaveManager", null));
        Add<IAPHandler>(Obj("IAPHandler", null));
        Add<TransportLayer>(Obj("TransportLayer", null));
        ui = Add<UIManager>(Obj("UIManager", null));
        Add<AIManager>(Obj("AIManager", null));
        Add<CaptureScreenshot>(Obj("CaptureScreenshot", null));
        gm = Add<GameManager>(Obj("GameManager", null));
    }

    internal void Canvases() => Canvases(gm);

    // The pools wake after the game manager (their copies read its skins and sprites), the water pools after them.
    internal void Pools()
    {
        var pools = Add<PoolManager>(Obj("PoolManager", null));
        Prefabs(pools);
        gm.crateSprites = new[] { Art("Crate1", 2), Art("Crate2", 2), Art("Crate3", 2) };
        gm.christmasCrateSprites = new[] { Art("ChristmasCrate1", 2), Art("ChristmasCrate2", 2), Art("ChristmasCrate3", 2) };
        gm.takeDamageParticle = takeDamageTemplate;
        gm.gainHealthParticlePrefab = gainHealthTemplate;
        Arena();
    }

    internal void Tune()
    {
        // The arena: fighters spawn 10 and potions and crates 7 inside its edges; crates stand 15 apart.
        gm.min_x_position = gm.min_y_position = -60;
        gm.max_x_position = gm.max_y_position = 60;
        gm.maxCrateCountOnMap = 10;
        gm.cameraChangeTargetCooldown = 4;

        // Moving and biting.
        gm.maxHumanMovementSpeed = 8;
        gm.minHumanMovementSpeed = 5;
        gm.rotationSpeedFactor = 8;
        gm.slowDownDuration = 0.4f;
        gm.slowDownMovementSpeed = 4;
        gm.meleeAttackMovementSpeed = 5;
        gm.meleeAttackTriggerOffset = new Vector2(0, -1);
        gm.meleeAttackTriggerSize = new Vector2(1.4f, 1);
        gm.initialAttackDuration = 0.3f;
        gm.maxAttackDuration = 0.45f;
        gm.attackCooldownDuration = 0.6f;
        gm.afterAttackDuration = 0.3f;
        gm.attackPositionOffset = 1;
        gm.targetRange = 4;
        gm.targetInFrontAngle = 90;
        gm.targetRangeRearStartDistance = 1;
        gm.targetLockDuration = 0.5f;
        gm.targetLocateInterval = 0.5f;
        gm.targetlessAttackDistance = 6;
        gm.playerCameraDamping = 0.3f;
        gm.knockbackFactor = 1.5f;
        gm.knockbackDuration = 0.15f;
        gm.skillDuration = 3;
        gm.skillCooldownDuration = 10;
        gm.skillInitialValue = 0;
        gm.skillDecreaseRate = 0.1f;
        gm.skillIncreaseFactor = 0.1f;

        // Health, stamina (dashes), potions and scores.
        gm.initialMaxHealth = 100;
        gm.initialMaxHealthSlotCount = 5;
        gm.healthSlotCountPerDamage = 1;
        gm.initialMaxStamina = 100;
        gm.initialMaxStaminaSlotCount = 5;
        gm.staminaSlotCountPerAttack = 1;
        gm.staminaSlotRegenerationPerSecond = 0.15f;
        gm.staminaSlotIncreaseForKill = 1;
        gm.staminaUpdateInterval = 0.1f;
        gm.gainStaminaSlotCount = 2;
        gm.gainHealthSlotCount = 0.5f;
        gm.maxHealthPotionCount = gm.maxStaminaPotionCount = 3;
        gm.potionCooldownDuration = 1;
        gm.potionSpawnInterval = 4;
        gm.crateSpawnInterval = 8;
        gm.newStaminaFoodInterval = 6;
        gm.healthPotionSlideDuration = gm.staminaPotionSlideDuration = 0.5f;
        gm.initialDeathPotionCount = 3;
        gm.unitGainedScore = 100;
        gm.immunityCooldown = 3;
        gm.comboDuration = 3;
        gm.minTargetingDistance = 6;
        gm.maxTargetingDistance = 12;
        gm.freeSkinPieceCooldown = 4;
        gm.backButtonCooldown = 2;

        // Looks and texts.
        gm.changeColorStartDuration = 0.05f;
        gm.changeColorEndDuration = 0.3f;
        gm.barGlowStartDuration = 0.1f;
        gm.barGlowEndDuration = 0.4f;
        gm.damageHumanColor = new Color(1, 0.25f, 0.25f);
        gm.damagePotionColor = new Color(1, 0.5f, 0.5f);
        gm.staminaPotionHumanColor = new Color(0.3f, 0.6f, 1);
        gm.christmasCrateTakeDamageColor = new Color(0.9f, 0.1f, 0.1f);
        gm.nameColor = Color.white;
        gm.closeToastText = "Press back again to quit";
        gm.outOfStaminaStr = "Out of stamina!";

        // Levels: the score each step needs, the body size it gives and the potions a fighter drops when killed.
        gm.levels = new List<GameManager.Level>();
        int[] scores = { 300, 500, 800, 1200, 1700, 2300, 3000 };
        float[] sizes = { 1.15f, 1.3f, 1.45f, 1.6f, 1.75f, 1.9f, 2f };
        int[] drops = { 3, 4, 4, 5, 5, 6, 7 };
        for (int i = 0; i < scores.Length; i++)
            gm.levels.Add(new GameManager.Level { levelName = "Level " + (i + 2), extraRequiredScore = scores[i], bodySize = sizes[i], deathPotionCount = drops[i] });
        gm.levelUpScaleEase = AnimationCurve.EaseInOut(0, 0, 1, 1);

        // The default skin's colours: its Spine skin, body colour and max-level sparkles for each.
        gm.defaultSkinNameList.AddRange(new[] { "jazz", "jazz_blue", "jazz_green", "jazz_purple", "jazz_yellow" });
        gm.humanColorList.AddRange(new[] { new Color(0.9f, 0.3f, 0.3f), new Color(0.3f, 0.5f, 0.95f), new Color(0.3f, 0.8f, 0.4f), new Color(0.65f, 0.4f, 0.9f), new Color(0.95f, 0.85f, 0.3f) });
        gm.maxLevelParticleColorList.AddRange(gm.humanColorList);

        gm.RemoteConfig = ScriptableObject.CreateInstance<RemoteConfig>();
        gm.RemoteConfig.remoteSettingsKey = "game_config";
        gm.RemoteConfig.defaultSettings = "";

        // References into the scene.
        gm.player = player;
        gm.playerController = player.GetComponent<PlayerController>();
        gm.crateLayer = 1 << CrateLayer;
        gm.poolLayer = 1 << PoolLayer;
        gm.healthPotionSprites = new[] { Art("Cookie1"), Art("Cookie2"), Art("Cookie3") };
        gm.watchAdButtonSprite = Art("WatchAdButton");
        gm.watchAdButtonPressedSprite = Art("WatchAdButtonPressed");
        gm.tryButtonAdSprite = Art("TryAdButton");
        gm.tryButtonAdPressedSprite = Art("TryAdButtonPressed");
        gm.freeSkinPieceAdSkeletonData = ScriptableObject.CreateInstance<SkeletonDataAsset>();
        gm.leaderBoard = ui.gamePanel.leaderBoard;
        gm.skinsParent = skinsParent;
        gm.reviveHeartParent = reviveHeart;
        gm.reviveHeartImage = reviveHeartImage;
        gm.reviveButton = reviveButton;
        gm.watchAdOkButton = watchAdOkButton;
        gm.reviveScoreText = reviveScore;
        gm.reviveKillText = reviveKills;
        gm.playerboardKillText = playerboardKill;
        gm.playerboardTimeText = playerboardTime;
        gm.playerboardComboText = playerboardCombo;
        gm.scoreboardPlayerBackground1 = scoreboardBackgrounds[0];
        gm.scoreboardPlayerBackground2 = scoreboardBackgrounds[1];
        gm.scoreboardPlayerBackground3 = scoreboardBackgrounds[2];
        gm.scoreboardPlayerBackground4 = scoreboardBackgrounds[3];
        gm.biteAnimation = biteAnimation;
        gm.mainSceneInputField = firstNameInput;
        gm.deadSceneInputField = deadNameInput;
        gm.firstSceneTitle = firstTitle;
        gm.firstChristmasTitle = firstChristmasTitle;
        gm.eventSystem = eventSystem;
        gm.attackTrailToggle = attackTrailToggle;
        gm.freeSkinPieceButtonGraphic = freeSkinPieceGraphic;
        gm.unlockedSkinScreenshotCanvas = screenshotCanvas;
        gm.unlockedSkinScreenCamera = screenshotCamera;
        gm.unlockedSkinScreenshotSkin = screenshotSkin;
        gm.unlockedSkinScreenshotBackground = screenshotBackground;

    }
}
