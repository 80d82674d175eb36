/*
 * MeeleSkill set up under the WingedBruteMeele tracking type with the name WingedBruteMeeleBoss,
 * the Attack animation, fixed sounds and a hidden charge material. It adds no behavior of its own.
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
	public class WingedBruteMeeleBossSkill : MeeleSkill
	{
		public WingedBruteMeeleBossSkill() : this(null)
		{
		}

		/// <summary>
		/// It shares its tracking type with WingedBruteMeeleSkill and differs from it only in the
		/// name string.
		/// </summary>
		public WingedBruteMeeleBossSkill(BaseUnit setCaster) :
			base(TrackingType.WingedBruteMeele, "WingedBruteMeeleBoss", setCaster, UnitRace.None)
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
