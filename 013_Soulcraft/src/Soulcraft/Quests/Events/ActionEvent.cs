/*
 * Wraps one ActionType that the player performed as a QuestEvent. The constructor only stores the
 * value, and the object can then be queued with the other quest events.
 */
using System;

namespace Soulcraft.Quests.Events
{
    /// <summary>
    /// Action event for player to react on.
    /// </summary>
    public class ActionEvent : QuestEvent
    {
        /// <summary>
        /// What the player did.
        /// </summary>
        public ActionType Action { get; set; }

        /// <summary>
        /// Create a action event.
        /// </summary>
        /// <param name="action">Action that occured.</param>
        public ActionEvent(ActionType action) : base()
        {
            Action = action;
        }
    }
}
