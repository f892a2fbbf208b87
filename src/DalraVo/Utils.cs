using UnityEngine;

namespace DalraVo
{
    /// <summary>
    /// Opens the game's store page and the studio's social pages.
    /// </summary>
    public class Utils
    {
        public static readonly Utils Instance = new Utils();

        public string facebookPageURL = "https://www.facebook.com/";
        public string twitterPageURL = "https://twitter.com/";
        public string youtubePageURL = "https://www.youtube.com/";
        public string instagramPageURL = "https://www.instagram.com/";

        public static string StorePageURL
        {
            get { return "https://play.google.com/store/apps/details?id=" + Application.identifier; }
        }

        public void OpenFacebookPage()
        {
            Application.OpenURL(facebookPageURL);
        }

        public void OpenTwitterPage()
        {
            Application.OpenURL(twitterPageURL);
        }

        public void OpenYoutubePage()
        {
            Application.OpenURL(youtubePageURL);
        }

        public void OpenInstagramPage()
        {
            Application.OpenURL(instagramPageURL);
        }
    }
}
