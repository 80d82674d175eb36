/*
 * Configures the hellhound bite as a MeeleSkill with an attack animation, sounds and a hidden
 * charge material, and adds an activation effect. After the base activation succeeds, EffectName
 * plays one unit above the caster. This happens only for FelHound casters with a non-empty effect
 * name. Other casters get the plain melee activation.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class HellhoundBiteSkill : MeeleSkill
    {
        #region Constructor

        /// <summary>
        /// Default constructor.
        /// </summary>
        public HellhoundBiteSkill()
            : this(null)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="setCaster">Caster</param>
        public HellhoundBiteSkill(BaseUnit setCaster)
            : base(TrackingType.HellhoundBite, "HellhoundBite", setCaster, UnitRace.None)
        {
            AnimationName = "Attack";
            SoundActivateName = "wpn_emit_axemaster_throw";
            SoundHitName = "wpn_hit_steel_flesh_1";

            HideChargeMaterial = true;
        }
        #endregion Constructor

        #region Activate

        /// <summary>
        /// Activates the skill and cast the spell.
        /// </summary>
        /// <param name="position">Target</param>
        /// <param name="direct">Should check AI? Direct means yes.</param>
        /// <returns>Has it been activated?</returns>
        public override bool Activate(Vector position, bool direct)
        {
            if (base.Activate(position, direct))
            {
                // Both conditions are needed. An empty name plays nothing, and casters of any
                // other type get no effect even when a name is set.
                if (!EffectName.Equals("") && Caster is Entities.Units.Enemies.CannonFodderEnemies.FelHound)
                {
                    // Vector.UnitZ lifts the effect one unit above the caster's position.
                    EditorEffect.Activate(EffectName, Caster.Position + Vector.UnitZ);
                }
                return true;
            }
            return false;
        }
        #endregion Activate

        #region GetNamePrefix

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
