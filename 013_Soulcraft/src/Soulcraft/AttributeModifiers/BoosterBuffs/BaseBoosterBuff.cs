/*
 * Buffs that attach a named visual effect to their target: Activate spawns it at the target's
 * position once base activation succeeds, Tick keeps it on the target, and Deactivate stops and
 * releases it.
 */
using Soulcraft.Effects;

namespace Soulcraft.AttributeModifiers.BoosterBuffs
{
    public abstract class BaseBoosterBuff : BaseBuff
    {
        protected string effectName;
        protected EditorEffect effect;

        protected BaseBoosterBuff()
            : this(null, "")
        {
        }

        protected BaseBoosterBuff(Entities.Units.BaseUnit setCaster, string effectName)
            : base("", null, TargetType.SpellOnly)
        {
            this.effectName = effectName;
        }

        public override bool Activate(Entities.Units.BaseUnit target)
        {
            if (!base.Activate(target)) return false;
            LoadEffect();
            return true;
        }

        protected virtual void LoadEffect()
        {
            // An empty name means no effect, and the null check stops a repeated activation from
            // spawning a second one.
            if (effectName != "" && effect == null)
                effect = EditorEffect.Activate(effectName, Target.Position);
        }

        public override void Deactivate()
        {
            base.Deactivate();
            if (effect != null)
            {
                effect.Deactivate();
                // Clearing the field lets a later Activate load the effect again.
                effect = null;
            }
        }

        public override void Tick()
        {
            base.Tick();
            if (effect != null)
                effect.Effect.Position = Target.Position;
        }
    }
}
