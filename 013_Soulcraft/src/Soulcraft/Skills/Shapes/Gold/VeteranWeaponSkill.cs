/*
 * A melee skill that adds only two things to its MeeleSkill base: the SlashEMesh slash mesh and
 * two Sunfire effects it preloads, three instances each.
 */
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Level;
using Delta.Utilities.Xml;

namespace Soulcraft.Skills.Shapes.Gold
{
	public class VeteranWeaponSkill : MeeleSkill
	{
		/// <summary>
		/// Chains to the other constructor, which already sets the same mesh name.
		/// </summary>
		public VeteranWeaponSkill() : this(null)
		{
			SlashEffectMeshName = "SlashEMesh";
		}

		public VeteranWeaponSkill(BaseUnit setCaster) : base(TrackingType.Meele, "VeteranWeaponSkill", setCaster, UnitRace.Angel)
		{
			SlashEffectMeshName = "SlashEMesh";
		}

		public override void GetPreloadData(PreloadData data)
		{
			base.GetPreloadData(data);

			data.AddEffect("SunfireConsume", 3);
			data.AddEffect("SunfireMark", 3);
		}
	}
}
