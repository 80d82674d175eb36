/*
 * MeeleSkill set up with the WaspMeele tracking type and name, the Attack animation, fixed
 * activate and hit sounds, a hidden charge material, and an empty name prefix and suffix. The
 * class adds no behavior beyond these settings.
 */
using Soulcraft.Entities;
using Soulcraft.Entities.Units;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
	/// <summary>
	/// Same as meele along with poison.
	/// </summary>
	public class WaspMeeleSkill : MeeleSkill
	{
		/// <summary>
		/// Creates the skill with no caster.
		/// </summary>
		public WaspMeeleSkill() : this(null)
		{
		}

		public WaspMeeleSkill(BaseUnit setCaster) :
			base(TrackingType.WaspMeele, "WaspMeele", setCaster, UnitRace.None)
		{
			AnimationName = "Attack";
			this.SoundActivateName = "wpn_emit_axemaster_throw";
			this.SoundHitName = "wpn_hit_steel_flesh_1";
			HideChargeMaterial = true;
		}

		/// <summary>
		/// An empty prefix and suffix leave the skill's name without additions.
		/// </summary>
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
