using System;
using System.Collections.Generic;
using Delta.Utilities.Achievements;
using Soulcraft.Effects;

namespace Soulcraft.Engine.Achievements
{
    /// <summary>
    /// Achievement backend that only records which achievements reached completion in this session.
    /// Leaderboards are not supported.
    /// </summary>
    public class SoulcraftAchievement : IAchievement
    {
        #region ----- Private Variables -----
        /// <summary>
        /// Contains the Soulcraft achievement effect overlay.
        /// </summary>
        IngameMessageEffect achievementEffect;
        /// <summary>
        /// A list of all achievements that have been already displayed in a session.
        /// </summary>
        List<string> alreadyDisplayedAchievements;
        #endregion

        #region ----- IAchievement -----
        /// <summary>
        /// Unlocks an achievements
        /// </summary>
        /// <param name="achievement">The achievement to unlock</param>
        public void UnlockAchievement(string achievement)
        {
            // The list is created lazily, so it is shared between UnlockAchievement and
            // UpdateAchievement only once either one has run.
            if (alreadyDisplayedAchievements == null)
            {
                alreadyDisplayedAchievements = new List<string>();
            }
            // Check if we already displayed this achievement
            if (!alreadyDisplayedAchievements.Contains(achievement))
            {
                // Each name is kept once, so repeated unlocks of the same achievement do not grow
                // the list.
                alreadyDisplayedAchievements.Add(achievement);
            }
        }
        /// <summary>
        /// Updates an achievement's progress on the platform.
        /// </summary>
        /// <param name="achievement">The achievement to update.</param>
        /// <param name="progressPercent">The percentage of this achievement that has been unlocked (0 to 1).</param>
        public void UpdateAchievement(string achievement, float progressPercent)
        {
            // Converts the 0..1 fraction to a percent capped at 100. For example, 0.5 gives 50 and
            // 1.2 gives 100.
            float progress = Math.Min(progressPercent * 100, 100);
            // Only a full 100 counts as an unlock. A value like 0.999 gives 99.9 and is not
            // recorded.
            if(progress == 100)
            {
                if (alreadyDisplayedAchievements == null)
                {
                    alreadyDisplayedAchievements = new List<string>();
                }
                // Check if we already displayed this achievement
                if (!alreadyDisplayedAchievements.Contains(achievement))
                {
                    alreadyDisplayedAchievements.Add(achievement);
                }
            }
            string text = "Achievement " + achievement + " updated to " + progress + "%";
        }
        /// <summary>
        /// Show the achievements overlay.
        /// </summary>
        public void ShowAchievementOverlay()
        {
        }
        /// <summary>
        /// Draws this achievement (render related calls from Update)
        /// </summary>
        public void Draw()
        {
            // Draw the achievements overlay effect
            if (achievementEffect != null)
            {
                // This stays null in the code shown, so Draw does nothing until it is assigned.
                achievementEffect.UpdateAndRender();
            }
        }
        /// <summary>
        /// Update the score on a leaderboard.
        /// </summary>
        /// <param name="leaderboardId">The ID of the leaderboard.</param>
        /// <param name="score">The new score of the leaderboard.</param>
        public void UpdateLeaderboard(string leaderboardId, long score)
        {
            // Callers must not route leaderboard updates here, because this always throws.
            throw new NotSupportedException();
        }
        /// <summary>
        /// Shows the leaderboards overlay.
        /// </summary>
        public void ShowLeaderboardOverlay(string leaderboardId)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
