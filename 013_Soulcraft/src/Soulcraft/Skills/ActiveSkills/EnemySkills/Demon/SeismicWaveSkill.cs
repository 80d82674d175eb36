/*
 * A seismic wave skill tied to the weapon slot. Whenever the base class sets executeCast, Tick
 * clears the flag and launches one SeismicWaveProjectile into the caster's level, with magical
 * damage built from the caster's level, Damage and ArmorModifiers.
 */
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class SeismicWaveSkill : ActiveSkill
    {
        public SeismicWaveSkill()
            : this(null)
        {
        }

        public SeismicWaveSkill(ICaster setCaster)
            : base(TrackingType.SeismicWave, "SeismicWave", setCaster, EquipmentType.Weapon, UnitRace.None)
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
                // The flag is cleared first, so each cast yields at most one wave, even when the
                // caster has no level to add it to.
                executeCast = false;
                if (Caster.ParentLevel != null)
                {
                    var projectile = new SeismicWaveProjectile(Caster,
                        new Damage(Caster.Level, Damage, this, ArmorModifiers, DamageType.Magical),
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
