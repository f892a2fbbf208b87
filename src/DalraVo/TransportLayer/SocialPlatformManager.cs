using System;
using StandIn.Services;

namespace DalraVo.TransportLayer
{
    public partial class TransportLayer
    {
        /// <summary>
        /// Signs the player in to the leaderboard service at launch (AuthenticateCallback tells whether it
        /// worked) and reports scores to its leaderboards.
        /// </summary>
        public static class SocialPlatformManager
        {
            public static event Action<bool> AuthenticateCallback;

            // A launch starts without the listeners of the last one, then signs in.
            internal static void Initialize()
            {
                AuthenticateCallback = null;
                Leaderboards.SignIn(success =>
                {
                    if (AuthenticateCallback != null)
                        AuthenticateCallback(success);
                });
            }

            public static void ReportScore(long score, string leaderboardId)
            {
                Leaderboards.ReportScore(leaderboardId, score);
            }
        }
    }
}
