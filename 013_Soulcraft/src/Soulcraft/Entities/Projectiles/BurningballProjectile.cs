/*
 * Fires a projectile that, after a hit the base class accepts, also sets the unit burning with a
 * health-reducing buff. It starts at the caster's position, uses a scan radius of 0.5 and has no
 * explosion effect. The burn's strength, level and skill come from a second Damage value, not from
 * the impact damage.
 */
using Delta.Utilities.Datatypes;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;

namespace Soulcraft.Entities.Projectiles
{
    [global::Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class BurningballProjectile : BaseProjectile
    {
        float duration;
        Damage burningDamage;
        string burningEffectName;

        /// <summary>
        /// Sound played when the burn starts; empty by default, and passed to the buff as is.
        /// </summary>
        public string BurningSoundName { get; set; }
        public string BurningEndSoundName { get;  set; }
        public BurningballProjectile(ICaster setCaster, Vector direction, float setSpeed, float setDistance, string setTrailEffectName,
            float setDuration, Damage setBurningDamage, string setBurningEffectName, Damage setDamage) : base(setCaster, setCaster.Position, direction, setSpeed, setDistance, setDamage, 0.5f, setTrailEffectName, "")
        {
            duration = setDuration;
            burningDamage = setBurningDamage;
            burningEffectName = setBurningEffectName;
            BurningSoundName = "";
            BurningEndSoundName = "";
        }

        protected override bool OnHit(BaseUnit hitUnit)
        {
            // The base class has already dealt damage and removed the projectile when it returns
            // true. A refused friendly unit gets no burn, and the projectile keeps flying.
            if (base.OnHit(hitUnit) == false)
            {
                return false;
            }

            if (hitUnit != null)
            {
                // The buff lasts duration and uses the strength, level and skill of the burning
                // damage.
                HealthReductionBuff burningBuff = new HealthReductionBuff(Caster, duration, burningDamage.Strength, burningEffectName, burningDamage.Level, burningDamage.Skill);
                burningBuff.SoundNameActivate = BurningSoundName;
                burningBuff.SoundNameDeactivate = BurningEndSoundName;
                burningBuff.Activate(hitUnit);
            }

            return true;
        }
    }
}
