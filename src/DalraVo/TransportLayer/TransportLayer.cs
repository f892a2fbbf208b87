using StandIn.Services;
using UnityEngine;

namespace DalraVo.TransportLayer
{
    /// <summary>
    /// The studio SDK's object in the scene: starts each launch (counts the session, signs in to the
    /// leaderboards) and holds the managers the game calls as TransportLayer.AdManager and so on.
    /// </summary>
    public partial class TransportLayer : MonoBehaviour
    {
        public static TransportLayer Instance;

        private void Awake()
        {
            Instance = this;
            AdManager.Initialize();
            SocialPlatformManager.Initialize();
            SessionCounter.CountSession();
        }

        bool isNotificationManagerInitialized;

        // Starts the notification manager once a launch: it asks the player to allow push notifications.
        public void InitializeNotificationManager()
        {
            if (isNotificationManagerInitialized) return;
            isNotificationManagerInitialized = true;
            PushNotifications.PromptForPermission();
        }

        public static class RatingSystem
        {
            public static void Rate()
            {
                Application.OpenURL(Utils.StorePageURL);
            }
        }

        public static class MoPubAdManagerConfig
        {
            public class AdUnit
            {
                public string id;
            }

            public static AdUnit[] RewardedAdUnits = { new AdUnit { id = "rewarded_video" } };
            public static AdUnit[] InterstitialAdUnits = { new AdUnit { id = "interstitial" } };
        }
    }
}
