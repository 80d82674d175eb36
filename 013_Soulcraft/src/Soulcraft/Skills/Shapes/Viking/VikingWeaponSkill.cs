/*
 * A melee skill that adds only the SlashFMesh slash mesh to its MeeleSkill base.
 */
using Soulcraft.AttributeModifiers;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Level;
using Delta.Utilities.Xml;

namespace Soulcraft.Skills.Shapes.Viking
{
	public class VikingWeaponSkill : MeeleSkill
	{
		/// <summary>
		/// Chains to the other constructor, which already sets the same mesh name.
		/// </summary>
		public VikingWeaponSkill() : this(null) 
		{
			SlashEffectMeshName = "SlashFMesh";
		}

		public VikingWeaponSkill(BaseUnit setCaster) : base(TrackingType.Meele, "VikingWeaponSkill", setCaster, UnitRace.Angel)
		{
			SlashEffectMeshName = "SlashFMesh";
		}
	}
}
