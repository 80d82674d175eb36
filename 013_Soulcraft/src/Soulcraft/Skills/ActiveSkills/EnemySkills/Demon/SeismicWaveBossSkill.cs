/*
 * A boss seismic wave skill. Each time the base class sets executeCast, Tick clears the flag and
 * adds one SeismicWaveProjectile to the caster's level. The projectile carries magical damage from
 * the caster's level, Damage and ArmorModifiers.
 */
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class SeismicWaveBossSkill : ActiveSkill
    {
        public SeismicWaveBossSkill()
            : this(null)
        {
        }

        /// <summary>
        /// Passes EquipmentType.Boots and the name "SeismicWaveBoss" to the base class.
        /// SeismicWaveSkill passes Weapon and "SeismicWave".
        /// </summary>
        public SeismicWaveBossSkill(ICaster setCaster)
            : base(TrackingType.SeismicWave, "SeismicWaveBoss", setCaster, EquipmentType.Boots, UnitRace.None)
        {
            AnimationName = "RangedAttack";
            PlayActivateSoundOnFinishedDelay = true;
            HideChargeMaterial = true;
        }

        public override void Tick()
        {
            base.Tick();

            if (executeCast)
            {
                // The flag is cleared before the level check, so a cast with no level is dropped
                // rather than retried on the next tick.
                executeCast = false;
                if (Caster.ParentLevel != null)
                {
                    var projectile = new SeismicWaveProjectile(Caster,
                        new Damage(Caster.Level, Damage, this, ArmorModifiers,  DamageType.Magical),
                        ProjectileSpeed, AoERange, EffectName, "");

                    Caster.ParentLevel.Add(projectile);
                }
            }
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
