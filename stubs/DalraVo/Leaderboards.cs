// Stand-in for the leaderboard service behind DalraVo.TransportLayer.SocialPlatformManager (Google Play Games): signs the player in and keeps each board's best score.
using System;
using System.Collections.Generic;

namespace StandIn.Services
{
    public static class Leaderboards
    {
        public static bool SignedIn;
        public static readonly Dictionary<string, long> Best = new Dictionary<string, long>();

        static Leaderboards()
        {
            Engine.ResetHandlers += () => { SignedIn = false; Best.Clear(); };
        }

        // Answers on the next frame.
        public static void SignIn(Action<bool> answer)
        {
            Engine.Post(() => { SignedIn = true; answer(true); });
        }

        // A score reported while signed out is refused.
        public static void ReportScore(string leaderboardId, long score)
        {
            if (!SignedIn) return;
            if (!Best.TryGetValue(leaderboardId, out long best) || score > best) Best[leaderboardId] = score;
        }
    }
}
