/*
 * Places a poison area that starts its visual on the first tick, a ground offset above Position,
 * and then every half second affects each unit in effectRange that is neither the caster nor on
 * its team. It deals no direct damage; instead it applies a slow and a health reduction buff, each
 * lasting one interval. Re-applying them every pulse keeps them running only while a unit stays
 * inside.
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
    public class PoisonIvyEntity : BaseLifeTimeEntity
    {
        private Damage damage;
        private float effectRange;
        private string effectName;
        /// <summary>
        /// Amount handed to each MoveSpeedReductionBuff as its reduction.
        /// </summary>
        private float moveSpeedReduction;
        private bool firstRun;

        public PoisonIvyEntity(ICaster setCaster, Vector setPosition, float setDuration, Damage setDamage, float setRange, string setEffectName, float setMoveSpeedReduction) :
            base(setCaster, setPosition, setDuration)
        {
            damage = setDamage;
            effectRange = setRange;
            effectName = setEffectName;
            firstRun = true;
            moveSpeedReduction = setMoveSpeedReduction;
        }

        public override void Tick()
        {
            if (firstRun)
            {
                // An empty effect name means the area has no visual.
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
                ParentLevel.ForEachEntity2D(entity =>
                {
                    BaseUnit unit = entity as BaseUnit;
                    if (unit != null)
                    {
                        if ((unit != Caster) && (unit.Team != Caster.Team))
                        {
                            // Duration equals the pulse interval, so the slow ends about when the
                            // next pulse would renew it.
                            MoveSpeedReductionBuff slowdownBuff = new MoveSpeedReductionBuff(Caster, interval, moveSpeedReduction, "");
                            slowdownBuff.Activate(unit);
                            // Damage strength, level and skill go into the buff, which shows the
                            // "ToxicDust" effect preloaded below.
                            HealthReductionBuff healthBuff = new HealthReductionBuff(Caster, interval, damage.Strength, "ToxicDust", damage.Level, damage.Skill);
                            healthBuff.Activate(unit);
                        }
                    }

                    return true;
                }, this.Position, this.effectRange);
            }
        }
        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            // One instance of the area effect and two of "ToxicDust" are preloaded.
            data.AddEffect(effectName, 1);
            data.AddEffect("ToxicDust", 2);
        }
    }
}
