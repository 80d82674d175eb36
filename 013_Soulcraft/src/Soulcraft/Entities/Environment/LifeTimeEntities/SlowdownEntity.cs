/*
 * Slows enemies with an area that, on its first tick and then every 0.2 seconds, applies a short
 * move speed reduction to each unit in effectRange that is not on the caster's team. Its visual
 * starts on the first tick at Position itself, after the first pulse. The Damage argument is not
 * kept.
 */
using System;
using BralaVan;
using Android.Runtime;
using Delta.Rendering;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Delta.Rendering.Models;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Helpers;
using Soulcraft.Skills;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Soulcraft.AttributeModifiers.AttributeBuffs;
using Soulcraft.Effects;

namespace Soulcraft.Entities.Environment.LifeTimeEntities
{
    [Preserve(AllMembers = true)]
    public class SlowdownEntity : BaseLifeTimeEntity
    {
        private float effectRange;
        private string slowdownBuffEffect;
        private string effectName;
        private bool firstRun;

        public SlowdownEntity(ICaster setCaster, Vector setPosition, float setDuration, Damage setDamage, float setRange, string effectName, string buffeffect) :
            base(setCaster, setPosition, setDuration)
        {
            effectRange = setRange;
            this.slowdownBuffEffect = buffeffect;
            this.effectName = effectName;
            firstRun = true;
		}

        public override void Tick()
        {
            base.Tick();
            float interval = 0.2f;
            // firstRun forces an immediate pulse when spawned instead of waiting for the first
            // interval.
            if (firstRun || Time.CheckEvery(interval))
            {
                ParentLevel.ForEachEntity2D(entity =>
                {
                    BaseUnit unit = entity as BaseUnit;
                    if (unit != null)
                    {
                        if ((unit.Team != Caster.Team) && (unit != Caster))
                        {
                            //slowdown
                            MoveSpeedReductionBuff slowDebuff = new MoveSpeedReductionBuff(Caster, 0.5f, 50f, "");
                            slowDebuff.Activate(unit);
                        }
                    }

                    return true;
                }, this.Position, this.effectRange);
            }

            if (firstRun)
            {
                if (effectName != "")
                {
                    // An empty effect name means the area has no visual.
                    effect = EditorEffect.Activate(effectName, Position);
                }
                firstRun = false;
            }
        }
        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            // One instance of the area effect is preloaded.
            data.AddEffect(effectName, 1);
        }
    }
}
