/*
 * Melee skill set up only by its tracking type, name, race and slash mesh; all behavior comes from
 * the base class.
 */
using Soulcraft.Entities.Units;
using Soulcraft.Engine;
using Delta.Utilities.Datatypes;
using Soulcraft.Helpers;
using Soulcraft.Entities.Projectiles;
using Delta.Utilities.Xml;
using Soulcraft.Entities;

namespace Soulcraft.Skills.Shapes.SwiftWing
{
	public class SwiftWingWeaponSkill : MeeleSkill
	{
		#region Init

		public SwiftWingWeaponSkill()
			: this( null )
		{ }

		public SwiftWingWeaponSkill(BaseUnit setCaster)
			: base( BaseSkill.TrackingType.Meele, "SwiftWingWeaponSkill", setCaster, UnitRace.Angel )
		{
			SlashEffectMeshName = "SlashDMesh";
		}

		#endregion
	}
}
