/*
 * Adds the buff's Modifier to ExtraExperience in ApplyValues, and preloads one BuffExtraExperience
 * effect, the same name the constructor sets as its effect.
 */
using Soulcraft.Engine;
using Soulcraft.Entities.Units;

namespace Soulcraft.AttributeModifiers.SkinBuffs
{
    public class ExtraExperienceBuff : BaseBuff
    {
        public ExtraExperienceBuff()
            : base("ExtraExperience", null, TargetType.SpellOnly)
        {
			// This name matches the effect preloaded in GetPreloadData below, so the two must be
			// changed together.
			EffectName = "BuffExtraExperience";
        }

		#region Overridden methods
		public override void ApplyValues(BuffProperties properties)
		{
			properties.ExtraExperience += Modifier;
		}

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);
			data.AddEffect("BuffExtraExperience", 1);
		}
		#endregion
	}
}
