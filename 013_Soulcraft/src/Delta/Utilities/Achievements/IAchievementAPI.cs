/*
 * Offers the same five operations as IAchievement, plus two read-only flags that tell callers
 * whether an achievement page is needed and whether leaderboards exist.
 */
using System;
namespace Delta.Utilities.Achievements
{
    public interface IAchievementAPI
    {
        void UnlockAchievement(String achievement);

        void UpdateAchievement(string achievementId, float progressPercent);

        void ShowAchievementOverlay();

        void UpdateLeaderboard(string leaderboardId, long score);

        void ShowLeaderboardOverlay(string leaderboardId);

        Boolean NeedsAchievementPage { get; }

        Boolean HasLeaderboards { get; }
    }
}
