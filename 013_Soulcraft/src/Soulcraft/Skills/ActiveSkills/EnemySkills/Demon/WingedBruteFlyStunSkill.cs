/*
 * MeeleSkill set up under the WingedBruteFlyStun tracking type and name, with the Amulet equipment
 * type, the Attack animation, fixed sounds and a hidden charge material. Its name prefix and
 * suffix are empty.
 */
using System;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Delta.Utilities.Datatypes;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
	/// <summary>
	/// Same as meele attack. Used by stunner flyers.
	/// </summary>
	public class WingedBruteFlyStunSkill : MeeleSkill
	{
		public WingedBruteFlyStunSkill() : this(null)
		{
			// The chained constructor has already set Amulet, so Type ends up unchanged.
			this.Type = EquipmentType.Amulet;
		}

		public WingedBruteFlyStunSkill(BaseUnit setCaster) :
			base(TrackingType.WingedBruteFlyStun, "WingedBruteFlyStun", setCaster, UnitRace.None)
		{
			// Set after the base constructor, so Amulet replaces the type MeeleSkill gives.
			this.Type = EquipmentType.Amulet;
			AnimationName = "Attack";
			this.SoundActivateName = "wpn_emit_axemaster_throw";

			this.SoundHitName = "wpn_hit_steel_flesh_1";
			HideChargeMaterial = true;
		}

		public override string GetNamePrefix()
		{
			return "";
		}

		public override string GetNameSuffix()
		{
			return "";
		}
	}
}
