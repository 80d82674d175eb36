/*
 * Places a lava hazard that starts its visual on the first tick, a ground offset above Position,
 * and then pulses every half second. Each pulse damages every unit in effectRange that is neither
 * the caster nor on the caster's team, and adds a fresh slow and a burning buff. Pulse damage is
 * strength times the interval, so the given strength works as damage per second. Expiry is left to
 * BaseLifeTimeEntity.Tick.
 */
using System;
using BralaVan;
using Android.Runtime;
using Delta.Rendering;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Delta.Rendering.Models;
using Soulcraft.AttributeModifiers.SpellBuffs;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Helpers;
using Soulcraft.Skills;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Level;
using Soulcraft.Effects;

namespace Soulcraft.Entities.Environment.LifeTimeEntities
{
    [Preserve(AllMembers = true)]
    public class LavaPoolEntitiy : BaseLifeTimeEntity
    {
        private Damage damage;
        private float effectRange;
        private string burningBuffEffect;
        private string effectName;
        private bool firstRun;

        public LavaPoolEntitiy(ICaster setCaster, Vector setPosition, float setDuration, Damage setDamage, float setRange, string effectName, string buffeffect) :
            base(setCaster, setPosition, setDuration)
        {
            damage = setDamage;
            effectRange = setRange;
            this.burningBuffEffect = buffeffect;
            this.effectName = effectName;
            firstRun = true;
		}

        public override void Tick()
        {
            if (firstRun)
            {
                // An empty effect name means the pool has no visual.
                if (effectName != "")
                {
                    effect = EditorEffect.Activate(effectName, Position + SoulcraftLevel.EffectOffsetFromGround);
                }
                firstRun = false;
            }

            base.Tick();
            float interval = 0.5f;
            if (Time.CheckEvery(interval))
            {
                // Per-pulse copy of the damage: strength 40 gives 20 each half second; armor
                // modifiers are taken from the skill.
                Damage tickDamage = new Damage(damage.Level, damage.Strength * interval, damage.Skill, damage.Skill.ArmorModifiers, damage.DamageType);
                ParentLevel.ForEachEntity2D(entity =>
                {
                    BaseUnit unit = entity as BaseUnit;
                    if (unit != null)
                    {
                        // Both the caster and its allies are spared.
                        if ((unit != Caster) && (unit.Team != Caster.Team))
                        {
                            unit.TakeDamage(Caster, tickDamage, true);
                            //slowdown
                            MoveSpeedReductionBuff slowDebuff = new MoveSpeedReductionBuff(Caster, 0.5f, 50f, "");
                            slowDebuff.Activate(unit);
                            BurningBuff burningBuff = new BurningBuff(Caster, 3f, 0.2f, burningBuffEffect, this.damage.Skill);
                            // The burning buff is sized from the caster's weapon damage, and a new
                            // one is applied to each unit on every pulse.
                            burningBuff.Setup(Caster.BuffProperties.WeaponDamage);
                            burningBuff.Activate(unit);
                        }
                    }

                    return true;
                }, this.Position, this.effectRange);
            }
        }
        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            // Three instances of the pool effect are preloaded.
            data.AddEffect(effectName, 3);
        }
    }
}
