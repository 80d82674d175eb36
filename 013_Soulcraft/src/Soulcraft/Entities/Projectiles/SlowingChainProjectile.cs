/*
 * Fires a chain that, after a hit the base class accepts, slows the unit with a movement-speed
 * buff for a set duration. It starts at the caster's position and direction, uses a wide scan
 * radius of 1.4 and has no explosion effect. Damage, the trail and removal are handled by the base
 * OnHit.
 */
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Engine;
using Soulcraft.Entities.Units;
using Soulcraft.Skills;

namespace Soulcraft.Entities.Projectiles
{
    [global::Android.Runtime.PreserveAttribute(AllMembers = true)]
    public class SlowingChainProjectile : BaseProjectile
    {
        float duration;
        float movementReduction;
        string slowedEffectName;

        /// <summary>
        /// Sound played when the slow starts; empty by default, and passed to the buff as is.
        /// </summary>
        public string SlowedSoundName { get; set; }
        public string SlowedEndSoundName { get; set; }

        public SlowingChainProjectile(ICaster setCaster, float setSpeed, float setDistance, string setTrailEffectName, float setDuration, float setMoveSpeedReduction, string setSlowedEffectName, Damage setDamage) 
            : base(setCaster, setCaster.Position, setCaster.Direction, setSpeed, setDistance, setDamage, 1.4f, setTrailEffectName, "")
        {
            duration = setDuration;
            movementReduction = setMoveSpeedReduction;
            slowedEffectName = setSlowedEffectName;
            SlowedSoundName = "";
            SlowedEndSoundName = "";
        }

        protected override bool OnHit(BaseUnit hitUnit)
        {
            // A friendly unit the base class refuses is not slowed, and the chain keeps flying.
            if (base.OnHit(hitUnit) == false)
            {
                return false;
            }

            if (hitUnit != null)
            {
                // Passes the duration, the movement reduction and the slowed effect name straight
                // to the buff.
                MoveSpeedReductionBuff moveBuff = new MoveSpeedReductionBuff(Caster, duration, movementReduction, slowedEffectName);
                moveBuff.SoundNameActivate = SlowedSoundName;
                moveBuff.SoundNameDeactivate = SlowedEndSoundName;
                moveBuff.Activate(hitUnit);
            }

            return true;
        }
    }
}
