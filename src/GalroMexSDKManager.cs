/*
 * Keeps one persistent manager object that owns the native channel client and one ad client per ad
 * slot. On first Awake it creates the channel client, initialises the store, and one frame later
 * requests every ad slot, each named by a node index string. FixedUpdate then reshows the banner
 * every 15 seconds and retries the icon ad every 60 seconds until it reports loaded or opened.
 * Reward video results reach callers through two separate callback pairs that are cleared after
 * one answer, while the random interstitial picker spreads show calls over five slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EvneTix.Channel;
using EvneTix.ChannelAds.Common;
using EvneTix.ChannelSDK.Common;

public class GalroMexSDKManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake and never replaced, so other scripts reach the SDK through
    /// this field.
    /// </summary>
    public static GalroMexSDKManager instance;

    public ChannelClient channelClient;
    private ChannelAdsClient banner;
    private ChannelAdsClient nativeAd;
    private ChannelAdsClient interstitial;
    private ChannelAdsClient rewardVideo;
    private ChannelAdsClient interstitalVedio;
    private ChannelAdsClient iconAd;

    public Action rewardVideoWatchSuccessCallback;
    public Action rewardVideoFailLoadCallback;
    public Action paySuccessCallback;
    /// <summary>
    /// Static, so the 15-second banner countdown is shared by every instance and kept across scene
    /// loads.
    /// </summary>
    static float bannerTime = 15;
    /// <summary>
    /// True while the icon ad has loaded or is showing; while false, FixedUpdate keeps retrying it.
    /// </summary>
    private bool isLoadIconAD;
    private ChannelAdsClient nativeAd7;
    private ChannelAdsClient nativeAd8;

    private void Awake()
    {
        // A later copy in a new scene skips initialisation, leaves instance pointing to the first
        // copy and is destroyed.
        if (instance == null)
        {
            instance = this;
            // Keeps the manager and its ad clients alive across scene changes, so ads requested
            // here stay usable.
            DontDestroyOnLoad(this);
            Debug.Log("已经挂载GalroMexSDKManager脚本");
            InitGalroMexSDKManager();
        }
        else
        {
            Destroy(this);
        }
    }

    public void OnExit()
    {
        channelClient.OnExit();
    }

    IEnumerator LoadAds()
    {
        // Waits one frame after Awake before requesting the ad slots.
        yield return null;
        RequestBanner();
        RequestInterstitalImage();
        RequestInterstitalVedio();
        RequestRewardVideo();
        RequestIconAd();
        RequestNativeAd();
    }

    public void ShowTips(string msg)
    {
        channelClient.ShowTips(msg);
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime equals the fixed timestep, so with a 0.02 s step the
    /// banner countdown takes 750 calls to run from 15 to 0, then resets and reshows.
    /// </summary>
    void FixedUpdate()
    {
        bannerTime -= Time.deltaTime;
        if (bannerTime <= 0)
        {
            bannerTime = 15;
            ShowBanner();
        }

        if (!isLoadIconAD)
        {
            // The icon countdown only runs while no icon ad is loaded or showing; after 60 seconds
            // it calls ShowIconAd and starts another 60-second wait.
            isLoadIconAdTime -= Time.deltaTime;
            if (isLoadIconAdTime <= 0)
            {
                isLoadIconAdTime = 60f;
                ShowIconAd();
            }
        }
    }

    private void RequestBanner()
    {
        PostEvent("插播广告", "请求");
        TrackEvent("Banner", "request");
        string nodeIndex = "1";
        // Each request builds a new client, so the handlers below belong to this client only.
        banner = new ChannelAdsClient();

        // Handlers are attached before CreateChannelAds, so they are in place when the node starts
        // loading.
        banner.OnAdLoaded += (sender, args) =>
        {
            GarletraUtils.Log("加载广告成功:" + nodeIndex);
            PostEvent("插播广告", "拉取成功");
            TrackEvent("Banner", "load_success");
        };
        banner.OnAdFailedToLoad += (sender, args) =>
        {
            GarletraUtils.Log("加载节点广告失败:" + nodeIndex + " error:" + args.Message);
            PostEvent("插播广告", "拉取失败");
            TrackEvent("Banner", "load_fail");
            // Invoke schedules the method by its name after 60 seconds, so renaming RequestBanner
            // would break this retry.
            Invoke("RequestBanner", 60); 
        };
        banner.OnAdOpening += (sender, args) =>
        {
            GarletraUtils.Log("显示节点广告:" + nodeIndex);
            PostEvent("插播广告", "展示");
            TrackEvent("Banner", "open");
        };
        banner.OnAdClosed += (sender, args) =>
        {
            GarletraUtils.Log("关闭节点广告:" + nodeIndex);  
            Invoke("RequestBanner", 60); 
        };
        banner.CreateChannelAds(nodeIndex);
        // The banner is shown right after its node is created, without waiting for OnAdLoaded.
        ShowBanner();
    }

    public void ShowBanner()
    {
        banner.ShowChannelAds();
    }

    private void RequestInterstitalImage()
    {
        PostEvent("插屏广告", "请求");
        TrackEvent("Interstital", "request");
        // Node index strings select the ad slot; ShowAllInterstitialAd relies on this client being
        // node 2.
        string nodeIndex = "2";
        interstitial = new ChannelAdsClient();

        interstitial.OnAdLoaded += (sender, args) => { 
            GarletraUtils.Log("加载节点广告成功:" + nodeIndex);
            PostEvent("插屏广告", "拉取成功");
            TrackEvent("Interstital", "load_success");
        };
        interstitial.OnAdFailedToLoad += (sender, args) =>
        {
            GarletraUtils.Log("加载节点广告失败:" + nodeIndex + " error:" + args.Message);
            PostEvent("插屏广告", "拉取失败");
            TrackEvent("Interstital", "load_fail");
            Invoke("RequestInterstitalImage", 3);
        };
        interstitial.OnAdOpening += (sender, args) =>
        {
            GarletraUtils.Log("显示节点广告:" + nodeIndex);
            PostEvent("插屏广告", "展示");
            TrackEvent("Interstital", "open");
        };
        interstitial.OnAdClosed += (sender, args) =>
        {
            GarletraUtils.Log("关闭广告节点:" + nodeIndex);
            Invoke("ShowInterstitalVideo", 1);
            Invoke("RequestInterstitalImage", 3);
        };
        interstitial.CreateChannelAds(nodeIndex);
    }

    public void ShowInterstitalImage()
    {
        interstitial.ShowChannelAds();
    }

    /// <summary>
    /// No handlers are attached to this node, so its loads and shows are neither logged nor
    /// retried.
    /// </summary>
    private void RequestInterstitalVedio()
    {
        string nodeIndex = "3";
        interstitalVedio = new ChannelAdsClient();
        interstitalVedio.CreateChannelAds(nodeIndex);
    }

    public void ShowInterstitalVideo()
    {
        interstitalVedio.ShowChannelAds();
    }

    private void RequestRewardVideo()
    {
        PostEvent("激励视频", "请求");
        TrackEvent("RewardVideo", "request");
        string nodeIndex = "4";
        rewardVideo = new ChannelAdsClient();
        // The two callback pairs are answered at different moments: a load failure answers both
        // with false, closing answers the first pair with true, and the reward event answers the
        // second pair with true.
        rewardVideo.OnAdLoaded += (sender, args) =>
        {
            GarletraUtils.Log("加载节点广告成功:" + args);
            PostEvent("激励视频", "拉取成功");
            TrackEvent("RewardVideo", "load_success");
        };
        rewardVideo.OnAdFailedToLoad += (sender, args) =>
        {
            GarletraUtils.Log("加载节点广告失败:" + args.Message);
            PostEvent("激励视频", "拉取失败");
            TrackEvent("RewardVideo", "load_fail");
            Invoke("RequestRewardVideo", 3);
            RewardVideoCallback(false);
            RewardVideoCallback2(false);
        };
        rewardVideo.OnAdOpening += (sender, args) =>
        {
            GarletraUtils.Log("显示节点广告:" + args);
            PostEvent("激励视频", "展示");
            TrackEvent("RewardVideo", "open");
        };
        rewardVideo.OnAdClosed += (sender, args) =>
        {
            GarletraUtils.Log("关闭广告节点:" + args);

            Invoke("ShowInterstitalVideo", 1);
            Invoke("RequestRewardVideo", 3);
            // Closing counts as success for the first pair whether or not OnAdRewarded fired
            // before it.
            RewardVideoCallback(true);
            // A second-pair request still open at close had no reward: it is answered as failed.
            RewardVideoCallback2(false);
            Debug.Log("NORRATRO---关闭广告节点 isAdClose:" + isAdClose.ToString());
        };
        rewardVideo.OnAdRewarded += (sender, args) =>
        {
            GarletraUtils.Log("给奖励:" + args.Message);
            Debug.Log("NORRATRO---给奖励 " + args.Message);
            // Static flag set when a reward is granted; only RewardVideoCallback2 clears it, and
            // only when isSkin is set.
            isAdClose = true;
            RewardVideoCallback2(true);
        };
        rewardVideo.CreateChannelAds(nodeIndex);
    }

    /// <summary>
    /// Runs at most one handler and then clears both, so each WatchRewardVideo request is answered
    /// once. Example: after WatchRewardVideo(a, b), a close runs a, and a later failure finds both
    /// null and runs nothing. When success is reported but no success handler is set, the fail
    /// handler runs instead.
    /// </summary>
    private void RewardVideoCallback(bool isSuccess)
    {
                    Debug.Log("NORRATRO---RewardVideoCallback");

        if (isSuccess && rewardVideoWatchSuccessCallback != null)
        {
            rewardVideoWatchSuccessCallback();
        }
        else if(rewardVideoFailLoadCallback != null)
        {
            rewardVideoFailLoadCallback();
        }
         rewardVideoFailLoadCallback = null;
         rewardVideoWatchSuccessCallback = null;
    }

    private void ShowRewardVideo()
    {
        rewardVideo.ShowChannelAds();
    }

    /// <summary>
    /// Node 5 serves the icon ad that FixedUpdate keeps showing until one of these handlers sets
    /// isLoadIconAD.
    /// </summary>
    private void RequestIconAd()
    {
        string nodeIndex = "5";
        iconAd = new ChannelAdsClient();
        iconAd.CreateChannelAds(nodeIndex);
        iconAd.OnAdLoaded += (sender, args) =>
        {
            GarletraUtils.Log("加载广告成功:" + nodeIndex);
            PostEvent("插播广告", "拉取成功");
            TrackEvent("Banner", "load_success");
            isLoadIconAD = true;
        };
        iconAd.OnAdFailedToLoad += (sender, args) =>
        {
            GarletraUtils.Log("加载节点广告失败:" + nodeIndex + " error:" + args.Message);
            PostEvent("插播广告", "拉取失败");
            TrackEvent("Banner", "load_fail");
            Invoke("RequestIconAd", 60);
            isLoadIconAD = false;
        };
        iconAd.OnAdOpening += (sender, args) =>
        {
            GarletraUtils.Log("显示节点广告:" + nodeIndex);
            PostEvent("插播广告", "展示");
            TrackEvent("Banner", "open");
            isLoadIconAD = true;

        };
        iconAd.OnAdClosed += (sender, args) =>
        {
            GarletraUtils.Log("关闭节点广告:" + nodeIndex);
            Invoke("RequestIconAd", 60);
            // Clearing the flag on close restarts the 60-second icon countdown in FixedUpdate.
            isLoadIconAD = false;
        };
    }

    public void ShowIconAd()
    {
        iconAd.ShowChannelAds();
    }


    private void RequestNativeAd()
    {
        PostEvent("原生广告", "请求");
        TrackEvent("NativeAd", "request");
        string nodeIndex = "6";
        nativeAd = new ChannelAdsClient();

        nativeAd.OnAdLoaded += (sender, args) =>
        {
            GarletraUtils.Log("加载节点广告成功:" + args);
            PostEvent("原生广告", "拉取成功");
            TrackEvent("NativeAd", "load_success");
        };
        nativeAd.OnAdFailedToLoad += (sender, args) =>
        {
            GarletraUtils.Log("加载节点广告失败:" + args.Message + " error:" + args.Message);
            PostEvent("原生广告", "拉取失败");
            TrackEvent("NativeAd", "load_fail");
            Invoke("RequestNativeAd", 3);
        };
        nativeAd.OnAdOpening += (sender, args) =>
        {
            GarletraUtils.Log("显示节点广告:" + args);
            PostEvent("原生广告", "展示");
            TrackEvent("NativeAd", "open");
        };
        nativeAd.OnAdClosed += (sender, args) =>
        {
            GarletraUtils.Log("关闭广告节点:" + args);
            Invoke("RequestNativeAd", 3);
        };
        nativeAd.CreateChannelAds(nodeIndex);
        // Nodes 7 and 8 get no handlers and are shown only through ShowAllInterstitialAd.
        nativeAd7 = new ChannelAdsClient();
        nativeAd7.CreateChannelAds("7");
        nativeAd8 = new ChannelAdsClient();
        nativeAd8.CreateChannelAds("8");
    }

    public void TrackEvent(string event_name, string event_type)
    {
    }

    public void PostEvent(string event_name, string event_type)
    {
    }

    void Update()
    {
        // On Android the back button arrives as KeyCode.Escape, so pressing back also calls
        // OnExit.
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
        {
            OnExit();
        }
        
    }
    public int GetVolumn()
    {
        return channelClient.GetCurrentVolumn();
    }

    public void SetVolumn(string volumn)
    {
        channelClient.SetVolumn(volumn);
    }

    public void showPrivacy(){
        channelClient.showPrivacy();
    }

    /// <summary>
    /// Icon ad countdown in seconds, reset to 60 each time it expires.
    /// </summary>
    private float isLoadIconAdTime = 60;

    private void InitGalroMexSDKManager()
    {
        // The channel client must exist before LoadAds runs, because ad setup and every forwarding
        // method use it.
        channelClient = new ChannelClient();
        channelClient.InitStoreClient();
        StartCoroutine(LoadAds());
    }

    public void showSettingDialog(){
        channelClient.showSettingDialog();
    }
    
    /// <summary>
    /// Replaces any pending pair without calling it, then shows the rewarded video;
    /// RewardVideoCallback answers the pair later.
    /// </summary>
    public void WatchRewardVideo(Action onSuccess, Action onFail)
    {
        rewardVideoWatchSuccessCallback = onSuccess;
        rewardVideoFailLoadCallback = onFail;
        ShowRewardVideo();
    }

    public void ShowAllInterstitialAd()
    {
        // Each entry is a node index; Next(nodeIndices.Length) picks uniformly from 0 to 4, e.g. 3
        // gives nodeIndices[3] = 7 and shows nativeAd7.
        int[] nodeIndices = new int[] {2, 3, 6, 7, 8 };

        System.Random random = new System.Random();
        int randomIndex = random.Next(nodeIndices.Length);

        switch (nodeIndices[randomIndex])
        {
            case 2:
                interstitial.ShowChannelAds();

                break;
            case 3:
                interstitalVedio.ShowChannelAds();

                break;
            case 4:
               
                break;
            case 5:
               
                break;
            case 6:
                nativeAd.ShowChannelAds();

                break;
            case 7:
                nativeAd7.ShowChannelAds();

                break;
            case 8:
                nativeAd8.ShowChannelAds();

                break;
            default: break; 
        }
    }

    public static bool isAdClose;
    
    public System.Action rewardVideoWatchSuccessCallback2, rewardVideoFailLoadCallback2;
    
    /// <summary>
    /// Does nothing unless the request set isSkin; otherwise it runs one handler, clears the pair
    /// and resets isAdClose and isSkin. Example: WatchRewardVideo2(a, b, false) followed by a
    /// reward leaves a and b stored and isAdClose true.
    /// </summary>
    void RewardVideoCallback2(bool isSuccess)
    {
        if (isSkin)
        {
            Debug.Log("NORRATRO---RewardVideoCallback2");

        if (isSuccess && rewardVideoWatchSuccessCallback2 != null)
        {
            rewardVideoWatchSuccessCallback2();
        }
        else if (rewardVideoFailLoadCallback2 != null)
        {
            rewardVideoFailLoadCallback2();
        }
        rewardVideoFailLoadCallback2 = null;
        rewardVideoWatchSuccessCallback2 = null;
        isAdClose = false;
        isSkin = false;

        }
    }

    bool isSkin;
    /// <summary>
    /// isSkins must be true for this pair ever to be answered, since RewardVideoCallback2 checks it
    /// first.
    /// </summary>
    public void WatchRewardVideo2(Action onSuccess, Action onFail, bool isSkins)
    {
        this.isSkin = isSkins;
        rewardVideoWatchSuccessCallback2 = onSuccess;
        rewardVideoFailLoadCallback2 = onFail;
        ShowRewardVideo();
    }
}

/// <summary>
/// Values start at 1, so default(SkinPlatform), which is 0, matches no named member.
/// </summary>
public enum SkinPlatform
{
    Facebook = 1,
    Twitter = 2,
    Instagram = 3
}
