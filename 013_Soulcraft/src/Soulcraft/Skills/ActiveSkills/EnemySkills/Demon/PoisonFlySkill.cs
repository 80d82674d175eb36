/*
 * An enemy skill that fires homing projectiles at the caster's current target while active, once
 * the base class has set executeCast. It spreads FlySpawnCount launches over Duration. When the
 * skill is inactive, Tick clears executeCast and preloads the timer with one full interval, so the
 * first projectile of the next cast goes out on its first executing tick.
 */
using BralaVan;
using Delta.Utilities.Datatypes;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Entities.Units;
using Soulcraft.Equipment;
using Soulcraft.Multiplayer;

namespace Soulcraft.Skills.ActiveSkills.EnemySkills.Demon
{
    public class PoisonFlySkill : ActiveSkill
    {
        private const int FlySpawnCount = 3;
        private float skillActiveTime;

        public PoisonFlySkill()
            : this(null)
        {
        }

        public PoisonFlySkill(ICaster setCaster)
            : base(TrackingType.PoisonFly, "PoisonFly", setCaster, EquipmentType.Weapon, UnitRace.None)
        {
            AnimationName = "RangeAttack";
            PlayActivateSoundOnFinishedDelay = true;
            HideChargeMaterial = true;
        }

        public override void Tick()
        {
            base.Tick();

            if (IsActive)
            {
                if (executeCast && Caster.ParentLevel != null)
                {
                    // This is the spacing between launches. For example, a Duration of 3 gives one
                    // projectile per second.
                    var timeInterval = Duration/FlySpawnCount;

                    skillActiveTime += Time.Delta;
                    if (skillActiveTime > timeInterval)
                    {
                        // The interval is subtracted rather than the timer being set to zero. This
                        // keeps the leftover time, so spawn timing does not drift with frame
                        // length.
                        skillActiveTime -= timeInterval;

                        var projectile = new HomingProjectile(Caster, new Damage(Caster.Level, Damage, this,
                            ArmorModifiers, DamageType.Magical), ProjectileSpeed, AoERange, null,
                            EffectName, "RedFlyImpact", Caster.TargetUnit, Vector.Zero, 0, 0);

                        Caster.ParentLevel.Add(projectile);
                    }
                }
            }
            else
            {
                executeCast = false;
                // The timer is preloaded to a full interval, so the first delta added in the next
                // cast already exceeds it.
                skillActiveTime = Duration/FlySpawnCount;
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
