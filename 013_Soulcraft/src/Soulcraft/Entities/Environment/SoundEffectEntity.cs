/*
 * Plays a named sound whose volume fades linearly with the current camera's distance, down to
 * silence at Radius. Play starts the sound and records its length. Tick needs Play to have been
 * called first, because it sets the volume every frame. When Looping is set, Tick restarts the
 * sound each time the accumulated time passes that length.
 */
using System;
using Android.Runtime;
using Delta;
using Delta.Multimedia;
using Delta.PhysicsEngine;
using Delta.Rendering;
using Delta.Rendering.Cameras;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;
using Delta.Utilities.Xml;

namespace Soulcraft.Entities.Environment
{
    [Preserve(AllMembers = true)]
    public class SoundEffectEntity : BaseEntity
    {
        public string SoundName;
        public float Radius;
        public float Volume;
        public bool Looping;
        public float MinimumRandomDelay;
        public float MaximumRandomDelay;

        private float startTime;
        private float soundLength;

		private Sound Sound;

        public SoundEffectEntity(string setSoundName, Vector setPosition, float setRadius, float setVolume, bool setLooping, float setMinimumRandomDelay, float setMaximumRandomDelay) :
            base(setPosition, Vector.Zero)
        {
            SoundName = setSoundName;
            Position = setPosition;
            Radius = setRadius;
            Volume = setVolume;
            Looping = setLooping;
            MinimumRandomDelay = setMinimumRandomDelay;
            MaximumRandomDelay = setMaximumRandomDelay;

            soundLength = 0;
            startTime = 0;
        }

        public void Play()
        {
            Sound = Soulcraft.Engine.Sound.Play(SoundName, Volume);
            soundLength = Sound.Length;
        }

        public override void Tick()
        {
            // Volume falls linearly with distance; for example, Radius 20 and distance 5 give a
            // ratio of 0.25 and so 0.75 × Volume, and any distance of 20 or more gives 0.
            float fDistance = (Position - BaseCamera.Current.Position).Length;
            float fRatio = fDistance / Radius;
            fRatio = MathHelper.Min(fRatio, 1);
            fRatio = 1.0f - fRatio;
            fRatio *= Volume;

            Sound.Volume = fRatio;

            if (Looping)
            {
                // Elapsed time accumulates, and once it passes the recorded length the sound is
                // restarted and the timer reset.
                startTime += BralaVan.Time.Delta;
                if (startTime > soundLength)
                {
                    Sound.Stop();
                    Sound.Play();
                    startTime = 0;
                }
            }
        }

        public override void Render()
        {
        }

        public override void Unload()
        {
        }

        public override void LoadResources()
        {
            base.LoadResources();
        }

        public override void GetPreloadData(Soulcraft.Engine.PreloadData data)
        {
            base.GetPreloadData(data);
            // Registers the sound for preloading.
            data.AddSound(SoundName);
        }
    }
}
