using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.SpellBuffs
{
    /// <summary>
    /// Marks the target for the skills that look for marked units; the mark shows its effect on
    /// the target and stays until a skill takes it off.
    /// </summary>
    public class MarkBuff : BaseBuff
    {
        #region Constructors (1)

        public MarkBuff()
            : base("Mark", null, TargetType.SpellOnly)
        {
        }

        #endregion Constructors 

        #region Methods (1)

        /// <summary>
        /// Sets the effect shown over the marked unit, none by default.
        /// </summary>
        public void Setup(string markEffectName = "")
        {
            EffectName = markEffectName;
        }

        #endregion Methods 
    }
}
