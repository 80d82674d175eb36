/*
 * MeeleSkill set up under the WingedBruteMeele tracking type and name, with the Attack animation,
 * fixed activate and hit sounds, and a hidden charge material. Its name prefix and suffix are
 * empty.
 */
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Delta.Utilities.Datatypes;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
	/// <summary>
	/// Same as meele attack.
	/// </summary>
	public class WingedBruteMeeleSkill : MeeleSkill
	{
		/// <summary>
		/// Creates the skill with no caster.
		/// </summary>
		public WingedBruteMeeleSkill() : this(null)
		{
		}

		public WingedBruteMeeleSkill(BaseUnit setCaster) :
			base(TrackingType.WingedBruteMeele, "WingedBruteMeele", setCaster, UnitRace.None)
		{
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
