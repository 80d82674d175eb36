/*
 * Records one unit death for quest logic: the unit that died, the active skill that killed it and
 * the level time it happened. The constructor sets all three public fields, and the object can
 * then be queued through QuestManager.AddQuestEvent like any other QuestEvent.
 */
using Soulcraft.Entities.Units;
using Soulcraft.Skills;

namespace Soulcraft.Quests.Events
{
    /// <summary>
    /// Event if unit is killed.
    /// </summary>
    public class KillEvent : QuestEvent
    {
        /// <summary>
        /// Unit that was killed.
        /// </summary>
        public BaseUnit KilledUnit;
        /// <summary>
        /// Skill that killed the unit
        /// </summary>
        public ActiveSkill KillSkill;
        /// <summary>
        /// Level time when event occured.
        /// </summary>
        public long KillTime;

        /// <summary>
        /// Create a KillEvent
        /// </summary>
        /// <param name="killedUnit">Unit that was killed.</param>
        /// <param name="killSkill">Skill that killed the unit.</param>
        /// <param name="killTime">Level time when event occured.</param>
        public KillEvent(BaseUnit killedUnit, ActiveSkill killSkill, long killTime)
        {
            KilledUnit = killedUnit;
            KillSkill = killSkill;
            KillTime = killTime;
        }
    }
}
