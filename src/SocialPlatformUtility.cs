using UnityEngine;

/// <summary>
/// The game's leaderboards (ids from GPGSIds) and its answer to the leaderboard sign-in.
/// </summary>
public class SocialPlatformUtility
{
    public static readonly string ScoreLeaderboardID = GPGSIds.leaderboard_high_score;
    public static readonly string KillLeaderboardID = GPGSIds.leaderboard_kills;
    public static readonly string SurviveTimeLeaderboardID = GPGSIds.leaderboard_survival_time;
    public static readonly string MaxComboboardID = GPGSIds.leaderboard_max_combo;

    public static void SocialPlatformManager_AuthenticateCallback(bool success)
    {
        Debug.Log(success ? "Signed in to the leaderboards" : "Leaderboard sign-in failed");
    }
}
