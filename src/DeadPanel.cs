/*
 * Builds the end-of-match panel: it shows the last and best scores, chooses the title by the
 * active game event, rotates social buttons and runs a free skin piece reward behind a cooldown
 * and a rewarded ad. Awake caches layout references and the notification's start position, then
 * rewrites English labels to Chinese and moves some UI elements. After the reward,
 * GainRandomNewSkinPiece draws a locked skin and one of its missing pieces, saves it, and passes
 * it to PrepareSkinNotification. SkinNotificationAnim then slides in a popup and may open the skin
 * unlock panel. Update counts down the cooldown, and Start and GainRandomNewSkinPiece both reset
 * the button to unavailable.
 */
using DalraVo.PlayerPrefsPlus;
using DalraVo.TransportLayer;
using static DalraVo.TransportLayer.TransportLayer;
using DalraVo.XUIPlus;
using DG.Tweening;
using Spine;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class DeadPanel : Panel
{
    /// <summary>
    /// Holds a snapshot of one skin for the piece popup; the piece list and bool array share index
    /// i with the notification's child images.
    /// </summary>
    public class NotificationDetails
    {
        public List<Sprite> skinPiecesSpriteList = new List<Sprite>();
        public string skinName;
        public string header;
        public Sprite unlockedSprite;
        public Sprite backgroundSprite;
        /// <summary>
        /// Each true entry marks a piece the player already has; SkinNotificationAnim counts these
        /// for the "(found/total)" text.
        /// </summary>
        public bool[] skinPieceArray;
    }

    // Public values as Inspector Panel
    public GameObject defaultPlayButton;
    public GameObject rateButton;
    public GameObject shareGameButton;
    public GameObject facebookLikeButton;
    public GameObject twitterLikeButton;
    public GameObject youtubeButton;
    public GameObject instagramButton;
    public GameObject socialLeaderboardButton;
    public GameObject crossPromotionPanel;
    public GameObject skinsButtonNewIcon;
    public GameObject matchResults;
    public GameObject matchResultsWeb;
    public GameObject deadPanelTitle;
    public GameObject christmasTitle;
    public GameObject errorPopup;
    public GameObject freeSkinPieceButtonDisabledImage;
    public Text lastKillText;
    public Text lastPlayerScoreText;
    public Text lastSurviveTimeText;
    public Text lastMaxComboText;
    public Text bestKillText;
    public Text bestPlayerScoreText;
    public Text bestSurviveTimeText;
    public Text bestMaxComboText;
    public Text lastKillTextWeb;
    public Text lastPlayerScoreTextWeb;
    public Text lastSurviveTimeTextWeb;
    public Text lastMaxComboTextWeb;
    public Text bestKillTextWeb;
    public Text bestPlayerScoreTextWeb;
    public Text bestSurviveTimeTextWeb;
    public Text bestMaxComboTextWeb;
    public Text freeSkinPieceCooldownText;
    public Text pieceCountText;
    public Text errorPopupText;
    public SkeletonGraphic skinButtonAnimation;
    public SkeletonGraphic freeSkinPieceSkeletonGraphic;
    public Button freeSkinPieceButton;
    public RectTransform skinPieceNotification;
    public Image skinNotificationImage;
    public Image notificationBackgroundImage;
    public Image errorPopupBackground;
    public Image errorPopupIcon;
    public Sprite normalNotificationBackground;
    public Sprite christmasNotificationBackground;

    /// <summary>
    /// Holds the child Images of skinNotificationImage in sibling order, so entry i overlays piece
    /// i of the current skin.
    /// </summary>
    private List<Image> skinNotificationPiecesList = new List<Image>();
    /// <summary>
    /// Created on first use and cleared on later calls, so the same list is reused.
    /// </summary>
    private List<int> lockedSocialIds;
    /// <summary>
    /// Social platform ids as used by ShowSocialButtonWithId; facebookId keeps the int default of
    /// 0.
    /// </summary>
    private int facebookId;
    private int twitterId = 1;
    private int youtubeId = 2;
    private int instagramId = 3;
    private int totalSocialCount = 4;
    /// <summary>
    /// Set only through SetFreeSkinPieceButton; while true, Update stops checking the cooldown.
    /// </summary>
    private bool isAvaliableFreeSkinPiece;
    private TimeSpan timeDifference;
    private GridLayoutGroup skinPieceGridLayout;
    private RectTransform skinNotificationImageRectTransform;
    /// <summary>
    /// The error popup fades in over 0.3 s, stays 2 s, then fades out over 0.3 s.
    /// </summary>
    private float errorPopupFadeTime = 0.3f;
    private float errorPopupWaitTime = 2f;
    /// <summary>
    /// The piece notification slides in over 0.5 s, waits 3 s, then slides back over 0.5 s.
    /// </summary>
    private float popupSlideTime = 0.5f;
    private float popupWaitTime = 3f;
    private float skinPieceNotificationFirstAnchoredPosX;
    private WaitForSeconds freeSkinPieceButtonInitialWFS;
    private WaitForSeconds freeSkinPieceButtonWaitWFS;
    private Color tempColor;
    private Sequence errorPopupSequence;
    /// <summary>
    /// Point at either the event or the normal gacha pool; GainRandomNewSkinPiece chooses which one
    /// on each call.
    /// </summary>
    private float[] tempGatchaSkinRarityArray;
    private List<SkinController> tempGatchaSkinsList;
    private NotificationDetails tempNotificationDetails;
    private int totalSkinPieceCount;
    private int foundSkinPieceCount;
    private RectTransform skinPiecePopupImageRectTransform;

    private void Awake()
    {
        deadPanelTitle.SetActive(false);
        christmasTitle.SetActive(false);

        if (GameManager.Instance.activeGameEvent == GameManager.GameEvent.Christmas)
        {
            christmasTitle.SetActive(true);
        }
        else if (GameManager.Instance.activeGameEvent == GameManager.GameEvent.None)
        {
            deadPanelTitle.SetActive(true);
        }

        // PlayerPrefs.GetInt returns 0 for a missing key, so the new-icon badge shows until the
        // preference is set to something else.
        if (PlayerPrefs.GetInt(GameManager.Instance.skinsNewIconPrefId) == 0)
        {
            skinsButtonNewIcon.SetActive(true);
        }
        else

        {
            skinsButtonNewIcon.SetActive(false);
        }

        // Saved so the notification's slide-out tween can return it to where the layout placed it.
        skinPieceNotificationFirstAnchoredPosX = skinPieceNotification.anchoredPosition.x;
        skinPieceGridLayout = skinNotificationImage.GetComponent<GridLayoutGroup>();
        skinNotificationImageRectTransform = skinNotificationImage.GetComponent<RectTransform>();
        // Caching the WaitForSeconds objects avoids a new allocation on each pass of the popOut
        // loop.
        freeSkinPieceButtonInitialWFS = new WaitForSeconds(0.5f);
        freeSkinPieceButtonWaitWFS = new WaitForSeconds(2.5f);

        // The child order must match the skin's piece order, because SkinNotificationAnim indexes
        // both lists with the same i.
        for (int i = 0; i < skinNotificationImage.transform.childCount; i++)
        {
            skinNotificationPiecesList.Add(skinNotificationImage.transform.GetChild(i).GetComponent<Image>());
        }
		
		
		// Both run once per panel instance: label text is replaced before anything else touches
		// it, then fixed positions are applied.
		scoreUI();
       TransformUIPosition();
       
    }
	
	
    private void OnEnable()
    {
        freeSkinPieceButton.gameObject.SetActive(false);
        errorPopup.SetActive(false);

        if (freeSkinPieceButton.gameObject.activeSelf)
        {
            StartCoroutine(FreeSkinPieceButtonCoroutine());
        }
    }

    private void OnDisable()
    {
        // Leaves the free piece skeleton in its setup pose with no queued animation while the
        // panel is hidden.
        if (freeSkinPieceButton.gameObject.activeSelf)
        {
            freeSkinPieceSkeletonGraphic.AnimationState.ClearTracks();
            freeSkinPieceSkeletonGraphic.Skeleton.SetToSetupPose();
        }
    }

    private void Start()
    {
        // Starts unavailable; Update enables the button once the saved cooldown has passed.
        SetFreeSkinPieceButton(false);
    }

    private void Update()
    {
        if (!isAvaliableFreeSkinPiece)
        {
            if (freeSkinPieceButton.gameObject.activeSelf)
            {
                // Available when no claim time was ever saved, or when last claim plus cooldown
                // hours is now or earlier.
                if (String.IsNullOrEmpty(SaveManager.Instance.state.freeSkinPieceLastTime) || DateTime.Compare(SaveManager.Instance.GetFreeSkinPieceLastTime().AddHours(GameManager.Instance.freeSkinPieceCooldown), DateTime.Now) <= 0)
                {
                    SetFreeSkinPieceButton(true);
                }
                else
                {
                    timeDifference = SaveManager.Instance.GetFreeSkinPieceLastTime().AddHours(GameManager.Instance.freeSkinPieceCooldown) - DateTime.Now;
                    // Formats the remaining span as a time of day, e.g. 1 h 5 min 30 s gives
                    // "01:05:30"; a span of 24 h or more wraps, since only the hour of the day is
                    // printed.
                    freeSkinPieceCooldownText.text = new DateTime(timeDifference.Ticks).ToString("HH:mm:ss");
                }
            }
        }
    }

    private IEnumerator FreeSkinPieceButtonCoroutine()
    {
        yield return freeSkinPieceButtonInitialWFS;

        // Replays the non-looping "popOut" animation every 2.5 s, after the first 0.5 s wait,
        // until the coroutine is stopped.
        while (true)
        {
            freeSkinPieceSkeletonGraphic.AnimationState.SetAnimation(0, "popOut", false);
            yield return freeSkinPieceButtonWaitWFS;
        }
    }

    private bool CanShowFreeSkinPieceButton()
    {
        // Returns true as soon as any gacha skin is locked; an empty list returns false.
        for (int i = 0; i < GameManager.Instance.gatchaSkinsList.Count; i++)
        {
            if (GameManager.Instance.gatchaSkinsList[i].isLocked == true)
            {
                return true;
            }
        }

        return false;
    }

    public void CheckSocialButtons()
    {
        // Uses the saved next id; ids outside 0–3 fall through to the Facebook branch.
        ShowSocialButtonWithId(SaveManager.Instance.state.socialButtonNextId);
    }

    public void ShowRandomLockedSocialButton()
    {
        if (lockedSocialIds == null)
        {
            lockedSocialIds = new List<int>(totalSocialCount);
        }
        else
        {
            lockedSocialIds.Clear();
        }

        // Collects the platforms the save data marks as not yet followed, in the order YouTube,
        // Instagram, Facebook, Twitter.
        if (!SaveManager.Instance.state.youtubeSubscribed)
        {
            lockedSocialIds.Add(youtubeId);
        }

        if (!SaveManager.Instance.state.instagramFollowed)
        {
            lockedSocialIds.Add(instagramId);
        }

        if (!SaveManager.Instance.state.facebookLiked)
        {
            lockedSocialIds.Add(facebookId);
        }       
        if (!SaveManager.Instance.state.twitterFollowed)
        {
            lockedSocialIds.Add(twitterId);
        }
        if (lockedSocialIds.Count > 0)
        {
            // Random.Range with int bounds excludes the upper bound, so each collected id has an
            // equal chance.
            ShowSocialButtonWithId(lockedSocialIds[UnityEngine.Random.Range(0, lockedSocialIds.Count)]);
        }
        else
        {
            // With every platform followed, any of the four is picked instead.
            ShowRandomSocialButton();
        }
    }

    public void ShowRandomSocialButton()
    {
        ShowSocialButtonWithId(UnityEngine.Random.Range(0, totalSocialCount));
    }

    public void ShowSocialButtonWithId(int id)
    {
        // Any id that matches none of the four falls back to the Facebook button.
        if (id == facebookId)
        {
            SwitchToFacebookButton();
        }
        else if (id == twitterId)
        {
            SwitchToTwitterButton();
        }
        else if (id == youtubeId)
        {
            SwitchToYoutubeButton();
        }
        else if (id == instagramId)
        {
            SwitchToInstagramButton();
        }
        else
        {
            SwitchToFacebookButton();
        }
    }

    public void EnableDefaultPlayButton()
    {
        defaultPlayButton.SetActive(true);
    }

    public void EnableRateButton()
    {
        rateButton.SetActive(false);
    }

    public void DisableRateButton()
    {
        rateButton.SetActive(false);
    }

    public void EnableShareButton()
    {
        shareGameButton.SetActive(false);
    }

    public void DisableShareButton()
    {
        shareGameButton.SetActive(false);
    }

    public void SwitchToFacebookButton()
    {
        facebookLikeButton.SetActive(false);
        twitterLikeButton.SetActive(false);
        youtubeButton.SetActive(false);
        instagramButton.SetActive(false);
    }

    public void SwitchToTwitterButton()
    {
        facebookLikeButton.SetActive(false);
        twitterLikeButton.SetActive(false);
        youtubeButton.SetActive(false);
        instagramButton.SetActive(false);
    }

    public void SwitchToYoutubeButton()
    {
        facebookLikeButton.SetActive(false);
        twitterLikeButton.SetActive(false);
        youtubeButton.SetActive(false);
        instagramButton.SetActive(false);
    }

    public void SwitchToInstagramButton()
    {
        facebookLikeButton.SetActive(false);
        twitterLikeButton.SetActive(false);
        youtubeButton.SetActive(false);
        instagramButton.SetActive(false);
    }

    public void SetForNonMobile()
    {
        matchResults.SetActive(false);
        matchResultsWeb.SetActive(true);
        facebookLikeButton.SetActive(false);
        twitterLikeButton.SetActive(false);
        youtubeButton.SetActive(false);
        crossPromotionPanel.SetActive(false);

        deadPanelTitle.SetActive(false);
        DisableRateButton();
        DisableShareButton();

        // Points the score fields at the web labels, so WriteLastScores and WriteBestScores must
        // run after this to fill the web layout.
        lastKillText = lastKillTextWeb;
        lastPlayerScoreText = lastPlayerScoreTextWeb;
        lastSurviveTimeText = lastSurviveTimeTextWeb;
        lastMaxComboText = lastMaxComboTextWeb;
        bestKillText = bestKillTextWeb;
        bestPlayerScoreText = bestPlayerScoreTextWeb;
        bestSurviveTimeText = bestSurviveTimeTextWeb;
        bestMaxComboText = bestMaxComboTextWeb;
    }

    public void SetNewIconOnSkinsButton()
    {
        skinsButtonNewIcon.SetActive(false);
    }

    public void WriteLastScores()
    {
        // Concatenating with "" turns each number into text; survive time gets an "s" suffix and
        // combo an "x" prefix, e.g. 7 becomes "x7".
        lastKillText.text = "" + SaveManager.Instance.state.lastKill;
        lastPlayerScoreText.text = "" + SaveManager.Instance.state.lastScore;
        lastSurviveTimeText.text = "" + SaveManager.Instance.state.lastSurviveTime + "s";
        lastMaxComboText.text = "x" + SaveManager.Instance.state.lastMaxCombo;
    }

    public void WriteBestScores()
    {
        bestKillText.text = "" + SaveManager.Instance.state.bestKill;
        bestPlayerScoreText.text = "" + SaveManager.Instance.state.bestScore;
        bestSurviveTimeText.text = "" + SaveManager.Instance.state.bestSurviveTime + "s";
        bestMaxComboText.text = "x" + SaveManager.Instance.state.bestMaxCombo;
    }

    public IEnumerator SetSkinButtonAnimation()
    {
        // The SkeletonGraphic may not have built its Skeleton yet, so this waits frame by frame
        // until it exists.
        yield return new WaitWhile(() => skinButtonAnimation.Skeleton == null);

        // When the equipped name is one of the default skins, the skin shown comes from
        // defaultSkinId rather than from the name itself.
        if (GameManager.Instance.defaultSkinNameList.Contains(SaveManager.Instance.state.equippedSkinName))
        {
            skinButtonAnimation.Skeleton.SetSkin(GameManager.Instance.defaultSkinNameList[SaveManager.Instance.state.defaultSkinId]);
        }
        else
        {
            skinButtonAnimation.Skeleton.SetSkin(SaveManager.Instance.state.equippedSkinName);
        }

        // Resetting to the setup pose after SetSkin makes the new skin's attachments appear before
        // the idle loop starts.
        skinButtonAnimation.Skeleton.SetToSetupPose();
        skinButtonAnimation.AnimationState.SetAnimation(0, "idle", true);
    }

    private void ShowErrorPopup(string text)
    {
        // Killing the running sequence lets a new error restart the fade at once, whether the old
        // one was fading in, waiting or fading out.
        if (errorPopupSequence != null)
        {
            errorPopupSequence.Kill();
        }

        errorPopupText.text = text;

        // Color is a struct, so each alpha change is made on a copy and written back, starting all
        // three graphics fully transparent.
        tempColor = errorPopupBackground.color;
        tempColor.a = 0;
        errorPopupBackground.color = tempColor;

        tempColor = errorPopupIcon.color;
        tempColor.a = 0;
        errorPopupIcon.color = tempColor;

        tempColor = errorPopupText.color;
        tempColor.a = 0;
        errorPopupText.color = tempColor;

        errorPopup.SetActive(true);

        errorPopupSequence = DOTween.Sequence().Append(errorPopupBackground.DOFade(1, errorPopupFadeTime)).Join(errorPopupIcon.DOFade(1, errorPopupFadeTime)).Join(errorPopupText.DOFade(1, errorPopupFadeTime)).OnComplete(() =>
        {
            // The fade-out sequence replaces the field, so a later Kill also stops this phase;
            // SetDelay holds the popup fully visible for errorPopupWaitTime first.
            errorPopupSequence = DOTween.Sequence().Append(errorPopupBackground.DOFade(0, errorPopupFadeTime)).Join(errorPopupIcon.DOFade(0, errorPopupFadeTime)).Join(errorPopupText.DOFade(0, errorPopupFadeTime)).SetDelay(errorPopupWaitTime).OnComplete(() =>
            {
                errorPopup.SetActive(false);
            });
        });
    }

    public void WatchFreeSkinPieceAd()
    {
        if (!GameManager.Instance.hasInternetConnection)
        {
            ShowErrorPopup("No Internet Connection!");
            return;
        }

        // Checks only the first configured rewarded ad unit before showing the ad.
        if (AdManager.HasRewardedVideo(MoPubAdManagerConfig.RewardedAdUnits[0].id))
        {
            // Shows the LockUI panel and schedules a return to the previous panel after 2 s, then
            // starts the ad under the "freeSkinPiece" placement.
            UIManager.Instance.ShowPanel(Panel.Type.LockUI);
            UIManager.Instance.ReturnToPreviousPanelWithDelay(2f);
            GameManager.Instance.ShowIncentivizedAd("freeSkinPiece");
        }
        else
        {
            ShowErrorPopup("Failed to Load!");
            // No Ads
        }
    }

    private void SetFreeSkinPieceButton(bool isAvaliable)
    {
        // Both branches keep the disabled image hidden; only interactability and the skeleton's
        // rendering change.
        if (isAvaliable)
        {
            isAvaliableFreeSkinPiece = true;
            freeSkinPieceButton.interactable = true;
            freeSkinPieceButtonDisabledImage.SetActive(false);
            freeSkinPieceSkeletonGraphic.enabled = true;
        }
        else
        {
            isAvaliableFreeSkinPiece = false;
            freeSkinPieceButton.interactable = false;
            freeSkinPieceButtonDisabledImage.SetActive(false);
            freeSkinPieceSkeletonGraphic.enabled = false;
        }
    }

    public void GainRandomNewSkinPiece()
    {
        // The Christmas event draws from the full gacha list and rarities; any other event uses
        // the normal pool.
        if (GameManager.Instance.activeGameEvent == GameManager.GameEvent.Christmas)
        {
            tempGatchaSkinRarityArray = GameManager.Instance.gatchaSkinRarityArray;
            tempGatchaSkinsList = GameManager.Instance.gatchaSkinsList;
        }
        else
        {
            tempGatchaSkinRarityArray = GameManager.Instance.normalGatchaSkinRarityArray;
            tempGatchaSkinsList = GameManager.Instance.normalGatchaSkinsList;
        }

        int gatchaSkinIndex = GameManager.Instance.ChooseRandomGatchaSkinIndex(tempGatchaSkinRarityArray);
        int whileCount = 0;

        // Redraws until a locked skin comes up. When the check runs with whileCount at 201 (after
        // 202 draws), a linear scan keeps the highest locked index instead; if none is locked, the
        // last draw stays.
        while (tempGatchaSkinsList[gatchaSkinIndex].isLocked != true)
        {
            if (whileCount > 200)
            {
                for (int i = 0; i < tempGatchaSkinsList.Count; i++)
                {
                    if (tempGatchaSkinsList[i].isLocked == true)
                    {
                        gatchaSkinIndex = i;
                    }
                }

                break;
            }
            else
            {
                whileCount++;
                gatchaSkinIndex = GameManager.Instance.ChooseRandomGatchaSkinIndex(tempGatchaSkinRarityArray);
            }
        }

        int foundPieceIndex = GameManager.Instance.ChooseRandomGatchaSkinPieceIndex(tempGatchaSkinsList[gatchaSkinIndex].gatchaSkinPieceRarityValueArray);
        whileCount = 0;

        // Same retry pattern for pieces: it redraws while the piece is already found, then falls
        // back to the highest index still missing.
        while (tempGatchaSkinsList[gatchaSkinIndex].gatchaSkinPieceArray[foundPieceIndex] == true)
        {
            if (whileCount > 200)
            {
                for (int i = 0; i < tempGatchaSkinsList[gatchaSkinIndex].gatchaSkinPieceArray.Length; i++)
                {
                    if (tempGatchaSkinsList[gatchaSkinIndex].gatchaSkinPieceArray[i] == false)
                    {
                        foundPieceIndex = i;
                    }
                }

                break;
            }
            else
            {
                whileCount++;
                foundPieceIndex = GameManager.Instance.ChooseRandomGatchaSkinPieceIndex(tempGatchaSkinsList[gatchaSkinIndex].gatchaSkinPieceRarityValueArray);
            }
        }

		
		AnalyticUtility.SendEvent ("GD_FreeSkinPiece_New", AnalyticPlatform.Facebook, AnalyticPlatform.Firebase, AnalyticPlatform.GameAnalytics);
		
        // The piece is saved before the notification reads the skin's piece data, and the cooldown
        // is recorded before the button is turned off.
        SaveManager.Instance.AddGotchaPieceToSkinStatus(tempGatchaSkinsList[gatchaSkinIndex].skinName, foundPieceIndex);
        PrepareSkinNotification(tempGatchaSkinsList[gatchaSkinIndex], foundPieceIndex);
        SaveManager.Instance.WatchedFreeSkinPieceAd();
        SetFreeSkinPieceButton(false);
    }

    private void PrepareSkinNotification(SkinController skinController, int foundPieceIndex)
    {
        tempNotificationDetails = new NotificationDetails();
        tempNotificationDetails.skinName = skinController.skinName;
        tempNotificationDetails.header = skinController.header;
        tempNotificationDetails.unlockedSprite = skinController.backgroundWithBody; ;
        tempNotificationDetails.skinPiecesSpriteList = skinController.gatchaSkinPieceSpriteList;
        tempNotificationDetails.skinPieceArray = skinController.gatchaSkinPieceArray;

        if (GameManager.Instance.activeGameEvent == GameManager.GameEvent.Christmas && skinController.isChristmasEventSkin)
        {
            tempNotificationDetails.backgroundSprite = christmasNotificationBackground;
        }
        else
        {
            tempNotificationDetails.backgroundSprite = normalNotificationBackground;
        }

        // The details stay in tempNotificationDetails either way; the popup only plays while the
        // dead panel is the current one.
        if (UIManager.Instance.GetCurrentPanelType() == Panel.Type.Dead)
        {
            SkinNotificationAnim();
        }
    }

    private void SkinNotificationAnim()
    {
        totalSkinPieceCount = tempNotificationDetails.skinPieceArray.Length;
        foundSkinPieceCount = 0;

        for (int i = 0; i < tempNotificationDetails.skinPieceArray.Length; i++)
        {
            if (tempNotificationDetails.skinPieceArray[i])
            {
                foundSkinPieceCount++;
            }
        }

        // Lays pieces out in two columns: width/2 by height/(total/2), with integer division on
        // the count, e.g. 6 pieces on a 400×300 image gives 200×100 cells in three rows.
        skinPieceGridLayout.cellSize = new Vector2(skinNotificationImageRectTransform.sizeDelta.x / 2, skinNotificationImageRectTransform.sizeDelta.y / (totalSkinPieceCount / 2));

        // Found pieces are hidden and missing ones show their sprite over the unlocked artwork;
        // child images beyond the skin's piece count are hidden.
        for (int i = 0; i < skinNotificationPiecesList.Count; i++)
        {
            if (i < tempNotificationDetails.skinPieceArray.Length)
            {
                if (!tempNotificationDetails.skinPieceArray[i])
                {
                    skinNotificationPiecesList[i].sprite = tempNotificationDetails.skinPiecesSpriteList[i];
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

        notificationBackgroundImage.sprite = tempNotificationDetails.backgroundSprite;
        pieceCountText.text = tempNotificationDetails.header + "\n(" + foundSkinPieceCount + "/" + totalSkinPieceCount + ")";
        skinNotificationImage.sprite = tempNotificationDetails.unlockedSprite;
        // The whole sequence starts after 0.5 s: slide in to x = 0, then wait popupWaitTime and
        // slide back to the saved x. That is about 4.5 s before the completion callback.
        DOTween.Sequence().Append(skinPieceNotification.DOAnchorPosX(0, popupSlideTime)).SetDelay(0.5f).Append(skinPieceNotification.DOAnchorPosX(skinPieceNotificationFirstAnchoredPosX, popupSlideTime).SetDelay(popupWaitTime)).OnComplete(() =>
        {
            GameManager.Instance.CheckUnlockedSkin();

            // Opens the unlock panel only if CheckUnlockedSkin left entries in unlockedSkinList.
            if (GameManager.Instance.unlockedSkinList.Count > 0)
            {
                UIManager.Instance.ShowPanel(Panel.Type.SkinUnlock);
            }
        });
    }
	
	public void scoreUI()
	{
		IAPHandler.Instance.AllGGTimeChaPin();

		// Climbs four parents from the best combo label and collects every active Transform below
		// it, so the score area's labels are reached without Inspector references.
		Transform[] components = bestMaxComboText.transform.parent.parent.parent.parent.GetComponentsInChildren<Transform>();
		for (int i = 0; i < components.Length; i++)
        {
			Debug.Log("得分文本"+components[i].name+i);
			if (components[i].GetComponent<Text>() != null)
			{
				Debug.Log("文本" + components[i].GetComponent<Text>().text);
				// Each match is on the exact English text, and only those labels are replaced with
				// Chinese ones; other text is left as it is.
				if (components[i].GetComponent<Text>().text == "MATCH RESULTS")
				{
					components[i].GetComponent<Text>().text = "比赛结果";
				}
				if (components[i].GetComponent<Text>().text == "KILLS:")
				{
					components[i].GetComponent<Text>().text = "淘汰:";
				}
				if (components[i].GetComponent<Text>().text == "SCORE:")
				{
					components[i].GetComponent<Text>().text = "得分:";
				}
				if (components[i].GetComponent<Text>().text == "GAME TIME:")
				{
					components[i].GetComponent<Text>().text = "游戏时间:";
				}
				if (components[i].GetComponent<Text>().text == "MAX COMBO:")
				{
					components[i].GetComponent<Text>().text = "最大连击:";
				}
				if (components[i].GetComponent<Text>().text == "BEST")
				{
					components[i].GetComponent<Text>().text = "最好记录";
				}
				if (components[i].GetComponent<Text>().text == "Enter a nickname...")
				{
					components[i].GetComponent<Text>().text = "输入您的昵称...";
				}
			}
        }	
		
		
		// Applies the same placeholder replacement to the texts under the play button.
		Transform[] playButtonTransforms = defaultPlayButton.transform.GetComponentsInChildren<Transform>();
		for (int h = 0; h < playButtonTransforms.Length; h++)
        {
			Debug.Log("开始按钮1"+playButtonTransforms[h].name+h);
			if (playButtonTransforms[h].GetComponent<Text>() != null)
			{
				Debug.Log("文本" + playButtonTransforms[h].GetComponent<Text>().text);
				if (playButtonTransforms[h].GetComponent<Text>().text == "Enter a nickname...")
				{
					playButtonTransforms[h].GetComponent<Text>().text = "输入您的昵称...";
				}
			}
        }	
	}
	
	private void TransformUIPosition()
	{
		
		// GameObject.Find searches only active objects in loaded scenes by name; when none is
		// found, the input field is left alone.
		GameObject middlePart = GameObject.Find("MiddlePart");
		if (middlePart != null)
        {
            middlePart.transform.FindChild("NameInputField").gameObject.SetActive(false);
        }
		
		Debug.Log("dev------移动ui");
		// Fixed local positions override the prefab layout for the title, the play button and the
		// skins button (the new icon's parent).
		deadPanelTitle.transform.localPosition = new Vector3(0, 250, 0);;
		defaultPlayButton.transform.localPosition = new Vector3(-315, -132, 0);;
		skinsButtonNewIcon.transform.parent.localPosition = new Vector3(236, -255, 0);;
		Debug.Log("dev------ui移动结束");
	}
}
