using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CnControls;
using DalraVo;
using DalraVo.TransportLayer;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using UnityStandardAssets._2D;
using TransportLayer = DalraVo.TransportLayer;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public const string GAME_EVENT_DATE_FORMAT = "dd.MM.yyyy";

    public static RemoteConfigManager RemoteConfigManager = new RemoteConfigManager();
    public RemoteConfig RemoteConfig;

    [HideInInspector]
    public GameEvent activeGameEvent;

    public LayerMask crateLayer;
    public LayerMask humanBodyLayer;
    public LayerMask poolLayer;
    public Sprite[] crateSprites;
    public Sprite[] christmasCrateSprites;
    public Sprite[] healthPotionSprites;
    public Sprite watchAdButtonSprite;
    public Sprite watchAdButtonPressedSprite;
    public Sprite tryButtonAdSprite;
    public Sprite tryButtonAdPressedSprite;
    public SkeletonDataAsset freeSkinPieceAdSkeletonData;
    public Transform gainHealthParticlePrefab;

    public float min_x_position;
    public float max_x_position;
    public float min_y_position;
    public float max_y_position;
    public float mapRange;

    public float cameraChangeTargetCooldown;
    public int maxCrateCountOnMap;

    public float maxHumanMovementSpeed;
    public float minHumanMovementSpeed;
    public float rotationSpeedFactor;

    public float skillDuration;
    public float skillCooldownDuration;

    public float minAttackDurationForShieldReturn;
    public float attackVelocity;
    public float minAttackVelocityToShieldReturn;
    public float attackAngularVelocity;
    public float attackDrag;

    public float shieldDisableReturnRandomFactor;
    public float shieldReturnSpeed;
    public float shieldReturnSpeedIncreaseFactor;
    public float shieldDurationIncreaseRate;
    public float returningShieldDurationIncrease;
    public float shieldMaxReturnTime;
    public Vector3 shieldDefensePosition;
    public Vector3 shieldDefenseRotation;

    public Vector3 shieldAttackStartPosition;
    public Vector3 shieldAttackStartRotation;
    public Vector3 bodyAttackStartRotation;

    [HideInInspector]
    public float minAttackVelocitySqr;

    public float targetRange;
    [HideInInspector]
    public float sideRange;

    public float targetInFrontAngle;

    public float attackPositionOffset;
    public float attackDirectionAngleOffset;

    public Vector2 meleeAttackTriggerOffset;
    public Vector2 meleeAttackTriggerSize;
    [HideInInspector]
    public Vector2 defaultAttackTriggerOffset;
    [HideInInspector]
    public Vector2 defaultAttackTriggerSize;

    public float targetLocateInterval;

    public float playerCameraDamping;
    [HideInInspector]
    public float defaultCameraOrthoSize;

    public float initialMaxHealth;
    public float initialMaxHealthSlotCount;
    public float healthSlotCountPerDamage;
    public float healthSlotRegenerationPerSecond;
    public int maxHealthPotionCount;

    [HideInInspector]
    public float meleeSpeedFactor;
    public float slowDownDuration;
    [HideInInspector]
    public float slowSpeedFactor;
    public float attackCooldownDuration;
    public float initialAttackDuration;
    public float maxAttackDuration;

    public float targetLockDuration;

    public float initialMaxStamina;
    public float initialMaxStaminaSlotCount;
    public float staminaSlotCountPerAttack;
    public float staminaSlotRegenerationPerSecond;
    public int maxStaminaPotionCount;

    public float targetlessAttackDistance;

    public float gainStaminaSlotCount;

    [HideInInspector]
    public float maxBodySize;
    public float gainHealthSlotCount;
    public float potionCooldownDuration;
    public float slowDownMovementSpeed;
    public float targetRangeRearStartDistance;

    public float afterAttackDuration;
    public float immunityCooldown;

    public float comboDuration;

    public float skillInitialValue;
    public float skillDecreaseRate;
    public float skillIncreaseFactor;

    public float staminaSlotIncreaseForKill;

    public float potionSpawnInterval;
    public float crateSpawnInterval;

    public float initialDeathPotionCount;
    public List<Level> levels;
    public AnimationCurve levelUpScaleEase;

    public float minTargetingDistance;
    public float maxTargetingDistance;
    public float meleeAttackMovementSpeed;
    public float healthPotionSlideDuration;
    public float staminaPotionSlideDuration;
    public float changeColorStartDuration;
    public float changeColorEndDuration;

    public float knockbackFactor;
    public float knockbackDuration;

    public float unitGainedScore;

    public float newStaminaFoodInterval;

    public float barGlowStartDuration;
    public float barGlowEndDuration;

    public float staminaUpdateInterval;

    public int freeSkinPieceCooldown;
    public int playCount;

    public GameObject defaultPlayButton;
    public GameObject rateButton;
    public GameObject shareGameButton;
    public GameObject facebookLikeButton;
    public GameObject twitterLikeButton;
    public GameObject youtubeButton;
    public GameObject socialLeaderboardButton;
    public GameObject settingsButton;

    public GameObject crossPromotionPanel;
    public GameObject skinsNextButton;
    public GameObject skinsPrevButton;
    public GameObject skinsExitButton;

    public GameObject hitEffectContainer;
    public GameObject screenshotFlash;
    public GameObject playWithRandomSkin;
    public GameObject noAdsButton;
    public GameObject firstSceneTitle;
    public GameObject firstChristmasTitle;

    public Transform leaderBoard;
    public Transform skinsParent;
    public Transform reviveHeartParent;

    public ParticleSystem takeDamageParticle;

    public Color christmasCrateTakeDamageColor;

    public RectTransform takeScreenshotButton;
    public RectTransform skinsSlider;
    public RectTransform playerHeartIcon;
    public RectTransform levelBarHeart;
    public RectTransform ultimateButton;
    public RectTransform playerboard;
    public RectTransform canvas;
    public RectTransform tempScreenshotParent;
    public RectTransform ultimateTextRectTransform;

    public InputField mainSceneInputField;
    public InputField deadSceneInputField;

    public Button reviveButton;
    public Button watchAdOkButton;

    public float playerDieTime;
    public float playerBodySize;
    public float playerMaxHealth;
    public int playerScore;
    public int playerKillCount;
    public int playerMaxCombo;
    public int playerCurrentLevel;
    public int playerCookieBiteCount;
    public int playerCrateBiteCount;
    public int playerHumanBiteCount;

    public Human player;

    public static int NUMBER_OF_HUMANS = 20;
    public static int NUMBER_OF_SPAWNINGPIECES = 200;
    public static int NUMBER_OF_HEALTH_POTIONS = 30;
    public static int NUMBER_OF_CRATES = 10;
    public static int NUMBER_OF_STAMINA_POTIONS = 10;
    public static float colliderResetDuration = 0.2f;
    private static float kinematicDuration = 0.2f;
    public PlayerController playerController;

    public Text lastKillText;
    public Text lastPlayerScoreText;
    public Text lastSurviveTimeText;
    public Text lastMaxComboText;
    public Text bestKillText;
    public Text bestPlayerScoreText;
    public Text bestSurviveTimeText;
    public Text bestMaxComboText;
    public Text reviveScoreText;
    public Text reviveKillText;
    public Text playerboardKillText;
    public Text playerboardTimeText;
    public Text playerboardComboText;
    public Text unlockedSkinNameText;
    public Text skinUnlockTitle;

    bool isRated = false;
    bool ratePopUpShowed = false;
    bool screenshotTaken = false;
    bool screenShotButtonOpened = false;

    public SimpleJoystick joyStick;

    public EventSystem eventSystem;

    public RawImage screenshotImage;
    public RawImage screenshotTempImage;

    public Image screenshotFlashImage;
    public Image biteAnimationImage;
    public Image scoreboardPlayerBackground1;
    public Image scoreboardPlayerBackground2;
    public Image scoreboardPlayerBackground3;
    public Image scoreboardPlayerBackground4;

    public Button attackButton;
    public Button takeScreenshotButtonComponent;

    public Vector3 startRotation;

    public float matchResultsWebOffsetY;
    public float matchResultsWebOffsetX;
    public float buttonsWebScale = 0.8f;
    public float gameScreenItemsWebScale = 0.75f;
    public Vector2 webScale = new Vector2(0.8f, 0.8f);
    public Vector2 helpButtonWebanchoredPos = new Vector2(105f, 550f);
    public Vector2 blinkButtonWebAnchoredPosition = new Vector2(-50f, 50f);
    public Vector2 centerAnchorPoint = new Vector2(0.5f, 0.5f);
    public Vector2 skinsScrollViewWebSizeDelta = new Vector2(2198f, 898f);
    public Vector3 connectionLostPlayerPosition = new Vector3(30f, 30f, 0f);
    public Vector3 playerboardWebAnchoredPosition = new Vector3(50.2f, -162.8f, 0f);
    public Vector3 skinsScrollViewWebAnchoredPosition = new Vector3(-20f, -100f, 0f);
    public Color idleColor = new Color((float)170 / 255, (float)40 / 255, (float)60 / 255);
    public Color rageColor = new Color((float)40 / 255, (float)180 / 255, 0f);
    private Color greyColor = new Color((float)118 / 255, (float)118 / 255, (float)118 / 255);

    public HorizontalScrollSnap skinsHorizontalScrollSnap;

    public RectTransform matchResults;
    public RectTransform tutorialButton;
    public RectTransform skinButtonPanel;
    public RectTransform middlePart;
    public RectTransform playButton;
    public RectTransform playRandomButton;

    public Animator skillTutorialPopupAnimator;
    public Animator biteAnimation;
    public Color damageHumanColor;
    public Color damagePotionColor;
    public Color staminaPotionHumanColor;
    public Color nameColor;

    public List<Human> humans;
    public List<Crate> crates;
    public List<string> defaultSkinNameList;
    public List<Color> humanColorList;
    public List<Color> maxLevelParticleColorList;

    private float cameraChangeTargetTimer;

    private float tempPlayerBodySize;
    private float tempPlayerMaxHealth;


    public List<string> noAdsNames = new List<string>();
    public List<string> pNames;

    public string outOfStaminaStr;
    public string outOfPotionStr;
    public string maxPotionCountStr;

    public Toggle autoPotionToggle;
    public Toggle attackTrailToggle;

    public Vector3 cameraFirstPosition = new Vector3(0, 0, -10f);

    [HideInInspector]
    public float minBodySize = 1f;
    [HideInInspector]
    public Color whiteTransparent = new Color(1f, 1f, 1f, 0f);

    [HideInInspector]
    public List<int> ids = new List<int>();
    private List<int> scores = new List<int>();
    private List<string> names = new List<string>();
    [HideInInspector]
    public string skinsNewIconPrefId = "IconsBuild14";

    public List<SkinController> skinsList;
    public List<SkinController> adSkinsList;
    public List<SkinController> gatchaSkinsList;

    public List<SkinController> normalGatchaSkinsList;
    public List<SkinController> christmasGatchaSkinsList;

    [HideInInspector]
    public float[] gatchaSkinRarityArray;
    [HideInInspector]
    public float[] normalGatchaSkinRarityArray;
    [HideInInspector]
    public float[] christmasGatchaSkinRarityArray;

    [HideInInspector]
    public List<int> unlockedSkinList;

    private int playerRank;

    private int tempPlayerDieTime;
    private int tempPlayerScore;
    private int tempPlayerKill;
    private int tempPlayerMaxCombo;
    private int tempPlayerCurrentLevel;

    private int tempPlayerCookieBiteCount;
    private int tempPlayerCrateBiteCount;
    private int tempPlayerHumanBiteCount;

    private float deadPanelCheckInterval = 3f;

    private Text[] leaderboardNames;
    private Text[] leaderboardScores;

    private Human cameraRandomTarget;

    private SaveState.SkinStatus tempSkinStatus;

    private ScrollRect skinsScrollView;
    private RectTransform skinsScrollViewRectTransform;

    private RectTransform currentGatchSkinRectTransform;
    private RectTransform previousNonGatchaSkinRectTransform;

    private SkinRefList tempSkinRef;
    private SkinController tempSkin;
    private SkinController lastUnlockedSkin;

    private Follow2DCamera follow2DCamera;

    [HideInInspector]
    public SkinController trySkin;
    [HideInInspector]
    public SkinController tempAdSkin;

    private Sequence gainHealthSequence;
    private Sequence ultimateTextSequence;
    private Sequence reviveHeartbeatSequence;

    private Tweener reviveCountdownTween;

    public string closeToastText;
    public float backButtonCooldown;

    public GameObject unlockedSkinScreenshotCanvas;
    public GameObject unlockedSkinScreenCamera;
    public SkeletonGraphic unlockedSkinScreenshotSkin;
    public SkeletonGraphic freeSkinPieceButtonGraphic;
    public Image unlockedSkinScreenshotBackground;

    public Image reviveHeartImage;
    private float backButtonTimer;
    private bool backButtonPressed;
    private bool isInterruptedRevive;

    [HideInInspector]
    public float lastGameTime;

    [HideInInspector]
    public float comboTimer;

    [HideInInspector]
    public int totalRequiredScoreForMaxLevel;

    [HideInInspector]
    public Quaternion rightAngle;
    [HideInInspector]
    public Quaternion leftAngle;

    [HideInInspector]
    public bool isFirstTutorial;

    [HideInInspector]
    public bool isInTryMode;

    [HideInInspector]
    public bool hasInternetConnection;

    public static event GameActions OnGameStart;
    public static event GameActions OnGameEnd;
    public static event MobileNetworkCheck OnMobileNetworkChanged;

    public WaitForSeconds targetLocatorWFS;
    public WaitForSeconds slowDownWFS;
    public WaitForSeconds attackCooldownWFS;
    public WaitForSeconds targetLockWFS;
    public WaitForSeconds potionCooldownWFS;
    public WaitForSeconds skillWFS;
    public WaitForSeconds comboWFS;
    public WaitForSeconds potionSpawnWFS;
    public WaitForSeconds crateSpawnWFS;
    public WaitForSeconds healthPotionSlideWFS;
    public WaitForSeconds staminaPotionSlideWFS;
    public WaitForSeconds kinematicWFS;
    public WaitForSeconds staminaUpdateWFS;

    private string equippedSkinHeader;

    //Remote Config Values
    public ConfigValue attackRangeConfig;
    public ConfigValue attackAngleConfig;
    public ConfigValue attackDurationConfig;
    public ConfigValue attackCooldownConfig;
    public ConfigValue targetLockDurationConfig;
    public ConfigValue moveSpeedConfig;
    public ConfigValue slowMoveSpeedConfig;
    public ConfigValue slowDurationConfig;
    public ConfigValue staminaRegenerationConfig;
    public ConfigValue blinkDistanceConfig;
    public ConfigValue afterAttackDurationConfig;
    public ConfigValue afterAttackRotateSpeedConfig;
    public ConfigValue skillDurationConfig;
    public ConfigValue skillCooldownConfig;
    public ConfigValue attackPositionOffsetConfig;
    public ConfigValue comboTimeConfig;
    public ConfigValue skillInitialValueConfig;
    public ConfigValue skillDecreaseRateConfig;
    public ConfigValue skillIncreaseFactorConfig;
    public ConfigValue initialMaxHealthConfig;
    public ConfigValue deathPotionCountConfig;
    public ConfigValue potionSpawnIntervalConfig;
    public ConfigValue meleeAttackMovementSpeedConfig;

    private bool waitingAfterDeathPassed = false;
    private bool isNotificationPermissionShown;
    private bool isReturnedFromInterstitial;

    private WaitForSeconds deadPanelCheckWFS;

    private Coroutine tutorialCoroutine;
    private Coroutine screenshotButtonCoroutine;

    private float healthValuePerSlot;

    private Panel.Type topPanelType;

    private Vector3 spawnPosition;
    private Vector3 tempCursorPosition;
    private GameObject newSpawnedObject;
    private bool adFree;

    private bool interstitialAdShown = false;
    private bool isLastCrateForChristmas;

    private Panel.Type lastPanelType;

    private Coroutine unlockSkinCoroutine;

    private string socialProperty;

    private int max;
    private int maxIndex;
    private int tempScore;
    private int playerCount;
    private int tempId;
    private string tempName;

    private bool firstRankFlag = false;
    public List<SkinRefList> skinRefList;

#if UNITY_ANDROID
    private AndroidJavaObject currentActivity;
    private AndroidJavaObject context;
    private AndroidJavaObject javaString;
    private AndroidJavaObject toast;
    private AndroidJavaClass UnityPlayer;
    private AndroidJavaClass Toast;
#endif

    private void HandleRewardedAdShowCall(string unitId, string from, TransportLayer.AdResult result)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            AdUtility.HandleRewardedAdShow(unitId, from, result);
        });
    }

    private void AdManager_OnRewardedAdResultCall(string unitId, string from, TransportLayer.AdResult result)
    {
        UnityMainThreadDispatcher.Instance().Enqueue(() =>
        {
            AdManager_OnRewardedAdResult(unitId, from, result);
        });
    }

#region UNITY_METHODS
    private void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
            Destroy(this);
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        TransportLayer.TransportLayer.SocialPlatformManager.AuthenticateCallback += SocialPlatformUtility.SocialPlatformManager_AuthenticateCallback;

        kinematicWFS = new WaitForSeconds(kinematicDuration);
        staminaUpdateWFS = new WaitForSeconds(staminaUpdateInterval);
        healthValuePerSlot = initialMaxHealth / initialMaxHealthSlotCount;
        SetSecondaryValues();
        SetConfigValueDefaults();
        playCount = PlayerPrefs.GetInt("PlayCount", 0);
        isNotificationPermissionShown = PlayerPrefs.GetInt("IsNotificationPermissionShown", 0) != 0;
        isReturnedFromInterstitial = true;
        TransportLayer.TransportLayer.AdManager.OnInterstitialShowEvent += ReturnFromInterstitial;
        TransportLayer.TransportLayer.AdManager.OnInterstitialShowEvent += AdUtility.HandleInterstitialAdShow;

        TransportLayer.TransportLayer.AdManager.OnRewardedVideoShowEvent += HandleRewardedAdShowCall;

        if (!RemoteSettings.HasKey(RemoteConfig.remoteSettingsKey) ||
            string.IsNullOrEmpty(RemoteSettings.GetString(RemoteConfig.remoteSettingsKey)))
            RemoteConfigManager.EncryptedString = RemoteConfig.defaultSettings;
        else
            RemoteConfigManager.EncryptedString = RemoteSettings.GetString(RemoteConfig.remoteSettingsKey);

        RemoteSettings.Updated += delegate
        {
            RemoteConfigManager.EncryptedString = RemoteSettings.GetString(RemoteConfig.remoteSettingsKey);
        };

        DateTime eventStartDate, eventEndDate;
        try
        {
            eventStartDate = DateTime.ParseExact(RemoteConfigManager.gameConfigData.christmasConfig.startDate,
                GAME_EVENT_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
            eventEndDate = DateTime.ParseExact(RemoteConfigManager.gameConfigData.christmasConfig.endDate,
                GAME_EVENT_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (Exception e)
        {
            eventStartDate = new DateTime(2018, 11, 21);
            eventEndDate = new DateTime(2019, 01, 07);
        }

        if (eventStartDate <= DateTime.Now && DateTime.Now < eventEndDate)
            activeGameEvent = GameEvent.Christmas;
        else
            activeGameEvent = GameEvent.None;

        firstSceneTitle.SetActive(false);
        firstChristmasTitle.SetActive(false);

        if (activeGameEvent == GameEvent.Christmas)
            firstChristmasTitle.SetActive(true);
        else
            firstSceneTitle.SetActive(true);

        deadSceneInputField.text = PlayerPrefs.GetString("PlayerName");
        follow2DCamera = playerController.gameCamera.transform.GetComponent<Follow2DCamera>();

        reviveButton.image.sprite = watchAdButtonSprite;
        SpriteState reviveButtonSpriteState = reviveButton.spriteState;
        reviveButtonSpriteState.pressedSprite = watchAdButtonPressedSprite;
        reviveButton.spriteState = reviveButtonSpriteState;

        watchAdOkButton.image.sprite = watchAdButtonSprite;
        SpriteState watchAdButtonSpriteState = watchAdOkButton.spriteState;
        watchAdButtonSpriteState.pressedSprite = watchAdButtonPressedSprite;
        watchAdOkButton.spriteState = watchAdButtonSpriteState;

        freeSkinPieceButtonGraphic.skeletonDataAsset = freeSkinPieceAdSkeletonData;

        reviveButton.onClick.AddListener(delegate
        {
            Debug.Log("点击复活！！！");
            ShowIncentivizedAd("revive");
        });

        watchAdOkButton.onClick.AddListener(delegate
        {
            ShowIncentivizedAd("openSkin");
        });

        leaderboardNames = new Text[leaderBoard.childCount];
        leaderboardScores = new Text[leaderBoard.childCount];

        for (int i = 0; i < leaderboardNames.Length; i++)
        {
            leaderboardNames[i] = leaderBoard.GetChild(i).GetChild(2).GetChild(0).GetComponent<Text>();
            leaderboardScores[i] = leaderBoard.GetChild(i).GetChild(1).GetComponent<Text>();
        }

        skinsList = new List<SkinController>();
        adSkinsList = new List<SkinController>();
        gatchaSkinsList = new List<SkinController>();

        if (activeGameEvent == GameEvent.Christmas)
        {
            normalGatchaSkinsList = new List<SkinController>();
            christmasGatchaSkinsList = new List<SkinController>();
        }

        for (int i = 0; i < skinsParent.childCount; i++)
        {
            tempSkin = skinsParent.GetChild(i).GetComponent<SkinController>();
            skinsList.Add(tempSkin);

            tempSkinRef = new SkinRefList();
            tempSkinRef.skinName = tempSkin.skinName;
            tempSkinRef.skinColor = tempSkin.skinColor;
            skinRefList.Add(tempSkinRef);

            if (!skinsList[i].isDefaultSkin)
            {
                tempSkinStatus = SaveManager.Instance.state.skinsStatus.Find(x => x.name == skinsList[i].skinName);
                if (tempSkinStatus == null)
                {
                    SaveManager.Instance.AddSkinStatus(skinsList[i].skinName, skinsList[i].isGatchaSkin,
                        skinsList[i].gatchaSkinPieceSpriteList.Count);
                }
                else
                {
                    skinsList[i].isLocked = tempSkinStatus.isLocked;
                }

                if (skinsList[i].adWatchCount > 0)
                    adSkinsList.Add(skinsList[i]);

                if (skinsList[i].isGatchaSkin)
                {
                    tempSkinStatus = SaveManager.Instance.state.skinsStatus.Find(x => x.name == skinsList[i].skinName);

                    if (tempSkinStatus != null)
                    {
                        skinsList[i].gatchaSkinPieceArray = tempSkinStatus.gatchaSkinPieceArray;

                        gatchaSkinsList.Add(skinsList[i]);

                        if (skinsList[i].isChristmasEventSkin)
                            christmasGatchaSkinsList.Add(skinsList[i]);
                        else
                            normalGatchaSkinsList.Add(skinsList[i]);
                    }
                }
            }
        }

        gatchaSkinRarityArray = new float[gatchaSkinsList.Count];
        for (int i = 0; i < gatchaSkinsList.Count; i++)
            gatchaSkinRarityArray[i] = gatchaSkinsList[i].gatchaSkinRarityValue;

        normalGatchaSkinRarityArray = new float[normalGatchaSkinsList.Count];
        for (int i = 0; i < normalGatchaSkinsList.Count; i++)
            normalGatchaSkinRarityArray[i] = normalGatchaSkinsList[i].gatchaSkinRarityValue;

        christmasGatchaSkinRarityArray = new float[christmasGatchaSkinsList.Count];
        for (int i = 0; i < christmasGatchaSkinsList.Count; i++)
            christmasGatchaSkinRarityArray[i] = christmasGatchaSkinsList[i].gatchaSkinRarityValue;

        if (activeGameEvent != GameEvent.Christmas)
        {
            for (int i = 0; i < skinsList.Count; i++)
            {
                if (skinsList[i].isChristmasEventSkin)
                {
                    if (skinsList[i].isLocked)
                        skinsList[i].GetComponent<RectTransform>().SetAsLastSibling();
                }
            }
        }

        StartCoroutine(SetGatchaSkinsTabPosition());

        if (SaveManager.Instance.state.equippedSkinName == null)
            SaveManager.Instance.SetEquippedSkinName(defaultSkinNameList[0]);

        if (defaultSkinNameList.Contains(SaveManager.Instance.state.equippedSkinName))
            skinsList[0].equipSkin();
        else
        {
            for (int i = 0; i < skinsList.Count; i++)
            {
                if (skinsList[i].skinName == SaveManager.Instance.state.equippedSkinName)
                {
                    skinsList[i].equipSkin();
                    break;
                }
            }
        }

        unlockedSkinList = new List<int>();
        CheckUnlockedSkin();

        HandleAppTrackingInitialize();

        watchAdOkButton.gameObject.SetActive(false);
    }
#endregion

#region SKINS_WEB_METHODS
    private IEnumerator SetGatchaSkinsTabPosition()
    {
        UIManager.Instance.skinsPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.one * 10000f;
        UIManager.Instance.skinsPanel.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        UIManager.Instance.skinsPanel.gameObject.SetActive(false);
        UIManager.Instance.skinsPanel.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        UIManager.Instance.skinsPanel.proSkinsAnchoredPosX = 0f;

        for (int i = 0; i < skinsParent.childCount; i++)
        {
            tempSkin = skinsParent.GetChild(i).GetComponent<SkinController>();

            if (tempSkin.isGatchaSkin && i > 0)
            {
                currentGatchSkinRectTransform = tempSkin.GetComponent<RectTransform>();
                previousNonGatchaSkinRectTransform = skinsParent.GetChild(i - 1).GetComponent<RectTransform>();
                UIManager.Instance.skinsPanel.proSkinsAnchoredPosX = -skinsParent.localScale.x *
                    (previousNonGatchaSkinRectTransform.anchoredPosition.x +
                     (currentGatchSkinRectTransform.anchoredPosition.x - previousNonGatchaSkinRectTransform.anchoredPosition.x) / 2f);
                break;
            }
        }
    }
    
    private void HandleAppTrackingInitialize()
    {
        if (!AppTrackingAnalyticUtility.IsAppTrackingInitializedFirstTime)
        {
            AppTrackingAnalyticUtility.IsAppTrackingInitializedFirstTime = true;
            AppTrackingAnalyticUtility.InterstitialAdCountEvent(0);
            AppTrackingAnalyticUtility.RewardedAdCountEvent(0);
        }
    }

#endregion

    private void Start()
    {
        UIManager.Instance.OpenedPanel += PanelOpened;

        if (playCount >= 2 && !isNotificationPermissionShown)
            TransportLayer.TransportLayer.Instance.InitializeNotificationManager();

        TransportLayer.TransportLayer.AdManager.RequestRewardedVideo(TransportLayer.TransportLayer.MoPubAdManagerConfig.RewardedAdUnits[0].id);

        string[] lines = Resources.Load<TextAsset>("nickNames").text.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < lines.Length; i++)
        {
            pNames.Add(lines[i]);
        }

        SpawnHumans();

        SpawnHealthPotions(NUMBER_OF_HEALTH_POTIONS);
        StartCoroutine(SpawnHealthPotionsTimer());

        SpawnCrates(NUMBER_OF_CRATES);
        StartCoroutine(SpawnCratesTimer());

        AIManager.Instance.humans.Add(player);

        isRated = PlayerPrefs.GetInt("GameRated", 0) != 0;

        UIManager.Instance.deadPanel.WriteLastScores();
        UIManager.Instance.deadPanel.WriteBestScores();

        if (SaveManager.Instance.state.isFirstPlay)
            UIManager.Instance.ShowPanel(Panel.Type.First, false, true);
        else
        {
            UIManager.Instance.ShowPanel(Panel.Type.Dead, false, true);
            UIManager.Instance.deadPanel.EnableDefaultPlayButton();
        }

        cameraChangeTargetTimer = 0;

        playerController.isStartingFromRevive = false;
        isInterruptedRevive = false;

        if (!SaveManager.Instance.state.isFirstPlay)
            StartCoroutine(UIManager.Instance.deadPanel.SetSkinButtonAnimation());

        backButtonTimer = backButtonCooldown;
        deadPanelCheckWFS = new WaitForSeconds(deadPanelCheckInterval);
        StartCoroutine(CheckForReturningToDeadPanel());

        PlayButtonUI();
        ReviveUI();
    }

    private void ReturnFromInterstitial(string adUnitId, TransportLayer.AdResult adResult)
    {
        isReturnedFromInterstitial = true;
        CheckAndInitializeNotification();
    }

    private void Update()
    {
        PrintScores();

        if (humans.Count > 0)
        {
            if (player.gameObject.activeSelf == false)
            {
                cameraChangeTargetTimer -= Time.deltaTime;

                if (cameraChangeTargetTimer <= 0)
                {
                    cameraChangeTargetTimer = cameraChangeTargetCooldown;
                    cameraRandomTarget = humans[UnityEngine.Random.Range(0, humans.Count - 1)];

                    while (cameraRandomTarget == player.transform)
                        cameraRandomTarget = humans[UnityEngine.Random.Range(0, humans.Count - 1)];

                    follow2DCamera.target = cameraRandomTarget.transform;
                }

                if (cameraRandomTarget.isDead)
                    cameraChangeTargetTimer = 0;
            }
            else
                follow2DCamera.target = player.transform;
        }

        if (!player.isDead && playerDieTime > 3 && !screenShotButtonOpened)
        {
            screenShotButtonOpened = true;
            StartScreenshotButtonCourotine(true);
        }

        if (UIManager.Instance.GetCurrentPanelType() == Panel.Type.Game)
            CheckSkinNotification();
        else
            ChangeMobileNetworkStatus(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
                Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork);

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (backButtonPressed)
            {
                androidinitExit();
                IAPHandler.Instance.AllGGTimeChaPin();
            }
            else
            {
                androidinitExit();
                IAPHandler.Instance.AllGGTimeChaPin();
                backButtonPressed = true;
                backButtonTimer = 0;
                ShowToast(closeToastText);
            }
        }

        if (backButtonTimer < backButtonCooldown)
        {
            backButtonTimer += Time.deltaTime;

            if (backButtonTimer >= backButtonCooldown)
            {
                backButtonTimer = backButtonCooldown;
                backButtonPressed = false;
            }
        }

        if (comboTimer > 0)
        {
            comboTimer -= Time.deltaTime;

            if (comboTimer < 0)
                comboTimer = 0;
        }
    }

    private void StartScreenshotButtonCourotine(bool show)
    {
        Debug.Log("拍照！！！！");

        if (screenshotButtonCoroutine != null)
            StopCoroutine(screenshotButtonCoroutine);

        screenshotButtonCoroutine = StartCoroutine(UIManager.Instance.gamePanel.TakeScreenshotButtonMover(show));
    }

    private IEnumerator CheckForReturningToDeadPanel()
    {
        while (true)
        {
            yield return deadPanelCheckWFS;

            if (player.isDead && waitingAfterDeathPassed)
            {
                topPanelType = UIManager.Instance.GetTopPanelOrPopupType();

                if (topPanelType == Panel.Type.Game || topPanelType == Panel.Type.None)
                    UIManager.Instance.ShowPanel(Panel.Type.Dead, false, true);
            }
        }
    }

    void SpawnHumans()
    {
        for (int i = 0; i < NUMBER_OF_HUMANS; i++)
        {
            spawnPosition = new Vector3(UnityEngine.Random.Range(min_x_position + 10, max_x_position - 10), UnityEngine.Random.Range(min_y_position + 10, max_y_position - 10), 0);
            while (Physics2D.OverlapCircle(spawnPosition, 2, crateLayer) != null || Physics2D.OverlapCircle(spawnPosition, 2, poolLayer) != null)
                spawnPosition = new Vector3(UnityEngine.Random.Range(min_x_position + 10, max_x_position - 10), UnityEngine.Random.Range(min_y_position + 10, max_y_position - 10), 0);

            humans.Add(PoolManager.Instance.Spawn("Human", spawnPosition, Quaternion.identity).GetComponent<Human>());
            humans[i].SetName(pNames[UnityEngine.Random.Range(0, pNames.Count)]);
            humans[i].humanId = i + 1;
            pNames.Remove(humans[i].humanName);
        }

        AIManager.Instance.humans = humans;
    }

    void SpawnPieces(int spawnCount)
    {
        for (int i = 0; i < spawnCount; i++)
        {
            spawnPosition = new Vector3(UnityEngine.Random.Range(min_x_position + 7, max_x_position - 7), UnityEngine.Random.Range(min_y_position + 7, max_y_position - 7), 0);

            PoolManager.Instance.Spawn("Piece", spawnPosition, Quaternion.identity);
        }
    }

    IEnumerator SpawnPieceTimer(float time)
    {
        while (true)
        {
            if (PoolManager.Instance.Spawn("Piece"))
                PoolManager.Instance.Spawn("Piece");
            yield return new WaitForSeconds(time);
        }
    }

    void SpawnStaminaPotions(int spawnCount)
    {
        for (int i = 0; i < spawnCount; i++)
        {
            spawnPosition = new Vector3(UnityEngine.Random.Range(min_x_position + 7, max_x_position - 7), UnityEngine.Random.Range(min_y_position + 7, max_y_position - 7), 0);

            PoolManager.Instance.Spawn("StaminaPotion", spawnPosition, Quaternion.identity);
        }
    }

    void SpawnHealthPotions(int spawnCount)
    {
        for (int i = 0; i < spawnCount; i++)
        {
            spawnPosition = new Vector3(UnityEngine.Random.Range(min_x_position + 7, max_x_position - 7), UnityEngine.Random.Range(min_y_position + 7, max_y_position - 7), 0);

            newSpawnedObject = PoolManager.Instance.Spawn("HealthPotion", spawnPosition, Quaternion.identity);
            if (newSpawnedObject != null)
            {
                newSpawnedObject.GetComponent<HealthPotion>().SetRandomHealLevel();
            }
        }
    }

    IEnumerator SpawnHealthPotionsTimer()
    {
        while (true)
        {
            spawnPosition = new Vector3(UnityEngine.Random.Range(min_x_position + 7, max_x_position - 7), UnityEngine.Random.Range(min_y_position + 7, max_y_position - 7), 0);
            newSpawnedObject = PoolManager.Instance.Spawn("HealthPotion", spawnPosition, Quaternion.identity);
            if (newSpawnedObject != null)
                newSpawnedObject.GetComponent<HealthPotion>().SetHealLevel(UnityEngine.Random.Range(1, 3));
            
            newSpawnedObject = PoolManager.Instance.Spawn("HealthPotion", spawnPosition, UnityEngine.Random.insideUnitCircle.normalized, Quaternion.identity);
            if (newSpawnedObject != null)
                newSpawnedObject.GetComponent<HealthPotion>().SetHealLevel(UnityEngine.Random.Range(7, 9));

            yield return potionSpawnWFS;
        }
    }

    void SpawnCrates(int spawnCount)
    {
        for (int i = 0; i < spawnCount; i++)
        {
            if (crates.Count < maxCrateCountOnMap)
            {
                spawnPosition = new Vector3(UnityEngine.Random.Range(min_x_position + 7, max_x_position - 7), UnityEngine.Random.Range(min_y_position + 7, max_y_position - 7), 0);
                while (Physics2D.OverlapCircle(spawnPosition, 15, crateLayer) != null || Physics2D.OverlapCircle(spawnPosition, 5, poolLayer) != null)
                    spawnPosition = new Vector3(UnityEngine.Random.Range(min_x_position + 7, max_x_position - 7), UnityEngine.Random.Range(min_y_position + 7, max_y_position - 7), 0);

                newSpawnedObject = PoolManager.Instance.Spawn("Crate", spawnPosition, Quaternion.identity);
				if(newSpawnedObject != null)
					crates.Add(newSpawnedObject.GetComponent<Crate>());

                if (activeGameEvent == GameEvent.Christmas)
                {
                    if(isLastCrateForChristmas == false)
                        newSpawnedObject.GetComponent<Crate>().SetForChristmasEvent();

                    isLastCrateForChristmas = !isLastCrateForChristmas;    
                }
            }
        }
    }

    IEnumerator SpawnCratesTimer()
    {
        while (true)
        {
            if (crates.Count < maxCrateCountOnMap)
            {
                spawnPosition = new Vector3(UnityEngine.Random.Range(min_x_position + 7, max_x_position - 7), UnityEngine.Random.Range(min_y_position + 7, max_y_position - 7), 0);
                while (Physics2D.OverlapCircle(spawnPosition, 15, crateLayer) != null || Physics2D.OverlapCircle(spawnPosition, 5, poolLayer) != null)
                {
                    yield return null;
                    spawnPosition = new Vector3(UnityEngine.Random.Range(min_x_position + 7, max_x_position - 7), UnityEngine.Random.Range(min_y_position + 7, max_y_position - 7), 0);
                }

                newSpawnedObject = PoolManager.Instance.Spawn("Crate", spawnPosition, Quaternion.identity);
				if(newSpawnedObject != null)
					crates.Add(newSpawnedObject.GetComponent<Crate>());

                if (activeGameEvent == GameEvent.Christmas)
                {
                    if(isLastCrateForChristmas == false)
                        newSpawnedObject.GetComponent<Crate>().SetForChristmasEvent();

                    isLastCrateForChristmas = !isLastCrateForChristmas;
                }
            }

            yield return crateSpawnWFS;
        }
    }

    public Color GetRandomColor()
    {
        return humanColorList[UnityEngine.Random.Range(0, humanColorList.Count)];
    }

    public int GetRandomColorId()
    {
        return UnityEngine.Random.Range(0, humanColorList.Count);
    }

    public void PlayWithRandomSkin()
    {
        player.playWithRandomSkin = true;
        ClickedPlayButton("GameManager");
    }

    public void ClickedPlayButton(string from)
    {
        StartGame();
    }

    public void StartGame()
    {
        if (!player.gameObject.activeSelf)
            StartGame(false);
    }

    public void StartGame(bool returnFromRevive)
    {
        if (player.gameObject.activeSelf)
        {
            return;
        }

        waitingAfterDeathPassed = false;

        TransportLayer.TransportLayer.AdManager.RequestInterstitialAd(TransportLayer.TransportLayer.MoPubAdManagerConfig.InterstitialAdUnits[0].id);
        TransportLayer.TransportLayer.AdManager.RequestRewardedVideo(TransportLayer.TransportLayer.MoPubAdManagerConfig.RewardedAdUnits[0].id);
        screenShotButtonOpened = false;
        isReturnedFromInterstitial = true;

        if (PlayerPrefs.GetInt("TutorialSeen") == 0)
            GetTutorialScene(true);
        else
        {
            if (!returnFromRevive)
            {
                AppTrackingAnalyticUtility.GameStartEvent();

                player.isReviving = false;

                playCount += 1;
                PlayerPrefs.SetInt("PlayCount", playCount);

                if (!PlayerPrefs.HasKey("PlayerName") || string.IsNullOrEmpty(PlayerPrefs.GetString("PlayerName")))
                {
                    player.SetName("玩家1号");
                    PlayerPrefs.SetString("PlayerName", player.name);
                    PlayerPrefs.Save();
                }
                else
                {
                    player.SetName(PlayerPrefs.GetString("PlayerName"));
                }

                UIManager.Instance.ShowPanel(Panel.Type.Game, false, false);
            }
            else
            {
                player.isReviving = true;
            }

            playerKillCount = 0;
            playerDieTime = 0;
            playerScore = 0;
            playerCurrentLevel = 1;
            playerMaxCombo = 0;
            isInterruptedRevive = false;
            lastGameTime = 0;

            playerCookieBiteCount = 0;
            playerCrateBiteCount = 0;
            playerHumanBiteCount = 0;

            UIManager.Instance.gamePanel.StartDashButtonGlow();
            UIManager.Instance.gamePanel.InitializeJoystick();

            firstRankFlag = false;
            player.gameObject.SetActive(true);

            eventSystem.pixelDragThreshold = 15;

            if (!returnFromRevive)
            {
                playerController.comboAttackCount = 0;

                AnalyticUtility.SendEvent("UI_Button_MainMenu_Play", AnalyticPlatform.GameAnalytics);
                AnalyticUtility.LogUI_ButtonEvent("MainMenu", "Play", "");

                if (player.equippedSkin == null || defaultSkinNameList.Contains(player.equippedSkinName))
                    equippedSkinHeader = skinsList[0].header;
                else
                    equippedSkinHeader = player.equippedSkin.header;

                AnalyticUtility.SendEvent("UI_Button_MainMenu_Play_" + equippedSkinHeader, AnalyticPlatform.GameAnalytics);
                AnalyticUtility.LogUI_ButtonEvent("MainMenu", "Play", equippedSkinHeader);
            }
        }

        screenshotTaken = false;

        if (OnGameStart != null && PlayerPrefs.GetInt("TutorialSeen") != 0)
            OnGameStart();
    }

    public void SavePlayerName()
    {
        if (UIManager.Instance.GetCurrentPanelType() == Panel.Type.Dead)
            player.SetName(deadSceneInputField.text);
        else
            player.SetName(mainSceneInputField.text);

        PlayerPrefs.SetString("PlayerName", player.name);
        PlayerPrefs.Save();
    }

    public IEnumerator GetDeadSceneCourutine()
    {
        yield return new WaitForSeconds(0.5f);
        waitingAfterDeathPassed = true;

        if (SaveManager.Instance.state.isFirstPlay)
        {
            SaveManager.Instance.SetFirstPlay(false);
            UIManager.Instance.AddToPreviousPanels(Panel.Type.Dead, false, true);
        }

        StartScreenshotButtonCourotine(false);

        if (isInTryMode)
        {
            UIManager.Instance.RemoveFromPreviousPanels(Panel.Type.Skins);
            isInTryMode = false;
            trySkin = null;
        }

        tempPlayerDieTime = (int)playerDieTime;
        tempPlayerScore = playerScore;
        tempPlayerKill = playerKillCount;
        tempPlayerMaxCombo = playerMaxCombo;
        tempPlayerBodySize = playerBodySize;
        tempPlayerMaxHealth = playerMaxHealth;
        tempPlayerCookieBiteCount = playerCookieBiteCount;
        tempPlayerCrateBiteCount = playerCrateBiteCount;
        tempPlayerHumanBiteCount = playerHumanBiteCount;
        tempPlayerCurrentLevel = playerCurrentLevel;

        Debug.Log("被淘汰！！！");
        if (playerController.isStartingFromRevive == false)
        {
            if (IAPHandler.GGInt == "1" || IAPHandler.GGInt == "2" || IAPHandler.GGInt == "3")
            {
                Debug.Log("复活界面弹出");
                GetRevivePopup();
            }
            else
            {
                IAPHandler.Instance.AllGGTimeChaPin();
            }
        }
        else if (playerController.isStartingFromRevive == true)
        {
            IAPHandler.Instance.AllGGTimeChaPin();
        }

        if (screenshotTaken)
            Debug.Log("出现拍照分享界面");

        if (DalraVo.TransportLayer.SessionCounter.SessionCount >= 3)
            Debug.Log("出现分享评级界面");

        SaveManager.Instance.SetLastKill(playerKillCount);
        SaveManager.Instance.SetLastScore(playerScore);
        SaveManager.Instance.SetLastSurviveTime((int)playerDieTime);
        SaveManager.Instance.SetLastMaxCombo(playerMaxCombo);

        UIManager.Instance.deadPanel.WriteLastScores();

        if (playerKillCount > SaveManager.Instance.state.bestKill)
        {
            SaveManager.Instance.SetBestKill(playerKillCount);

            AnalyticUtility.SendEvent("GD_Player_Best_Kills", playerKillCount);
            AnalyticUtility.LogGD_PlayerEvent("Best", "Kills", "", playerKillCount);

            AnalyticUtility.SetCustomDimension01(playerKillCount, AnalyticUtility.KillDimension);
            AnalyticUtility.SetCustomDimension(AnalyticUtility.PropertyLabel.KillsPropertyLabel, playerKillCount, AnalyticUtility.KillDimension);

            TransportLayer.TransportLayer.SocialPlatformManager.ReportScore(playerKillCount, SocialPlatformUtility.KillLeaderboardID);
        }

        if (playerScore > SaveManager.Instance.state.bestScore)
        {
            SaveManager.Instance.SetBestScore(playerScore);

            AnalyticUtility.SendEvent("GD_Player_Best_Score", playerScore);
            AnalyticUtility.LogGD_PlayerEvent("Best", "Score", "", playerScore);

            AnalyticUtility.SetCustomDimension02(playerScore, AnalyticUtility.ScoreDimension);
            AnalyticUtility.SetCustomDimension(AnalyticUtility.PropertyLabel.ScorePropertyLabel, playerScore, AnalyticUtility.ScoreDimension);

            TransportLayer.TransportLayer.SocialPlatformManager.ReportScore(playerScore, SocialPlatformUtility.ScoreLeaderboardID);
        }

        if ((int)playerDieTime > SaveManager.Instance.state.bestSurviveTime)
        {
            SaveManager.Instance.SetBestSurviveTime((int)playerDieTime);

            AnalyticUtility.SendEvent("GD_Player_Best_SurvivalTime", ((int)playerDieTime));
            AnalyticUtility.LogGD_PlayerEvent("Best", "SurvivalTime", "", ((int)playerDieTime));

            AnalyticUtility.SetCustomDimension03((int)playerDieTime, AnalyticUtility.TimeDimension);
            AnalyticUtility.SetCustomDimension(AnalyticUtility.PropertyLabel.TimePropertyLabel, (int)playerDieTime, AnalyticUtility.TimeDimension);

            TransportLayer.TransportLayer.SocialPlatformManager.ReportScore((int)playerDieTime, SocialPlatformUtility.SurviveTimeLeaderboardID);
        }

        if (playerMaxCombo > SaveManager.Instance.state.bestMaxCombo)
        {
            SaveManager.Instance.SetBestMaxCombo(playerMaxCombo);

            AnalyticUtility.SendEvent("GD_Player_Best_MaxCombo", playerMaxCombo);
            AnalyticUtility.LogGD_PlayerEvent("Best", "MaxCombo", "", playerMaxCombo);

            TransportLayer.TransportLayer.SocialPlatformManager.ReportScore(playerMaxCombo, SocialPlatformUtility.MaxComboboardID);
        }

        UIManager.Instance.deadPanel.WriteBestScores();

        AnalyticUtility.SendEvent("GD_Player_GameResult_Kills", playerKillCount);
        AnalyticUtility.LogGD_PlayerEvent("GameResult", "Kills", "", playerKillCount);

        AnalyticUtility.SendEvent("GD_Player_GameResult_Level", playerCurrentLevel);
        AnalyticUtility.LogGD_PlayerEvent("GameResult", "Level", "", playerCurrentLevel);

        AnalyticUtility.SendEvent("GD_Player_GameResult_Score", playerScore);
        AnalyticUtility.LogGD_PlayerEvent("GameResult", "Score", "", playerScore);

        AnalyticUtility.SendEvent("GD_Player_GameResult_SurvivalTime", (int)playerDieTime);
        AnalyticUtility.LogGD_PlayerEvent("GameResult", "SurvivalTime", "", (int)playerDieTime);

        if (!playerController.isStartingFromRevive)
        {
            AnalyticUtility.SendEvent("GD_Player_GameResult_SurvivalTimeNoRevived", (int)playerDieTime);
            AnalyticUtility.LogGD_PlayerEvent("GameResult", "SurvivalTimeNoRevived", "", (int)playerDieTime);
        }
        else
        {
            AnalyticUtility.SendEvent("GD_Player_GameResult_SurvivalTimeRevived", (int)playerDieTime);
            AnalyticUtility.LogGD_PlayerEvent("GameResult", "SurvivalTimeRevived", "", (int)playerDieTime);
        }

        AnalyticUtility.SendEvent("GD_Player_GameResult_MaxCombo", playerMaxCombo);
        AnalyticUtility.LogGD_PlayerEvent("GameResult", "MaxCombo", "", playerMaxCombo);

        AnalyticUtility.SendEvent("GD_Player_GameResult_Kills_" + equippedSkinHeader, playerKillCount);
        AnalyticUtility.LogGD_PlayerEvent("GameResult", "Kills", equippedSkinHeader, playerKillCount);

        AnalyticUtility.SendEvent("GD_Player_GameResult_Level_" + equippedSkinHeader, playerCurrentLevel);
        AnalyticUtility.LogGD_PlayerEvent("GameResult", "Level", equippedSkinHeader, playerCurrentLevel);

        AnalyticUtility.SendEvent("GD_Player_GameResult_Score_" + equippedSkinHeader, playerScore);
        AnalyticUtility.LogGD_PlayerEvent("GameResult", "Score", equippedSkinHeader, playerScore);

        AnalyticUtility.SendEvent("GD_Player_GameResult_SurvivalTime_" + equippedSkinHeader, (int)playerDieTime);
        AnalyticUtility.LogGD_PlayerEvent("GameResult", "SurvivalTime", equippedSkinHeader, (int)playerDieTime);

        if (!playerController.isStartingFromRevive)
        {
            AnalyticUtility.SendEvent("GD_Player_GameResult_SurvivalTimeNoRevived_" + equippedSkinHeader, (int)playerDieTime);
            AnalyticUtility.LogGD_PlayerEvent("GameResult", "SurvivalTimeNoRevived", equippedSkinHeader, (int)playerDieTime);
        }
        else
        {
            AnalyticUtility.SendEvent("GD_Player_GameResult_SurvivalTimeRevived_" + equippedSkinHeader, (int)playerDieTime);
            AnalyticUtility.LogGD_PlayerEvent("GameResult", "SurvivalTimeRevived", equippedSkinHeader, (int)playerDieTime);
        }
        playerController.isStartingFromRevive = false;

        AnalyticUtility.SendEvent("GD_Player_GameResult_MaxCombo_" + equippedSkinHeader, playerMaxCombo);
        AnalyticUtility.LogGD_PlayerEvent("GameResult", "MaxCombo", equippedSkinHeader, playerMaxCombo);

        AnalyticUtility.SendEvent("GD_Player_GameResult_CookieBiteCount_" + equippedSkinHeader, playerCookieBiteCount);
        AnalyticUtility.LogGD_PlayerEvent("GameResult", "CookieBiteCount", equippedSkinHeader, playerCookieBiteCount);

        AnalyticUtility.SendEvent("GD_Player_GameResult_CrateBiteCount_" + equippedSkinHeader, playerCrateBiteCount);
        AnalyticUtility.LogGD_PlayerEvent("GameResult", "CrateBiteCount", equippedSkinHeader, playerCrateBiteCount);

        AnalyticUtility.SendEvent("GD_Player_GameResult_HumanBiteCount_" + equippedSkinHeader, playerHumanBiteCount);
        AnalyticUtility.LogGD_PlayerEvent("GameResult", "HumanBiteCount", equippedSkinHeader, playerHumanBiteCount);

        CheckUnlockedSkin();

        player.gameObject.SetActive(false);

        if (OnGameEnd != null)
            OnGameEnd();

        UIManager.Instance.ReturnToPreviousPanel();
    }

    public void CheckUnlockedSkin()
    {
        for (int i = 0; i < skinsList.Count; i++)
        {
            if (!unlockedSkinList.Contains(i) && skinsList[i].isLocked)
            {
                if (skinsList[i].killProgressCount > 0)
                {
                    if (SaveManager.Instance.state.totalKillCount >= skinsList[i].killProgressCount)
                    {
                        unlockedSkinList.Add(i);
                        UIManager.Instance.gamePanel.PrepareSkinNotification(skinsList[i], 0, false, true);
                    }
                }
                else if (skinsList[i].oneGameKillCount > 0)
                {
                    if (SaveManager.Instance.state.bestKill >= skinsList[i].oneGameKillCount)
                    {
                        unlockedSkinList.Add(i);
                        UIManager.Instance.gamePanel.PrepareSkinNotification(skinsList[i], 0, false, false);
                    }
                }
                else if (skinsList[i].scoreCount > 0)
                {
                    if (SaveManager.Instance.state.bestScore >= skinsList[i].scoreCount)
                    {
                        unlockedSkinList.Add(i);
                        UIManager.Instance.gamePanel.PrepareSkinNotification(skinsList[i], 0, false, false);
                    }
                }
                else if (skinsList[i].surviveTime > 0)
                {
                    if (SaveManager.Instance.state.bestSurviveTime >= skinsList[i].surviveTime)
                    {
                        unlockedSkinList.Add(i);
                        UIManager.Instance.gamePanel.PrepareSkinNotification(skinsList[i], 0, false, false);
                    }
                }
                else if (skinsList[i].maxComboCount > 0)
                {
                    if (SaveManager.Instance.state.bestMaxCombo >= skinsList[i].maxComboCount)
                    {
                        unlockedSkinList.Add(i);
                        UIManager.Instance.gamePanel.PrepareSkinNotification(skinsList[i], 0, false, false);
                    }
                }
                else if (skinsList[i].adWatchCount > 0)
                {
                    if (PlayerPrefs.GetInt("AdWatchCount" + skinsList[i].skinName) >= skinsList[i].adWatchCount)
                        unlockedSkinList.Add(i);
                }
                else if (skinsList[i].isGatchaSkin)
                {
                    tempSkinStatus = SaveManager.Instance.state.skinsStatus.Find(x => x.name == skinsList[i].skinName);

                    if (tempSkinStatus != null && !tempSkinStatus.gatchaSkinPieceArray.Contains(false))
                        unlockedSkinList.Add(i);
                }
            }
        }
    }

    private void CheckSkinNotification()
    {
        for (int i = 0; i < skinsList.Count; i++)
        {
            if (!unlockedSkinList.Contains(i) && skinsList[i].isLocked)
            {
                if (skinsList[i].killProgressCount > 0)
                {
                    if (SaveManager.Instance.state.totalKillCount + playerKillCount >= skinsList[i].killProgressCount)
                    {
                        unlockedSkinList.Add(i);
                        UIManager.Instance.gamePanel.PrepareSkinNotification(skinsList[i], 0, false, true);
                    }
                }
                else if (skinsList[i].oneGameKillCount > 0)
                {
                    if (playerKillCount >= skinsList[i].oneGameKillCount)
                    {
                        unlockedSkinList.Add(i);
                        UIManager.Instance.gamePanel.PrepareSkinNotification(skinsList[i], 0, false, false);
                    }
                }
                else if (skinsList[i].scoreCount > 0)
                {
                    if (playerScore >= skinsList[i].scoreCount)
                    {
                        unlockedSkinList.Add(i);
                        UIManager.Instance.gamePanel.PrepareSkinNotification(skinsList[i], 0, false, false);
                    }
                }
                else if (skinsList[i].surviveTime > 0)
                {
                    if (playerDieTime >= skinsList[i].surviveTime)
                    {
                        unlockedSkinList.Add(i);
                        UIManager.Instance.gamePanel.PrepareSkinNotification(skinsList[i], 0, false, false);
                    }
                }
                else if (skinsList[i].maxComboCount > 0)
                {
                    if (playerMaxCombo >= skinsList[i].maxComboCount)
                    {
                        unlockedSkinList.Add(i);
                        UIManager.Instance.gamePanel.PrepareSkinNotification(skinsList[i], 0, false, false);
                    }
                }
            }
        }
    }

    public void PanelOpened(Panel.Type panelType)
    {
        if (panelType == Panel.Type.Dead)
        {
            deadSceneInputField.text = PlayerPrefs.GetString("PlayerName");
            interstitialAdShown = false;
            lastPanelType = UIManager.Instance.GetLastPanelType();

            if ((lastPanelType != Panel.Type.None) && (lastPanelType != Panel.Type.Tutorial) &&
                (lastPanelType != Panel.Type.Skins) && (lastPanelType != Panel.Type.SkinUnlock) && (lastPanelType != Panel.Type.LockUI))
            {
                AppTrackingAnalyticUtility.GameEndEvent();

                if (TransportLayer.TransportLayer.AdManager.IsInterstitialReady(TransportLayer.TransportLayer.MoPubAdManagerConfig.InterstitialAdUnits[0].id) && !isInterruptedRevive)
                {
                    interstitialAdShown = true;
                    UIManager.Instance.ShowPanel(Panel.Type.LockUI, false, false);
                    TransportLayer.TransportLayer.AdManager.ShowInterstitialAd(TransportLayer.TransportLayer.MoPubAdManagerConfig.InterstitialAdUnits[0].id);
                    playerDieTime = 0;
                    isReturnedFromInterstitial = false;
                    //For default interstitial ad screen closing time.
                    UIManager.Instance.ReturnToPreviousPanelWithDelay(1f);
                }
            }

            if (!interstitialAdShown)
            {
                if (unlockedSkinList.Count > 0)
                {
                    UIManager.Instance.ShowPanel(Panel.Type.SkinUnlock, false, false);

                    for (int i = 0; i < unlockedSkinList.Count; i++)
                        UIManager.Instance.AddToPreviousPanels(Panel.Type.SkinUnlock, false, false);
                }
                else
                {
                    CheckAndInitializeNotification();

                    StartCoroutine(UIManager.Instance.deadPanel.SetSkinButtonAnimation());
                    UIManager.Instance.deadPanel.ShowRandomLockedSocialButton();
                }
            }
        }
        else if (panelType == Panel.Type.SkinUnlock)
        {
            if (unlockedSkinList.Count > 0)
                SetSkinUnlockPanelWithNextSkin();
            else
            {
                if (UIManager.Instance.GetLastPanelType() != Panel.Type.LockUI)
                    UIManager.Instance.ReturnToPreviousPanel();
            }
        }
        else if (panelType == Panel.Type.Screenshot)
        {
            AnalyticUtility.SendEvent("UI_Popup_Screenshot", AnalyticPlatform.GameAnalytics);
            AnalyticUtility.LogUI_PopupEvent("Screenshot", "");
        }
        else if (panelType == Panel.Type.Revive)
        {
            KillReviveCountdownTweens();

            reviveHeartParent.localScale = Vector3.one;
            reviveHeartImage.fillAmount = 1;

            reviveHeartbeatSequence = DOTween.Sequence();
            reviveHeartbeatSequence.Append(reviveHeartParent.DOScale(new Vector3(1.2f, 1.2f, 0), 0.125f).SetLoops(4, LoopType.Yoyo).SetDelay(.5f)).SetLoops(-1);

            reviveCountdownTween = reviveHeartImage.DOFillAmount(0, 7.5f).SetEase(Ease.Linear).OnComplete(delegate
            {
                AnalyticUtility.SendEvent("UI_Button_RevivePopup_Expired", AnalyticPlatform.GameAnalytics);
                AnalyticUtility.LogUI_ButtonEvent("RevivePopup", "Expired", "");

                reviveHeartbeatSequence.Kill();
                UIManager.Instance.ReturnToPreviousPanel();
            });
        }
        else if (panelType == Panel.Type.First)
        {
            mainSceneInputField.text = PlayerPrefs.GetString("PlayerName");
        }
        else if (panelType == Panel.Type.Skins)
        {
            TransportLayer.TransportLayer.AdManager.RequestRewardedVideo(TransportLayer.TransportLayer.MoPubAdManagerConfig.RewardedAdUnits[0].id);

            if (PlayerPrefs.GetInt(skinsNewIconPrefId) == 0)
            {
                UIManager.Instance.deadPanel.skinsButtonNewIcon.SetActive(false);
                PlayerPrefs.SetInt(skinsNewIconPrefId, 1);
            }
        }
    }

    private void SetSkinUnlockPanelWithNextSkin()
    {
        StartCoroutine(UnlockSkinCoroutine(skinsList[unlockedSkinList[0]]));
        unlockedSkinList.Remove(unlockedSkinList[0]);
    }

    public void GetTutorialScene(bool isFirstTuto)
    {
        AnalyticUtility.SendEvent("UI_Button_MainMenu_Tutorial", AnalyticPlatform.GameAnalytics);
        AnalyticUtility.LogUI_ButtonEvent("MainMenu", "Tutorial", "");

        isFirstTutorial = isFirstTuto;
        UIManager.Instance.ShowPanel(Panel.Type.Tutorial, false, false);
        UIManager.Instance.tutorialPanel.RestartTutorialVideo();
        tutorialCoroutine = StartCoroutine(UIManager.Instance.tutorialPanel.ChangeTutorialTextCoroutine());
    }

    public void CloseTutorial()
    {
        if (tutorialCoroutine != null)
            StopCoroutine(tutorialCoroutine);

        UIManager.Instance.tutorialPanel.StopTutorialVideo();

        if (isFirstTutorial)
        {
            PlayerPrefs.SetInt("TutorialSeen", 1);
            AppTrackingAnalyticUtility.TutorialCompletedEvent();

            immunityCooldown = 10;
            StartGame();
        }
        else
            UIManager.Instance.ReturnToPreviousPanel();
    }

    [EnumAction(typeof(CaptureScreenshot.ScreenshotType))]
    public void TakeScreenshot(int screenshotType)
    {
		Debug.Log("拍照按下！！！！");
    }

    public void CloseScreenShotScreen()
    {
        screenshotTaken = false;

        StartCoroutine(ScreenshotCloser());
    }

    IEnumerator ScreenshotCloser()
    {
        yield return new WaitForSeconds(0.25f);
        CaptureScreenshot.instance.ClearScreenshots();
        UIManager.Instance.ReturnToPreviousPanel();
    }

    public IEnumerator UnlockSkinCoroutine(SkinController unlockedSkin)
    {
        yield return StartCoroutine(UIManager.Instance.skinUnlockPanel.SetSkinUnlockScreen(unlockedSkin));

        //Wait for unlocked skin screenshot panel
        lastUnlockedSkin = unlockedSkin;
        unlockedSkin.unlockSkin();
        unlockedSkinScreenshotCanvas.SetActive(true);
        yield return null;
        unlockedSkinScreenCamera.SetActive(true);
        yield return null;
        yield return StartCoroutine(PrepareUnlockedSkinScreenshot(unlockedSkin));

        unlockedSkinScreenshotCanvas.SetActive(false);
        unlockedSkinScreenCamera.SetActive(false);
        StartCoroutine(UIManager.Instance.deadPanel.SetSkinButtonAnimation());

        AnalyticUtility.SendEvent("GD_Player_Progress_Skins_Unlocked_" + unlockedSkin.header, AnalyticPlatform.GameAnalytics);
        AnalyticUtility.LogGD_PlayerEvent("Progress", "Skins_Unlocked", unlockedSkin.header);
        AnalyticUtility.SendEvent("UI_Popup_UnlockedSkin_" + unlockedSkin.header, AnalyticPlatform.GameAnalytics);
        AnalyticUtility.LogUI_PopupEvent("UnlockedSkin", unlockedSkin.header);

        SaveManager.Instance.AddUnlockedSkinCount();
        AnalyticUtility.SetUserProperty("UnlockedSkinCount", SaveManager.Instance.state.unlockedSkinCount.ToString());
    }

    private IEnumerator PrepareUnlockedSkinScreenshot(SkinController unlockedSkin)
    {
        yield return new WaitWhile(IsUnlockedSkinScreenshotSkeletonMissing);

        unlockedSkinScreenshotSkin.Skeleton.SetSkin(unlockedSkin.skinName);
        unlockedSkinScreenshotSkin.Skeleton.SetToSetupPose();
        unlockedSkinScreenshotBackground.sprite = unlockedSkin.background.sprite;
        yield return null;
        yield return null;
        // For refreshing screen
        yield return CaptureScreenshot.instance.TakeScreenshotCoroutine(CaptureScreenshot.ScreenshotType.UNLOCKED_SKIN);
    }

    private IEnumerator SkinUnlockScreenSaver()
    {
        yield return new WaitWhile(() => !CaptureScreenshot.instance.isDone);
        CaptureScreenshot.instance.CreateScreenshotwithLogo();
        screenshotImage.texture = CaptureScreenshot.instance.ScreenshotWithLogoTexture;
    }

    public void CloseSkinUnlockedScreen()
    {
        if (unlockedSkinList.Count == 0)
        {
            UIManager.Instance.skinUnlockPanel.ResetSkinUnlockScreen();
            CaptureScreenshot.instance.ClearScreenshots();
        }

        UIManager.Instance.ReturnToPreviousPanel();
    }

    void CheckAndInitializeNotification()
    {
        if (!isNotificationPermissionShown && playCount >= 2 && isReturnedFromInterstitial)
        {
            TransportLayer.TransportLayer.Instance.InitializeNotificationManager();
            isNotificationPermissionShown = true;

            PlayerPrefs.SetInt("IsNotificationPermissionShown", 1);
        }
    }

    public void RateGame(bool isFromMainMenu)
    {
        if (isFromMainMenu)
        {
            AnalyticUtility.SendEvent("UI_Button_MainMenu_RateApp", AnalyticPlatform.GameAnalytics);
            AnalyticUtility.LogUI_ButtonEvent("MainMenu", "RateApp", "");
        }
        else
        {
            AnalyticUtility.SendEvent("UI_Button_RateAppPopup_Yes", AnalyticPlatform.GameAnalytics);
            AnalyticUtility.LogUI_ButtonEvent("RateAppPopup", "Yes", "");
        }

        AnalyticUtility.SetUserProperty("Rate", "Yes");

        AppTrackingAnalyticUtility.RateEvent();

        PlayerPrefs.SetInt("GameRated", 1);
        isRated = true;
        ratePopUpShowed = false;
        UIManager.Instance.deadPanel.DisableRateButton();

        TransportLayer.TransportLayer.RatingSystem.Rate();

        if (!isFromMainMenu)
            UIManager.Instance.ReturnToPreviousPanel();
    }

    public void LikeFacebook(int clickedFromMainMenu)
    {
        if (clickedFromMainMenu == 1)
        {
            if (SaveManager.Instance.IsAllSocialNetworksFollowed())
                UIManager.Instance.deadPanel.ShowRandomLockedSocialButton();

            AnalyticUtility.SendEvent("UI_Button_MainMenu_Facebook", AnalyticPlatform.GameAnalytics);
            AnalyticUtility.LogUI_ButtonEvent("MainMenu", "Facebook", "");
        }
        else
        {
            AnalyticUtility.SendEvent("UI_Button_SkinScreen_Facebook", AnalyticPlatform.GameAnalytics);
            AnalyticUtility.LogUI_ButtonEvent("SkinScreen", "Facebook", "");
        }

        SaveManager.Instance.LikeFacebook();

        UIManager.Instance.deadPanel.SwitchToTwitterButton();

        SetUserSocialProperty();

        DalraVo.Utils.Instance.OpenFacebookPage();

        for (int i = 0; i < skinsList.Count; i++)
        {
            if (skinsList[i].isLikeFacebookSkin && skinsList[i].isLocked)
            {
                StartCoroutine(GetSkinUnlockedWithLatency(i));
                break;
            }
        }
    }

    public void FollowTwitter(int clickedFromMainMenu)
    {
        if (clickedFromMainMenu == 1)
        {
            if (SaveManager.Instance.IsAllSocialNetworksFollowed())
                UIManager.Instance.deadPanel.ShowRandomLockedSocialButton();

            AnalyticUtility.SendEvent("UI_Button_MainMenu_Twitter", AnalyticPlatform.GameAnalytics);
            AnalyticUtility.LogUI_ButtonEvent("MainMenu", "Twitter", "");
        }
        else
        {
            AnalyticUtility.SendEvent("UI_Button_SkinScreen_Twitter", AnalyticPlatform.GameAnalytics);
            AnalyticUtility.LogUI_ButtonEvent("SkinScreen", "Twitter", "");
        }

        SaveManager.Instance.FollowTwitter();
        
        UIManager.Instance.deadPanel.SwitchToYoutubeButton();
        
        SetUserSocialProperty();

        DalraVo.Utils.Instance.OpenTwitterPage();

        for (int i = 0; i < skinsList.Count; i++)
        {
            if (skinsList[i].isFollowTwitterSkin && skinsList[i].isLocked)
            {
                StartCoroutine(GetSkinUnlockedWithLatency(i));
                break;
            }
        }
    }

    public void SubscribeToYoutube(int clickedFromMainMenu)
    {
        if (clickedFromMainMenu == 1)
        {
            if (SaveManager.Instance.IsAllSocialNetworksFollowed())
                UIManager.Instance.deadPanel.ShowRandomLockedSocialButton();

            AnalyticUtility.SendEvent("UI_Button_MainMenu_Youtube", AnalyticPlatform.GameAnalytics);
            AnalyticUtility.LogUI_ButtonEvent("MainMenu", "Youtube", "");
        }
        else
        {
            AnalyticUtility.SendEvent("UI_Button_SkinScreen_Youtube", AnalyticPlatform.GameAnalytics);
            AnalyticUtility.LogUI_ButtonEvent("SkinScreen", "Youtube", "");
        }

        SaveManager.Instance.SubscribeYoutube();
        UIManager.Instance.deadPanel.SwitchToInstagramButton();
        
        SetUserSocialProperty();

        DalraVo.Utils.Instance.OpenYoutubePage();

        for (int i = 0; i < skinsList.Count; i++)
        {
            if (skinsList[i].isYoutubeSkin && skinsList[i].isLocked)
            {
                StartCoroutine(GetSkinUnlockedWithLatency(i));
                break;
            }
        }
    }

    public void FollowInstagram(int clickedFromMainMenu)
    {
        if (clickedFromMainMenu == 1)
        {
            if (SaveManager.Instance.IsAllSocialNetworksFollowed())
                UIManager.Instance.deadPanel.ShowRandomLockedSocialButton();

            AnalyticUtility.SendEvent("UI_Button_MainMenu_Instagram", AnalyticPlatform.GameAnalytics);
            AnalyticUtility.LogUI_ButtonEvent("MainMenu", "Instagram", "");
        }
        else
        {
            AnalyticUtility.SendEvent("UI_Button_SkinScreen_Instagram", AnalyticPlatform.GameAnalytics);
            AnalyticUtility.LogUI_ButtonEvent("SkinScreen", "Instagram", "");
        }

        SaveManager.Instance.FollowInstagram();
        UIManager.Instance.deadPanel.SwitchToFacebookButton();

        SetUserSocialProperty();

        DalraVo.Utils.Instance.OpenInstagramPage();

        for (int i = 0; i < skinsList.Count; i++)
        {
            if (skinsList[i].isInstagramSkin && skinsList[i].isLocked)
            {
                StartCoroutine(GetSkinUnlockedWithLatency(i));
                break;
            }
        }
    }

    IEnumerator GetSkinUnlockedWithLatency(int skinIndex)
    {
        unlockedSkinList.Add(skinIndex);
        yield return new WaitForSeconds(1.5f);
        UIManager.Instance.ShowPanel(Panel.Type.SkinUnlock, false, false);
    }

    private void SetUserSocialProperty()
    {
        socialProperty = "";

        if (SaveManager.Instance.state.facebookLiked)
            socialProperty += "F";

        if (SaveManager.Instance.state.twitterFollowed)
            socialProperty += "T";

        if (SaveManager.Instance.state.youtubeSubscribed)
            socialProperty += "Y";

        if (SaveManager.Instance.state.instagramFollowed)
        {
            socialProperty += "I";
        }

        AnalyticUtility.SetUserProperty("Social", socialProperty);
    }

    public void GetLeaderboard()
    {
		Debug.Log("设置界面按钮");
		androidSetOpen();
    }

    public void ShareScreenShotFacebook()
    {
        AnalyticUtility.SendEvent("UI_Button_ScreenshotPopup_Facebook", AnalyticPlatform.GameAnalytics);
        AnalyticUtility.LogUI_ButtonEvent("ScreenshotPopup", "Facebook", "");

        AppTrackingAnalyticUtility.ShareScreenshotEvent("Facebook");

        UIManager.Instance.ShowPanel(Panel.Type.LockUI, false, false);
        TransportLayer.TransportLayer.ShareMediaManager.ShareOnFacebook("Share...", "Hey! Look at that awesome screenshot from #bitersio !" + Utils.StorePageURL, CaptureScreenshot.instance.ScreenshotTexture, FacebookShareType.CHOOSER);
        UIManager.Instance.ReturnToPreviousPanelWithDelay(1f);
    }

    public void ShareScreenShotTwitter()
    {
        AnalyticUtility.SendEvent("UI_Button_ScreenshotPopup_Twitter", AnalyticPlatform.GameAnalytics);
        AnalyticUtility.LogUI_ButtonEvent("ScreenshotPopup", "Twitter", "");

        AppTrackingAnalyticUtility.ShareScreenshotEvent("Twitter");

        UIManager.Instance.ShowPanel(Panel.Type.LockUI, false, false);
        TransportLayer.TransportLayer.ShareMediaManager.ShareOnTwitter("Share...", "Hey! Look at that awesome screenshot from #bitersio !" + Utils.StorePageURL, CaptureScreenshot.instance.ScreenshotTexture, TwitterShareType.CHOOSER);
        UIManager.Instance.ReturnToPreviousPanelWithDelay(1f);
    }

    public void ShareScreenShotInstagram()
    {
        AnalyticUtility.SendEvent("UI_Button_ScreenshotPopup_Instagram", AnalyticPlatform.GameAnalytics);
        AnalyticUtility.LogUI_ButtonEvent("ScreenshotPopup", "Instagram", "");

        AppTrackingAnalyticUtility.ShareScreenshotEvent("Instagram");

        UIManager.Instance.ShowPanel(Panel.Type.LockUI, false, false);
        TransportLayer.TransportLayer.ShareMediaManager.ShareOnInstagram("Share...", "Hey! Look at that awesome screenshot from #bitersio !" + Utils.StorePageURL, CaptureScreenshot.instance.ScreenshotTexture, InstagramShareType.CHOOSER);
        UIManager.Instance.ReturnToPreviousPanelWithDelay(1f);
    }

    public void ShareGame()
    {
        AnalyticUtility.SendEvent("UI_Button_MainMenu_ShareGameLink", AnalyticPlatform.GameAnalytics);
        AnalyticUtility.LogUI_ButtonEvent("MainMenu", "ShareGameLink", "");

        AppTrackingAnalyticUtility.NativeShareEvent();
        TransportLayer.TransportLayer.ShareMediaManager.NativeShare("Share...", "Check out this game I have just found ! #bitersio " + Utils.StorePageURL, null);
    }

    public void ShareSkinOnFacebook()
    {
        AnalyticUtility.SendEvent("UI_Button_UnlockedSkinPopup_Facebook_" + lastUnlockedSkin.header, AnalyticPlatform.GameAnalytics);
        AnalyticUtility.LogUI_ButtonEvent("UnlockedSkinPopup", "Facebook", lastUnlockedSkin.header);

        AppTrackingAnalyticUtility.ShareSkinEvent("Facebook");

        UIManager.Instance.ShowPanel(Panel.Type.LockUI, false, false);
        TransportLayer.TransportLayer.ShareMediaManager.ShareOnFacebook("Share...", "Hey! Check out #bitersio ! I've got a new skin ! " + Utils.StorePageURL, CaptureScreenshot.instance.ScreenshotTexture, FacebookShareType.CHOOSER);
        UIManager.Instance.ReturnToPreviousPanelWithDelay(1f);
    }

    public void ShareSkinOnTwitter()
    {
        AnalyticUtility.SendEvent("UI_Button_UnlockedSkinPopup_Twitter_" + lastUnlockedSkin.header, AnalyticPlatform.GameAnalytics);
        AnalyticUtility.LogUI_ButtonEvent("UnlockedSkinPopup", "Twitter", lastUnlockedSkin.header);

        AppTrackingAnalyticUtility.ShareSkinEvent("Twitter");

        UIManager.Instance.ShowPanel(Panel.Type.LockUI, false, false);
        TransportLayer.TransportLayer.ShareMediaManager.ShareOnTwitter("Share...", "Hey! Check out #bitersio ! I've got a new skin ! " + Utils.StorePageURL, CaptureScreenshot.instance.ScreenshotTexture, TwitterShareType.CHOOSER);
        UIManager.Instance.ReturnToPreviousPanelWithDelay(1f);
    }

    public void ShareSkinOnInstagram()
    {
        AnalyticUtility.SendEvent("UI_Button_UnlockedSkinPopup_Instagram_" + lastUnlockedSkin.header, AnalyticPlatform.GameAnalytics);
        AnalyticUtility.LogUI_ButtonEvent("UnlockedSkinPopup", "Instagram", lastUnlockedSkin.header);

        AppTrackingAnalyticUtility.ShareSkinEvent("Instagram");

        UIManager.Instance.ShowPanel(Panel.Type.LockUI, false, false);
        TransportLayer.TransportLayer.ShareMediaManager.ShareOnInstagram("Share...", "Hey! Check out #bitersio ! I've got a new skin ! " + Utils.StorePageURL, CaptureScreenshot.instance.ScreenshotTexture, InstagramShareType.CHOOSER);
        UIManager.Instance.ReturnToPreviousPanelWithDelay(1f);
    }

    public void CloseRatePopup()
    {
        ratePopUpShowed = false;
        UIManager.Instance.deadPanel.EnableRateButton();
        UIManager.Instance.deadPanel.DisableShareButton();

        AnalyticUtility.SendEvent("UI_Button_RateAppPopup_No", AnalyticPlatform.GameAnalytics);
        AnalyticUtility.LogUI_ButtonEvent("RateAppPopup", "No", "");

        AnalyticUtility.SetUserProperty("Rate", "No");

        isRated = false;
        UIManager.Instance.ReturnToPreviousPanel();
    }

    public void GetSkinsScene()
    {
		Debug.Log("打开皮肤界面");
		IAPHandler.Instance.AllGGTimeChaPin();
        eventSystem.pixelDragThreshold = 50;
        UIManager.Instance.skinsPanel.ResetSlider();
        UIManager.Instance.ShowPanel(Panel.Type.Skins, false, false);

        AnalyticUtility.SendEvent("UI_Button_MainMenu_Skins", AnalyticPlatform.GameAnalytics);
        AnalyticUtility.LogUI_ButtonEvent("MainMenu", "Skins", "");
    }

    public void CloseSkinsScene()
    {
		Debug.Log("关闭皮肤界面");
		IAPHandler.Instance.AllGGTimeChaPin();
        eventSystem.pixelDragThreshold = 15;
        UIManager.Instance.ReturnToPreviousPanel();

        if (UIManager.Instance.skinsPanel.OnClosed != null)
            UIManager.Instance.skinsPanel.OnClosed();
    }

    public int ChooseRandomGatchaSkinIndex(float[] rarityArray)
    {
        float sum = 0f;
        for (int i = 0; i < rarityArray.Length; i++)
        {
            sum += rarityArray[i];
        }

        float randomNumber = UnityEngine.Random.value * sum;

        for (int i = 0; i < rarityArray.Length; i++)
        {
            if (randomNumber < rarityArray[i])
            {
                return i;
            }
            randomNumber -= rarityArray[i];
        }

        return rarityArray.Length - 1;
    }

    public int ChooseRandomGatchaSkinPieceIndex(float[] rarityArray)
    {
        float sum = 0f;
        for (int i = 0; i < rarityArray.Length; i++)
        {
            sum += rarityArray[i];
        }

        float randomNumber = UnityEngine.Random.value * sum;

        for (int i = 0; i < rarityArray.Length; i++)
        {
            if (randomNumber < rarityArray[i])
            {
                return i;
            }
            randomNumber -= rarityArray[i];
        }

        return rarityArray.Length - 1;
    }

    private void GetRevivePopup()
    {
        AnalyticUtility.SendEvent("UI_Popup_Revive", AnalyticPlatform.GameAnalytics);
        AnalyticUtility.LogUI_PopupEvent("Revive", "");
        reviveScoreText.text = tempPlayerScore.ToString();
        reviveKillText.text = tempPlayerKill.ToString();
        UIManager.Instance.AddToPreviousPanels(Panel.Type.Revive, false, false);
    }

    public void CloseGetPreviousLevelPopup()
    {
		IAPHandler.Instance.AllGGTimeChaPin();

        KillReviveCountdownTweens();
        AnalyticUtility.SendEvent("UI_Button_RevivePopup_No", AnalyticPlatform.GameAnalytics);
        AnalyticUtility.LogUI_ButtonEvent("RevivePopup", "No", "");
        StartCoroutine(CloseRevive());
    }

    private IEnumerator CloseRevive(bool isSuccess = true)
    {
        yield return null;

        tempPlayerDieTime = 0;
        tempPlayerScore = 0;
        tempPlayerKill = 0;
        tempPlayerMaxCombo = 0;
        tempPlayerCurrentLevel = 0;

        tempPlayerCookieBiteCount = 0;
        tempPlayerCrateBiteCount = 0;
        tempPlayerHumanBiteCount = 0;

        UIManager.Instance.ReturnToPreviousPanel();
    }

    public void OnEnable()
    {
        TransportLayer.TransportLayer.AdManager.OnRewardedVideoShowEvent += AdManager_OnRewardedAdResultCall;
    }

    public void OnDisable()
    {
        TransportLayer.TransportLayer.AdManager.OnRewardedVideoShowEvent -= AdManager_OnRewardedAdResultCall;
    }

    private void KillReviveCountdownTweens()
    {
        if (reviveCountdownTween != null && reviveCountdownTween.IsPlaying())
            reviveCountdownTween.Kill();

        if (reviveHeartbeatSequence != null && reviveHeartbeatSequence.IsActive())
            reviveHeartbeatSequence.Kill();
    }

    public void ShowIncentivizedAd(string from)
    {
        switch (from)
        {
            case "revive":
                KillReviveCountdownTweens();

                AnalyticUtility.SendEvent("UI_Button_RevivePopup_Yes", AnalyticPlatform.GameAnalytics);
                AnalyticUtility.LogUI_ButtonEvent("RevivePopup", "Yes", "");

                AppTrackingAnalyticUtility.ReviveEvent();

				Debug.Log("复活！");
                SpinADS1();
                break;
            case "openSkin":
                if (tempAdSkin != null)
                {
                    AnalyticUtility.SendEvent("UI_Button_UnlockedSkinWithAdScreen_WatchAd" + tempAdSkin.adWatchCount + "_Yes" + "_" + (PlayerPrefs.GetInt("AdWatchCount" + tempAdSkin.skinName) + 1), AnalyticPlatform.GameAnalytics);
                    AnalyticUtility.LogUI_ButtonEvent("UnlockedSkinWithAdScreen", "WatchAd" + tempAdSkin.adWatchCount, "Yes", PlayerPrefs.GetInt("AdWatchCount" + tempAdSkin.skinName) + 1);

                    AppTrackingAnalyticUtility.WatchAdSkinEvent();
                }

                TransportLayer.TransportLayer.AdManager.ShowRewardedVideo(TransportLayer.TransportLayer.MoPubAdManagerConfig.RewardedAdUnits[0].id, from);
                break;
            case "trySkin":
                AnalyticUtility.SendEvent("AD_TrySkinAd_ShowAd", AnalyticPlatform.Facebook, AnalyticPlatform.Firebase, AnalyticPlatform.GameAnalytics);

                AppTrackingAnalyticUtility.TrySkinEvent();

                TransportLayer.TransportLayer.AdManager.ShowRewardedVideo(TransportLayer.TransportLayer.MoPubAdManagerConfig.RewardedAdUnits[0].id, from);
                break;
            case "freeSkinPiece":
                AnalyticUtility.SendEvent("AD_FreeSkinPiece_ShowAd", AnalyticPlatform.Facebook, AnalyticPlatform.Firebase, AnalyticPlatform.GameAnalytics);

                AppTrackingAnalyticUtility.FreeSkinPieceEvent();

                TransportLayer.TransportLayer.AdManager.ShowRewardedVideo(TransportLayer.TransportLayer.MoPubAdManagerConfig.RewardedAdUnits[0].id, from);
                break;
        }
    }

    public void Revive()
    {
        if (!player.gameObject.activeSelf)
        {
            UIManager.Instance.AddToPreviousPanels(Panel.Type.Game, false, false);
            UIManager.Instance.ReturnToPreviousPanel();
            playerController.isStartingFromRevive = true;
            StartGame(true);
            playerKillCount = tempPlayerKill;
            playerDieTime = tempPlayerDieTime;
            playerScore = tempPlayerScore;
            playerMaxCombo = tempPlayerMaxCombo;
            playerCurrentLevel = tempPlayerCurrentLevel;

            playerCookieBiteCount = tempPlayerCookieBiteCount;
            playerCrateBiteCount = tempPlayerCrateBiteCount;
            playerHumanBiteCount = tempPlayerHumanBiteCount;

            playerboardComboText.text = tempPlayerMaxCombo.ToString();
            playerController.GetPreviousLevel(tempPlayerScore, tempPlayerCurrentLevel);

            tempPlayerScore = 0;
            tempPlayerKill = 0;
            tempPlayerDieTime = 0;
            tempPlayerMaxCombo = 0;
            tempPlayerCurrentLevel = 0;

            tempPlayerCookieBiteCount = 0;
            tempPlayerCrateBiteCount = 0;
            tempPlayerHumanBiteCount = 0;
        }
    }

    private void AdManager_OnRewardedAdResult(string adUnitId, string from, TransportLayer.AdResult adResult)
    {
        KillReviveCountdownTweens();

        if (adResult == TransportLayer.AdResult.REWARD)
        {
            switch (from)
            {
                case "revive":
                    Revive();
                    AnalyticUtility.SendEvent("BU_Revive_Complete", AnalyticPlatform.Facebook, AnalyticPlatform.Firebase, AnalyticPlatform.GameAnalytics);
                    break;
                case "openSkin":
                    StartCoroutine(UIManager.Instance.skinsPanel.OnSkinAdWatched());
                    break;
                case "trySkin":
                    AnalyticUtility.SendEvent("AD_TrySkin_Showed", AnalyticPlatform.Facebook, AnalyticPlatform.Firebase, AnalyticPlatform.GameAnalytics);
                    UIManager.Instance.skinsPanel.TrySkinGameStarter();
                    break;
                case "freeSkinPiece":
                    AnalyticUtility.SendEvent("AD_FreeSkinPiece_Showed", AnalyticPlatform.Facebook, AnalyticPlatform.Firebase, AnalyticPlatform.GameAnalytics);
                    UIManager.Instance.deadPanel.GainRandomNewSkinPiece();
                    break;
            }
        }
        else
        {
            switch (from)
            {
                case "revive":
                    isInterruptedRevive = true;
                    StartCoroutine(CloseRevive(false));
                    AnalyticUtility.SendEvent("BU_Revive_Incomplete", AnalyticPlatform.Facebook, AnalyticPlatform.Firebase, AnalyticPlatform.GameAnalytics);
                    break;
                case "openSkin":
                    AnalyticUtility.SendEvent("AD_WatchAd" + tempAdSkin.adWatchCount + "_" + (PlayerPrefs.GetInt("AdWatchCount" + tempAdSkin.skinName) + 1) + "_NotShowed", AnalyticPlatform.Facebook, AnalyticPlatform.Firebase, AnalyticPlatform.GameAnalytics);
                    UIManager.Instance.skinsPanel.GetSkinAdPanel(tempAdSkin.skinName, tempAdSkin.adWatchCount, tempAdSkin);
                    break;
                case "trySkin":
                    AnalyticUtility.SendEvent("AD_TrySkin_Canceled", AnalyticPlatform.Facebook, AnalyticPlatform.Firebase, AnalyticPlatform.GameAnalytics);
                    UIManager.Instance.skinsPanel.CloseTrySkinPanel();
                    break;
                case "freeSkinPiece":
                    AnalyticUtility.SendEvent("AD_FreeSkinPiece_Canceled", AnalyticPlatform.Facebook, AnalyticPlatform.Firebase, AnalyticPlatform.GameAnalytics);
                    break;
            }
        }
    }

    private void AdManager_OnRewardedAdRemoved()
    {
        if (UIManager.Instance.GetCurrentPanelType() == Panel.Type.Revive)
            CloseGetPreviousLevelPopup();
        else
            UIManager.Instance.RemoveFromPreviousPanels(Panel.Type.Revive);
    }

    public void PrintScores()
    {
        ids.Clear();
        scores.Clear();
        names.Clear();

        for (int i = 0; i < humans.Count; i++)
        {
            scores.Add(humans[i].score);
            ids.Add(humans[i].humanId);
            names.Add(humans[i].humanName);
        }

        for (int i = 0; i < scores.Count; i++)
        {
            max = scores[i];
            maxIndex = i;

            for (int j = i; j < scores.Count; j++)
            {
                if (scores[j] > max)
                {
                    max = scores[j];
                    maxIndex = j;
                }
            }

            tempScore = scores[i];
            scores[i] = scores[maxIndex];
            scores[maxIndex] = tempScore;

            tempId = ids[i];
            ids[i] = ids[maxIndex];
            ids[maxIndex] = tempId;

            tempName = names[i];
            names[i] = names[maxIndex];
            names[maxIndex] = tempName;

            if (ids[i] == player.humanId)
            {
                if (playerScore != 0)
                    playerRank = i + 1;

                if (playerRank != 1)
                    player.firstRankCursor.SetActive(false);
                else
                    player.firstRankCursor.SetActive(true);
            }
        }

        if (playerScore == 0 && !firstRankFlag)
        {
            firstRankFlag = true;
            playerRank = UnityEngine.Random.Range(NUMBER_OF_HUMANS - 5, NUMBER_OF_HUMANS + 1);
        }

        playerCount = 3;
        for (int i = 0; i < 3; i++)
        {
            if (ids[i] == player.humanId)
                playerCount = 4;
        }

        for (int i = 0; i < playerCount; i++)
        {
            if (i == 0)
            {
                for (int j = 0; j < humans.Count; j++)
                {
                    if (ids[0] == humans[j].humanId)
                        humans[j].firstRankCursor.SetActive(true);
                    else
                        humans[j].firstRankCursor.SetActive(false);
                }
            }

            if (playerCount == 4)
            {
                if (ids[i] == player.humanId)
                    leaderBoard.GetChild(i).GetChild(0).gameObject.SetActive(true);
                else
                    leaderBoard.GetChild(i).GetChild(0).gameObject.SetActive(false);

                if (names[i].Length < 13)
                    leaderboardNames[i].text = (i + 1) + ". " + names[i];
                else
                    leaderboardNames[i].text = (i + 1) + ". " + (names[i].Substring(0, 12) + ".");

                leaderboardScores[i].text = string.Empty + scores[i];
            }
            else
            {
                leaderBoard.GetChild(i).GetChild(0).gameObject.SetActive(false);

                if (names[i].Length < 13)
                    leaderboardNames[i].text = (i + 1) + ". " + names[i];
                else
                    leaderboardNames[i].text = (i + 1) + ". " + (names[i].Substring(0, 12) + ".");

                leaderboardScores[i].text = string.Empty + scores[i];

                leaderBoard.GetChild(3).GetChild(0).gameObject.SetActive(true);

                if (player.humanName.Length < 13)
                    leaderboardNames[3].text = playerRank + ". " + player.humanName;
                else
                    leaderboardNames[3].text = playerRank + ". " + (player.humanName.Substring(0, 12) + ".");

                leaderboardScores[3].text = string.Empty + playerScore;
            }
        }

        playerboardKillText.text = "    " + playerKillCount.ToString();
        playerboardTimeText.text = ((int)playerDieTime).ToString();
    }

    private SkinRefList GetSkin(string skinName)
    {
        for (int i = 0; i < skinRefList.Count; i++)
        {
            if (skinRefList[i].SkinName.Equals(skinName))
            {
                return skinRefList[i];
            }
        }

        return null;
    }

    private void ChangeMobileNetworkStatus(bool newStatus)
    {
        if (hasInternetConnection != newStatus)
        {
            hasInternetConnection = newStatus;

            if (OnMobileNetworkChanged != null)
                OnMobileNetworkChanged(hasInternetConnection);
        }
    }

    private void ShowToast(string toastText)
    {
    }

    #region DEBUG_AND_REMOTE_CONFIG
    void SetSecondaryValues()
    {
        maxBodySize = levels[levels.Count - 1].bodySize;

        totalRequiredScoreForMaxLevel = 0;
        for (int i = 0; i < levels.Count; i++)
        {
            totalRequiredScoreForMaxLevel += levels[i].extraRequiredScore;
        }

        meleeSpeedFactor = meleeAttackMovementSpeed / maxHumanMovementSpeed;
        slowSpeedFactor = slowDownMovementSpeed / maxHumanMovementSpeed;

        defaultAttackTriggerOffset = player.attackTrigger.offset;
        defaultAttackTriggerSize = player.attackTrigger.size;

        initialMaxHealthSlotCount = initialMaxHealth / healthValuePerSlot;

        defaultCameraOrthoSize = playerController.initialZoomFactor;

        rightAngle = Quaternion.AngleAxis(-targetInFrontAngle / 2, Vector3.forward);
        leftAngle = Quaternion.AngleAxis(targetInFrontAngle / 2, Vector3.forward);

        sideRange = (targetRange + targetRangeRearStartDistance) / Mathf.Cos((targetInFrontAngle / 2) * Mathf.Deg2Rad);

        targetLocatorWFS = new WaitForSeconds(targetLocateInterval);

        slowDownWFS = new WaitForSeconds(slowDownDuration);
        attackCooldownWFS = new WaitForSeconds(attackCooldownDuration);
        targetLockWFS = new WaitForSeconds(targetLockDuration + initialAttackDuration);
        potionCooldownWFS = new WaitForSeconds(potionCooldownDuration);
        skillWFS = new WaitForSeconds(skillDuration);
        comboWFS = new WaitForSeconds(comboDuration);

        potionSpawnWFS = new WaitForSeconds(potionSpawnInterval);
        crateSpawnWFS = new WaitForSeconds(crateSpawnInterval);

        healthPotionSlideWFS = new WaitForSeconds(healthPotionSlideDuration);
        staminaPotionSlideWFS = new WaitForSeconds(staminaPotionSlideDuration);
    }

    void SetConfigValueDefaults()
    {
        attackRangeConfig.SetDefaultValue(targetRange);
        attackAngleConfig.SetDefaultValue(targetInFrontAngle);
        attackDurationConfig.SetDefaultValue(initialAttackDuration);
        attackCooldownConfig.SetDefaultValue(attackCooldownDuration);
        targetLockDurationConfig.SetDefaultValue(targetLockDuration);
        moveSpeedConfig.SetDefaultValue(maxHumanMovementSpeed);
        slowMoveSpeedConfig.SetDefaultValue(slowDownMovementSpeed);
        slowDurationConfig.SetDefaultValue(slowDownDuration);
        staminaRegenerationConfig.SetDefaultValue(staminaSlotRegenerationPerSecond);
        blinkDistanceConfig.SetDefaultValue(targetlessAttackDistance);
        afterAttackDurationConfig.SetDefaultValue(afterAttackDuration);
        afterAttackRotateSpeedConfig.SetDefaultValue(rotationSpeedFactor);
        skillDurationConfig.SetDefaultValue(skillDuration);
        skillCooldownConfig.SetDefaultValue(skillCooldownDuration);
        attackPositionOffsetConfig.SetDefaultValue(attackPositionOffset);
        comboTimeConfig.SetDefaultValue(comboDuration);
        skillInitialValueConfig.SetDefaultValue(skillInitialValue);
        skillDecreaseRateConfig.SetDefaultValue(skillDecreaseRate);
        skillIncreaseFactorConfig.SetDefaultValue(skillIncreaseFactor);
        initialMaxHealthConfig.SetDefaultValue(initialMaxHealth);
        deathPotionCountConfig.SetDefaultValue(initialDeathPotionCount);
        potionSpawnIntervalConfig.SetDefaultValue(potionSpawnInterval);
        meleeAttackMovementSpeedConfig.SetDefaultValue(meleeAttackMovementSpeed);
    }

    void LoadValuesFromPrefs()
    {
        attackRangeConfig.LoadValue(PlayerPrefs.GetFloat("attackRangeConfig", targetRange));
        attackAngleConfig.LoadValue(PlayerPrefs.GetFloat("attackAngleConfig", targetInFrontAngle));
        attackDurationConfig.LoadValue(PlayerPrefs.GetFloat("attackDurationConfig", initialAttackDuration));
        attackCooldownConfig.LoadValue(PlayerPrefs.GetFloat("attackCooldownConfig", attackCooldownDuration));
        targetLockDurationConfig.LoadValue(PlayerPrefs.GetFloat("targetLockDurationConfig", targetLockDuration));
        moveSpeedConfig.LoadValue(PlayerPrefs.GetFloat("moveSpeedConfig", maxHumanMovementSpeed));
        slowMoveSpeedConfig.LoadValue(PlayerPrefs.GetFloat("slowMoveSpeedConfig", slowDownMovementSpeed));
        slowDurationConfig.LoadValue(PlayerPrefs.GetFloat("slowDurationConfig", slowDownDuration));
        staminaRegenerationConfig.LoadValue(PlayerPrefs.GetFloat("staminaRegenerationConfig", staminaSlotRegenerationPerSecond));
        blinkDistanceConfig.LoadValue(PlayerPrefs.GetFloat("blinkDistanceConfig", targetlessAttackDistance));
        afterAttackDurationConfig.LoadValue(PlayerPrefs.GetFloat("afterAttackDurationConfig", afterAttackDuration));
        afterAttackRotateSpeedConfig.LoadValue(PlayerPrefs.GetFloat("afterAttackRotateSpeedConfig", rotationSpeedFactor));
        skillDurationConfig.LoadValue(PlayerPrefs.GetFloat("skillDurationConfig", skillDuration));
        skillCooldownConfig.LoadValue(PlayerPrefs.GetFloat("skillCooldownConfig", skillCooldownDuration));
        attackPositionOffsetConfig.LoadValue(PlayerPrefs.GetFloat("attackPositionOffsetConfig", attackPositionOffset));
        comboTimeConfig.LoadValue(PlayerPrefs.GetFloat("comboTimeConfig", comboDuration));
        skillInitialValueConfig.LoadValue(PlayerPrefs.GetFloat("skillInitialValueConfig", skillInitialValue));
        skillDecreaseRateConfig.LoadValue(PlayerPrefs.GetFloat("skillDecreaseRateConfig", skillDecreaseRate));
        skillIncreaseFactorConfig.LoadValue(PlayerPrefs.GetFloat("skillIncreaseFactorConfig", skillIncreaseFactor));
        initialMaxHealthConfig.LoadValue(PlayerPrefs.GetFloat("initialMaxHealthConfig", initialMaxHealth));
        deathPotionCountConfig.LoadValue(PlayerPrefs.GetFloat("deathPotionCountConfig", initialDeathPotionCount));
        potionSpawnIntervalConfig.LoadValue(PlayerPrefs.GetFloat("potionSpawnIntervalConfig", potionSpawnInterval));
        meleeAttackMovementSpeedConfig.LoadValue(PlayerPrefs.GetFloat("meleeAttackMovementSpeedConfig", meleeAttackMovementSpeed));
    }

    void SaveValuesToPrefs()
    {
        PlayerPrefs.SetFloat("attackRangeConfig", attackRangeConfig.GetValue());
        PlayerPrefs.SetFloat("attackAngleConfig", attackAngleConfig.GetValue());
        PlayerPrefs.SetFloat("attackDurationConfig", attackDurationConfig.GetValue());
        PlayerPrefs.SetFloat("attackCooldownConfig", attackCooldownConfig.GetValue());
        PlayerPrefs.SetFloat("targetLockDurationConfig", targetLockDurationConfig.GetValue());
        PlayerPrefs.SetFloat("moveSpeedConfig", moveSpeedConfig.GetValue());
        PlayerPrefs.SetFloat("slowMoveSpeedConfig", slowMoveSpeedConfig.GetValue());
        PlayerPrefs.SetFloat("slowDurationConfig", slowDurationConfig.GetValue());
        PlayerPrefs.SetFloat("staminaRegenerationConfig", staminaRegenerationConfig.GetValue());
        PlayerPrefs.SetFloat("blinkDistanceConfig", blinkDistanceConfig.GetValue());
        PlayerPrefs.SetFloat("afterAttackDurationConfig", afterAttackDurationConfig.GetValue());
        PlayerPrefs.SetFloat("afterAttackRotateSpeedConfig", afterAttackRotateSpeedConfig.GetValue());
        PlayerPrefs.SetFloat("skillDurationConfig", skillDurationConfig.GetValue());
        PlayerPrefs.SetFloat("skillCooldownConfig", skillCooldownConfig.GetValue());
        PlayerPrefs.SetFloat("attackPositionOffsetConfig", attackPositionOffsetConfig.GetValue());
        PlayerPrefs.SetFloat("comboTimeConfig", comboTimeConfig.GetValue());
        PlayerPrefs.SetFloat("skillInitialValueConfig", skillInitialValueConfig.GetValue());
        PlayerPrefs.SetFloat("skillDecreaseRateConfig", skillDecreaseRateConfig.GetValue());
        PlayerPrefs.SetFloat("skillIncreaseFactorConfig", skillIncreaseFactorConfig.GetValue());
        PlayerPrefs.SetFloat("initialMaxHealthConfig", initialMaxHealthConfig.GetValue());
        PlayerPrefs.SetFloat("deathPotionCountConfig", deathPotionCountConfig.GetValue());
        PlayerPrefs.SetFloat("potionSpawnIntervalConfig", potionSpawnIntervalConfig.GetValue());
        PlayerPrefs.SetFloat("meleeAttackMovementSpeedConfig", meleeAttackMovementSpeedConfig.GetValue());
        PlayerPrefs.Save();
    }

    void SetNewValues()
    {
        targetRange = attackRangeConfig.GetValue();
        targetInFrontAngle = attackAngleConfig.GetValue();
        initialAttackDuration = attackDurationConfig.GetValue();
        attackCooldownDuration = attackCooldownConfig.GetValue();
        targetLockDuration = targetLockDurationConfig.GetValue();
        maxHumanMovementSpeed = moveSpeedConfig.GetValue();
        slowDownMovementSpeed = slowMoveSpeedConfig.GetValue();
        slowDownDuration = slowDurationConfig.GetValue();
        staminaSlotRegenerationPerSecond = staminaRegenerationConfig.GetValue();
        targetlessAttackDistance = blinkDistanceConfig.GetValue();
        afterAttackDuration = afterAttackDurationConfig.GetValue();
        rotationSpeedFactor = afterAttackRotateSpeedConfig.GetValue();
        skillDuration = skillDurationConfig.GetValue();
        skillCooldownDuration = skillCooldownConfig.GetValue();
        attackPositionOffset = attackPositionOffsetConfig.GetValue();
        comboDuration = comboTimeConfig.GetValue();
        skillInitialValue = skillInitialValueConfig.GetValue();
        skillDecreaseRate = skillDecreaseRateConfig.GetValue();
        skillIncreaseFactor = skillIncreaseFactorConfig.GetValue();
        initialMaxHealth = initialMaxHealthConfig.GetValue();
        initialDeathPotionCount = deathPotionCountConfig.GetValue();
        potionSpawnInterval = potionSpawnIntervalConfig.GetValue();
        meleeAttackMovementSpeed = meleeAttackMovementSpeedConfig.GetValue();

        SetSecondaryValues();
    }

    public void ResetValuesToDefaults()
    {
        attackRangeConfig.LoadDefaultValue();
        attackAngleConfig.LoadDefaultValue();
        attackDurationConfig.LoadDefaultValue();
        attackCooldownConfig.LoadDefaultValue();
        targetLockDurationConfig.LoadDefaultValue();
        moveSpeedConfig.LoadDefaultValue();
        slowMoveSpeedConfig.LoadDefaultValue();
        slowDurationConfig.LoadDefaultValue();
        staminaRegenerationConfig.LoadDefaultValue();
        blinkDistanceConfig.LoadDefaultValue();
        afterAttackDurationConfig.LoadDefaultValue();
        afterAttackRotateSpeedConfig.LoadDefaultValue();
        skillDurationConfig.LoadDefaultValue();
        skillCooldownConfig.LoadDefaultValue();
        attackPositionOffsetConfig.LoadDefaultValue();
        comboTimeConfig.LoadDefaultValue();
        skillInitialValueConfig.LoadDefaultValue();
        skillDecreaseRateConfig.LoadDefaultValue();
        skillIncreaseFactorConfig.LoadDefaultValue();
        initialMaxHealthConfig.LoadDefaultValue();
        deathPotionCountConfig.LoadDefaultValue();
        potionSpawnIntervalConfig.LoadDefaultValue();
        meleeAttackMovementSpeedConfig.LoadDefaultValue();

        SaveValuesToPrefs();
    }

    #endregion

    #region 特殊处理

    public void PlayButtonUI()
    {
        GameObject FirstCanvas = GameObject.Find("FirstCanvas");
        if(FirstCanvas!=null){
        GameObject NameInputField = FirstCanvas.transform.FindChild("FirstScene").FindChild("MiddlePart").FindChild("NameInputField").gameObject;
        NameInputField.SetActive(false);
        }
        firstSceneTitle.transform.localPosition = new Vector3(5, 150, 0);
        
    }
    public void androidinitExit()
    {
        GalroMexSDKManager.instance.OnExit();
    }

    public void ReviveUI()
    {
        Transform[] ts = reviveScoreText.transform.parent.parent.parent.GetComponentsInChildren<Transform>(true);

        for (int i = 0; i < ts.Length; i++)
        {
			Debug.Log("复活界面"+ts[i].name+i.ToString());
			if (ts[i].GetComponent<Text>() != null)
			{
				Debug.Log("文本"+ts[i].GetComponent<Text>().text);
				if (ts[i].GetComponent<Text>().text == "WATCH VIDEO TO GET \nEXTRA LIFE?")
				{
					ts[i].GetComponent<Text>().text = "观看广告免费复活？";
				}
				if (ts[i].GetComponent<Text>().text == "KILLS:")
				{
					ts[i].GetComponent<Text>().text = "淘汰:";
				}
				if (ts[i].GetComponent<Text>().text == "SCORE:")
				{
					ts[i].GetComponent<Text>().text = "得分:";
				}
			}
        }
    }
    private bool IsUnlockedSkinScreenshotSkeletonMissing()
    {
        return unlockedSkinScreenshotSkin.Skeleton == null;
    }
    
 	public void androidToast()
    {
        GalroMexSDKManager.instance.ShowTips("观看完整视频可免费复活！");
    }
    public void androidToast1()
    {
        GalroMexSDKManager.instance.ShowTips("已免费复活，感谢您的支持！");
    }

    public void androidSetOpen()
    {
        GalroMexSDKManager.instance.showSettingDialog();
    }
    
        
		public void SpinADS1()
		{  
			Debug.Log("复活--激励视频");
			Time.timeScale = 0;
			GalroMexSDKManager.instance.WatchRewardVideo(
				// 广告播放成功回调处理
				() =>
				{
					Debug.Log("激励视频成功回调-复活isAdClose:" + GalroMexSDKManager.isAdClose);
					Time.timeScale = 1;
				},
				// 广告播放失败回调处理
				() =>
				{
					Debug.Log("激励视频失败回调");
					Time.timeScale = 1;
					GalroMexSDKManager.instance.ShowTips("广告播放失败，请稍后重试");
					GalroMexSDKManager.isAdClose = false;
				});
		}
        
        private void Test()
        {
			Debug.Log("DEV-----测试");
			Transform[] ts = gameObject.transform.GetComponentsInChildren<Transform>();
			 
			for(int i=0;i<ts.Length;i++){
				Debug.Log("dev______"+ts[i].name);
				if(ts[i].GetComponent<Button>()!=null)
				{
					Debug.Log("DEV------:"+ts[i].GetComponent<Button>().name);
				}
			}
		}  
		//判断广告播放状态
        void FixedUpdate()
        {
            if (GalroMexSDKManager.isAdClose )
            {
                Revive();
                GalroMexSDKManager.isAdClose = false;
            }
        }


		#endregion
    #region CLASSES

    public enum GameEvent
    {
        None,
        Christmas
    }

    public delegate void GameActions();
    public delegate void MobileNetworkCheck(bool isOnline);

    [Serializable]
    public class Level
    {
        public string levelName;
        public int extraRequiredScore;
        public float bodySize;
        public int deathPotionCount;
    }

    [Serializable]
    public class SkinRefList
    {
        public string skinName;
        public Color skinColor;

        public string SkinName
        {
            get { return skinName; }
            set { skinName = value; }
        }
    }
#endregion
}
