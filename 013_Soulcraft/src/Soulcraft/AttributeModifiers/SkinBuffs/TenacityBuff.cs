/*
 * Adds the buff's Modifier to the Tenacity value in ApplyValues. The one-argument constructor also
 * sets an effect name and attaches that effect to the head bone.
 */
using Soulcraft.Entities.Units;

namespace Soulcraft.AttributeModifiers.SkinBuffs
{
    public class TenacityBuff : BaseBuff
    {
        
		/// <summary>
		/// Chains to the parameterless constructor first, so the base setup runs before the effect
		/// settings.
		/// </summary>
		public TenacityBuff(string effectName)
			: this()
        {
			EffectName = effectName;
			AttachToHeadbone = true;
		}

		public TenacityBuff()
            : base("Tenacity", null, TargetType.SpellOnly)
        {
        }
             
         public override void ApplyValues(BuffProperties properties)
        {
            properties.Tenacity += Modifier;
        }
    }
}
