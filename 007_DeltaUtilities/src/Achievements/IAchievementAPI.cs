#region Using Statements

#endregion

namespace Delta.Utilities.Achievements
{
    /// <summary>
    /// Achievements and leaderboards are addressed by string id. Progress is a float percent, and
    /// scores are long, so values beyond int range fit.
    /// </summary>
    public interface IAchievementAPI
    {
        // Unlocks an achievement
        void UnlockAchievement(string achievement);
        // Updates the progress of an achievement
        void UpdateAchievement(string achievementId, float progressPercent);
        // Shows the achievement overlay
        void ShowAchievementOverlay();

        // Updates a leaderboard
        void UpdateLeaderboard(string leaderboardId, long score);
        // Shows a leaderboard overlay
        void ShowLeaderboardOverlay(string leaderboardId);

        // The user has to select the achievement in the UI
        bool NeedsAchievementPage { get; }
        bool HasLeaderboards { get; }
    }
}
