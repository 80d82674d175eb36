using Android.Content;
using Android.Gms.Games;
using Delta.Platforms.MonoDroid;
using Delta.Utilities.Achievements;

namespace Soulcraft.Engine.Achievements
{
    /// <summary>
    /// Achievement backend of Google Play Games: achievements and scores go to the player's Play
    /// Games account, and its overlays show them. Play Games knows an achievement as locked or
    /// unlocked, so progress is reported once it is complete.
    /// </summary>
    public class GoogleAchievement : IAchievement
    {
        #region ----- Private Variables -----
        /// <summary>
        /// Request code of the Play Games overlays; their result is not needed.
        /// </summary>
        private const int OverlayRequestCode = 9002;
        #endregion

        #region ----- IAchievement -----
        /// <summary>
        /// Unlocks an achievement
        /// </summary>
        /// <param name="achievement">The achievement to unlock</param>
        public void UnlockAchievement(string achievement)
        {
            PlayGames.GetAchievementsClient(MonoDroidActivity.Current).Unlock(achievement);
        }
        /// <summary>
        /// Updates an achievement's progress; a complete one (1 or more) is unlocked.
        /// </summary>
        /// <param name="achievement">The achievement to update.</param>
        /// <param name="progressPercent">The percentage of this achievement that has been unlocked (0 to 1).</param>
        public void UpdateAchievement(string achievement, float progressPercent)
        {
            if (progressPercent >= 1)
            {
                UnlockAchievement(achievement);
            }
        }
        /// <summary>
        /// Show the achievements overlay.
        /// </summary>
        public void ShowAchievementOverlay()
        {
            ShowOverlay(PlayGames.GetAchievementsClient(MonoDroidActivity.Current).AchievementsIntent);
        }
        /// <summary>
        /// Update the score on a leaderboard.
        /// </summary>
        /// <param name="leaderboardId">The ID of the leaderboard.</param>
        /// <param name="score">The new score of the leaderboard.</param>
        public void UpdateLeaderboard(string leaderboardId, long score)
        {
            PlayGames.GetLeaderboardsClient(MonoDroidActivity.Current).SubmitScore(leaderboardId, score);
        }
        /// <summary>
        /// Shows the leaderboards overlay.
        /// </summary>
        public void ShowLeaderboardOverlay(string leaderboardId)
        {
            ShowOverlay(PlayGames.GetLeaderboardsClient(MonoDroidActivity.Current).GetLeaderboardIntent(leaderboardId));
        }
        #endregion

        /// <summary>
        /// Starts the overlay activity that Play Games handed out, if it could.
        /// </summary>
        private static void ShowOverlay(Android.Gms.Tasks.Task intentTask)
        {
            if (intentTask.IsSuccessful)
            {
                MonoDroidActivity.Current.StartActivityForResult((Intent)intentTask.Result, OverlayRequestCode);
            }
        }
    }
}
