/*
 * Runs a boss-style directional fire wave that charges for a while and then sweeps outward in a
 * 60-degree cone. Fire starts a shot: in multiplayer a client ignores non-direct calls, and a host
 * forwards non-direct calls as network events. Tick first advances the charge timer. When it
 * reaches chargeTime the wave effect, sound and screen shake fire and the damage phase begins.
 * During that phase ApplyDamage checks a thin ring that moves out from the entity, hitting each
 * unit in the cone at most once per shot. Render reuses ApplyDamage without damage to color debug
 * lines.
 */
using System;
using Delta.PhysicsEngine;
using Soulcraft.Effects;
using Soulcraft.Entities.Units;
using Soulcraft.Helpers;
using Soulcraft.Skills;
using Soulcraft.Entities.Environment;
using Soulcraft.Entities.Environment.LifeTimeEntities;
using Soulcraft.Entities.Units.Pets;
using Soulcraft.Entities.Units.Player;
using System.Collections.Generic;
using System.Linq;
using Delta.Utilities.Datatypes;
using Soulcraft.Engine;
using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Events;
using Range = Delta.Utilities.Datatypes.Range;

using Soulcraft.Level;

namespace Soulcraft.Entities.Environment.LifeTimeEntities
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class FireWaveEntity : BaseLifeTimeEntity
    {
        const string FireWaveEffectName = "DemoBossExplosionDirectional";
        const string ChargeEffectName = "DemoBossExplosionCharge";

        const string FireSoundName = "enmy_efx_human_tank_explode";

        /// <summary>
        /// Half of the cone width in degrees; the slice spans Orientation.Z plus or minus this
        /// value.
        /// </summary>
        const float SliceRangeHalf = 30;

        /// <summary>
        /// Length of the damage phase; at DamageVelocity 14 the ring reaches 7 units before the
        /// shot ends.
        /// </summary>
        private const float MaxFireTime = 0.5f;
        /// <summary>
        /// Thickness of the damaging ring behind its leading edge.
        /// </summary>
        private const float DamageAreaSize = 0.5f;
        /// <summary>
        /// Ring speed in units per second.
        /// </summary>
        private const float DamageVelocity = 14;

        /// <summary>
        /// Seconds between Fire and the actual wave, set to 3 in the constructor.
        /// </summary>
        private float chargeTime;


        /// <summary>
        /// True from Fire until the damage phase ends; a second Fire is ignored while it is set.
        /// </summary>
        private bool firing;
        private float firingTime;
        /// <summary>
        /// True during the damage phase, after the charge has completed.
        /// </summary>
        private bool fired;
        private Damage damage;

        private EditorEffect chargeEffect;

        private float damageActiveTime;

        /// <summary>
        /// Units already damaged by the current shot; cleared when the wave fires so each unit is
        /// hit at most once per shot.
        /// </summary>
        private List<BaseUnit> alreadyHitList;

        /// <summary>
        /// Parameterless form with no caster, zero vectors and a magical Damage of level 1 and
        /// strength 1.
        /// </summary>
        public FireWaveEntity()
            : this(null, new Vector(), new Vector(), new Damage(1, 1, null, new ArmorModifiers(1), DamageType.Magical))
        {
        }


        public FireWaveEntity(ICaster caster, Vector position, Vector orientation, Damage damage)
            : base(caster, position, -1)
        {
            IsGlobal = true;
            IsManualEntity = true;
            this.chargeTime = 3;

            this.damage = damage;
            this.Orientation = orientation;
            alreadyHitList = new List<BaseUnit>();
        }

        public void SetCaster(ICaster newCaster)
        {
            this.Caster = newCaster;
        }

        public void Fire(Damage damage, bool direct)
        {
            // A client only acts on direct calls; with direct set to false it does nothing.
            if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Client && !direct)
            {
                return;
            }

            if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host && !direct)
            {
                // The host sends the event before the busy check below, so it is sent even if this
                // entity is already firing.
                MultiplayerSystem.Instance.EventManager.AddSendEvent(new ShootFireWaveEvent(this, damage));
            }

            if (firing)
            {
                return;
            }
            this.damage = damage;

            if (Caster == null && ParentLevel != null)
            {
                // Without a caster, damage is attributed to the level's environment unit.
                Caster = ParentLevel.EnvironmentUnit;
            }
            this.chargeEffect = Soulcraft.Effects.EditorEffect.Activate(ChargeEffectName, Position);
            if (chargeEffect != null)
            {
                // The effect rotation is the negated orientation, matching the wave effect created
                // when the shot fires.
                chargeEffect.Effect.Rotation = -Orientation;
            }

            this.firingTime = 0;
            this.firing = true;
            this.fired = false;
        }

        public override void Tick()
        {
            // Built before the freeze check, with Orientation.Z as the cone centre in degrees.
            Range slice = new Range(this.Orientation.Z - SliceRangeHalf, this.Orientation.Z + SliceRangeHalf);

            // Stops the charge effect once the caster has died; this runs even while the level is
            // frozen.
            if (Caster != null && Caster.IsDead && chargeEffect != null)
            {
                chargeEffect.Effect.Deactivate();
                chargeEffect = null;
            }

            // no logic if all entities are frozen
            if (ParentLevel.IsFreezed)
            {
                return;
            }

            base.Tick();

            if (firing && !fired)
            {
                firingTime += BralaVan.Time.Delta;
                // Returns during the charge, so the damage phase below cannot start before
                // chargeTime seconds have passed.
                if (firingTime < chargeTime)
                {
                    return;
                }

                Soulcraft.Effects.EditorEffect fireWaveEffect = Soulcraft.Effects.EditorEffect.Activate(FireWaveEffectName, Position);
                if (fireWaveEffect != null)
                {
                    fireWaveEffect.Effect.Rotation = -Orientation;
                }

                if (ParentLevel != null && ParentLevel.Player != null)
                {
                    Soulcraft.Engine.Sound.Play(FireSoundName, Soulcraft.Engine.Sound.GetVolume(Position, ParentLevel.Player.Position));
                }
                Soulcraft.Level.SoulcraftLevel.AddShake(1.0f, 0.6f, 2.0f);

                // Resetting here, not in Fire, starts a fresh hit list when the wave actually goes
                // out.
                alreadyHitList.Clear();
                damageActiveTime = 0;
                fired = true;
            }

            if (fired)
            {
                damageActiveTime += BralaVan.Time.Delta;

                // The ring is recomputed from the elapsed time: at 0.25 seconds it covers
                // distances 3.0 to 3.5.
                ApplyDamage(slice, damageActiveTime, false);

                // Ending the shot clears both flags, so a later Fire can start a new one.
                if (damageActiveTime >= MaxFireTime)
                {
                    this.firing = false;
                    this.fired = false;
                }
            }
        }

        public override void Render()
        {
            base.Render();

            if (Setup.RenderDebug)
            {
                Range slice = new Range(this.Orientation.Z - SliceRangeHalf, this.Orientation.Z + SliceRangeHalf);
                // A time of 1 probes the ring at 13.5 to 14 without dealing damage, only to choose
                // the debug line color.
                bool hit = ApplyDamage(slice, 1, true);

                Delta.Rendering.Basics.Drawing.Line.Draw(Position, Position + Helpers.AngleHelper.DirectionFromAngle(slice.Start) * 20, hit ? Color.Red : Color.Green);
                Delta.Rendering.Basics.Drawing.Line.Draw(Position, Position + Helpers.AngleHelper.DirectionFromAngle(slice.End) * 20, hit ? Color.Red : Color.Green);
            }
        }

        /// <summary>
        /// Returns whether any eligible unit is inside the ring sector for the given elapsed time;
        /// with noDamage it only tests and leaves alreadyHitList untouched.
        /// </summary>
        public bool ApplyDamage(Range slice, float time, bool noDamage)
        {
            bool hitAnyUnit = false;


            //prepare slice
            float sliceCenter = slice.Start + (slice.End - slice.Start) / 2;
            // Wraps the centre angle into the 360 range; for a slice from 80 to 140 the centre is
            // 110 and the width 60.
            sliceCenter %= 360;
            float sliceRange = slice.End - slice.Start;
            float maxDistance = time * DamageVelocity;
            // Clamped so the inner edge never goes below zero early in the sweep, when maxDistance
            // is still under 0.5.
            float minDistance = Delta.Utilities.Helpers.MathHelper.Max(0, maxDistance - DamageAreaSize);

            this.ParentLevel.ForEachEntity2D(
              delegate (BaseEntity entity)
              {
                  BaseUnit unit = entity as BaseUnit;
                  if (unit != null && unit != this.Caster)
                  {
                      // Same team filter as the other damage entities: player-team units are hit
                      // only if they receive friendly fire.
                      if (unit.RecieveFriendlyFire || unit.Team != UnitTeam.Player)
                      {
                          if (CollisionHelper.InsideSlice(Position, maxDistance, minDistance, AngleHelper.DirectionFromAngle(sliceCenter), sliceRange, unit.Position))
                          {
                              if (!noDamage)
                              {
                                  if (!alreadyHitList.Contains(unit))
                                  {
                                      unit.TakeDamage(Caster, damage, true);
                                      alreadyHitList.Add(unit);
                                  }
                              }

                              // Set for units already hit as well, so the result reflects presence
                              // in the ring, not new damage.
                              hitAnyUnit = true;
                          }
                      }
                  }
                  return true;
              }, Position, 40);

            return hitAnyUnit;
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            // Six instances of each effect are preloaded.
            data.AddEffect(ChargeEffectName, 6);
            data.AddEffect(FireWaveEffectName, 6);
            data.AddSound(FireSoundName);
        }
    }
}
