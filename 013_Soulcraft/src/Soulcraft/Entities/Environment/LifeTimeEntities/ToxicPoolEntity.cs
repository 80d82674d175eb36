/*
 * Poison pool that starts its ground effect on its first Tick and then, through base.Tick, lives
 * for the duration given to the constructor. Every half second it damages each living unit in
 * range that is neither the caster nor on the caster's team, and spawns a hit effect at each of
 * them. GetPreloadData registers both effect names with the preload data.
 */
using BralaVan;
using Android.Runtime;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Soulcraft.Skills;
using Soulcraft.Entities.Units;
using Soulcraft.Level;
using Soulcraft.Effects;

namespace Soulcraft.Entities.Environment.LifeTimeEntities
{
    /// <summary>
    /// Poison pool that hurts every unit of another team in range every half second for its
    /// lifetime, showing the hit effect on each poisoned unit.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class ToxicPoolEntity : BaseLifeTimeEntity
    {
        private Damage damage;
        private float effectRange;
        private string hitEffectName;
        private string effectName;
        /// <summary>
        /// Set by the constructor so the pool effect is started exactly once, on the first Tick.
        /// </summary>
        private bool firstRun;

        public ToxicPoolEntity(ICaster setCaster, Vector setPosition, float setDuration, Damage setDamage, float setRange, string effectName, string hitEffectName) :
            base(setCaster, setPosition, setDuration)
        {
            damage = setDamage;
            effectRange = setRange;
            this.hitEffectName = hitEffectName;
            this.effectName = effectName;
            firstRun = true;
        }

        public override void Tick()
        {
            if (firstRun)
            {
                if (effectName != "")
                {
                    // The result goes into the base class's effect field. It is skipped when no
                    // effect name was given.
                    effect = EditorEffect.Activate(effectName, Position + SoulcraftLevel.EffectOffsetFromGround);
                }
                firstRun = false;
            }

            base.Tick();
            // Nothing happens while the pool is not in a level.
            if (ParentLevel != null && Time.CheckEvery(0.5f))
            {
                ParentLevel.ForEachEntity2D(entity =>
                {
                    BaseUnit unit = entity as BaseUnit;
                    // All four tests must pass, so the caster, its team and dead units are never
                    // hurt.
                    if (unit != null && unit != Caster && unit.Team != Caster.Team && !unit.IsDead)
                    {
                        // Every unit in range takes the same Damage each half second.
                        unit.TakeDamage(Caster, damage, true);
                        if (hitEffectName != "")
                        {
                            EditorEffect.Activate(hitEffectName, unit.Position + SoulcraftLevel.EffectOffsetFromGround);
                        }
                    }

                    // The callback returns true for every entity it is given, including the ones
                    // it skips.
                    return true;
                }, this.Position, this.effectRange);
            }
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            data.AddEffect(effectName, 3);
            data.AddEffect(hitEffectName, 3);
        }
    }
}
