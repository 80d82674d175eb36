/*
 * Runs a beam hazard that, while active, repeatedly picks a random aim angle, waits through a
 * warmup and a charge phase, then makes one rectangular hit with a beam effect and sound. Tick
 * drives the cycle: when idle and active it calls FireLaser, which stores the resting Z rotation,
 * turns to the aim angle, rescales damage to the caster's level and wakes a linked charge effect.
 * Later ticks add up firingTime until warmup and chargeDuration have passed, then the base Tick
 * tests the rotated rectangle once. Because that test reads cached corners, the Position and
 * Orientation setters rebuild them. In multiplayer the host broadcasts each shot and clients fire
 * only on direct calls.
 */
using System;
using BralaVan;
using Android.Runtime;
using Delta.Rendering;
using Delta.Utilities;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Helpers;
using Soulcraft.Engine;
using Delta.Rendering.Models;
using Delta.Rendering.Basics;
using Soulcraft.Entities.Units;
using Soulcraft.Entities.Units.Player;
using Delta.Rendering.Basics.Drawing;
using Soulcraft.Skills;
using Soulcraft.Entities.Units.Enemies;
using Soulcraft.Multiplayer;
using Soulcraft.Multiplayer.Events;
using Soulcraft.Effects;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;

namespace Soulcraft.Entities.Environment.LifeTimeEntities
{
    [Preserve(AllMembers = true)]
    public class LaserEntity : RectangleExtendingDamageEntity
    {
        /// <summary>
        /// These three names are used at runtime and also preloaded in GetPreloadData, so a rename
        /// must change both places.
        /// </summary>
        private const string LaserTargetBeamEffectName = "EgyptLaserTarget";
        private const string LaserBeamEffectName = "EgyptLaserBeam";
        private const string LaserSoundName = "EgyptBossLaserBeam";
        /// <summary>
        /// Scaled by UnitHelper.GetValueForLevel on every shot, so the real hit strength follows
        /// the caster's level, not this constant.
        /// </summary>
        private const int BaseDamage = 60;

        /// <summary>
        /// Z rotation held before a shot and restored after the beam fires, so the entity goes back
        /// to its resting orientation.
        /// </summary>
        private float defaultRotation = 0;
        private bool firing = false;
        private float firingTime = 0f;
        private EditorEffect targetEffect = null;
        private EffectEntity linkedChargeEffectEntity = null;
        /// <summary>
        /// Spread of the random aim around the current Z rotation: for RandomFloat values between 0
        /// and 1 the aim runs from Z-45 to Z+45.
        /// </summary>
        private float targetRange = 45f;
        /// <summary>
        /// Seconds from the end of warmup to the hit, counted on the same firingTime as the warmup.
        /// </summary>
        private float chargeDuration = 2f;
        /// <summary>
        /// Delays the first charge after construction or activation; warmupTime is redrawn each
        /// time the entity is switched on.
        /// </summary>
        private bool needsWarmup = false;
        private float warmupTime = 2f;

        public override Vector Position
        {
            get { return base.Position; }
            set 
            { 
                base.Position = value;
                // Update collision rectangle
                UpdateCollisionRectangle();
                // Must follow UpdateCollisionRectangle, since it derives the edge directions from
                // the corners just moved.
                UpdateCollisionRectangleFull();
            }
        }

        public override Vector Orientation
        {
            get { return base.Orientation; }
            set 
            { 
                base.Orientation = value;
                // Update collision rectangle
                UpdateCollisionRectangle();
                // A rotation turns the edges, so the direction vectors must be rebuilt here as
                // well as the corners.
                UpdateCollisionRectangleFull();
            }
        }

        public override bool IsActive
        {
            get { return base.IsActive; }
            set 
            {
                base.IsActive = value;
                if (value == true)
                {
                    this.needsWarmup = true;
                    // Warmup becomes 2 to 4 seconds, e.g. RandomFloat 0.5 gives 3 seconds, so
                    // lasers switched on together need not fire together.
                    this.warmupTime = 2f + RandomHelper.RandomFloat() * 2f;
                }
            }
        }

        /// <summary>
        /// Defaults to no caster, a 1 by 10 rectangle and level 1 magical damage; FireLaser
        /// replaces the strength with a level-scaled value.
        /// </summary>
        public LaserEntity() :
            this (null, Vector.Zero, new Size(1f, 10f), Vector.Zero, new Damage(1, 60f, null, new ArmorModifiers(1f), DamageType.Magical))
        {
        }

        /// <summary>
        /// Passes zero size velocity and a zero damage interval, so the base never grows the
        /// rectangle and uses the full Damage.Strength per hit instead of a per-interval share.
        /// </summary>
        public LaserEntity(BaseUnit setCaster, Vector setPosition, Size initialSize, Vector orientation, Damage setDamage) :
            base(setCaster, setPosition, initialSize, Size.Zero, 0f, orientation, -1f, setDamage, 0f)
        {
            IsGlobal = true;
            IsManualEntity = true;
            this.needsWarmup = true;
        }

        public void SetCaster(ICaster newCaster)
        {
            Caster = newCaster;
        }

        /// <summary>
        /// Direct calls skip the already-firing guard and the client check and are not rebroadcast;
        /// non-direct calls are dropped while a shot runs and on clients.
        /// </summary>
        public void FireLaser(float zRotation, bool direct)
        {
            if ((firing == true) && (direct == false))
            {
                return;
            }

            if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Client && !direct)
            {
                return;
            }
            else if (MultiplayerSystem.Instance.Mode == MultiplayerMode.Host && !direct)
            {
                // The host queues the shot with its angle before starting it locally, so remote
                // copies aim the same way.
                MultiplayerSystem.Instance.EventManager.AddSendEvent(new ShootLaserEvent(this, zRotation));
            }

            defaultRotation = this.Orientation.Z;
            this.Orientation = new Vector(0f, 0f, zRotation);

            // Without a caster, the level's EnvironmentUnit is used, since the damage and base
            // Tick need one.
            if ((Caster == null) && (ParentLevel != null))
            {
                Caster = ParentLevel.EnvironmentUnit;
            }

            // Rebuilds damage at the caster's level, keeping the existing skill, armor modifiers
            // and damage type.
            this.Damage = new Damage(Caster.Level, UnitHelper.GetValueForLevel(BaseDamage, Caster.Level, true, true), this.Damage.Skill, this.Damage.ArmorModifiers, this.Damage.DamageType);

            if (linkedChargeEffectEntity == null)
            {
                // Searches once for the EffectEntity named "Charge" plus this entity's Name; the
                // callback returns false on that match and true otherwise, and the result is
                // cached.
                ParentLevel.ForEachEntity(entity =>
                {
                    EffectEntity effect = entity as EffectEntity;
                    if (effect != null)
                    {
                        if (effect.Name.Equals("Charge" + Name))
                        {
                            linkedChargeEffectEntity = effect;
                            return false;
                        }
                    }

                    return true;
                });
            }

            if ((linkedChargeEffectEntity != null) && (linkedChargeEffectEntity.IsActive == false))
            {
                linkedChargeEffectEntity.IsActive = true;
            }

            // Warmup and charge both count from this reset.
            firingTime = 0f;
            firing = true;
        }

        public override void Tick()
        {
            // A frozen level returns before firingTime grows, so warmup and charge pause with it.
            if (ParentLevel.IsFreezed == true)
            {
                return;
            }

            if (firing == true)
            {
                firingTime += Time.Delta;

                if (needsWarmup == true)
                {
                    if (firingTime < warmupTime)
                    {
                        return;
                    }
                    else
                    {
                        needsWarmup = false;
                        // Keeps the overshoot: with warmupTime 3 and firingTime 3.02, charge
                        // starts at 0.02 and the hit comes when it reaches 2, about 5 seconds
                        // after FireLaser.
                        firingTime -= warmupTime;
                    }
                }

                // Display target beam
                if (targetEffect == null)
                {
                    // Created once per charge and turned by the negated orientation to show where
                    // the beam will land.
                    targetEffect = EditorEffect.Activate(LaserTargetBeamEffectName, Position);
                    if (targetEffect != null)
                    {
                        targetEffect.Effect.Rotation = -Orientation;
                    }
                }

                if (firingTime >= chargeDuration)
                {
                    if (targetEffect != null)
                    {
                        targetEffect.Deactivate();
                        targetEffect = null;
                    }

                    // Deactivate charge effect
                    if ((IsActive == false) && (linkedChargeEffectEntity != null) && (linkedChargeEffectEntity.IsActive == true))
                    {
                        linkedChargeEffectEntity.IsActive = false;
                    }

                    // Fire!
                    firing = false;

                    if (Caster != null)
                    {
                        // Runs the base rectangle damage pass once per shot rather than every
                        // frame, and only with a caster.
                        base.Tick();
                    }

                    EditorEffect laserEffect = EditorEffect.Activate(LaserBeamEffectName, Position);
                    if (laserEffect != null)
                    {
                        laserEffect.Effect.Rotation = -Orientation;
                    }

                    // Reset rotation to default to preserve animation
                    this.Orientation = new Vector(0f, 0f, defaultRotation);

                    // Volume depends on the distance from the player; without a level or player no
                    // sound plays.
                    if ((ParentLevel != null) && (ParentLevel.Player != null))
                    {
                        Sound.Play(LaserSoundName, Sound.GetVolume(Position, ParentLevel.Player.Position));
                    }
                }
            }
            else
            {
                // Emit from boss
                if (this.IsActive == true)
                {
                    // At this point Orientation is the restored resting rotation, so aims spread
                    // around it; e.g. RandomFloat 0.75 adds 22.5.
                    FireLaser(Orientation.Z + (RandomHelper.RandomFloat() * 2f - 1f) * targetRange, false);
                }
            }
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

            // Ten instances of each beam effect are preloaded, plus the firing sound.
            data.AddEffect(LaserTargetBeamEffectName, 10);
            data.AddEffect(LaserBeamEffectName, 10);
            data.AddSound(LaserSoundName);
        }
    }
}
