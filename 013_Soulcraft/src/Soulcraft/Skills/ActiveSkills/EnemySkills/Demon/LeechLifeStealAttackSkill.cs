/*
 * Configures a leech attack as a MeeleSkill with its tracking type and name, attack animation,
 * activation and hit sounds, and a hidden charge material. The class adds only this setup and
 * empty name parts on top of MeeleSkill.
 */
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class LeechLifeStealAttackSkill : MeeleSkill
    {
        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public LeechLifeStealAttackSkill()
            : this(null)
        {
            
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="setCaster">Caster</param>
        public LeechLifeStealAttackSkill(BaseUnit setCaster)
            : base(TrackingType.LeechLifeSteal, "LeechLifeSteal", setCaster, UnitRace.None)
        {
            AnimationName = "Attack";
            SoundActivateName = "wpn_emit_axemaster_throw";
            SoundHitName = "wpn_hit_steel_flesh_1";

            HideChargeMaterial = true;
        }
        #endregion Constructor
		
		#region GetNamePrefix
        /// <summary>
        /// The empty prefix and suffix add nothing to the displayed name.
        /// </summary>
        public override string GetNamePrefix()
        {
            return "";
        }
        #endregion GetNamePrefix

        #region GetNameSuffix
        public override string GetNameSuffix()
        {
            return "";
        }
        #endregion GetNameSuffix

    }
}
