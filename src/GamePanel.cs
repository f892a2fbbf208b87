/*
 * Drives the in-game HUD. Awake caches components and works out positions from the canvas size and
 * SetPanelBounds.GetSafeArea(). OnEnable kills leftover tweens and resets the panel. After that,
 * gameplay code calls the public methods, which run DOTween sequences and coroutines. A screenshot
 * runs through TempScreenshotTaker: it hides the controls, waits for CaptureScreenshot to supply a
 * texture, and shows a thumbnail, while Update fades the flash. Skin notifications go into a queue
 * in PrepareSkinNotification, and SkinNotificationAnim shows them one at a time. The kill, bite,
 * bonus and crate popups share text objects and the tempColor scratch value, and the flags
 * isPlayingKillIndicatorsAnim and isPlayingLevelUpAnimations decide which popup may start.
 */
using CnControls;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class GamePanel : Panel
{
    /// <summary>
    /// Holds what one queued skin notification shows. The strings are read from the controller at
    /// queue time, but the piece list and array are the controller's own objects, so later changes
    /// to them show up when the item is displayed.
    /// </summary>
    public class NotificationDetails
    {
        public string skinName;
        public string header;
        public string questText;
        public string progressText;
        public Sprite hatSprite;
        public Sprite unlockedSprite;
        public Sprite backgroundSprite;
        /// <summary>
        /// PrepareSkinNotification replaces this initial list with the controller's list.
        /// </summary>
        public List<Sprite> skinPiecesSpriteList = new List<Sprite>();
        /// <summary>
        /// One flag per gatcha piece, where true means found; SkinNotificationAnim counts the true
        /// entries and hides the overlays of found pieces.
        /// </summary>
        public bool[] skinPieceArray;
        public bool isNewPiece;
        public bool isGatchaSkin;
        /// <summary>
        /// When true, the non-gatcha card shows progressText; otherwise it shows questText.
        /// </summary>
        public bool hasProgressText;
    }

    public float comboAnimStartTime;
    /// <summary>
    /// Length of each half of the flying piece popup: one half grows and moves out, the other
    /// shrinks back.
    /// </summary>
    public float skinPiecePopupAnimTime;
    /// <summary>
    /// Size that the flying piece and its glow grow to before shrinking back to their first size.
    /// </summary>
    public Vector2 skinPiecePopupEndSizeDelta;
    /// <summary>
    /// Where the bonus score appears during a kill animation; its font then grows from 10 to 130.
    /// </summary>
    public Vector2 upIndicatorAnchoredPos;

    private RectTransform killTextRectTransform, bonusScoreRectTransform, 
        kingslayerRectTransform, crateBonusScoreRectTransform;

    public SimpleJoystick joystick;
    public GameObject skillButtonObject, skinNotificationNewTag, screenshotTitleObject;
    public Button attackButton, takeScreenshotButtonComponent;
    public Image screenshotFlashImage, skinNotificationImage;
    public Image notificationBackgroundImage, tutorialWebSpaceImage, tutorialWebWKeyImage,
        tutorialWebMouseImage, levelUpImage, waterIcon, dashButtonGlowImage;
    public RectTransform tempScreenshotParent;
    public RectTransform canvas, leaderBoard, playerBoard, takeScreenshotButton, 
        skinPieceNotification, skinPiecePopupImageRectTransform, attackButtonRectTransform, skillButtonRectTransform, skinPieceGlowEffectRectTransform,
        crateBonusScoreGlowRectTransform, levelBarContainer, comboBanner;
    public Transform comboBannerBack;
    public RawImage screenshotTempImage;
    public Text comboCountText, gameOverIndicatorText, foundPieceText, pieceCountText, killText,
        bonusScoreText, kingslayerText, crateBonusScoreText, levelText;
    public Font boldFont, normalFont;
    public Sprite normalNotificationBackground, christmasNotificationBackground, tutorialWebSpacePressed, 
        tutorialWebSpaceDefault, tutorialWebWKeyPressed, tutorialWebWKeyDefault, tutorialWebMouseLeftClick,
        tutorialWebMouseRightClick, tutorialWebMouseDefault;

    /// <summary>
    /// Tutorial presses multiply the button size or scale by this value, and the matching reset
    /// coroutine restores it after 0.15 s.
    /// </summary>
    private float gameButtonTutorialSizeDelta = 1.2f;
    /// <summary>
    /// These waits are built once and reused by every tutorial coroutine run.
    /// </summary>
    private WaitForSeconds tutorialButtonsWFS = new WaitForSeconds(0.15f);
    private WaitForSeconds webTutorialWFS = new WaitForSeconds(0.35f);

    private GameObject attackButtonObject, takeScreenshotButtonObject, joystickObject, gameOverIndicatorObject,
        killTextObject, bonusScoreObject, kingslayerTextObject, crateBonusScoreGlowObject,
        crateBonusScoreObject;
    private Vector2 leaderboardScreenshotPosition, leaderboardFirstPosition, playerboardScreenshotPosition, 
        playerboardFirstPosition, takeScreenshotButtonFirstPosition, takeScreenshotButtonEndPosition,
        attackButtonDefaultSize, skillButtonDefaultSize, skinPiecePopupFirstSizeDelta, 
        skinPiecePopupFirstAnchoredPos, skinPiecePopupEndAnchoredPos, centerAnchoredPosForTop,
        downIndicatorAnchoredPos;
    private Color tempComboTextColor, tempGameOverTextColor;
    /// <summary>
    /// comboBannerDefaultX is the banner's resting x, set from the safe-area inset in Awake;
    /// comboBannerShownX is its slid-in x.
    /// </summary>
    private float skinPieceNotificationFirstAnchoredPosX, comboBannerShownX, comboBannerDefaultX;
    private Vector3 skillButtonDefaultScale;
    private bool isShowingSkinPiecePopup, isPlayingLevelUpAnimations, isDashGlowPlaying;
    /// <summary>
    /// First-in, first-out queue: PrepareSkinNotification appends, and SkinNotificationAnim shows
    /// index 0 and removes it when that item is done.
    /// </summary>
    private List<NotificationDetails> skinNotifications = new List<NotificationDetails>();
    private Image skinPiecePopupImage, skinPieceGlowEffect, crateBonusScoreGlowImage;
    private GridLayoutGroup skinPieceGridLayout;
    private RectTransform skinNotificationImageRectTransform;
    /// <summary>
    /// One Image per child of skinNotificationImage, in hierarchy order, so slot i covers gatcha
    /// piece i.
    /// </summary>
    private List<Image> skinNotificationPiecesList = new List<Image>();
    private Sequence levelUpImageSequence, waterIconSequence, comboSequence;
    private Tween levelUpBarTween, dashButtonGlowTween, comboScaleTween;

    /// <summary>
    /// tempFlashColor carries the flash alpha from frame to frame. With flashSpeed 4, the alpha
    /// rises at 4 per second and falls at 1 per second.
    /// </summary>
    private Color tempFlashColor;
    private bool isFlashIncreasing, isFlashing;
    private float flashSpeed = 4f, popupSlideTime = 0.2f, popupWaitTime = 2f;
    private Vector3 tempPos;
    private NotificationDetails tempNotificationDetails;
    /// <summary>
    /// Set per gatcha notification and shown as "(found/total)".
    /// </summary>
    private int totalSkinPieceCount, foundSkinPieceCount;
    private Coroutine killIndicatorsCoroutine, biteIndicatorCoroutine;
    /// <summary>
    /// Running totals for the kill and bonus texts. OnEnable zeroes them, and a new kill animation
    /// overwrites them with the amounts of the kill that started it.
    /// </summary>
    private int currentKillCount, currentGainedScore;
    private Sequence killIndicatorsSequence;
    /// <summary>
    /// True from the start of KillIndicatorsAnim until its text fade completes. While true, new
    /// kills only add to the totals, and bite and bonus popups are skipped.
    /// </summary>
    private bool isPlayingKillIndicatorsAnim;
    /// <summary>
    /// Scratch colour used to force alpha to 1: each use reads a colour, edits it and writes it
    /// back before the next use.
    /// </summary>
    private Color tempColor;
    private Sequence biteBonusScoreSequence, biteComboIndicatorSequence, crateBonusScoreSequence;

    private void Awake()
    {
        attackButtonObject = attackButton.gameObject;
        takeScreenshotButtonObject = takeScreenshotButton.gameObject;
        joystickObject = joystick.gameObject;

        //combo
        comboBannerShownX = 400;
        // With a safe-area x of 44 the banner rests at -44. PlayComboAnimations slides it to 400
        // and back.
        comboBannerDefaultX = -SetPanelBounds.GetSafeArea().x;

        //screenshot
        takeScreenshotButtonFirstPosition = takeScreenshotButton.anchoredPosition;
        takeScreenshotButtonEndPosition = takeScreenshotButtonFirstPosition;
        // For a safe-area x of 44 the end x is -404, so the button travels 360 units plus the
        // inset.
        takeScreenshotButtonEndPosition.x = -360 - SetPanelBounds.GetSafeArea().x;
        // Widens the button by the same inset that was added to its travel distance.
        takeScreenshotButton.sizeDelta = new Vector2(takeScreenshotButton.sizeDelta.x + SetPanelBounds.GetSafeArea().x, takeScreenshotButton.sizeDelta.y);

        //skin piece
        skinPieceNotificationFirstAnchoredPosX = skinPieceNotification.anchoredPosition.x;
        skinPieceGlowEffect = skinPieceGlowEffectRectTransform.GetComponent<Image>();
        skinPiecePopupImage = skinPiecePopupImageRectTransform.GetComponent<Image>();
        skinPiecePopupFirstSizeDelta = skinPiecePopupImageRectTransform.sizeDelta;
        skinPieceGridLayout = skinNotificationImage.GetComponent<GridLayoutGroup>();
        skinNotificationImageRectTransform = skinNotificationImage.GetComponent<RectTransform>();
        skinPiecePopupFirstAnchoredPos = skinPiecePopupImageRectTransform.anchoredPosition;
        // End point of the flying piece: 85% of half the canvas width to the right and 10% of the
        // canvas height down. A 1920x1080 canvas gives (816, -108).
        skinPiecePopupEndAnchoredPos = new Vector2(canvas.sizeDelta.x / 2 * 0.85f, -canvas.sizeDelta.y * 0.1f);

        // Builds the overlay list in child order, so the hierarchy must list the piece images in
        // the same order as the skin's piece array.
        for (int i = 0; i < skinNotificationImage.transform.childCount; i++)
        {
            skinNotificationPiecesList.Add(skinNotificationImage.transform.GetChild(i).GetComponent<Image>());
        }

        //indicators
        killTextRectTransform = killText.GetComponent<RectTransform>();
        bonusScoreRectTransform = bonusScoreText.GetComponent<RectTransform>();
        kingslayerRectTransform = kingslayerText.GetComponent<RectTransform>();
        killTextObject = killText.gameObject;
        bonusScoreObject = bonusScoreText.gameObject;
        kingslayerTextObject = kingslayerText.gameObject;
        crateBonusScoreGlowObject = crateBonusScoreGlowRectTransform.gameObject;
        crateBonusScoreGlowImage = crateBonusScoreGlowObject.GetComponent<Image>();
        crateBonusScoreRectTransform = crateBonusScoreText.GetComponent<RectTransform>();
        crateBonusScoreObject = crateBonusScoreText.gameObject;
        // Start point shared by every popup. For a canvas height of 1080 it is -540 + 540*0.26 =
        // -399.6.
        centerAnchoredPosForTop = new Vector2(0, -canvas.sizeDelta.y / 2 + canvas.sizeDelta.y / 2 * 0.26f);

        // End y the popups tween to. For a height of 1080 it is -540 + 540*0.56 = -237.6, so
        // popups move 162 units up the canvas.
        downIndicatorAnchoredPos = new Vector2(0, -canvas.sizeDelta.y / 2 + canvas.sizeDelta.y / 2 * 0.56f);

        // The screenshot button starts hidden; Start only sets its position, and
        // TakeScreenshotButtonMover slides it.
        takeScreenshotButtonObject.SetActive(false);
    }

    /// <summary>
    /// Returns the panel to an idle state each time it is shown. If the panel's object was
    /// deactivated mid-popup, Unity stopped the coroutine before it could clear its flag, and
    /// DOTween sequences kept running; both are reset here.
    /// </summary>
    private void OnEnable()
    {
        isShowingSkinPiecePopup = false;
        skinPiecePopupImageRectTransform.gameObject.SetActive(false);
        skinNotifications.Clear();

        // Hides the kill, bonus, kingslayer and crate popups; a fade may have left them active
        // with alpha 0.
        ResetIndicators();
        currentKillCount = 0;
        currentGainedScore = 0;
        isPlayingKillIndicatorsAnim = false;

        isPlayingLevelUpAnimations = false;
        if (levelUpImageSequence != null)
            levelUpImageSequence.Kill();
        if (levelUpBarTween != null)
            levelUpBarTween.Kill();

        levelBarContainer.localScale = Vector3.one;

        if (waterIconSequence != null)
            waterIconSequence.Kill();

        waterIcon.gameObject.SetActive(false);

        isDashGlowPlaying = false;
        if (dashButtonGlowTween != null)
            dashButtonGlowTween.Kill();

        dashButtonGlowImage.gameObject.SetActive(false);

        if (comboSequence != null)
            comboSequence.Kill();

        comboBanner.anchoredPosition = new Vector2(comboBannerDefaultX, comboBanner.anchoredPosition.y);

        if (comboScaleTween != null)
            comboScaleTween.Kill();

        comboBannerBack.localScale = Vector3.one;
    }

    /// <summary>
    /// Lays out the screenshot view. The thumbnail holder is 4/5 of the canvas height wide, and
    /// both boards move right by half of the leftover width. For a 1920x1080 canvas the holder is
    /// 864 wide, the leaderboard x is (1920-864+40)/2 = 548, the player board x is 561, and both
    /// drop 60 units.
    /// </summary>
    private void Start()
    {
        takeScreenshotButton.anchoredPosition = takeScreenshotButtonFirstPosition;

        leaderboardFirstPosition = leaderBoard.anchoredPosition;
        leaderboardScreenshotPosition = new Vector2((canvas.sizeDelta.x - (canvas.sizeDelta.y / 5 * 4) + 40) / 2, leaderBoard.anchoredPosition.y - 60);
        playerboardFirstPosition = playerBoard.anchoredPosition;
        playerboardScreenshotPosition = new Vector2((canvas.sizeDelta.x - (canvas.sizeDelta.y / 5 * 4) + 66) / 2, playerBoard.anchoredPosition.y - 60);

        tempScreenshotParent.sizeDelta = new Vector2(canvas.sizeDelta.y / 5 * 4, 0);
        // Runs once, after Start has stored the layout positions.
        GameUI();
    }

    /// <summary>
    /// The only per-frame work is the flash fade, and it runs only while TempScreenshotTaker has
    /// isFlashing set.
    /// </summary>
    private void Update()
    {
        if (isFlashing)
        {
            ScreenshotFlash();
        }
    }

    private IEnumerator ResetAttackButton()
    {
        yield return tutorialButtonsWFS;
        attackButtonRectTransform.sizeDelta = attackButtonDefaultSize;
    }

    private IEnumerator ResetSkillButton()
    {
        yield return tutorialButtonsWFS;
        skillButtonRectTransform.localScale = skillButtonDefaultScale;
        skillButtonRectTransform.sizeDelta = skillButtonDefaultSize;
    }

    /// <summary>
    /// Grows the attack button by 1.2x and restores attackButtonDefaultSize after 0.15 s. A second
    /// press inside that window multiplies the already grown size, but the restore still writes the
    /// stored value.
    /// </summary>
    public void ExpandAttackButtonForTutorial()
    {
        attackButtonRectTransform.sizeDelta *= gameButtonTutorialSizeDelta;
        StartCoroutine(ResetAttackButton());
    }

    /// <summary>
    /// Scales localScale instead of sizeDelta; the reset restores both the scale and the size.
    /// </summary>
    public void ExpandSkillButtonForTutorial()
    {
        skillButtonRectTransform.localScale *= gameButtonTutorialSizeDelta;
        StartCoroutine(ResetSkillButton());
    }

    private IEnumerator ResetWebTutorialAttack()
    {
        yield return webTutorialWFS;
        tutorialWebSpaceImage.sprite = tutorialWebSpaceDefault;
        tutorialWebMouseImage.sprite = tutorialWebMouseDefault;
    }

    private IEnumerator ResetWebTutorialSkill()
    {
        yield return webTutorialWFS;
        tutorialWebWKeyImage.sprite = tutorialWebWKeyDefault;
        tutorialWebMouseImage.sprite = tutorialWebMouseDefault;
    }

    /// <summary>
    /// Shows the pressed sprites for 0.35 s. The attack and skill resets both write the shared
    /// mouse image, so the one that runs last sets it.
    /// </summary>
    public void ChangeWebTutorialAttackSprite()
    {
        tutorialWebSpaceImage.sprite = tutorialWebSpacePressed;
        tutorialWebMouseImage.sprite = tutorialWebMouseLeftClick;
        StartCoroutine(ResetWebTutorialAttack());
    }

    /// <summary>
    /// Also pulses the on-screen skill button, so both tutorial styles react to the same skill
    /// press.
    /// </summary>
    public void ChangeWebTutorialSkillSprite()
    {
        tutorialWebWKeyImage.sprite = tutorialWebWKeyPressed;
        tutorialWebMouseImage.sprite = tutorialWebMouseRightClick;
        ExpandSkillButtonForTutorial();
        StartCoroutine(ResetWebTutorialSkill());
    }

    /// <summary>
    /// Zeroes both axes and recentres the joystick base, so no input from before carries over.
    /// </summary>
    public void InitializeJoystick()
    {
        joystick.VerticalAxis.Value = 0;
        joystick.HorizontalAxis.Value = 0;
        joystick.resetBase();
    }

    /// <summary>
    /// Hides the touch controls: the screenshot button, the joystick and the attack button.
    /// </summary>
    public void SetForNonMobile()
    {
        takeScreenshotButton.gameObject.SetActive(false);
        joystick.gameObject.SetActive(false);
        attackButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// One frame of the flash. The alpha rises at flashSpeed per second up to 0.45, then falls at a
    /// quarter of that speed until it reaches 0, and then the image hides. With speed 4 that is
    /// about 0.11 s up and 0.45 s down.
    /// </summary>
    private void ScreenshotFlash()
    {
        if (isFlashIncreasing)
        {
            if (tempFlashColor.a < 0.45f)
            {
                tempFlashColor.a += Time.deltaTime * flashSpeed;
                // Clamps the alpha so a long frame can't push it past 0.45.
                if (tempFlashColor.a >= 0.45f)
                {
                    tempFlashColor.a = 0.45f;
                }
                screenshotFlashImage.color = tempFlashColor;
            }
            else
            {
                // The switch to fading out happens on the frame after the cap is reached.
                isFlashIncreasing = false;
            }
        }
        else
        {
            if (tempFlashColor.a > 0)
            {
                tempFlashColor.a -= Time.deltaTime * (flashSpeed / 4);
                screenshotFlashImage.color = tempFlashColor;
            }
            else
            {
                // The last subtraction can go below zero, so the alpha is set to exactly 0 before
                // the image hides and Update stops calling this method.
                isFlashing = false;
                tempFlashColor.a = 0;
                screenshotFlashImage.color = tempFlashColor;
                screenshotFlashImage.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Must be started as a coroutine. It disables the button until the thumbnail animation ends,
    /// which blocks a second capture. Boards move into screenshot positions and controls hide until
    /// CaptureScreenshot.instance.ScreenshotTexture is non-null, and then the normal layout comes
    /// back.
    /// </summary>
    public IEnumerator TempScreenshotTaker()
    {
        takeScreenshotButtonComponent.enabled = false;
        // Waits until the current frame has finished rendering before the flash and layout changes
        // begin.
        yield return new WaitForEndOfFrame();

        tempFlashColor = Color.white;
        tempFlashColor.a = 0;
        screenshotFlashImage.color = tempFlashColor;
        screenshotFlashImage.gameObject.SetActive(true);
        isFlashIncreasing = true;
        isFlashing = true;

        leaderBoard.anchoredPosition = leaderboardScreenshotPosition;
        playerBoard.anchoredPosition = playerboardScreenshotPosition;
        screenshotTitleObject.SetActive(true);
        takeScreenshotButtonObject.SetActive(false);
        attackButtonObject.SetActive(false);
        skillButtonObject.SetActive(false);
        joystickObject.SetActive(false);

        // Polls once per frame with no time limit. Until the texture appears, the controls stay
        // hidden and the button stays disabled.
        yield return new WaitUntil(() => CaptureScreenshot.instance.ScreenshotTexture != null);

        screenshotTempImage.texture = CaptureScreenshot.instance.ScreenshotTexture;
        tempScreenshotParent.gameObject.SetActive(true);

        leaderBoard.anchoredPosition = leaderboardFirstPosition;
        playerBoard.anchoredPosition = playerboardFirstPosition;
        screenshotTitleObject.SetActive(false);
        // The screenshot button stays hidden after a shot; only the attack button, skill button
        // and joystick come back.
        takeScreenshotButtonObject.SetActive(false);
        attackButtonObject.SetActive(true);
        skillButtonObject.SetActive(true);
        joystickObject.SetActive(true);

        // After 0.2 s the thumbnail shrinks to 20%. It then moves to the right edge, inset by half
        // its scaled width, at a third of the canvas height. After 1 s it slides off to x = canvas
        // width in 0.5 s. With a 1920 canvas and an 864 holder, the stop x is 960 - 86.4 = 873.6.
        DOTween.Sequence()
            .SetDelay(0.2f)
            .Append(tempScreenshotParent.transform.DOScale(0.2f, 0.2f))
            .Append(tempScreenshotParent.DOAnchorPos(new Vector2(canvas.sizeDelta.x / 2 - ((tempScreenshotParent.sizeDelta.x * 0.2f) / 2), canvas.sizeDelta.y * 0.333f), 0.2f))
            .Append(tempScreenshotParent.DOAnchorPosX(canvas.sizeDelta.x, 0.5f).SetDelay(1f))
            .OnComplete(() =>
            {
                // Puts the holder back to its full-size, centred state for the next shot and
                // re-enables the button.
                tempScreenshotParent.gameObject.SetActive(false);
                tempScreenshotParent.transform.localScale = Vector3.one;
                tempScreenshotParent.anchoredPosition = Vector2.zero;

                takeScreenshotButtonComponent.enabled = true;
            });
    }

    /// <summary>
    /// Moves the button 375 units per second, one frame at a time, until it passes the target, then
    /// snaps it to the target x. Both directions write through the shared tempPos, so only one run
    /// should be active at a time.
    /// </summary>
    public IEnumerator TakeScreenshotButtonMover(bool isOpening)
    {
        tempPos = takeScreenshotButton.anchoredPosition;

        if (isOpening)
        {
            while (takeScreenshotButton.anchoredPosition.x > takeScreenshotButtonEndPosition.x)
            {
                tempPos.x -= 375 * Time.deltaTime;
                takeScreenshotButton.anchoredPosition = tempPos;
                yield return null;
            }
            tempPos.x = takeScreenshotButtonEndPosition.x;
            takeScreenshotButton.anchoredPosition = tempPos;
        }
        else
        {
            while (takeScreenshotButton.anchoredPosition.x < takeScreenshotButtonFirstPosition.x)
            {
                tempPos.x += 375 * Time.deltaTime;
                takeScreenshotButton.anchoredPosition = tempPos;
                yield return null;
            }
            tempPos.x = takeScreenshotButtonFirstPosition.x;
            takeScreenshotButton.anchoredPosition = tempPos;
        }
    }

    /// <summary>
    /// Queues a notification and starts the queue loop only when none is running and the current
    /// panel type is Game. Otherwise the item waits until a later call made in Game starts the
    /// loop, or until OnEnable clears it.
    /// </summary>
    public void PrepareSkinNotification(SkinController skinController, int foundPieceIndex, bool isNewPiece, bool hasProgressText)
    {
        tempNotificationDetails = new NotificationDetails();

        tempNotificationDetails.isGatchaSkin = skinController.isGatchaSkin;
        tempNotificationDetails.skinName = skinController.skinName;
        tempNotificationDetails.header = skinController.header;
        tempNotificationDetails.hasProgressText = hasProgressText;
        tempNotificationDetails.questText = skinController.questText.text;
        tempNotificationDetails.progressText = skinController.progressText.text;
        tempNotificationDetails.hatSprite = skinController.notificationHat;
        tempNotificationDetails.unlockedSprite = skinController.backgroundWithBody;
        // These fields take the controller's list and array objects themselves, not copies.
        tempNotificationDetails.skinPiecesSpriteList = skinController.gatchaSkinPieceSpriteList;
        tempNotificationDetails.skinPieceArray = skinController.gatchaSkinPieceArray;
        tempNotificationDetails.isNewPiece = isNewPiece;

        // The Christmas background is used only when the Christmas event is active and the skin is
        // marked as a Christmas event skin.
        if (GameManager.Instance.activeGameEvent == GameManager.GameEvent.Christmas && skinController.isChristmasEventSkin)
        {
            tempNotificationDetails.backgroundSprite = christmasNotificationBackground;
        }
        else
        {
            tempNotificationDetails.backgroundSprite = normalNotificationBackground;
        }

        skinNotifications.Add(tempNotificationDetails);

        if (!isShowingSkinPiecePopup && UIManager.Instance.GetCurrentPanelType() == Type.Game)
        {
            StartCoroutine(SkinNotificationAnim());
        }
    }

    /// <summary>
    /// Shows queued items until the queue is empty, always working on index 0. Each item holds the
    /// card for 2*0.2 + 2 = 2.4 s. Gatcha items first spend 1.4 times skinPiecePopupAnimTime on the
    /// flying piece.
    /// </summary>
    private IEnumerator SkinNotificationAnim()
    {
        isShowingSkinPiecePopup = true;

        while (skinNotifications.Count > 0)
        {
            if (skinNotifications[0].isGatchaSkin)
            {
                // Example: an array of {true, false, true, false} gives a total of 4 and found 2,
                // shown as "(2/4)".
                totalSkinPieceCount = skinNotifications[0].skinPieceArray.Length;

                foundSkinPieceCount = 0;
                for (int i = 0; i < skinNotifications[0].skinPieceArray.Length; i++)
                {
                    if (skinNotifications[0].skinPieceArray[i])
                    {
                        foundSkinPieceCount++;
                    }
                }

                skinPiecePopupImageRectTransform.anchoredPosition = skinPiecePopupFirstAnchoredPos;
                skinPiecePopupImageRectTransform.sizeDelta = skinPiecePopupFirstSizeDelta;
                skinPiecePopupImage.sprite = skinNotifications[0].hatSprite;
                skinPiecePopupImage.color = Color.white;
                skinPiecePopupImageRectTransform.gameObject.SetActive(true);

                skinPieceGlowEffectRectTransform.anchoredPosition = skinPiecePopupFirstAnchoredPos;
                skinPieceGlowEffectRectTransform.sizeDelta = skinPiecePopupFirstSizeDelta;
                skinPieceGlowEffect.color = Color.white;
                skinPieceGlowEffectRectTransform.gameObject.SetActive(true);

                // First half: the piece and its glow grow and move to the end point. Second half:
                // they shrink back in place and fade over the last 30% of that half. Completion
                // hides both.
                DOTween.Sequence().Append(skinPiecePopupImageRectTransform.DOSizeDelta(skinPiecePopupEndSizeDelta, skinPiecePopupAnimTime))
                    .Join(skinPieceGlowEffectRectTransform.DOSizeDelta(skinPiecePopupEndSizeDelta, skinPiecePopupAnimTime))
                    .Join(skinPiecePopupImageRectTransform.DOAnchorPos(skinPiecePopupEndAnchoredPos, skinPiecePopupAnimTime))
                    .Join(skinPieceGlowEffectRectTransform.DOAnchorPos(skinPiecePopupEndAnchoredPos, skinPiecePopupAnimTime))
                    .Append(skinPiecePopupImageRectTransform.DOSizeDelta(skinPiecePopupFirstSizeDelta, skinPiecePopupAnimTime))
                    .Join(skinPieceGlowEffectRectTransform.DOSizeDelta(skinPiecePopupFirstSizeDelta, skinPiecePopupAnimTime))
                    .Join(skinPiecePopupImage.DOFade(0, skinPiecePopupAnimTime * 0.3f).SetDelay(skinPiecePopupAnimTime * 0.7f))
                    .Join(skinPieceGlowEffect.DOFade(0, skinPiecePopupAnimTime * 0.3f).SetDelay(skinPiecePopupAnimTime * 0.7f))
                    .OnComplete(() =>
                    {
                        skinPiecePopupImageRectTransform.gameObject.SetActive(false);
                        skinPieceGlowEffectRectTransform.gameObject.SetActive(false);
                    });

                // Waits for 1.4 times the half length. That falls inside the shrink, before the
                // fade begins at 1.7 times, so the card fills in while the piece is still visible.
                yield return new WaitForSeconds(skinPiecePopupAnimTime * 2 * 0.7f);

                // Two columns, with row count = total / 2 using integer division. Six pieces give
                // 3 rows, so each cell is half the width and a third of the height; five pieces
                // give 2 rows.
                skinPieceGridLayout.cellSize = new Vector2(skinNotificationImageRectTransform.sizeDelta.x / 2, skinNotificationImageRectTransform.sizeDelta.y / (totalSkinPieceCount / 2));

                // An overlay shows the sprite of each missing piece. Overlays of found pieces and
                // slots beyond the array length are turned off, so the unlocked image shows
                // through.
                for (int i = 0; i < skinNotificationPiecesList.Count; i++)
                {
                    if (i < skinNotifications[0].skinPieceArray.Length)
                    {
                        if (!skinNotifications[0].skinPieceArray[i])
                        {
                            // Needs skinPiecesSpriteList to have an entry for every index of
                            // skinPieceArray.
                            skinNotificationPiecesList[i].sprite = skinNotifications[0].skinPiecesSpriteList[i];
                            skinNotificationPiecesList[i].enabled = true;
                        }
                        else
                        {
                            skinNotificationPiecesList[i].enabled = false;
                        }
                    }
                    else
                    {
                        skinNotificationPiecesList[i].enabled = false;
                    }
                }

                skinNotificationNewTag.SetActive(skinNotifications[0].isNewPiece);
                // The header picks one of two fixed strings, depending on isNewPiece.
                foundPieceText.text = (skinNotifications[0].isNewPiece ? "新" : "老") + " 碎片\n找到!";
                pieceCountText.fontSize = 30;
                pieceCountText.text = "\n(" + foundSkinPieceCount + "/" + totalSkinPieceCount + ")";
            }
            else
            {
                // Non-gatcha skins hide every piece overlay and always show the new tag.
                for (int i = 0; i < skinNotificationPiecesList.Count; i++)
                {
                    skinNotificationPiecesList[i].enabled = false;
                }

                skinNotificationNewTag.SetActive(true);
                foundPieceText.text = "新 皮肤\n解锁!";
                pieceCountText.fontSize = 26;

                if (skinNotifications[0].hasProgressText)
                    pieceCountText.text = "\n(" + skinNotifications[0].progressText + "/" + skinNotifications[0].progressText + ")";
                else
                    pieceCountText.text = skinNotifications[0].questText;
            }

            notificationBackgroundImage.sprite = skinNotifications[0].backgroundSprite;
            skinNotificationImage.sprite = skinNotifications[0].unlockedSprite;

            // Slides the card to x 0 in 0.2 s, holds it for 2 s, then slides it back. The wait
            // below matches this 2.4 s, so the next item starts only after the card has left.
            DOTween.Sequence().Append(skinPieceNotification.DOAnchorPosX(0, popupSlideTime))
                .Append(skinPieceNotification.DOAnchorPosX(skinPieceNotificationFirstAnchoredPosX, popupSlideTime).SetDelay(popupWaitTime));

            yield return new WaitForSeconds(2 * popupSlideTime + popupWaitTime);

            // Remove is given the head object, and its first match is index 0 itself.
            skinNotifications.Remove(skinNotifications[0]);
        }

        // Cleared only when the loop ends with an empty queue.
        isShowingSkinPiecePopup = false;
    }

    private void ResetIndicators()
    {
        killTextObject.SetActive(false);
        bonusScoreObject.SetActive(false);
        kingslayerTextObject.SetActive(false);
        crateBonusScoreGlowObject.SetActive(false);
        crateBonusScoreObject.SetActive(false);
    }

    /// <summary>
    /// Stops the kill coroutine and the bite/bonus sequences, then hides the popups.
    /// killIndicatorsCoroutine keeps its reference, so the next kill goes through the restart
    /// branch.
    /// </summary>
    public void StopIndicators()
    {
        if (killIndicatorsCoroutine != null)
            StopCoroutine(killIndicatorsCoroutine);

        if (biteBonusScoreSequence != null)
            biteBonusScoreSequence.Kill();

        if (biteComboIndicatorSequence != null)
            biteComboIndicatorSequence.Kill();

        ResetIndicators();
    }

    /// <summary>
    /// Totals are always added first, even when no animation starts. A kill is ignored during
    /// level-up; otherwise it starts the kill animation, or restarts it if the previous one has
    /// finished fading. Bite and plain bonus popups run only when neither the kill nor the level-up
    /// animation is playing.
    /// </summary>
    public void IndicatorsAnimStarter(int killCount, int gainedScore, bool isKilledKing, bool isBiteHuman)
    {
        IncreaseCurrentKillCount(killCount);
        IncreaseCurrentGainedScore(gainedScore);

        if (killCount > 0)
        {
            if (!isPlayingLevelUpAnimations)
            {
                if (killIndicatorsCoroutine == null)
                {
                    killIndicatorsCoroutine = StartCoroutine(KillIndicatorsAnim(killCount, gainedScore, isKilledKing));
                }
                else
                {
                    if (!isPlayingKillIndicatorsAnim)
                    {
                        // Stops the old coroutine before starting a new one, so two runs never
                        // drive the same texts.
                        StopCoroutine(killIndicatorsCoroutine);
                        killIndicatorsCoroutine = StartCoroutine(KillIndicatorsAnim(killCount, gainedScore, isKilledKing));
                    }
                }
            }
        }
        else if (isBiteHuman)
        {
            if (!isPlayingKillIndicatorsAnim && !isPlayingLevelUpAnimations)
            {
                BiteHumanIndicatorsAnim(gainedScore);
            }
        }
        else
        {
            if (!isPlayingKillIndicatorsAnim && !isPlayingLevelUpAnimations)
            {
                BonusScoreIndicatorAnim(gainedScore);
            }
        }
    }

    private void IncreaseCurrentKillCount(int killCount)
    {
        // Example: a 1-kill animation is showing "+1" when another single kill arrives. The total
        // becomes 2 and the text reads "+2" without a restart.
        currentKillCount += killCount;
        killText.text = "+" + currentKillCount + " 淘汰";
    }

    private void IncreaseCurrentGainedScore(int gainedScore)
    {
        currentGainedScore += gainedScore;
        bonusScoreText.text = "+" + currentGainedScore;
    }

    /// <summary>
    /// Stops the older kill and bite sequences without completing them, plays the bite trigger, and
    /// resets all alphas to 1 because earlier fades left them at 0. The kill or kingslayer text
    /// rises for 1 s and, after a further wait, fades. Its fade completion clears
    /// isPlayingKillIndicatorsAnim about 2 s after the start.
    /// </summary>
    private IEnumerator KillIndicatorsAnim(int killCount, int gainedScore, bool isKilledKing)
    {

        if (killIndicatorsSequence != null)
            killIndicatorsSequence.Kill(false);

        if (biteBonusScoreSequence != null)
            biteBonusScoreSequence.Kill(false);

        if (biteComboIndicatorSequence != null)
            biteComboIndicatorSequence.Kill(false);

        isPlayingKillIndicatorsAnim = true;

        GameManager.Instance.biteAnimation.SetTrigger("playBite");

        tempColor = killText.color;
        tempColor.a = 1;
        killText.color = tempColor;

        tempColor = kingslayerText.color;
        tempColor.a = 1;
        kingslayerText.color = tempColor;

        tempColor = bonusScoreText.color;
        tempColor.a = 1;
        bonusScoreText.color = tempColor;

        killTextRectTransform.anchoredPosition = centerAnchoredPosForTop;
        kingslayerRectTransform.anchoredPosition = centerAnchoredPosForTop;

        bonusScoreRectTransform.anchoredPosition = upIndicatorAnchoredPos;
        // Starts the bonus text at size 10 so the sequence below can grow it to 130.
        bonusScoreText.fontSize = 10;
        bonusScoreText.alignment = TextAnchor.MiddleCenter;
        bonusScoreText.font = boldFont;

        crateBonusScoreGlowObject.SetActive(false);
        bonusScoreObject.SetActive(false);


        if (isKilledKing)
        {
            killTextObject.SetActive(false);
            kingslayerTextObject.SetActive(true);
            kingslayerRectTransform.DOAnchorPosY(downIndicatorAnchoredPos.y, 1);
        }
        else
        {
            // Resets the total to this kill's count, so the display starts from the kill that
            // triggered it.
            currentKillCount = killCount;
            kingslayerTextObject.SetActive(false);
            killText.text = "+" + currentKillCount + " 淘汰";
            killTextObject.SetActive(true);
            killTextRectTransform.DOAnchorPosY(downIndicatorAnchoredPos.y, 1);
        }

        yield return new WaitForSeconds(0.5f);

        if (isKilledKing)
        {
            // The fade starts 0.5 s after this point, which is 1 s into the animation, and lasts 1
            // s.
            kingslayerText.DOFade(0, 1).SetDelay(0.5f).OnComplete(() => { isPlayingKillIndicatorsAnim = false; });
        }
        else
        {
            killText.DOFade(0, 1).SetDelay(0.5f).OnComplete(() => { isPlayingKillIndicatorsAnim = false; });
        }

        // Like the kill total, the score total restarts from this kill's score.
        currentGainedScore = gainedScore;
        bonusScoreText.text = "+" + currentGainedScore;

        // The bonus score grows and fades only when the player is still alive.
        if (!GameManager.Instance.player.isDead)
        {
            killIndicatorsSequence = DOTween.Sequence().Append(DOTween.To(() => bonusScoreText.fontSize, x => bonusScoreText.fontSize = x, 130, 0.5f))
                .Append(bonusScoreText.DOFade(0, 0.5f));

            bonusScoreObject.SetActive(true);
        }
    }

    /// <summary>
    /// Skipped while a bite or bonus sequence is playing, but IndicatorsAnimStarter has already
    /// written the running total into the text. Example: a +10 bite shows "+10", and a second +10
    /// within 1.5 s changes the visible text to "+20". The sequence rises for 0.5 s, waits 0.5 s
    /// and fades for 0.5 s.
    /// </summary>
    private void BiteHumanIndicatorsAnim(int gainedScore)
    {
        if (biteBonusScoreSequence != null && biteBonusScoreSequence.IsPlaying())
        {
            return;
        }

        if (biteComboIndicatorSequence != null)
            biteComboIndicatorSequence.Kill(false);

        currentGainedScore = gainedScore;
        bonusScoreText.text = "+" + currentGainedScore;
        bonusScoreObject.SetActive(true);

        tempColor = bonusScoreText.color;
        tempColor.a = 1;
        bonusScoreText.color = tempColor;

        bonusScoreRectTransform.anchoredPosition = centerAnchoredPosForTop;

        bonusScoreText.font = normalFont;
        bonusScoreText.fontSize = 100;
        bonusScoreText.alignment = TextAnchor.UpperCenter;

        biteBonusScoreSequence = DOTween.Sequence().Append(bonusScoreRectTransform.DOAnchorPosY(downIndicatorAnchoredPos.y, 0.5f))
            .Append(bonusScoreText.DOFade(0, 0.5f).SetDelay(0.5f));
    }

    /// <summary>
    /// Same popup as a bite. It shares biteBonusScoreSequence, so bite and bonus popups block each
    /// other.
    /// </summary>
    private void BonusScoreIndicatorAnim(int gainedScore)
    {
        if (biteBonusScoreSequence != null && biteBonusScoreSequence.IsPlaying())
        {
            return;
        }

        tempColor = bonusScoreText.color;
        tempColor.a = 1;
        bonusScoreText.color = tempColor;

        bonusScoreRectTransform.anchoredPosition = centerAnchoredPosForTop;

        currentGainedScore = gainedScore;
        bonusScoreText.text = "+" + currentGainedScore;
        bonusScoreObject.SetActive(true);

        bonusScoreText.font = normalFont;
        bonusScoreText.fontSize = 100;
        bonusScoreText.alignment = TextAnchor.UpperCenter;

        biteBonusScoreSequence = DOTween.Sequence().Append(bonusScoreRectTransform.DOAnchorPosY(downIndicatorAnchoredPos.y, 0.5f))
            .Append(bonusScoreText.DOFade(0, 0.5f).SetDelay(0.5f));
    }

    /// <summary>
    /// Runs whatever the other flags say and uses its own text and glow. A new call stops the old
    /// sequence and restarts from the start point. The text and glow rise together for 0.5 s, then
    /// fade together after 0.5 s.
    /// </summary>
    public void CrateBonusScoreAnim(int gainedScore)
    {
        if (crateBonusScoreSequence != null)
            crateBonusScoreSequence.Kill(false);

        tempColor = crateBonusScoreText.color;
        tempColor.a = 1;
        crateBonusScoreText.color = tempColor;

        tempColor = crateBonusScoreGlowImage.color;
        tempColor.a = 1;
        crateBonusScoreGlowImage.color = tempColor;

        crateBonusScoreRectTransform.anchoredPosition = centerAnchoredPosForTop;
        crateBonusScoreGlowRectTransform.anchoredPosition = centerAnchoredPosForTop;

        crateBonusScoreGlowObject.SetActive(true);

        crateBonusScoreText.text = "+" + gainedScore;
        crateBonusScoreObject.SetActive(true);

        crateBonusScoreSequence = DOTween.Sequence().Append(crateBonusScoreRectTransform.DOAnchorPosY(downIndicatorAnchoredPos.y, 0.5f)).Join(crateBonusScoreGlowRectTransform.DOAnchorPosY(downIndicatorAnchoredPos.y, 0.5f))
            .Append(crateBonusScoreText.DOFade(0, 0.5f).SetDelay(0.5f)).Join(crateBonusScoreGlowImage.DOFade(0, 0.5f));
    }

    /// <summary>
    /// Sets the flag that blocks kill, bite and bonus popups. The image rises for 1 s while the
    /// text and image fade from 0.5 s to 1.5 s. The completion callback hides the image and clears
    /// the flag.
    /// </summary>
    public void PlayLevelUpAnimations()
    {
        isPlayingLevelUpAnimations = true;

        if (levelUpImageSequence != null)
            levelUpImageSequence.Kill(false);

        if (levelUpBarTween != null)
            levelUpBarTween.Kill();

        tempColor = levelText.color;
        tempColor.a = 1;
        levelText.color = tempColor;

        tempColor = levelUpImage.color;
        tempColor.a = 1;
        levelUpImage.color = tempColor;

        // The shown level is read from the player when the animation starts.
        levelText.text = GameManager.Instance.player.currentLevel.ToString();
        levelUpImage.rectTransform.anchoredPosition = centerAnchoredPosForTop;

        levelUpImage.gameObject.SetActive(true);

        levelBarContainer.localScale = Vector3.one;

        // When the rise first starts playing and the player is already dead, the whole effect is
        // cancelled: the bar scale is reset, the image hidden and the flag cleared.
        levelUpImageSequence = DOTween.Sequence().Append(levelUpImage.rectTransform.DOAnchorPosY(downIndicatorAnchoredPos.y, 1).OnStart(() =>
              {
                  if (GameManager.Instance.player.isDead)
                  {
                      if (levelUpImageSequence != null)
                          levelUpImageSequence.Kill(false);

                      if (levelUpBarTween != null)
                          levelUpBarTween.Kill();

                      levelBarContainer.localScale = Vector3.one;

                      levelUpImage.gameObject.SetActive(false);
                      isPlayingLevelUpAnimations = false;
                  }
              }))
            .Insert(0.5f, levelText.DOFade(0, 1)).Insert(0.5f, levelUpImage.DOFade(0, 1))
            .OnComplete(() =>
            {
                levelUpImage.gameObject.SetActive(false);
                isPlayingLevelUpAnimations = false;
            });

        // Pulses the level bar from 1 to 1.75 and back over 0.8 s.
        levelUpBarTween = levelBarContainer.DOScale(1.75f, 0.4f).SetLoops(2, LoopType.Yoyo);
    }

    /// <summary>
    /// Ignored while isDashGlowPlaying is set. The glow fades 0 to 1 in 0.2 s and yoyos for 10
    /// loops, which is 5 pulses over 2 s, then hides. The flag stays set after completion, so the
    /// glow cannot play again until StopDashButtonGlow is called.
    /// </summary>
    public void StartDashButtonGlow()
    {
        if (!isDashGlowPlaying)
        {
            if (dashButtonGlowTween != null)
                dashButtonGlowTween.Kill();

            tempColor = dashButtonGlowImage.color;
            tempColor.a = 0;
            dashButtonGlowImage.color = tempColor;

            dashButtonGlowImage.gameObject.SetActive(true);

            dashButtonGlowTween = dashButtonGlowImage.DOFade(1, 0.2f).SetLoops(10, LoopType.Yoyo)
                .OnComplete(() => { dashButtonGlowImage.gameObject.SetActive(false); });

            isDashGlowPlaying = true;
        }
    }

    public void StopDashButtonGlow()
    {
        // Kill does not fire OnComplete, so the image is hidden directly below.
        if (dashButtonGlowTween != null)
            dashButtonGlowTween.Kill();

        dashButtonGlowImage.gameObject.SetActive(false);
        isDashGlowPlaying = false;
    }

    /// <summary>
    /// Clones the template for each call, so overlapping icons animate on their own while the
    /// template stays hidden. Each clone rises for 0.7 s, fades over the second half and is
    /// destroyed at the end.
    /// </summary>
    public void PlayWaterIconAnimation()
    {
        Image newWaterIcon = Instantiate(waterIcon, waterIcon.transform.parent);
        newWaterIcon.rectTransform.anchoredPosition = centerAnchoredPosForTop;
        newWaterIcon.gameObject.SetActive(true);

        DOTween.Sequence()
            .Insert(0, newWaterIcon.rectTransform.DOAnchorPosY(downIndicatorAnchoredPos.y, 0.7f))
            .Insert(0.35f, newWaterIcon.DOFade(0, 0.35f))
            .OnComplete(() => { Destroy(newWaterIcon.gameObject); });
    }

    /// <summary>
    /// Slide-in time is (400 - restX) / 400 * 0.5. A rest x of 0 gives 0.5 s, and a rest x of -44
    /// gives 444/400 * 0.5 = 0.555 s. The banner then holds for 1 s and slides back linearly over
    /// comboDuration - 1 s. A restart starts from wherever the banner is, with the same slide-in
    /// time.
    /// </summary>
    public void PlayComboAnimations()
    {
        if (comboSequence != null)
            comboSequence.Kill(false);

        comboSequence = DOTween.Sequence()
            .Append(comboBanner.DOAnchorPosX(comboBannerShownX, (comboBannerShownX - comboBannerDefaultX) / comboBannerShownX * 0.5f))
            .AppendInterval(1).Append(comboBanner.DOAnchorPosX(comboBannerDefaultX, GameManager.Instance.comboDuration - 1).SetEase(Ease.Linear));

        if (comboScaleTween != null)
            comboScaleTween.Kill();

        comboBannerBack.localScale = Vector3.one;

        // Pulses the banner back from 1 to 1.2 and back over 0.4 s.
        comboScaleTween = comboBannerBack.DOScale(1.2f, 0.2f).SetLoops(2, LoopType.Yoyo);
    }

    /// <summary>
    /// Walks the transforms under the canvas that are active, logging each name with its index and
    /// each text. Three exact English label texts, trailing spaces included, are replaced with
    /// fixed replacement strings. Finally the level bar is placed at a fixed local position.
    /// </summary>
    public void GameUI()
    {
        Transform[] texts = canvas.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < texts.Length; i++)
        {
            Debug.Log("游戏中对象" + texts[i].name + i);
            if (texts[i].GetComponent<Text>() != null)
            {
                Debug.Log("文本" + texts[i].GetComponent<Text>().text);
                // The match is exact, so a label that differs even by one space is left unchanged.
                if (texts[i].GetComponent<Text>().text == "Kill: ")
                {
                    texts[i].GetComponent<Text>().text = "淘汰:";
                }
                if (texts[i].GetComponent<Text>().text == "Combo:")
                {
                    texts[i].GetComponent<Text>().text = "连击: ";
                }
                if (texts[i].GetComponent<Text>().text == "Time: ")
                {
                    texts[i].GetComponent<Text>().text = "时间: ";
                }
            }
        }
        levelBarContainer.localPosition = new Vector3(-610, 250, 0);
    }
}
