/*
 * Spawns a healing zone that first waits out a grow-up delay and then heals the caster's allies
 * every half second. Each pulse restores a fixed fraction of every eligible unit's missing health
 * within the radius. Allies must share the caster's team and be alive; the caster itself is
 * excluded. The zone's visual effect starts on the first Tick, and a hit sound plays when a pulse
 * healed anyone.
 */
using System;


using Soulcraft.Engine;
using Soulcraft.Entities;
using Soulcraft.Entities.Environment;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Pets;
using Soulcraft.Entities.Units.Player;
using Soulcraft.Skills;
using Soulcraft.Helpers;

namespace Soulcraft.Entities.Environment.LifeTimeEntities
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class HealthRegenerationEntity : BaseLifeTimeEntity
    {
        /// <summary>
        /// Fraction of missing health restored per pulse.
        /// </summary>
        private float healthRegenerationPercentage;
        /// <summary>
        /// Seconds before healing starts; counted down in Tick.
        /// </summary>
        private float growUpDuration;
        private float radius;

        private string effectName;
        private bool firstRun;

        public HealthRegenerationEntity(ICaster setCaster, Delta.Utilities.Datatypes.Vector setPosition, float setDuration, float regenerationPercentage, float growUpDuration, float setRadius, string effectName)
            : base(setCaster, setPosition, setDuration)
        {
            this.healthRegenerationPercentage = regenerationPercentage;
            this.growUpDuration = growUpDuration;
            this.radius = setRadius;
            this.effectName = effectName;
            firstRun = true;
        }

        public override void Tick()
        {

            if (firstRun)
            {
                if (effectName != "")
                {
                    effect = Soulcraft.Effects.EditorEffect.Activate(effectName, Position);
                }
                firstRun = false;
            }

            base.Tick();

            // No healing happens while the countdown is positive; the tick after it reaches zero
            // or below starts the pulses.
            if (growUpDuration > 0)
            {
                growUpDuration -= BralaVan.Time.Delta;
                return;
            }

            // Half a second between heal pulses despite the variable's name.
            float damageInterval = 0.5f;
            if (BralaVan.Time.CheckEvery(damageInterval))
            {
                bool hitSomething = false;
                this.ParentLevel.ForEachEntity2D(
                  delegate (BaseEntity entity)
                  {
                      BaseUnit unit = entity as BaseUnit;
                      if (unit != null && unit != this.Caster && unit.Team == Caster.Team && unit.Health > 0)
                      {
                          // Heal shrinks as units recover: with max 100, health 60 and a fraction
                          // of 0.1 the pulse heals 4, and the next one 3.6.
                          float heal = (unit.MaxHealth - unit.Health) * healthRegenerationPercentage;
                          // Units at full health give zero here, so they neither get healed nor
                          // trigger the sound.
                          if (heal > 0)
                          {
                              hitSomething = true;
                              unit.Heal(heal);
                          }
                      }
                      return true;
                  }, Position, radius);

                if (hitSomething)
                {
                    if (!this.SoundHitEffectName.Equals(""))
                    {
                        Soulcraft.Engine.Sound.Play(SoundHitEffectName, Soulcraft.Engine.Sound.GetVolume(Caster.ParentLevel.Player.Position, Position));
                    }
                }

            }
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            data.AddEffect(effectName, 1);
        }
    }
}
