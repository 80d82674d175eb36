/*
 * Configures a grunt melee attack on MeeleSkill and assigns it to the amulet equipment slot. It
 * also sets the attack animation, activation and hit sounds, and hides the charge material.
 */
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class GruntHartAttackSkill : MeeleSkill
    {
        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public GruntHartAttackSkill()
            : this(null)
        {
            Type = EquipmentType.Amulet;    
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="setCaster">Caster</param>
        public GruntHartAttackSkill(BaseUnit setCaster)
            : base(TrackingType.GruntHartAttack, "GruntHartAttack", setCaster, UnitRace.None)
        {
            // MeeleSkill's constructor takes no equipment type, so the slot is set here, after the
            // base call has run.
            Type = EquipmentType.Amulet;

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
