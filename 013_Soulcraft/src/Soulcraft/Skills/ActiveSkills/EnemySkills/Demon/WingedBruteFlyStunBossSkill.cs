/*
 * MeeleSkill set up under the WingedBruteFlyStun tracking type with the name
 * WingedBruteFlyStunBoss, the Amulet equipment type, the Attack animation, fixed sounds and a
 * hidden charge material. Its name prefix and suffix are empty.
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
	public class WingedBruteFlyStunBossSkill : MeeleSkill
	{
		public WingedBruteFlyStunBossSkill() : this(null)
		{
			// The chained constructor has already set Amulet, so this repeat leaves Type the same.
			this.Type = EquipmentType.Amulet;
		}

		public WingedBruteFlyStunBossSkill(BaseUnit setCaster) :
			base(TrackingType.WingedBruteFlyStun, "WingedBruteFlyStunBoss", setCaster, UnitRace.None)
		{
			// Type is set after the base constructor runs, so Amulet replaces whatever type
			// MeeleSkill gave it.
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
