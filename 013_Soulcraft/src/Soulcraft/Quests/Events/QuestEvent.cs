namespace Soulcraft.Quests.Events
{
    /// <summary>
    /// Abstract base class for quest events.
    /// </summary>
    public abstract class QuestEvent
    {
        /// <summary>
        /// Create a Quest event.
        /// </summary>
        protected QuestEvent()
        {
        }
    }
}
