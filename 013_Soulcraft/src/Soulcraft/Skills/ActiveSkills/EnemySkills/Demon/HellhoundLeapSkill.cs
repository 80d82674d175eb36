/*
 * Configures the hellhound leap as a MeeleSkill in the amulet equipment slot, with an attack
 * animation, activation and hit sounds, and a hidden charge material. Everything beyond this setup
 * comes from MeeleSkill.
 */
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class HellhoundLeapSkill : MeeleSkill
    {
        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public HellhoundLeapSkill()
            : this(null)
        {
            Type = EquipmentType.Amulet;           
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="setCaster">Caster</param>
        public HellhoundLeapSkill(BaseUnit setCaster)
            : base(TrackingType.HellhoundLeap, "HellhoundLeap", setCaster, UnitRace.None)
        {
            // MeeleSkill's constructor takes no equipment type, so the amulet slot is set after it
            // runs.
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
