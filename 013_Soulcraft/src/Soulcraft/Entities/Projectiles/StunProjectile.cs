/*
 * Fires a projectile from the caster's position that stuns an enemy unit that can be stunned. It
 * reports a hit only when such a stun is applied.
 */
using Android.Runtime;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Soulcraft.Skills;
using Soulcraft.Entities.Units;
using Soulcraft.AttributeModifiers.SpellBuffs;

namespace Soulcraft.Entities.Projectiles
{
    [Preserve(AllMembers = true)]
    public class StunProjectile : BaseProjectile
    {
        private readonly float duration;

        /// <summary>
        /// The projectile always starts at the caster's current position.
        /// </summary>
        public StunProjectile(ICaster setCaster, Vector direction, float setSpeed, float setDistance, float setDuration, Damage setDamage, string effectName, string explosionEffectName)
            : base(setCaster, setCaster.Position, direction, setSpeed, setDistance, setDamage, 0.5f, effectName, explosionEffectName)
        {
            duration = setDuration;
        }

        protected override bool OnHit(BaseUnit hitUnit)
        {
            base.OnHit(hitUnit);

            // A null unit, a unit on the caster's team or one that cannot be stunned gives false,
            // and the result of the base OnHit is not used.
            if (hitUnit != null)
                if (hitUnit.Team != Caster.Team)
                    if (hitUnit.Stunable)
                    {
                        // The stun lasts for the duration passed to the constructor.
                        var buff = new StunningBuff(Caster, duration, "Stun");
                        buff.Activate(hitUnit);
                        return true;
                    }

            return false;
        }
    }
}
