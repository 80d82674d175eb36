/*
 * Spawns a short-lived area that repeatedly damages units around its position. On each tick where
 * BralaVan.Time.CheckEvery reports that DamageInterval has passed, a fresh Damage is built with
 * its strength scaled by the interval. Every unit within DamageRadius except the caster is hit,
 * unless it is on the player team and does not receive friendly fire. A hit sound plays once per
 * pulse if any unit was struck. The radius is drawn as a red sphere when debug rendering is on.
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
    public class DamageEntity : BaseLifeTimeEntity
    {
        /// <summary>
        /// Template for each pulse; its Strength is scaled by DamageInterval rather than applied as
        /// is.
        /// </summary>
        public Damage Damage { get; private set; }
        public float DamageRadius { get; private set; }
        /// <summary>
        /// Seconds between damage pulses, also used as the strength multiplier.
        /// </summary>
        public float DamageInterval;

        public DamageEntity(ICaster setCaster, Delta.Utilities.Datatypes.Vector setPosition, float setDuration, Damage setDamage, float setDamageRadius, float damageInterval)
            : base(setCaster, setPosition, setDuration)
        {
            this.Damage = setDamage;
            this.DamageRadius = setDamageRadius;
            this.DamageInterval = damageInterval;
        }

        public override void Tick()
        {
            base.Tick();

            if (BralaVan.Time.CheckEvery(DamageInterval))
            {
                bool playDmgSound = false;
                // Scaling by the interval keeps the total per second independent of the pulse
                // rate: a Strength of 10 with an interval of 0.5 gives 5 per pulse, two pulses a
                // second.
                Damage dmg = new Damage(Damage.Level, Damage.Strength * DamageInterval, Damage.Skill, Damage.Skill.ArmorModifiers, Damage.DamageType);

                this.ParentLevel.ForEachEntity2D(
                  delegate (BaseEntity entity)
                  {
                      BaseUnit unit = entity as BaseUnit;
                      if (unit != null && unit != this.Caster)
                      {
                          // Player-team units are skipped unless they accept friendly fire; units
                          // of all other teams are always hit.
                          if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Player)
                          {
                              unit.TakeDamage(this.Caster, dmg, true);
                              // Captured by the delegate so the sound plays only once per pulse,
                              // however many units were struck.
                              playDmgSound = true;
                          }
                      }
                      return true;
                  }, this.Position, DamageRadius);

                if (playDmgSound)
                {
                    if (SoundHitEffectName != "")
                    {
                        Soulcraft.Engine.Sound.Play(SoundHitEffectName, Soulcraft.Engine.Sound.GetVolume(Caster.ParentLevel.Player.Position, Position));
                    }
                }

            }
        }

        public override void Render()
        {
            base.Render();

            if (Setup.RenderDebug)
            {
                Delta.Rendering.Basics.Drawing.Sphere.DrawOutline(Position, DamageRadius, Delta.Utilities.Datatypes.Color.Red);
            }
        }
    }
}
