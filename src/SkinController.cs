/*
 * Drives one skin card in a skin-selection screen: it reads the card's locked state from the save
 * data, shows a locked, equip or equipped layout, and plays a Spine idle or walk animation on the
 * card's body. OnEnable starts InitializeSkin, which picks the layout from the saved equipped skin
 * name. equipSkin records the choice in SaveManager and calls unEquipSkin on every entry of
 * GameManager's skinsList whose name differs, so those cards fall back to their equip or locked
 * layout. Locked cards show either one action button or a progress panel, and a rewarded video
 * (SpinADS1) or a PlayerPrefs flag polled in Update unlocks the skin through unlockSkin, which
 * then equips it. Awake also swaps known English UI texts for fixed replacements and subscribes
 * CheckInternet to network changes to show or hide the try button.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Spine.Unity;
using UnityEngine.Events;


public class SkinController : MonoBehaviour
{   
    /// <summary>
    /// A default skin is never locked: Awake and InitializeSkin both force isLocked to false and
    /// skip the save lookup, and only default skins toggle chooseColorPanel.
    /// </summary>
    public bool isDefaultSkin;
    /// <summary>
    /// The inspector value is overwritten in Awake by the saved status when a save entry named
    /// skinName exists; otherwise the inspector value stays.
    /// </summary>
    public bool isLocked;
    /// <summary>
    /// SetButtons, doSkinAction and doSkinActionWeb test these flags in the order Facebook,
    /// Twitter, YouTube, Instagram, then ad, so if several are set the first in that order wins.
    /// </summary>
    public bool isLikeFacebookSkin;
    public bool isFollowTwitterSkin;
    public bool isYoutubeSkin;
    public bool isInstagramSkin;
    public bool isWatchAdSkin;
    public bool isGatchaSkin;
    public bool isChristmasEventSkin;
    /// <summary>
    /// Key that links this card to its save entry, to the saved equipped skin name and to the
    /// PlayerPrefs flag read in getskinUpdate.
    /// </summary>
    public string skinName;
    public string header;
    [TextArea]
    public string eventLockString;

    /// <summary>
    /// Stays null for default skins and when the save list has no entry with this name.
    /// </summary>
    private SaveState.SkinStatus skinStatus;

    public GameObject lockedPanel;
    public GameObject lockedPanelWeb;
    public GameObject equipButton;
    public GameObject equippedArea;
    public GameObject equippedTextImage;
    public GameObject progressPanel;
    public GameObject facebookButton;
    public GameObject twitterButton;
    public GameObject youtubeButton;
    public GameObject instagramButton;
    public GameObject adWatchButton;
    public GameObject chooseColorPanel;
    public GameObject body;
    public GameObject tryButton;
    private GameObject _currentLockedPanel;
    /// <summary>
    /// Resolves to lockedPanel the first time it is read, so every show or hide of the locked
    /// layout goes through this one object.
    /// </summary>
    private GameObject CurrentLockedPanel
    {
        get
        {
            if(_currentLockedPanel == null)
            {
                _currentLockedPanel = lockedPanel;
            }
            return _currentLockedPanel;
        }
    }
    private RectTransform rectTransform;
    /// <summary>
    /// Equipped cards are scaled to 110% in x and y; every other layout resets the scale to
    /// Vector3.one.
    /// </summary>
    Vector3 selectedScale = new Vector3(1.1f,1.1f,1.0f);
    public float gatchaSkinRarityValue = 1;
    /// <summary>
    /// One flag per collectable piece, true once found. InitializeSkin indexes it by child position
    /// under gatchaSkinPiecesParent, so it needs at least as many entries as that parent has
    /// children.
    /// </summary>
    [HideInInspector]
    public bool[] gatchaSkinPieceArray;
    public List<Sprite> gatchaSkinPieceSpriteList;
    public float[] gatchaSkinPieceRarityValueArray;
    public Transform gatchaSkinPiecesParent;
    /// <summary>
    /// Recounted on each InitializeSkin; SetButtons shows it as (found/total), e.g. 3 of 5 flags
    /// true gives (3/5).
    /// </summary>
    private int foundPieceCount;
    public Image background;
    public Sprite backgroundWithBody;
    public Sprite notificationHat;
    public Text questText;
    public Text progressText;
    public Text nameText;
    public SkeletonGraphic bodyAnimation;
    Color lowAlpha = new Color(1,1,1,0.5f);
    //quest parameters
    public int killProgressCount;
    public int scoreCount;
    public int oneGameKillCount;
    public int surviveTime;
    public int adWatchCount;
    public int adWatchCooldown;
    public int maxComboCount;


    //reward parameters
    public Color skinColor;
    public Color maxLevelParticleColor;

    /// <summary>
    /// Every card's Awake assigns itself here, so it holds whichever card woke last.
    /// </summary>
    public static SkinController instance_;
    private void Awake()
    {
        instance_ = this;
        rectTransform = GetComponent<RectTransform>();
        if (isDefaultSkin)
        {
            isLocked = false;
        }
        else
        {
            // Find returns null when no saved entry has this name, which leaves the inspector's
            // isLocked in place.
            skinStatus = SaveManager.Instance.state.skinsStatus.Find(item => item.name == skinName);
            if (skinStatus != null)
            {
                this.isLocked = skinStatus.isLocked;
            }
        }
        // Paired with the unsubscribe in OnDestroy so the static event stops calling this card
        // once it is destroyed.
        GameManager.OnMobileNetworkChanged += CheckInternet;
        if (tryButton != null)
        {
            // Gives the try button GameManager's shared normal and pressed sprites; spriteState is
            // a struct, so it is copied, edited and assigned back.
            var button = tryButton.GetComponentInChildren<Button>();
            button.image.sprite = GameManager.Instance.tryButtonAdSprite;
            var spriteState = button.spriteState;
            spriteState.pressedSprite = GameManager.Instance.tryButtonAdPressedSprite;
            button.spriteState = spriteState;
        }
        LocalizeTexts();
    }

    /// <summary>
    /// A coroutine because the two unlocked branches wait for the SkeletonGraphic to create its
    /// AnimationState before setting a looping animation; locked cards finish without yielding.
    /// </summary>
    public IEnumerator InitializeSkin()
    {
        // Re-evaluates the try button against the current isLocked each time the card is
        // initialised.
        CheckInternet(GameManager.Instance.hasInternetConnection);
        if (isDefaultSkin)
        {
            isLocked = false;
        }
        if (isGatchaSkin)
        {
            // Counted before the locked branch so SetButtons, called below, shows the current
            // count.
            foundPieceCount = 0;
            for (int i = 0; i < gatchaSkinPieceArray.Length; i++)
            {
                if (gatchaSkinPieceArray[i])
                {
                    foundPieceCount += 1;
                }
            }
        }
        if (isLocked)
        {
            CurrentLockedPanel.SetActive(true);
            progressPanel.SetActive(true);
            equipButton.SetActive(false);
            equippedArea.SetActive(false);
            equippedTextImage.SetActive(false);
            SetButtons();
            SetUIForEvents();
            gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
            if (isGatchaSkin)
            {

                // Hides the image for each found piece and shows it for each missing one, so child
                // i must belong to gatchaSkinPieceArray[i].
                for (int i = 0; i < gatchaSkinPiecesParent.childCount; i++)
                {
                    if (gatchaSkinPieceArray[i])
                    {
                        gatchaSkinPiecesParent.GetChild(i).GetComponent<Image>().enabled = false;
                    }
                    else
                    {
                        gatchaSkinPiecesParent.GetChild(i).GetComponent<Image>().enabled = true;
                    }

                }
            }
        }
        else
        {
            // Unlocked cards split on whether this skin is the one saved as equipped: equipped
            // walks at 110% scale, the rest idle with the equip button.
            if (skinName == SaveManager.Instance.state.equippedSkinName)
            {
                CurrentLockedPanel.SetActive(false);
                equipButton.SetActive(false);
                if (isDefaultSkin)
                {
                    chooseColorPanel.SetActive(true);
                }
                equippedArea.SetActive(true);
                equippedTextImage.SetActive(true);
                // Without this wait, SetAnimation would run on a null AnimationState on the first
                // frame after enable.
                yield return new WaitWhile(() => bodyAnimation.AnimationState == null);
                bodyAnimation.AnimationState.SetAnimation(0, "walk", true);
                gameObject.GetComponent<RectTransform>().localScale = selectedScale;
            }
            else
            {
                CurrentLockedPanel.SetActive(false);
                equipButton.SetActive(true);
                if (isDefaultSkin)
                {
                    chooseColorPanel.SetActive(false);
                }
                equippedArea.SetActive(false);
                equippedTextImage.SetActive(false);
                yield return new WaitWhile(() => bodyAnimation.AnimationState == null);
                bodyAnimation.AnimationState.SetAnimation(0, "idle", true);
                gameObject.GetComponent<RectTransform>().localScale = Vector3.one;

            }
        }
    }
    /// <summary>
    /// Runs on every enable, so reopening the screen rebuilds the layout from the current save
    /// state.
    /// </summary>
    private void OnEnable()
    {
        StartCoroutine(InitializeSkin());
    }

    private void OnDestroy()
    {
        GameManager.OnMobileNetworkChanged -= CheckInternet;
    }

    /// <summary>
    /// Christmas skins shown outside the Christmas event hide all action buttons and put
    /// eventLockString in the quest text. Both callers run it after SetButtons so it overrides what
    /// SetButtons chose.
    /// </summary>
    public void SetUIForEvents()
    {
        if (isChristmasEventSkin && GameManager.Instance.activeGameEvent != GameManager.GameEvent.Christmas)
        {
            if (facebookButton) 
                facebookButton.SetActive(false);
            if (twitterButton) 
                twitterButton.SetActive(false);
            if (youtubeButton) 
                youtubeButton.SetActive(false);
            if (instagramButton)
                instagramButton.SetActive(false);
            if (adWatchButton)
                adWatchButton.SetActive(false);
            questText.text = eventLockString;
            progressText.gameObject.SetActive(false);
            progressPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Saves the choice before the loop because the loop compares each skin against the saved
    /// equipped name, leaving this card equipped and unequipping the rest.
    /// </summary>
    public void equipSkin()
    {
        CurrentLockedPanel.SetActive(false);


        equipButton.SetActive(false);
        if (isDefaultSkin)
        {
            chooseColorPanel.SetActive(true);
        }
        equippedArea.SetActive(true);
        equippedTextImage.SetActive(true);
        // Unlike InitializeSkin this does not wait, so the walk animation is skipped if Spine has
        // not yet built AnimationState.
        if(bodyAnimation.AnimationState != null)
        {
            bodyAnimation.AnimationState.SetAnimation(0, "walk", true);
        }
        gameObject.GetComponent<RectTransform>().localScale = selectedScale;
        SaveManager.Instance.SetEquippedSkinName(skinName);
        for (int i = 0; i < GameManager.Instance.skinsList.Count; i++)
        {
            if (GameManager.Instance.skinsList[i].skinName != SaveManager.Instance.state.equippedSkinName)
            {
                GameManager.Instance.skinsList[i].unEquipSkin();
            }
                
        }
    }
    /// <summary>
    /// Called by equipSkin on each other card; locked cards are redrawn in their locked layout
    /// rather than the plain equip layout.
    /// </summary>
    public void unEquipSkin()
    {
        if (!isLocked)
        {
            CurrentLockedPanel.SetActive(false);

            equipButton.SetActive(true);
            if (bodyAnimation.AnimationState != null)
            {
                bodyAnimation.AnimationState.SetAnimation(0, "idle", true);
            }
            if (isDefaultSkin)
            {
                chooseColorPanel.SetActive(false);
            }
            equippedArea.SetActive(false);
            equippedTextImage.SetActive(false);
            gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
        }
        else
        {
            CurrentLockedPanel.SetActive(true);
            progressPanel.SetActive(true);
            equipButton.SetActive(false);
            if (isDefaultSkin)
            {
                chooseColorPanel.SetActive(false);
            }
            equippedArea.SetActive(false);
            equippedTextImage.SetActive(false);
            gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
            SetButtons();
            SetUIForEvents();
        }
    }
    
    /// <summary>
    /// Shows at most one action button, chosen by the first set flag; with no action flag all five
    /// buttons are hidden and the progress panel is shown instead.
    /// </summary>
    void SetButtons()
    {
        if(isLikeFacebookSkin || isFollowTwitterSkin || isYoutubeSkin ||isWatchAdSkin || isInstagramSkin)
        {
            progressPanel.SetActive(false);
            if (isLikeFacebookSkin)
            {
                twitterButton.SetActive(false);
                facebookButton.SetActive(true);
                youtubeButton.SetActive(false);
                adWatchButton.SetActive(false);
                instagramButton.SetActive(false);
            }
            else if (isFollowTwitterSkin)
            {
                facebookButton.SetActive(false);
                twitterButton.SetActive(true);
                youtubeButton.SetActive(false);
                adWatchButton.SetActive(false);
                instagramButton.SetActive(false);
            }
            else if (isYoutubeSkin)
            {
                facebookButton.SetActive(false);
                twitterButton.SetActive(false);
                youtubeButton.SetActive(true);
                adWatchButton.SetActive(false);
                instagramButton.SetActive(false);
            }
            else if (isInstagramSkin)
            {
                facebookButton.SetActive(false);
                twitterButton.SetActive(false);
                youtubeButton.SetActive(false);
                adWatchButton.SetActive(false);
                instagramButton.SetActive(true);
            }
            else if(isWatchAdSkin)
            {
                facebookButton.SetActive(false);
                twitterButton.SetActive(false);
                youtubeButton.SetActive(false);
                adWatchButton.SetActive(true);
                instagramButton.SetActive(false);
            }
        }
        else
        {
            facebookButton.SetActive(false);
            twitterButton.SetActive(false);
            youtubeButton.SetActive(false);
            adWatchButton.SetActive(false);
            instagramButton.SetActive(false);
            progressPanel.SetActive(true);
        }
        // A kill goal takes priority over card pieces: e.g. totalKillCount 40 with
        // killProgressCount 75 shows (40/75). Skins with neither hide the count.
        if (killProgressCount != 0)
        {
            progressText.text = "(" + SaveManager.Instance.state.totalKillCount + "/" + killProgressCount + ")";
            progressText.gameObject.SetActive(true);
        }
        else if (isGatchaSkin)
        {
            progressText.text = "(" + foundPieceCount + "/" + gatchaSkinPieceArray.Length + ")";
            progressText.gameObject.SetActive(true);
        }
        else
        {

            progressText.gameObject.SetActive(false);
        }
        
    }

    /// <summary>
    /// Persists the unlock and clears the local flag before equipSkin, so the other cards are
    /// unequipped against an unlocked, equipped card.
    /// </summary>
    public void unlockSkin()
    {
        SaveManager.Instance.UnlockSkin(skinName);
        isLocked = false;
        equipSkin();
    }
    /// <summary>
    /// Every branch runs the same rewarded video, so any action skin is unlocked by it; a skin with
    /// no action flag does nothing.
    /// </summary>
    public void doSkinAction()
    {
        if (isLikeFacebookSkin)
        {
            Debug.Log("皮肤" + skinName);
            SpinADS1();
        }
        else if (isFollowTwitterSkin)
        {
            Debug.Log("皮肤" + skinName);
            SpinADS1();
        }
        else if (isYoutubeSkin)
        {
            Debug.Log("皮肤" + skinName);
            SpinADS1();
        }
        else if (isInstagramSkin)
        {
            Debug.Log("皮肤" + skinName);

            SpinADS1();
        }
        else if (isWatchAdSkin)
        {
            Debug.Log("皮肤" + skinName);
            SpinADS1();
        }
    }
    /// <summary>
    /// Passes 0 to the matching GameManager social call; the ad-watch flag has no branch here.
    /// </summary>
    public void doSkinActionWeb()
    {
        if (isLikeFacebookSkin)
        {
            GameManager.Instance.LikeFacebook(0);
        }
        else if (isFollowTwitterSkin)
        {
            GameManager.Instance.FollowTwitter(0);
        }
        else if (isYoutubeSkin)
        {
            GameManager.Instance.SubscribeToYoutube(0);
        }
        else if (isInstagramSkin)
        {
            GameManager.Instance.FollowInstagram(0);
        }
    }
    /// <summary>
    /// Same rewarded-video path as doSkinAction but with no flag check, so it applies to any skin.
    /// </summary>
    public void GetTrySkinPanel()
    {
        Debug.Log("皮肤" + skinName);
        SpinADS1();
    }
    /// <summary>
    /// Shows the try button only for a locked skin while IAPHandler.GGInt is "1", "2" or "3"; every
    /// other case hides it.
    /// </summary>
    private void CheckInternet(bool isOnline)
    {
        if (tryButton != null)
        {
            if (IAPHandler.GGInt == "1" || IAPHandler.GGInt == "2" || IAPHandler.GGInt == "3")
            {
                if (isLocked)
                {
                    tryButton.SetActive(true);
                }
                else
                {
                    tryButton.SetActive(false);
                }
            }
            else
            {
                tryButton.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Walks every child Transform, this one included, and replaces each Text whose content exactly
    /// matches a known English string; any other wording, spacing or line break is left as is.
    /// </summary>
    private void LocalizeTexts()
    {
        // GetComponentInChildren returns null when equippedTextImage has no Text below it, so this
        // line needs one there.
        equippedTextImage.GetComponentInChildren<Text>().text = "已装备";

        Transform[] objects = transform.GetComponentsInChildren<Transform>();//拿到所有子集对象
        for (int i=0;i<objects.Length;i++)
        {
            if (objects[i].GetComponent<Text>() != null)
            {
                if (objects[i].GetComponent<Text>().text == "Standard")
                {
                    objects[i].GetComponent<Text>().text = "高级皮肤";
                }
                if (objects[i].GetComponent<Text>().text == "Collectable")
                {
                    objects[i].GetComponent<Text>().text = "典藏皮肤";
                }
                if (objects[i].GetComponent<Text>().text == "EQUIPPED")
                {
                    objects[i].GetComponent<Text>().text = "已装备";
                }
                if (objects[i].GetComponent<Text>().text == "Choose Color")
                {
                    objects[i].GetComponent<Text>().text = "选择颜色";
                }
                if (objects[i].GetComponent<Text>().text == "Get 25000 scores in a\nsingle game to unlock!")
                {
                    objects[i].GetComponent<Text>().text = "在一场比赛中获得25000分解锁!";
                }
                if (objects[i].GetComponent<Text>().text == "Make 75 Kills in a \nsingle game to unlock!")
                {
                    objects[i].GetComponent<Text>().text = "在一场游戏中淘汰75个解锁!";
                }
                if (objects[i].GetComponent<Text>().text == "Survive for 200 seconds\nin a game to unlock!")
                {
                    objects[i].GetComponent<Text>().text = "在一场游戏中存活200秒解锁!";
                }
                if (objects[i].GetComponent<Text>().text == "Find card pieces\nto unlock!")
                {
                    objects[i].GetComponent<Text>().text = "找到卡片碎片解锁!";
                }
                if (objects[i].GetComponent<Text>().text == "Available on\nChristmas Event!")
                {
                    objects[i].GetComponent<Text>().text = "圣诞节活动提供!";
                }
            }
        }
    }

    /// <summary>
    /// Polls every frame: first the PlayerPrefs unlock flag, then, for cards named SantaSkin,
    /// CandySkin or RoofSkin, rewrites the progress panel text according to IAPHandler.GGInt.
    /// </summary>
    private void Update()
    {
        getskinUpdate();
        if((gameObject.name == "SantaSkin")||(gameObject.name == "CandySkin")|| (gameObject.name == "RoofSkin"))
        {
            Transform[] child = progressPanel.GetComponentsInChildren<Transform>();//拿到所有子集对象
            for (int i = 0; i < child.Length; i++)
            {
                // Matches only a child named Text whose direct parent is named ProgressPanel.
                if (child[i].name == "Text" && child[i].parent.name == "ProgressPanel")
                {
                    if (IAPHandler.GGInt == "1" || IAPHandler.GGInt == "2" || IAPHandler.GGInt == "3")
                    {
                        child[i].GetComponent<Text>().text = "观看完整视频解锁";
                    }
                    else
                    {
                        child[i].GetComponent<Text>().text = "敬请期待...";
                    }
                }
            }
        }
    }
    //安卓支付
    public void androidPay(string id)
    {
        // Calls initBeforePay with the id on the current Android activity through Unity's Java
        // bridge, which is available only in an Android player.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("initBeforePay", id);
    }

    public void androidToast2()
    {
        GalroMexSDKManager.instance.ShowTips("观看完整视频可免费获得皮肤！");
    }
    public void androidToast5()
    {
        GalroMexSDKManager.instance.ShowTips("已获得皮肤，感谢您的支持!");
    }
    public void androidToast6()
    {
        GalroMexSDKManager.instance.ShowTips("支付成功");
    }

    #region  视频
    /// <summary>
    /// Flag per skin: 0 or absent does nothing; 1 unlocks and equips the skin, then is set to 2 so
    /// later frames skip it, e.g. a 1 is consumed once on the next Update.
    /// </summary>
    public void getskinUpdate()
    {
        if (PlayerPrefs.GetInt("ZF" + skinName, 0) == 1)
        {
            Debug.Log("支付成功！！！");
            unlockSkin();
            PlayerPrefs.SetInt("ZF" + skinName, 2);
        }
    }
    #endregion

    #region  视频ADS
    public void SpinADS1()
    {
        Debug.Log("点击视频获得奖励");
        // The first callback unlocks and equips the skin and shows a tip; the second only shows a
        // tip, leaving the skin locked.
        GalroMexSDKManager.instance.WatchRewardVideo2(() =>
        {
            Debug.Log("激励视频成功回调获得皮肤");
            unlockSkin();
            androidToast5();
        }
        , () =>
        {
            GalroMexSDKManager.instance.ShowTips("广告播放失败，请稍后重试！");
        }
        , true);
    }
    #endregion
}
