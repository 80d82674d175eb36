/*
 * A timed environment entity that rises from below its spawn point and fires area-damage fireball
 * projectiles at random upward angles while idle. Afterwards it sinks and marks itself finished.
 * Tick drives the Ascending, Idle, Descending and Finished states and runs the base lifetime tick
 * only while idle. In multiplayer the host broadcasts each fireball as an event, and clients spawn
 * fireballs only when called directly with one. Full-mode stream methods carry the configuration
 * and positions so a copy can be rebuilt elsewhere.
 */
#region Using Statements
using System;
using System.IO;
using Android.Runtime;
using Soulcraft.Engine;
using Soulcraft.Entities.Projectiles;
using Soulcraft.Skills;
using BralaVan;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Soulcraft.Helpers;
using Soulcraft.Physic;
using Vector = Delta.Utilities.Datatypes.Vector;
using RandomHelper = Delta.Utilities.Helpers.RandomHelper;
#endregion
namespace Soulcraft.Entities.Environment.LifeTimeEntities
{
    /// <summary>
    /// The VolcanoEntity rises from the ground, shoots fireballs into random
    /// directions and sinks back when its duration runs out
    /// </summary>
    [Preserve(AllMembers = true)]
    public class VolcanoEntity : BaseLifeTimeEntity
    {
        #region Fields
        private Damage damage;
        private float shootDistance;
        private float speed;
        /// <summary>
        /// This is the interval passed to Time.CheckEvery. It starts as SpawnValue and becomes
        /// FinalWaveSpawnValue once Duration drops below FinalWaveTime.
        /// </summary>
        private float checkEveryValue;

        private Model VolcanoModel;

        private PhysicSphere physicObject;

        /// <summary>
        /// targetPosition sits 0.3 above the given spawn point and is where the ascent stops.
        /// beginPosition sits 2 below it and is where the entity starts and where it finishes
        /// sinking.
        /// </summary>
        private Vector targetPosition;
        private Vector beginPosition;

        private float fireRange;
        #endregion
        #region Properties
        public float SpawnValue { get; set; }
        public float FinalWaveSpawnValue { get; set; }
        public float FinalWaveTime { get; set; }

        /// <summary>
        /// Represents the state of the VolcanoEntity
        /// </summary>
        private VolcanoState volcanoState;

        /// <summary>
        /// Makes the first Tick play the Spawn effect once, at the target position.
        /// </summary>
        private bool firstRun;

        #endregion

        public VolcanoEntity()
            : this(null, Vector.Zero, 0f, new Damage(), 0f, 0, 0, 0, 0, 0)
        { }

        /// <summary>
        /// setPosition is the surface point, and the body is immediately moved 2 units below it.
        /// setSpawnValue is the normal shot interval, and setFinalWaveSpawnValue replaces it once
        /// Duration falls below setFinalWaveTime.
        /// </summary>
        public VolcanoEntity(ICaster setCaster, Vector setPosition, float setDuration, Damage setDamage, float setSpeed, float setDistance, 
            float setSpawnValue, float setFinalWaveTime, float setFinalWaveSpawnValue, float setFirerange)
            : base(setCaster, setPosition, setDuration)
        {
            damage = setDamage;
            shootDistance = setDistance;
            speed = setSpeed;
            SpawnValue = setSpawnValue;
            FinalWaveTime = setFinalWaveTime;
            FinalWaveSpawnValue = setFinalWaveSpawnValue;
            VolcanoModel = new Model("Volcano001");

            checkEveryValue = SpawnValue;
            targetPosition = Position + Vector.UnitZ * 0.3f;
            beginPosition = Position - Vector.UnitZ * 2f;
            Position = beginPosition;

            volcanoState = VolcanoState.Ascending;

            DrawMatrix.Translation = Position;

            const float size = 0.5f;
            // A static sphere of size 0.5 placed at the sunken start position; Unload disposes it.
            physicObject = new PhysicSphere(size, Position);
            physicObject.Position = Position;
            physicObject.IsStatic = true;

            firstRun = true;
            fireRange = setFirerange;

            Scale = new Vector(2f, 2f, 2f);
            
        }

        /// <summary>
        /// direct is false for shots generated by Tick and true when a shot is replayed from
        /// outside. On a client, generated shots are dropped so only the host's shots appear. On
        /// the host they are also sent as CastFireballEvent before spawning. In any other mode they
        /// simply spawn.
        /// </summary>
        public void CastFireball(Vector position, Vector direction, bool direct)
        {
            if(Multiplayer.MultiplayerSystem.Instance.Mode == Multiplayer.MultiplayerMode.Client && direct == false)
            {
                return;
            }
            if (Multiplayer.MultiplayerSystem.Instance.Mode == Multiplayer.MultiplayerMode.Host && direct == false)
            {
                Multiplayer.MultiplayerSystem.Instance.EventManager.AddSendEvent(new Multiplayer.Events.CastFireballEvent(this, position, direction));
            }
            // The projectile is added to the caster's level; without a level no fireball is
            // created, though the host has already sent its event.
            if (Caster.ParentLevel != null)
            {
                AoeProjectile newFireBallProjectile = new AoeProjectile(Caster, position, direction, 
                    speed, shootDistance, damage, 0.5f , 2, "FireBall", "FireBallExplosion");
                newFireBallProjectile.HitSoundName = SoundHitEffectName;
                Caster.ParentLevel.Add(newFireBallProjectile);
            }
        }

        public override void Tick()
        {
            if (firstRun == true)
            {
                Effects.EditorEffect.Activate("Spawn", targetPosition);
                firstRun = false;
            }
            // Losing the caster while idle starts the descent early; the caster is not checked
            // this way during ascent.
            if (Caster == null && volcanoState == VolcanoState.Idle)
            {
                volcanoState = VolcanoState.Descending;
            }

            switch (volcanoState)
            {
                case VolcanoState.Ascending:
                    // Each tick closes the fraction Time.Delta of the remaining gap, so the rise
                    // slows near the top. Example: from Z -2 to 0.3 the gap is 2.3, and with Delta
                    // 0.1 the first step rises 0.23.
                    Position = new Vector(Position.X, Position.Y,
                            Position.Z + (targetPosition.Z - Position.Z) * Time.Delta);

                    // This approach never reaches the target exactly, so ascent ends within 0.25
                    // of it, and the return skips the rest of this tick.
                    if (Position.Z >= targetPosition.Z - (250f / 1000f))
                    {
                        volcanoState = VolcanoState.Idle;
                        return;
                    }
                    break;
                case VolcanoState.Idle:
                    // The base lifetime tick runs only in this state.
                    base.Tick();

                    // Once set, the final-wave interval stays for the rest of the idle phase.
                    if(Duration < FinalWaveTime)
                    {
                        checkEveryValue = FinalWaveSpawnValue;
                    }

                    if (Time.CheckEvery(checkEveryValue))
                    {
                        //Do Shooting
                        Vector randomdirection = GetRandomDirection();
                        // Replacing Z with 1.8 to 2.9 before normalizing tilts every shot steeply
                        // upward. Example: planar (1,0) with Z 2 normalizes to about (0.45, 0,
                        // 0.89).
                        randomdirection.Z = RandomHelper.RandomFloat(1.8f, 2.9f);
                        randomdirection.Normalize();
                        // Shots launch one unit above the volcano. The direction is scaled to a
                        // random length from 5 to fireRange, so it is not unit length.
                        CastFireball(Position + Vector.UnitZ, randomdirection*RandomHelper.RandomFloat(5, fireRange), false);
                    }

                    // Sinking begins once Duration is at or below 2.
                    if(Duration <=2f)
                    {
                        volcanoState = VolcanoState.Descending;
                    }

                    break;
                case VolcanoState.Descending:
                    // Sinks at a constant 0.5 per unit of Time.Delta; covering the 2.3 units from
                    // target to start takes Delta totalling 4.6.
                    Position = new Vector(Position.X, Position.Y,
                        Position.Z - (0.5f) * Time.Delta);

                    if (Position.Z <= beginPosition.Z)
                    {
                        // Finished has no case in the switch, so later ticks do nothing.
                        volcanoState = VolcanoState.Finished;
                    }

                    break;
            }
        }


        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);

        }

        #region Draw and Unload Methods

        public override void Render()
        {
            base.Render();
            VolcanoModel.Draw(ref DrawMatrix);
        }

        private Vector GetRandomDirection()
        {
            // Only a horizontal direction is made here; Tick overwrites Z afterwards.
            Vector direction = new Vector(
                RandomHelper.RandomFloat(-1f, 1f),
                RandomHelper.RandomFloat(-1f, 1f),
                0f);
            direction.Normalize();

            return direction;
        }

        public override void Unload()
        {
            base.Unload();
            physicObject.Dispose();
        }

        #endregion

        #region File I/O Methods

        public override void WriteToStream(BinaryWriter writer, Multiplayer.ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            // Extra fields travel only in Full mode; other modes carry just the base data. The
            // order must match ReadFromStream field for field.
            if (mode == Multiplayer.ReadWriteMode.Full)
            {
                ObjectHelper.WriteToStream(writer, mode, damage);
                writer.Write(shootDistance);
                writer.Write(speed);
                writer.Write(SpawnValue);
                writer.Write(FinalWaveTime);
                writer.Write(FinalWaveSpawnValue);
                writer.Write(checkEveryValue);
                targetPosition.Save(writer);
                beginPosition.Save(writer);
                writer.Write(fireRange);
            }
        }

        /// <summary>
        /// volcanoState and firstRun are not in the stream, so the reading entity keeps its own
        /// current values for them.
        /// </summary>
        public override void ReadFromStream(BinaryReader reader, Multiplayer.ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            if (mode == Multiplayer.ReadWriteMode.Full)
            {
                damage = ObjectHelper.ReadFromStream<Damage>(reader, mode);
                shootDistance = reader.ReadSingle();
                speed = reader.ReadSingle();
                SpawnValue = reader.ReadSingle();
                FinalWaveTime = reader.ReadSingle();
                FinalWaveSpawnValue = reader.ReadSingle();
                checkEveryValue = reader.ReadSingle();
                targetPosition = Vector.LoadProperty(reader);
                beginPosition = Vector.LoadProperty(reader);
                fireRange = reader.ReadSingle();
            }
        }

        #endregion
    }
}
