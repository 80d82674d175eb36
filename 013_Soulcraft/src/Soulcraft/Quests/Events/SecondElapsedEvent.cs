namespace Soulcraft.Quests.Events
{
    /// <summary>
    /// Event that gets fired at least once a second.
    /// </summary>
    public class SecondElapsedEvent : QuestEvent
    {
        /// <summary>
        /// Create a SecondElapsedEvent.
        /// </summary>
        public SecondElapsedEvent()
        {
        }
    }
}
