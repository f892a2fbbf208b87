/// <summary>
/// Holds leaderboard id strings as compile-time constants, so callers refer to leaderboards by name
/// instead of repeating raw ids.
/// </summary>
public static class GPGSIds {
    public const string leaderboard_high_score = "LEADERBOARD_HIGH_SCORE_ID";
    public const string leaderboard_kills = "LEADERBOARD_KILLS_ID";
    public const string leaderboard_max_combo = "LEADERBOARD_MAX_COMBO_ID";
    public const string leaderboard_survival_time = "LEADERBOARD_SURVIVAL_TIME_ID";
}
