/*
 * Covers achievement and leaderboard operations: unlock, report percent progress, post a long
 * score and show overlays.
 */
using System;
namespace Delta.Utilities.Achievements
{
    public interface IAchievement
    {
        void UnlockAchievement(String achievement);

        void UpdateAchievement(string achievementId, float progressPercent);

        void ShowAchievementOverlay();

        void UpdateLeaderboard(string leaderboardId, long score);

        void ShowLeaderboardOverlay(string leaderboardId);
    }
}
