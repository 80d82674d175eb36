using Delta.Utilities;
using Delta.Utilities.Datatypes;
using BralaVan;

using Soulcraft.Skills;

namespace Soulcraft.AI.States.Enemies.PlayerBoss
{
    /// <summary>
    /// Represents an active skill combo.
    /// </summary>
    public class ActiveSkillCombo
    {
        /// <summary>
        /// The skill index.
        /// </summary>
        public int SkillIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// The remaining sequence count.
        /// </summary>
        public int RemainingCount
        {
            get;
            set;
        }

        /// <summary>
        /// The remaining time.
        /// </summary>
        public float RemainingTime
        {
            get;
            set;
        }

        /// <summary>
        /// The last update time.
        /// </summary>
        public long LastUpdateTime
        {
            get;
            set;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiveSkillCombo"/> class.
        /// </summary>
        /// <param name="skillIndex">Skill index.</param>
        /// <param name="count">Remaining count.</param>
        /// <param name="time">Remaining time.</param>
        public ActiveSkillCombo(int skillIndex, int count, float time)
        {
            this.SkillIndex = skillIndex;
            this.RemainingCount = count;
            this.RemainingTime = time;
            this.LastUpdateTime = Time.Milliseconds;
        }

        /// <summary>
        /// Updates the time. Returns <c>true</c> if the time is still going.
        /// </summary>
        /// <param name="milliseconds">Milliseconds.</param>
        public bool UpdateTime(long milliseconds)
        {
            // Elapsed time is the gap between the given clock reading and the last one, so passing
            // a reading older than LastUpdateTime adds time back instead of consuming it.
            RemainingTime -= milliseconds - LastUpdateTime;
            // Stored so the next call only subtracts the time since this call; the constructor
            // seeds it with Time.Milliseconds.
            LastUpdateTime = milliseconds;
            // A combo that lands exactly on zero still counts as running; only a negative
            // remainder ends it.
            if (RemainingTime < 0f)
            {
                return false;
            }
            return true;
        }
    }
}
