/*
 * Builds the UI half of the scene in code. Each helper creates a GameObject with a RectTransform
 * under a parent, adds components through Add so their serialized strings and collections start
 * empty, and returns the piece the caller keeps. Canvases builds four root canvases and calls the
 * panel builders. Each builder fills its panel's fields and stores in this class the pieces other
 * code needs, such as the dash button, level bar and attack glow. Order matters: uiCanvas must be
 * set before GamePanel reads it, and DeadPanel must run before TutorialPanel, which adds a
 * listener to the help button DeadPanel stored.
 */
using System;
using System.Collections;
using System.Reflection;
using CnControls;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using Object = UnityEngine.Object;

/// <summary>
/// The game's scene as the editor held it, built by the start (GameStart gives the order): the UI part, the
/// canvases with every panel, its texts, buttons and fields, wired to the methods the editor wired them to.
/// Labels are the scene's English ones; the panels' own code translates some of them when it wakes.
/// </summary>
public partial class GameScene
{
    /// <summary>
    /// Canvases only assigns this manager's panel fields, so ui must already hold a UIManager
    /// before Canvases runs.
    /// </summary>
    UIManager ui;
    RectTransform uiCanvas;
    /// <summary>
    /// These are kept here rather than on a panel so World can pass levelBarImage, levelBarText,
    /// attackGlow and dashButton to the player controller, and so TutorialPanel can reach
    /// helpButton.
    /// </summary>
    Text playerboardKill, playerboardTime, playerboardCombo, reviveScore, reviveKills, levelBarText;
    Image[] scoreboardBackgrounds;
    Transform reviveHeart;
    Image reviveHeartImage, levelBarImage, attackGlow;
    Button reviveButton, watchAdOkButton, dashButton, helpButton;
    Animator biteAnimation;
    InputField firstNameInput, deadNameInput;
    GameObject firstTitle, firstChristmasTitle, screenshotCanvas, screenshotCamera;
    SkeletonGraphic freeSkinPieceGraphic, screenshotSkin;
    Image screenshotBackground;
    Toggle attackTrailToggle;

    // A scene file holds every serialized field: strings and lists left empty in the inspector are empty, not null.
    static T Add<T>(GameObject go) where T : Component
    {
        // AddComponent runs first; the loop then fills only those serialized fields that are still
        // null afterwards.
        var c = go.AddComponent<T>();
        // The walk goes from T up its base types and stops before MonoBehaviour or Component, so
        // only the component's own fields are touched; for Button it visits Button, Selectable and
        // UIBehaviour. DeclaredOnly keeps each field to the one type that declares it.
        for (var t = typeof(T); t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Because && binds before ||, a field is skipped when it is neither public nor
                // marked SerializeField, when it is readonly, or when construction already gave it
                // a value.
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true) || f.IsInitOnly || f.GetValue(c) != null) continue;
                // A string becomes "", an array becomes an empty array of its element type (a null
                // string[] becomes new string[0]), and a list type becomes a new empty instance; a
                // null field of any other type stays null.
                if (f.FieldType == typeof(string)) f.SetValue(c, "");
                else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (typeof(IList).IsAssignableFrom(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        return c;
    }

    /// <summary>
    /// Every UI object gets a RectTransform at creation, unlike Obj in the world half.
    /// </summary>
    static GameObject Ui(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        // Passing false keeps the new object's local position, rotation and scale rather than its
        // world placement; a null parent leaves it at the scene root.
        if (parent != null) go.transform.SetParent(parent, false);
        // With active set to false the object is created hidden, as every panel and popup is.
        go.SetActive(active);
        return go;
    }

    static Text Label(string name, Transform parent, string text)
    {
        var label = Add<Text>(Ui(name, parent));
        label.text = text;
        return label;
    }

    static Image Picture(string name, Transform parent, bool active = true)
    {
        var image = Add<Image>(Ui(name, parent, active));
        // Each picture gets its own blank sprite, named after the object and one unit wide.
        image.sprite = Art(name);
        return image;
    }

    // A button with its picture and its caption; onClick calls method on target, with arg when given.
    static Button Btn(string name, Transform parent, string caption, Object target = null, string method = null, object arg = null)
    {
        var image = Picture(name, parent);
        var button = Add<Button>(image.gameObject);
        // A null caption leaves the button without a Text child. A null target leaves onClick
        // empty and ignores method and arg, as for the attack and dash buttons that World wires
        // instead.
        if (caption != null) Label("Text", button.transform, caption);
        if (target != null) Wire(button.onClick, target, method, arg);
        return button;
    }

    // What the inspector records when a method is picked for an event, with its one constant argument if any.
    static void Wire(UnityEventBase e, Object target, string method, object arg = null)
    {
        // The listener is persistent, so it is stored on the event like one picked in the
        // inspector.
        var call = e.AddPersistentListener(target, method);
        // The runtime type of arg picks which field holds it and which kind tag goes with it; a
        // null arg, or a type with no case here such as float, records no argument. Example:
        // passing "First" stores it as the string argument.
        switch (arg)
        {
            case Object o: call.objectArgument = o; call.argumentKind = 1; break;
            case string s: call.stringArgument = s; call.argumentKind = 2; break;
            case int i: call.intArgument = i; call.argumentKind = 4; break;
            case bool b: call.boolArgument = b; call.argumentKind = 5; break;
        }
    }

    static void Trigger(GameObject go, EventTriggerType type, Object target, string method)
    {
        // An EventTrigger already on the object is reused, so the attack button's PointerDown and
        // PointerUp calls end up as two entries in one trigger.
        var trigger = go.GetComponent<EventTrigger>() ?? Add<EventTrigger>(go);
        // Each entry handles one event type; its callback gets a listener with no argument.
        var entry = new EventTrigger.Entry { eventID = type };
        Wire(entry.callback, target, method);
        trigger.triggers.Add(entry);
    }

    static InputField Input(string name, Transform parent, string placeholder)
    {
        // The field sits on a picture and has two Text children. The typed text starts empty, and
        // the placeholder shows the hint while nothing is typed.
        var field = Add<InputField>(Picture(name, parent).gameObject);
        field.textComponent = Label("Text", field.transform, "");
        field.placeholder = Label("Placeholder", field.transform, placeholder);
        // Every input built here, the tuning fields included, takes at most 16 characters.
        field.characterLimit = 16;
        return field;
    }

    static T Panel<T>(string name, Transform parent, Panel.Type type, bool popup = false) where T : Panel
    {
        // The panel is added to an inactive object, so its Awake waits until the panel is first
        // shown; panelType and isAlwaysPopup are set by then.
        var panel = Add<T>(Ui(name, parent, false));
        panel.panelType = type;
        panel.isAlwaysPopup = popup;
        return panel;
    }

    // A text with its value under it, as the result rows hold them: "SCORE:" / 120.
    static Text Row(string name, Transform parent, string caption) => Label(name + "Value", Label(name, parent, caption).transform, "0");

    // A blank placeholder picture: nothing is drawn here.
    static UnityEngine.Sprite Art(string name, float units = 1f)
    {
        // Each call makes a new texture, so no two sprites share one.
        var texture = new Texture2D(8, 8) { name = name };
        // Pixels per unit is 8 / units, so the 8-pixel sprite is units world units wide. The
        // default 1 gives one unit, 0.2 gives 8 / 40 = 0.2, and 5 gives 8 / 1.6 = 5. The pivot is
        // the centre.
        return UnityEngine.Sprite.Create(texture, new Rect(0, 0, 8, 8), new Vector2(0.5f, 0.5f), 8f / units);
    }

    void Canvases(GameManager gm)
    {
        // The first canvas is a root of its own and lies outside the safe area that holds the
        // other panels.
        var first = Ui("FirstCanvas", null).transform;
        var firstPanel = Panel<Panel>("FirstScene", first, global::Panel.Type.First);
        firstTitle = Label("FirstLogo", firstPanel.transform, "ARENA FIGHT").gameObject;
        firstChristmasTitle = Label("FirstChristmasLogo", firstPanel.transform, "ARENA FIGHT - CHRISTMAS").gameObject;
        var middle = Ui("MiddlePart", firstPanel.transform).transform;
        firstNameInput = Input("NameInputField", middle, "Enter a nickname...");
        Wire(firstNameInput.onEndEdit, gm, "SavePlayerName");
        // The dead panel's play button calls the same method but passes "Dead" where this one
        // passes "First".
        Btn("FirstPlayButton", middle, "PLAY", gm, "ClickedPlayButton", "First");

        var canvas = Ui("UICanvas", null);
        uiCanvas = (RectTransform)canvas.transform;
        // GamePanel later stores this same RectTransform as its canvas, so it must be set before
        // GamePanel runs.
        uiCanvas.sizeDelta = new Vector2(1280, 720);
        var safe = Ui("SafeArea", uiCanvas).transform;
        // Every panel after the first is built under SafeArea, which carries SetPanelBounds.
        Add<SetPanelBounds>(safe.gameObject);

        ui.firstPanel = firstPanel;
        // DeadPanel stores helpButton, and TutorialPanel then adds a listener to it. Running
        // TutorialPanel first would find helpButton still null.
        ui.deadPanel = DeadPanel(safe, gm);
        ui.gamePanel = GamePanel(safe, gm);
        ui.tutorialPanel = TutorialPanel(safe, gm);
        ui.skinsPanel = SkinsPanel(safe, gm);
        ui.skinUnlockPanel = SkinUnlockPanel(safe, gm);
        ui.revivePanel = RevivePanel(safe, gm);
        ui.ratePanel = Panel<Panel>("RatePanel", safe, global::Panel.Type.Rate, true);
        Label("Question", ui.ratePanel.transform, "Do you like the game?");
        // The popup's yes button passes false to RateGame; the dead panel's rate button passes
        // true to the same method.
        Btn("RateYesButton", ui.ratePanel.transform, "RATE", gm, "RateGame", false);
        Btn("RateNoButton", ui.ratePanel.transform, "LATER", gm, "CloseRatePopup");
        var screenshotPanel = Panel<ScreenshotPanel>("ScreenshotPanel", safe, global::Panel.Type.Screenshot, true);
        screenshotPanel.screenshotRawImage = Add<RawImage>(Ui("Screenshot", screenshotPanel.transform));
        Btn("ShareScreenshotFacebookButton", screenshotPanel.transform, "Facebook", gm, "ShareScreenShotFacebook");
        Btn("ShareScreenshotTwitterButton", screenshotPanel.transform, "Twitter", gm, "ShareScreenShotTwitter");
        Btn("ShareScreenshotInstagramButton", screenshotPanel.transform, "Instagram", gm, "ShareScreenShotInstagram");
        Btn("ScreenshotCloseButton", screenshotPanel.transform, "X", gm, "CloseScreenShotScreen");
        ui.screenshotPanel = screenshotPanel;
        ui.connectionLostPanel = Panel<Panel>("ConnectionLostPanel", safe, global::Panel.Type.ConnectionLost, true);
        Label("Message", ui.connectionLostPanel.transform, "CONNECTION LOST");
        // The lock panel is an empty popup with no children or buttons.
        ui.lockUIPanel = Panel<Panel>("LockUIPanel", safe, global::Panel.Type.LockUI, true);

        var debug = Ui("DebugCanvas", null).transform;
        var fps = Ui("FPSCounter", debug);
        Label("FPSText", fps.transform, "");
        Add<FPSCounter>(fps);
        attackTrailToggle = Add<Toggle>(Picture("AttackTrailToggle", debug).gameObject);
        Label("Label", attackTrailToggle.transform, "Dash trail");
        // The dash trail toggle starts on and has no listener here.
        attackTrailToggle.isOn = true;
        Tuning(debug, gm);

        // The screenshot canvas starts inactive and holds only a skeleton graphic and a background
        // picture.
        screenshotCanvas = Ui("UnlockedSkinScreenshotCanvas", null, false);
        screenshotSkin = Add<SkeletonGraphic>(Ui("UnlockedSkinSkeleton", screenshotCanvas.transform));
        screenshotBackground = Picture("UnlockedSkinBackground", screenshotCanvas.transform);
    }

    // The developer's tuning panel: a field per tuning value with its default beside it, opened from the debug canvas.
    void Tuning(Transform debug, GameManager gm)
    {
        var panel = Ui("TuningPanel", debug, false);
        // TUNING calls GameObject.SetActive on the hidden panel with the bool argument true; the
        // panel's X button passes false to the same method.
        Btn("TuningButton", debug, "TUNING", panel, "SetActive", true);
        // Each name must match a public GameManager field named with a Config suffix. For any
        // other name GetField returns null, and SetValue then throws, which stops the build.
        string[] names =
        {
            "attackRange", "attackAngle", "attackDuration", "attackCooldown", "targetLockDuration", "moveSpeed", "slowMoveSpeed",
            "slowDuration", "staminaRegeneration", "blinkDistance", "afterAttackDuration", "afterAttackRotateSpeed", "skillDuration",
            "skillCooldown", "attackPositionOffset", "comboTime", "skillInitialValue", "skillDecreaseRate", "skillIncreaseFactor",
            "initialMaxHealth", "deathPotionCount", "potionSpawnInterval", "meleeAttackMovementSpeed",
        };
        for (int i = 0; i < names.Length; i++)
        {
            // For "moveSpeed" this makes a row named moveSpeed with moveSpeedInput and
            // moveSpeedDefaultButton, and its ConfigValue goes into gm.moveSpeedConfig.
            var row = Ui(names[i], panel.transform);
            var config = Add<ConfigValue>(row);
            typeof(GameManager).GetField(names[i] + "Config").SetValue(gm, config);
            config.input = Input(names[i] + "Input", row.transform, "");
            config.defaultValueText = Label("Default", row.transform, "");
            // The D button calls LoadDefaultValue on its own row's ConfigValue, not on the game
            // manager.
            config.defaultButton = Btn(names[i] + "DefaultButton", row.transform, "D", config, "LoadDefaultValue");
        }
        Btn("ResetTuningButton", panel.transform, "RESET", gm, "ResetValuesToDefaults");
        Btn("TuningCloseButton", panel.transform, "X", panel, "SetActive", false);
    }

    DeadPanel DeadPanel(Transform parent, GameManager gm)
    {
        // Besides returning the panel, this stores deadNameInput, helpButton and
        // freeSkinPieceGraphic in this class.
        var dead = Panel<DeadPanel>("DeadPanel", parent, global::Panel.Type.Dead);
        var t = dead.transform;
        dead.deadPanelTitle = Label("DeadLogo", t, "ARENA FIGHT").gameObject;
        dead.christmasTitle = Label("ChristmasLogo", t, "ARENA FIGHT - CHRISTMAS").gameObject;
        // The results label holds two groups, Last and Best, each with four rows. Only each row's
        // value Text goes into the panel.
        var results = Label("MatchResults", t, "MATCH RESULTS").transform;
        var last = Ui("Last", results).transform;
        dead.lastKillText = Row("LastKills", last, "KILLS:");
        dead.lastPlayerScoreText = Row("LastScore", last, "SCORE:");
        dead.lastSurviveTimeText = Row("LastTime", last, "GAME TIME:");
        dead.lastMaxComboText = Row("LastMaxCombo", last, "MAX COMBO:");
        var best = Label("Best", results, "BEST").transform;
        dead.bestKillText = Row("BestKills", best, "KILLS:");
        dead.bestPlayerScoreText = Row("BestScore", best, "SCORE:");
        dead.bestSurviveTimeText = Row("BestTime", best, "GAME TIME:");
        dead.bestMaxComboText = Row("BestMaxCombo", best, "MAX COMBO:");

        deadNameInput = Input("DeadNameInput", t, "Enter a nickname...");
        // Both name fields finish their edit in SavePlayerName, with no argument.
        Wire(deadNameInput.onEndEdit, gm, "SavePlayerName");
        dead.defaultPlayButton = Btn("PlayButton", t, "PLAY", gm, "ClickedPlayButton", "Dead").gameObject;
        // The button's first listener calls GetTutorialScene with false; TutorialPanel adds a
        // second one later.
        helpButton = Btn("HelpButton", t, "?", gm, "GetTutorialScene", false);
        var skins = Btn("SkinsButton", t, "SKINS", gm, "GetSkinsScene");
        dead.skinButtonAnimation = Add<SkeletonGraphic>(Ui("SkinsButtonSkin", skins.transform));
        dead.skinsButtonNewIcon = Label("NewIcon", skins.transform, "NEW").gameObject;
        dead.rateButton = Btn("RateButton", t, "RATE", gm, "RateGame", true).gameObject;
        dead.shareGameButton = Btn("ShareGameButton", t, "SHARE", gm, "ShareGame").gameObject;
        Btn("SettingsButton", t, "SETTINGS", gm, "GetLeaderboard");
        // The four social buttons each pass the int 1 to their own method.
        dead.facebookLikeButton = Btn("FacebookButton", t, "Like", gm, "LikeFacebook", 1).gameObject;
        dead.twitterLikeButton = Btn("TwitterButton", t, "Follow", gm, "FollowTwitter", 1).gameObject;
        dead.youtubeButton = Btn("YoutubeButton", t, "Subscribe", gm, "SubscribeToYoutube", 1).gameObject;
        dead.instagramButton = Btn("InstagramButton", t, "Follow", gm, "FollowInstagram", 1).gameObject;

        // The free piece button calls WatchFreeSkinPieceAd on the dead panel itself. Its skeleton,
        // its hidden disabled picture and its cooldown text are children of the button.
        dead.freeSkinPieceButton = Btn("FreeSkinPieceButton", t, "FREE PIECE", dead, "WatchFreeSkinPieceAd");
        freeSkinPieceGraphic = dead.freeSkinPieceSkeletonGraphic = Add<SkeletonGraphic>(Ui("FreeSkinPieceSkin", dead.freeSkinPieceButton.transform));
        dead.freeSkinPieceButtonDisabledImage = Picture("FreeSkinPieceDisabled", dead.freeSkinPieceButton.transform, false).gameObject;
        dead.freeSkinPieceCooldownText = Label("FreeSkinPieceCooldown", dead.freeSkinPieceButton.transform, "");

        dead.skinPieceNotification = (RectTransform)Ui("SkinPieceNotification", t).transform;
        // The notification starts 900 units left of its anchor.
        dead.skinPieceNotification.anchoredPosition = new Vector2(-900, 0);
        dead.notificationBackgroundImage = Picture("NotificationBackground", dead.skinPieceNotification);
        dead.skinNotificationImage = PieceGrid(dead.skinPieceNotification);
        dead.pieceCountText = Label("PieceCount", dead.skinPieceNotification, "");
        // No object built here shows these two sprites; they are only stored on the panel.
        dead.normalNotificationBackground = Art("NotificationBackground");
        dead.christmasNotificationBackground = Art("ChristmasNotificationBackground");

        // The error popup starts hidden, with a background, an icon and an empty text.
        dead.errorPopup = Ui("ErrorPopup", t, false);
        dead.errorPopupBackground = Picture("ErrorBackground", dead.errorPopup.transform);
        dead.errorPopupIcon = Picture("ErrorIcon", dead.errorPopup.transform);
        dead.errorPopupText = Label("ErrorText", dead.errorPopup.transform, "");
        return dead;
    }

    // The picture of a collectable skin with one piece image per piece over it, laid out in a grid.
    static Image PieceGrid(Transform parent)
    {
        // Both the dead panel and the game panel build their notification picture here.
        var image = Picture("SkinNotificationImage", parent);
        Add<GridLayoutGroup>(image.gameObject);
        // The pieces are named Piece1 to Piece4, and the GridLayoutGroup, not their own positions,
        // places them.
        for (int i = 1; i <= 4; i++) Picture("Piece" + i, image.transform);
        return image;
    }

    GamePanel GamePanel(Transform parent, GameManager gm)
    {
        // Besides the panel, this stores the player board texts, the level bar, the attack glow,
        // the dash button and the bite animator in this class.
        var game = Panel<GamePanel>("GamePanel", parent, global::Panel.Type.Game);
        var t = game.transform;
        game.canvas = uiCanvas;
        game.skinPiecePopupAnimTime = 0.6f;
        game.skinPiecePopupEndSizeDelta = new Vector2(300, 300);
        game.upIndicatorAnchoredPos = new Vector2(0, 200);
        game.boldFont = new Font("Bold");
        game.normalFont = new Font("Regular");

        game.leaderBoard = (RectTransform)Ui("Leaderboard", t).transform;
        // Each of the four leaderboard rows, Row1 to Row4, has a hidden Highlight, a Score text
        // and a Name text inside NameHolder; no field keeps them.
        for (int i = 1; i <= 4; i++)
        {
            var row = Ui("Row" + i, game.leaderBoard).transform;
            Picture("Highlight", row, false);
            Label("Score", row, "");
            Label("Name", Ui("NameHolder", row).transform, "");
        }
        game.playerBoard = (RectTransform)Ui("PlayerBoard", t).transform;
        playerboardKill = Row("Kill", game.playerBoard, "Kill: ");
        playerboardTime = Row("Time", game.playerBoard, "Time: ");
        playerboardCombo = Row("Combo", game.playerBoard, "Combo:");
        scoreboardBackgrounds = new Image[4];
        // Entry i is named PlayerBackground(i + 1), so index 0 is PlayerBackground1.
        for (int i = 0; i < 4; i++) scoreboardBackgrounds[i] = Picture("PlayerBackground" + (i + 1), game.playerBoard);

        game.levelBarContainer = (RectTransform)Ui("LevelBar", t).transform;
        levelBarImage = Picture("LevelBarFill", game.levelBarContainer);
        levelBarText = Label("LevelBarText", game.levelBarContainer, "");

        game.joystick = Add<SimpleJoystick>(Picture("Joystick", t).gameObject);
        // The attack button gets no onClick; World adds PointerDown and PointerUp entries, so it
        // acts on press and on release.
        var attack = Btn("AttackButton", t, "BITE");
        attackGlow = Picture("AttackGlow", attack.transform);
        game.attackButton = attack;
        game.attackButtonRectTransform = (RectTransform)attack.transform;
        // The dash button's onClick is wired in World, once the player controller exists.
        dashButton = Btn("DashButton", t, "DASH");
        game.skillButtonObject = dashButton.gameObject;
        game.skillButtonRectTransform = (RectTransform)dashButton.transform;
        game.dashButtonGlowImage = Picture("DashGlow", dashButton.transform, false);
        // The enum value is cast to int so Wire records it as an int argument.
        var screenshot = Btn("ScreenshotButton", t, "PHOTO", gm, "TakeScreenshot", (int)CaptureScreenshot.ScreenshotType.IN_GAME);
        game.takeScreenshotButtonComponent = screenshot;
        game.takeScreenshotButton = (RectTransform)screenshot.transform;
        game.screenshotTitleObject = Label("ScreenshotLogo", t, "ARENA FIGHT").gameObject;
        // The screenshot title, the flash and the temporary screenshot holder all start hidden.
        game.screenshotTitleObject.SetActive(false);
        game.screenshotFlashImage = Picture("ScreenshotFlash", t, false);
        game.tempScreenshotParent = (RectTransform)Ui("TempScreenshot", t, false).transform;
        game.screenshotTempImage = Add<RawImage>(Ui("ScreenshotTemp", game.tempScreenshotParent));

        game.comboBanner = (RectTransform)Ui("ComboBanner", t).transform;
        game.comboBannerBack = Ui("ComboBannerBack", game.comboBanner).transform;
        game.comboCountText = Label("ComboCount", game.comboBannerBack, "");
        game.killText = Label("KillText", t, "");
        game.bonusScoreText = Label("BonusScore", t, "");
        game.kingslayerText = Label("Kingslayer", t, "KINGSLAYER!");
        game.crateBonusScoreGlowRectTransform = Picture("CrateBonusGlow", t).rectTransform;
        game.crateBonusScoreText = Label("CrateBonusScore", t, "");
        game.levelUpImage = Picture("LevelUp", t, false);
        game.levelText = Label("LevelText", game.levelUpImage.transform, "");
        game.waterIcon = Picture("WaterIcon", t, false);

        game.skinPieceNotification = (RectTransform)Ui("SkinPieceNotification", t).transform;
        // Like the dead panel's notification, it starts 900 units left of its anchor.
        game.skinPieceNotification.anchoredPosition = new Vector2(-900, 0);
        game.notificationBackgroundImage = Picture("NotificationBackground", game.skinPieceNotification);
        game.skinNotificationImage = PieceGrid(game.skinPieceNotification);
        game.skinNotificationNewTag = Label("NewTag", game.skinPieceNotification, "NEW").gameObject;
        // The NEW tag starts hidden.
        game.skinNotificationNewTag.SetActive(false);
        game.foundPieceText = Label("FoundPiece", game.skinPieceNotification, "");
        game.pieceCountText = Label("PieceCount", game.skinPieceNotification, "");
        game.skinPiecePopupImageRectTransform = Picture("SkinPiecePopup", t, false).rectTransform;
        game.skinPieceGlowEffectRectTransform = Picture("SkinPieceGlow", t, false).rectTransform;
        game.normalNotificationBackground = Art("NotificationBackground");
        game.christmasNotificationBackground = Art("ChristmasNotificationBackground");
        biteAnimation = Add<Animator>(Ui("BiteAnimation", t));
        return game;
    }

    TutorialPanel TutorialPanel(Transform parent, GameManager gm)
    {
        var tutorial = Panel<TutorialPanel>("TutorialPanel", parent, global::Panel.Type.Tutorial);
        tutorial.tutorialPlayer = Add<VideoPlayer>(Ui("TutorialVideo", tutorial.transform));
        // The player gets a new empty clip and loops it.
        tutorial.tutorialPlayer.clip = new VideoClip();
        tutorial.tutorialPlayer.isLooping = true;
        var box = Ui("TutorialBox", tutorial.transform).transform;
        Label("Header", box, "HOW TO PLAY?");
        Add<RawImage>(Ui("TutorialImage", box));
        tutorial.tutorialText = Label("TutorialText", box, "");
        Btn("TutorialCloseButton", tutorial.transform, "OK", gm, "CloseTutorial");
        // Closing the tutorial stops and hides its video; the help button starts it again from its first frame.
        Wire(helpButton.onClick, tutorial, "RestartTutorialVideo1");
        return tutorial;
    }

    SkinUnlockPanel SkinUnlockPanel(Transform parent, GameManager gm)
    {
        // The Facebook and OK buttons go into no field; only the Twitter and Instagram buttons are
        // stored on the panel.
        var unlock = Panel<SkinUnlockPanel>("SkinUnlockPanel", parent, global::Panel.Type.SkinUnlock, true);
        var t = unlock.transform;
        Label("Header", t, "NEW SKIN UNLOCKED!");
        unlock.unlockedSkinBackgroundImage = Picture("UnlockedSkin", t);
        Btn("ShareSkinFacebookButton", t, "Facebook", gm, "ShareSkinOnFacebook");
        unlock.twitterButton = Btn("ShareSkinTwitterButton", t, "Twitter", gm, "ShareSkinOnTwitter").gameObject;
        unlock.instagramButton = Btn("Instagram", t, "Instagram", gm, "ShareSkinOnInstagram").gameObject;
        Btn("SkinUnlockCloseButton", t, "OK", gm, "CloseSkinUnlockedScreen");
        return unlock;
    }

    Panel RevivePanel(Transform parent, GameManager gm)
    {
        // The revive panel is a plain Panel. Its heart, countdown picture, score and kill texts
        // and its watch button go into fields of this class instead.
        var revive = Panel<Panel>("RevivePanel", parent, global::Panel.Type.Revive, true);
        var content = Ui("ReviveContent", revive.transform).transform;
        Label("Question", content, "WATCH VIDEO TO GET \nEXTRA LIFE?");
        reviveHeart = Ui("ReviveHeart", content).transform;
        reviveHeartImage = Picture("ReviveCountdown", reviveHeart);
        reviveScore = Row("Score", content, "SCORE:");
        reviveKills = Row("Kills", content, "KILLS:");
        // The watch button has no listener here.
        reviveButton = Btn("ReviveButton", revive.transform, "WATCH VIDEO");
        Btn("NoThanksButton", revive.transform, "NO, THANKS", gm, "CloseGetPreviousLevelPopup");
        return revive;
    }
}
