/*
 * Keeps a level entity alive for a fixed duration and then removes it from its level. Each tick
 * counts RemainingTime down by the frame time and keeps an optional positional sound's volume in
 * step with the player's distance. When the time runs out it ends the attached effect, stops the
 * sound and asks the level to remove the entity. In Full mode the stream methods write and read
 * the duration, flags, sound names and caster in the same order, and reading restarts the
 * countdown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.Graphics;
using Android.Runtime;
using BralaVan;
using Delta.Rendering;
using Delta.Rendering.Cameras;
using Delta.Utilities.Datatypes;
using Soulcraft.Effects;
using Soulcraft.Engine;
using Soulcraft.Multiplayer;
using Soulcraft.Skills;

namespace Soulcraft.Entities.Environment
{
    #region Entity

    [Preserve(AllMembers=true)]
    public abstract class BaseLifeTimeEntity : BaseEntity
    {
        #region Properties
        public bool IsManualEntity;
        public float RemainingTime { get; protected set; }
        /// <summary>
        /// Elapsed time since the countdown began; for example, Duration 5 with RemainingTime 3.5
        /// gives 1.5.
        /// </summary>
        public float LifeTime { get { return Duration - RemainingTime; } }
        public string SoundHitEffectName { get; set; }
        public string SoundEffectName { get; set; }
        protected float Duration { get; set; }
        public Boolean EffectInstantDeactivate { get; protected set; }
        protected ICaster Caster { get; set; }
        protected EditorEffect effect;
        private Delta.Multimedia.Sound soundEffect;
        #endregion

        #region Construct
        /// <summary>
        /// The countdown starts at the full duration, and the sound and effect stay empty until set
        /// later.
        /// </summary>
        public BaseLifeTimeEntity(ICaster setCaster, Vector setPosition, float setDuration)
        {
            IsGlobal = false;
            Position = setPosition;

            Caster = setCaster;

            Duration = setDuration;
            RemainingTime = Duration;
            IsVisible = true;
            effect = null;
            SoundHitEffectName = "";
            SoundEffectName = "";
            IsManualEntity = false;
            EffectInstantDeactivate = false;

            Sync = SyncMode.OnlyCreate;
        }
        #endregion

        #region Updating
        public override void Tick()
        {
            base.Tick();

            // Manual entities skip both the sound handling and the countdown, so this method never
            // removes them.
            if (IsManualEntity)
                return;

            if (SoundEffectName != "")
            {
                // The sound starts on the first tick at which a level and player exist; later
                // ticks only update its volume from the distance between the player and this
                // entity.
                if (soundEffect == null)
                {
                    if (ParentLevel != null)
                    {
                        if (ParentLevel.Player != null)
                        {
                            soundEffect = Sound.Play(SoundEffectName, Sound.GetVolume(ParentLevel.Player.Position, Position), true);
                        }
                    }
                }
                else
                {
                    if (ParentLevel != null)
                    {
                        if (ParentLevel.Player != null)
                        {
                            Sound.SetVolume(soundEffect, Sound.GetVolume(ParentLevel.Player.Position, Position));
                        }
                    }
                }
            }

            // Time.Delta is taken off each tick; with Duration 2 and a delta of 0.5, the entity
            // expires on its fourth tick.
            RemainingTime -= BralaVan.Time.Delta;
            if (RemainingTime <= 0)
            {
                if (effect != null)
                {
                    // Chooses between deactivating the effect at once and only stopping its
                    // emitters.
                    if (EffectInstantDeactivate)
                        effect.Effect.Deactivate();
                    else
                        effect.Effect.StopEmitters();
                }

                if (soundEffect != null)
                {
                    Sound.Stop(soundEffect);
                    // Cleared so the stopped sound is not used again.
                    soundEffect = null;
                }

                if (ParentLevel != null) ParentLevel.Remove(this);
            }
        }

        public override void GetPreloadData(PreloadData data)
        {
            base.GetPreloadData(data);
            // Both names are registered for preloading, including when they are empty.
            data.AddSound(SoundHitEffectName);
            data.AddSound(SoundEffectName);
        }
        #endregion

        #region I/O
        public override void WriteToStream(BinaryWriter writer, ReadWriteMode mode)
        {
            base.WriteToStream(writer, mode);

            // Outside Full mode only the base data is written, and ReadFromStream reads none of
            // these fields.
            if (mode == ReadWriteMode.Full)
            {
                writer.Write(Duration);
                writer.Write(IsManualEntity);
                writer.Write(EffectInstantDeactivate);
                writer.Write(SoundHitEffectName);
                writer.Write(SoundEffectName);

                // The caster goes out as a list of zero or one references, so a null caster can
                // also be written.
                IList<ICaster> list = new List<ICaster>();
                if (Caster != null)
                    list.Add(Caster);

                Helpers.ObjectHelper.ReferenceListToStream(writer, mode, list);
            }
        }

        public override void ReadFromStream(BinaryReader reader, ReadWriteMode mode)
        {
            base.ReadFromStream(reader, mode);

            if (mode == ReadWriteMode.Full)
            {
                Duration = reader.ReadSingle();
                IsManualEntity = reader.ReadBoolean();
                EffectInstantDeactivate = reader.ReadBoolean();

                SoundHitEffectName = reader.ReadString();
                SoundEffectName = reader.ReadString();

                // Caster is assigned only when the list has an entry; an empty list leaves its
                // current value.
                Helpers.ObjectHelper.ReferenceListFromStream(reader, mode, delegate(IList<ICaster> casterList) {
                    if (casterList.Count > 0)
                        Caster = casterList[0];
                });

                // The countdown restarts at the full Duration because elapsed time is not stored
                // in the stream.
                RemainingTime = Duration;
            }
        }
        #endregion
    }
    #endregion
}
