/*
 * Reports that a unit came back to life, with the revived unit and the time it happened. It only
 * carries data: the constructor stores both arguments in public fields, and the object is queued
 * like any other QuestEvent.
 */
using Soulcraft.Entities.Units;

namespace Soulcraft.Quests.Events
{
    /// <summary>
    /// Event to call if a unit revives.
    /// </summary>
    public class ReviveEvent : QuestEvent
    {
        /// <summary>
        /// Revived unit.
        /// </summary>
        public BaseUnit RevivedUnit;
        /// <summary>
        /// Time of the revive.
        /// </summary>
        public long ReviveTime;

        /// <summary>
        /// Create a ReviveEvent.
        /// </summary>
        /// <param name="revivedUnit">Unit that revived.</param>
        /// <param name="reviveTime">Time of the revive.</param>
        public ReviveEvent(BaseUnit revivedUnit, long reviveTime)
        {
            RevivedUnit = revivedUnit;
            ReviveTime = reviveTime;
        }
    }
}
