/*
 * Configures a melee enemy skill on top of MeeleSkill. It sets only the tracking type, name,
 * attack animation, activation and hit sounds, and hides the charge material. The attack itself is
 * left to MeeleSkill, since only the name prefix and suffix are overridden.
 */
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class FrenzyMeeleSkill : MeeleSkill
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public FrenzyMeeleSkill()
            : this(null)
        {      
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="setCaster">Caster</param>
        public FrenzyMeeleSkill(BaseUnit setCaster)
            : base(TrackingType.FrenzyMeele, "FrenzyMeele", setCaster, UnitRace.None)
        {
            AnimationName = "Attack";
            SoundActivateName = "wpn_emit_axemaster_throw";
            SoundHitName = "wpn_hit_steel_flesh_1";

            HideChargeMaterial = true;
        }

        #region GetNamePrefix

        /// <summary>
        /// The empty prefix and suffix add no parts to the skill's displayed name.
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
