using Soulcraft.AttributeModifiers;
using Soulcraft.Skills;

namespace Soulcraft.AttributeModifiers.SkinBuffs
{
    /// <summary>
    /// Ember effect on a character.
    /// </summary>
    public class EmberEffectBuff : BaseBuff
    {
        /// <summary>
        /// Default constructor for the <see cref="Soulcraft.AttributeModifiers.SkinBuffs.EmberEffectBuff"/>.
        /// </summary>
        public EmberEffectBuff() : base("Bonus Gold", null, TargetType.SpellOnly)
    	{
            // The effect is attached to the head bone so it follows the character's head.
            EffectName = "BuffGoldFind";
            AttachToHeadbone = true;
    	}
    }
}
