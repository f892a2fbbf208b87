using StandIn.Services;
using UnityEngine;

namespace DalraVo.TransportLayer
{
    // How a share reaches the app: through the phone's chooser with the app picked.
    public enum FacebookShareType
    {
        CHOOSER
    }

    public enum TwitterShareType
    {
        CHOOSER
    }

    public enum InstagramShareType
    {
        CHOOSER
    }

    public partial class TransportLayer
    {
        /// <summary>
        /// Shares a text and a picture to Facebook, Twitter or Instagram, or to any app the player picks.
        /// </summary>
        public static class ShareMediaManager
        {
            public static void ShareOnFacebook(string title, string text, Texture2D image, FacebookShareType shareType)
            {
                ShareSheet.Open("Facebook", title, text, image);
            }

            public static void ShareOnTwitter(string title, string text, Texture2D image, TwitterShareType shareType)
            {
                ShareSheet.Open("Twitter", title, text, image);
            }

            public static void ShareOnInstagram(string title, string text, Texture2D image, InstagramShareType shareType)
            {
                ShareSheet.Open("Instagram", title, text, image);
            }

            public static void NativeShare(string title, string text, Texture2D image)
            {
                ShareSheet.Open(null, title, text, image);
            }
        }
    }
}
