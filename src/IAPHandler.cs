/*
 * Reads the channel backend's ad switch for the game, shows the channel's interstitials and holds
 * the tutorial video's placeholder picture.
 */
using UnityEngine;

public class IAPHandler : MonoBehaviour
{
    public static IAPHandler Instance;

    /// <summary>
    /// The backend's getGGint value as text; "1", "2" or "3" let the game offer rewarded videos.
    /// </summary>
    public static string GGInt;

    /// <summary>
    /// Shown by the tutorial's RawImages in place of the video.
    /// </summary>
    public static Texture video00;

    private void Awake()
    {
        Instance = this;
        video00 = Texture2D.blackTexture;
    }

    private void Start()
    {
        GGInt = GalroMexSDKManager.instance.channelClient.GetGGint().ToString();
    }

    /// <summary>
    /// Shows one of the channel's interstitials, picked by the SDK manager.
    /// </summary>
    public void AllGGTimeChaPin()
    {
        GalroMexSDKManager.instance.ShowAllInterstitialAd();
    }
}
