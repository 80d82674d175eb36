/*
 * Reports that a level has ended, with its number and whether it was won. LevelFinishQuest
 * compares both fields with its own LevelNumber and NeedToWin to decide whether it is solved.
 */
namespace Soulcraft.Quests.Events
{
    /// <summary>
    /// Event to call when a level ends.
    /// </summary>
    public class LevelEndEvent : QuestEvent
    {
        /// <summary>
        /// The level num.
        /// </summary>
        public int LevelNumber;
        /// <summary>
        /// If the level is won.
        /// </summary>
        public bool LevelWon;

        /// <summary>
        /// Create LevelEndEvent.
        /// </summary>
        /// <param name="levelNumber">Level number.</param>
        /// <param name="levelWon">If level was won.</param>
        public LevelEndEvent(int levelNumber, bool levelWon)
        {
            LevelNumber = levelNumber;
            LevelWon = levelWon;
        }
    }
}
