/*
 * Runs the skin selection screen. It drives a horizontally tweened slider whose scroll direction
 * toggles the normal and pro tab buttons. It also gates ad-unlockable skins behind a watch count
 * and an hours-long cooldown. The watch count, last watch time and first-visit slide flag are kept
 * in PlayerPrefs under keys built from the skin name. GetSkinAdPanel opens the ad panel and stores
 * the skin in GameManager.tempAdSkin. Update and OnSkinAdWatched both read that skin, so
 * GetSkinAdPanel must run before either relies on it. Awake swaps known English captions for
 * Chinese text.
 */
using System;
using DalraVo.TransportLayer;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class SkinsPanel : Panel
{
    public GameObject skinsScrollView;
    public GameObject skinsNextButton;
    public GameObject skinsPrevButton;
    public GameObject skinsExitButton;
    public GameObject trySkinPanel;
    public GameObject skinAdWaitingPanel;
    public GameObject skinAdReadyPanel;
    public GameObject watchSkinAdPanel;

    public GameObject skinsUIComponents;

    public GameObject skinsButtonNewIcon;

    public GameObject skinsTitle;

    public RectTransform skinsSlider;
    public RectTransform canvas;
    public Sprite normalButtonSprite;
    public Sprite pressedButtonSprite;
    public Image normalSkinsButtonImage;
    public Image proSkinsButtonImage;
    public Text skinAdCooldownText;
    public Text skinAdWatchProgressText;
    public Text skinAdWaitDescriptionText;
    public Text skinAdWatchCountText;
    public SkeletonGraphic skinAdPanelCharacterAnimation;
    /// <summary>
    /// Slider x position that divides the normal and pro sections. Update compares against it, and
    /// SlideToProSkins tweens to it.
    /// </summary>
    [HideInInspector]
    public float proSkinsAnchoredPosX = 0;

    /// <summary>
    /// tempAdDateTime and tempAdAddedTime hold the last ad watch time and the cooldown in hours.
    /// GetSkinAdPanel sets them so Update can keep counting down every frame.
    /// </summary>
    DateTime skinAdDateValue, skinAdCheckDateValue, tempAdDateTime, tempAdCheckDateTime;
    TimeSpan skinAdTimeDifference, skinAdCheckTimeDifference;

    long tempSkinAdTimeLong, tempSkinAdCheckTimeLong;

    /// <summary>
    /// The previous frame's slider x, used to tell which way the slider moved.
    /// </summary>
    float lastSliderAnchoredPosX = 0;

    int tempAdAddedTime;

    /// <summary>
    /// Raised by CloseTrySkinPanel.
    /// </summary>
    public Action OnClosed;

    private void OnEnable()
    {
        // An unset key reads as 0. Until OnClosedSkinsPanel_Handler stores 1, every opening
        // animates the slider to a fixed offset after a 0.2 s delay. Afterwards the slider snaps
        // to the origin instead.
        if (PlayerPrefs.GetInt("SlideToPosition" + GameManager.Instance.skinsNewIconPrefId + "Update") == 0)
        {
            skinsSlider.DOAnchorPosX(-2656.237f, 1.0f).SetDelay(0.2f);
        }
        else
        {
            skinsSlider.localPosition = Vector3.zero;
        }
    }

    private void Start()
    {
        // Subscribes to the OnClosed action of the skins panel held by UIManager. That action
        // fires when the try-skin panel is closed.
        UIManager.Instance.skinsPanel.OnClosed += OnClosedSkinsPanel_Handler;
    }

    private void OnClosedSkinsPanel_Handler()
    {
        // Marks the slide as shown, so later openings no longer animate to the offset.
        if (PlayerPrefs.GetInt("SlideToPosition" + GameManager.Instance.skinsNewIconPrefId + "Update") == 0)
        {
            PlayerPrefs.SetInt("SlideToPosition" + GameManager.Instance.skinsNewIconPrefId + "Update", 1);
        }
    }

    private void Update()
    {
        // Tabs switch only while the slider is moving. For example, with last x = -100, current x
        // = -50 and the pro position at -2000, the slider moved right and lies past the pro
        // boundary, so Normal is shown pressed. A stationary slider keeps the current highlight.
        if (lastSliderAnchoredPosX < skinsSlider.anchoredPosition.x && skinsSlider.anchoredPosition.x > proSkinsAnchoredPosX)
        {
            normalSkinsButtonImage.sprite = pressedButtonSprite;
            proSkinsButtonImage.sprite = normalButtonSprite;
        }
        else if (lastSliderAnchoredPosX > skinsSlider.anchoredPosition.x && skinsSlider.anchoredPosition.x < proSkinsAnchoredPosX)
        {
            normalSkinsButtonImage.sprite = normalButtonSprite;
            proSkinsButtonImage.sprite = pressedButtonSprite;
        }
        lastSliderAnchoredPosX = skinsSlider.anchoredPosition.x;

        if (skinAdCooldownText != null && skinAdCooldownText.gameObject.activeInHierarchy)
        {
            // The remaining time is printed as a DateTime built from the span's ticks. A span of 1
            // h 2 m 3 s shows "01:02:03". Only the time-of-day part is shown, so 25 hours would
            // read "01:00:00".
            if (DateTime.Compare(tempAdDateTime.AddHours(tempAdAddedTime), DateTime.Now) > 0)
            {
                skinAdTimeDifference = tempAdDateTime.AddHours(tempAdAddedTime) - DateTime.Now;
                skinAdCooldownText.text = new DateTime(skinAdTimeDifference.Ticks).ToString("HH:mm:ss");
            }
            else
            {
                // Once the cooldown has passed, the panel is rebuilt for the stored skin so it can
                // switch to the ready or no-video state.
                GetSkinAdPanel(GameManager.Instance.tempAdSkin.skinName, GameManager.Instance.tempAdSkin.adWatchCount, GameManager.Instance.tempAdSkin);
            }
        }
    }

    public void SetForNonMobile()
    {
        skinsNextButton.SetActive(true);
        skinsPrevButton.SetActive(true);
    }

    public void ResetSlider()
    {
        // A zero-duration tween jumps straight to the origin and puts the Normal tab back in
        // front.
        skinsSlider.DOAnchorPosX(0, 0f);
        normalSkinsButtonImage.sprite = pressedButtonSprite;
        proSkinsButtonImage.sprite = normalButtonSprite;
    }

    public void SetSliderForNewSkins()
    {
        ResetSlider();
    }

    public void SlideToNormalSkins()
    {
        skinsSlider.DOAnchorPosX(0, 0.5f);
    }

    public void SlideToProSkins()
    {
        skinsSlider.DOAnchorPosX(proSkinsAnchoredPosX, 0.5f);
    }

    public void SlideToAnchoredPosX(float anchoredPosX)
    {
        skinsSlider.DOAnchorPosX(anchoredPosX, 1.0f);
    }

    public void GetSkinAdPanel(string skinName, int watchCount, SkinController selectedSkin)
    {
        AnalyticUtility.SendEvent("UI_Button_SkinScreen_WatchAd" + selectedSkin.adWatchCount);
        AnalyticUtility.LogUI_ButtonEvent("SkinScreen", "WatchAd" + selectedSkin.adWatchCount);
        StartCoroutine(SetSkinAdPanel(selectedSkin.skinName));
        // Shows progress as watched over required, e.g. "(1/3)". An unset count reads as 0.
        skinAdWatchCountText.text = "(" + PlayerPrefs.GetInt("AdWatchCount" + skinName) + "/" + watchCount + ")";

        if (PlayerPrefs.GetString(skinName + "AdTime") != string.Empty)
        {
            // The stored string is a DateTime.ToBinary value written by OnSkinAdWatched. It is
            // parsed back to the time of the last watch.
            tempSkinAdTimeLong = Convert.ToInt64(PlayerPrefs.GetString(skinName + "AdTime"));
            skinAdDateValue = DateTime.FromBinary(tempSkinAdTimeLong);
            tempAdDateTime = skinAdDateValue;
            tempAdAddedTime = selectedSkin.adWatchCooldown;
            if (DateTime.Compare(tempAdDateTime.AddHours(selectedSkin.adWatchCooldown), DateTime.Now) > 0)
            {
                skinAdTimeDifference = tempAdDateTime.AddHours(selectedSkin.adWatchCooldown) - DateTime.Now;
                skinAdCooldownText.text = new DateTime(skinAdTimeDifference.Ticks).ToString("HH:mm:ss");
            }
        }
        // There are three outcomes. With no stored time, or an elapsed cooldown, the panel shows
        // either the ready state or the no-video message, depending on whether a rewarded video is
        // loaded. Otherwise the countdown is shown. For example, a watch at 10:00 with a 4 h
        // cooldown, checked at 12:30, shows "01:30:00". The empty check comes first, so a
        // tempAdDateTime left over from another skin is not used.
        if (PlayerPrefs.GetString(skinName + "AdTime") == string.Empty || DateTime.Compare(tempAdDateTime.AddHours(selectedSkin.adWatchCooldown), DateTime.Now) <= 0)
        {
            if (TransportLayer.AdManager.HasRewardedVideo(TransportLayer.MoPubAdManagerConfig.RewardedAdUnits[0].id))
            {
                skinAdWaitingPanel.SetActive(false);
                skinAdReadyPanel.SetActive(true);
                AnalyticUtility.SendEvent("UI_Popup_UnlockedSkinWithAdScreen_WatchAd" + selectedSkin.adWatchCount + "_AdsAvaliable");
                AnalyticUtility.LogUI_PopupEvent("UnlockedSkinWithAdScreenWatchAd" + selectedSkin.adWatchCount, "AdsAvaliable");
            }
            else
            {
                skinAdWaitingPanel.SetActive(true);
                skinAdReadyPanel.SetActive(false);
                skinAdCooldownText.gameObject.SetActive(false);
                skinAdWaitDescriptionText.text = "There is no video :(\nCheck back soon!";
                AnalyticUtility.SendEvent("UI_Popup_UnlockedSkinWithAdScreen_WatchAd" + selectedSkin.adWatchCount + "_NoAds");
                AnalyticUtility.LogUI_PopupEvent("UnlockedSkinWithAdScreenWatchAd" + selectedSkin.adWatchCount, "NoAds");
            }
        }
        else
        {
            skinAdWaitingPanel.SetActive(true);
            skinAdReadyPanel.SetActive(false);
            skinAdCooldownText.gameObject.SetActive(true);
            skinAdWaitDescriptionText.text = "New video is coming in:";
            AnalyticUtility.SendEvent("UI_Popup_UnlockedSkinWithAdScreen_WatchAd" + selectedSkin.adWatchCount + "_Timer");
            AnalyticUtility.LogUI_PopupEvent("UnlockedSkinWithAdScreenWatchAd" + selectedSkin.adWatchCount, "Timer");
        }

        // Hides the skin list and its controls while the ad panel is open, so only the ad panel
        // can be used. CloseSkinAdPanel reverses this.
        skinsExitButton.SetActive(false);
        watchSkinAdPanel.SetActive(true);

        // Disable Skins UI components
        skinsTitle.SetActive(false);
        skinsScrollView.SetActive(false);
        skinsUIComponents.SetActive(false);

        // Update and OnSkinAdWatched read this skin.
        GameManager.Instance.tempAdSkin = selectedSkin;

    }

    private System.Collections.IEnumerator SetSkinAdPanel(string skinName)
    {
        // The SkeletonGraphic may not have built its Skeleton yet, so the coroutine waits frames
        // until it exists before changing the skin.
        yield return new WaitWhile(() => skinAdPanelCharacterAnimation.Skeleton == null);

        skinAdPanelCharacterAnimation.Skeleton.SetSkin(skinName);
        // Resets bones and slots to the setup pose so the new skin's attachments are displayed at
        // once.
        skinAdPanelCharacterAnimation.Skeleton.SetToSetupPose();
    }

    public void CloseSkinAdPanel()
    {
        watchSkinAdPanel.SetActive(false);

        // Enable Skins UI components
        skinsTitle.SetActive(true);
        skinsScrollView.SetActive(true);
        skinsUIComponents.SetActive(true);
        skinsExitButton.SetActive(true);

        // Clearing tempAdSkin ends the ad flow, and a fresh rewarded video is requested so the
        // next opening may find one ready.
        GameManager.Instance.tempAdSkin = null;
        TransportLayer.AdManager.RequestRewardedVideo(TransportLayer.MoPubAdManagerConfig.RewardedAdUnits[0].id);

    }

    public System.Collections.IEnumerator OnSkinAdWatched()
    {
        // Requires GameManager.tempAdSkin to be set by GetSkinAdPanel. Adds one watch to the
        // skin's persisted count.
        PlayerPrefs.SetInt("AdWatchCount" + GameManager.Instance.tempAdSkin.skinName, PlayerPrefs.GetInt("AdWatchCount" + GameManager.Instance.tempAdSkin.skinName) + 1);
        if (PlayerPrefs.GetInt("AdWatchCount" + GameManager.Instance.tempAdSkin.skinName) >= GameManager.Instance.tempAdSkin.adWatchCount)
        {
            // The unlock screen is prepared before CloseSkinAdPanel clears tempAdSkin. Reversing
            // this order would pass null to SetSkinUnlockScreen and CheckUnlockedSkin.
            yield return UIManager.Instance.skinUnlockPanel.SetSkinUnlockScreen(GameManager.Instance.tempAdSkin);
            CloseSkinAdPanel();
            GameManager.Instance.CheckUnlockedSkin();
            UIManager.Instance.ReturnToPreviousPanel();
        }
        else
        {
            // For a count below the requirement, e.g. 1 of 3, the current time is stored to start
            // the cooldown. The panel is then rebuilt, which now shows the timer.
            PlayerPrefs.SetString(GameManager.Instance.tempAdSkin.skinName + "AdTime", DateTime.Now.ToBinary().ToString());
            GetSkinAdPanel(GameManager.Instance.tempAdSkin.skinName, GameManager.Instance.tempAdSkin.adWatchCount, GameManager.Instance.tempAdSkin);
        }
    }

    public void OpenTrySkinPanel(SkinController tryingSkin)
    {
        // GameManager.trySkin records the chosen skin, so that TrySkinGameStarter can start a game
        // with it later.
        GameManager.Instance.trySkin = tryingSkin;

        skinsTitle.SetActive(false);
        skinsExitButton.SetActive(false);

        skinsScrollView.SetActive(false);
        skinsUIComponents.SetActive(false);

        trySkinPanel.SetActive(true);

        AnalyticUtility.SendEvent("UI_Button_SkinScreen_Try_" + tryingSkin.header);
        AnalyticUtility.LogUI_ButtonEvent("SkinScreen", "Try", tryingSkin.header);
    }

    public void CloseTrySkinPanel()
    {
        skinsTitle.SetActive(true);
        skinsScrollView.SetActive(true);
        skinsUIComponents.SetActive(true);
        skinsExitButton.SetActive(true);

        trySkinPanel.SetActive(false);
        // Subscribers, such as the handler added in Start, are notified after the skin UI has been
        // restored.
        OnClosed?.Invoke();
    }

    public void TrySkinGameStarter()
    {
        // Restores the skin screen and raises OnClosed before GameManager.StartGame begins the
        // game with the trial skin.
        CloseTrySkinPanel();

        skinsTitle.SetActive(true);
        skinsScrollView.SetActive(true);
        skinsUIComponents.SetActive(true);
        skinsExitButton.SetActive(true);

        trySkinPanel.SetActive(false);
        GameManager.Instance.StartGame();
    }

    void Awake()
    {
        // Iterates this object and every active descendant. Inactive ones are skipped by
        // GetComponentsInChildren, so their captions stay in English.
        Transform[] allChildren = transform.GetComponentsInChildren<Transform>();
        int i = 0;
        foreach (Transform child in allChildren)
        {
            Debug.Log("皮肤界面"+child.name + i);
            if (child.GetComponent<Text>() != null)
            {
                    Debug.Log("文本"+child.GetComponent<Text>().text);
                 // Each check reads the current text, which an earlier check may already have
                 // replaced. None of the replacements equals a later English key, so at most one
                 // replacement happens per Text.
                 if (child.GetComponent<Text>().text == "Standard" )
                {
                    child.GetComponent<Text>().text = "高级皮肤";
                }
                if (child.GetComponent<Text>().text == "Collectable")
                {
                    child.GetComponent<Text>().text = "典藏皮肤";
                }
                if (child.GetComponent<Text>().text == "EQUIPPED")
                {
                    child.GetComponent<Text>().text = "已装备";
                }
                 if (child.GetComponent<Text>().text == "Choose Color")
                {
                    child.GetComponent<Text>().text = "选择颜色";
                }
                 if (child.GetComponent<Text>().text == "Get 25000 scores in a\nsingle game to unlock!")
                {
                    child.GetComponent<Text>().text = "在一场比赛中获得25000分解锁!";
                }
                if(child.GetComponent<Text>().text == "Make 75 Kills in a \nsingle game to unlock!")
                {
                    child.GetComponent<Text>().text = "在一场游戏中淘汰75个解锁!";
                }
                 if(child.GetComponent<Text>().text == "Survive for 200 seconds\nin a game to unlock!")
                {
                    child.GetComponent<Text>().text = "在一场游戏中存活200秒解锁!";
                }
                 if(child.GetComponent<Text>().text == "Find card pieces\nto unlock!")
                {
                    child.GetComponent<Text>().text = "找到卡片碎片解锁!";
                }
                 if(child.GetComponent<Text>().text == "Available on\nChristmas Event!")
                {
                    child.GetComponent<Text>().text = "圣诞节活动提供!";
                }
                

            }
            i++;
        }
    }

}
