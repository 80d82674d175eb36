/*
 * Plays one song at a time. Create builds a backend-specific Music through Factory, disposes the
 * previous song and makes the new one Current, which the Media thread polls through Update. Play,
 * Pause and Stop drive the native hooks, and the Paused flag decides whether Play starts or
 * resumes. Update watches State and raises Ended when playback leaves Playing.
 */
using System;
using BralaVan;
using BralaVan.Dynamic;
using BralaVan.Dynamic.Attributes;
using Delta.ContentSystem;
using Delta.Utilities.Helpers;

namespace Delta.Multimedia
{
    /// <summary>
    /// Defines a class to play music and low level functions needed to provide this functionality.
    /// </summary>
    [Setting(SettingItems.AudioModule)]
    public abstract class Music : MediaContent, IDisposable
    {
        protected static bool UseLogarithmicVolume = true;
        /// <summary>
        /// The single song that the Media thread updates; Create replaces and disposes it.
        /// </summary>
        internal static Music Current;

        public abstract float Length { get; }
        public abstract float TimePlayed { get; }
        public bool Paused
        {
            get;
            private set;
        }

        public static new Music Create(string contentName)
        {
            if (Media.Instance == null)
                return null;

            Music song = Factory.Create<Music>(contentName);
            if(song == null)
                Log.Warning("The music couldn't be loaded. Either the content is missing, or the type could not be loaded because no specific implementation module was found (like Delta.Multimedia.Xna)");

            // The previous song is disposed even when the new one failed to load, and in that case
            // Current becomes null.
            if (Current != null)
                Current.Dispose();

            Current = song;
            return song;
        }

        public override float Volume
        {
            get { return volume; }
            set
            {
                // Only exactly 0 maps to silence; any other value goes through the curve, so 0.01
                // yields about 0.5^9.9, roughly 0.001.
                if (value == 0f)
                    volume = 0f;
                else
                {
                    if (UseLogarithmicVolume)
                    {
                        // Maps the linear input onto a halving curve where each 0.1 below 1 halves
                        // the volume: 1 gives 1, 0.9 gives 0.5, and 0.5 gives 0.5^5 = 0.03125.
                        // Inputs above 1 produce values over 1, which the clamp limits to 1.
                        value = MathHelper.Pow(0.5f, (1.0f - value) * 10.0f);

                        volume = MathHelper.Clamp(value, 0, 1);
                    }
                    else
                        volume = value;
                }
            }
        }

        public Music(string contentName) : base(contentName, ContentType.Music)
        {
            Volume = 1.0f;
            // Music defaults to looping, unlike the base default of false.
            Looping = true;
            Paused = false;
        }

        protected abstract void PauseNative();
        protected abstract void ResumeNative();

        protected override object LoadFallbackData()
        {
            Log.Warning("A fallback music (for '" + Name + "') can't be generated.");
            return null;
        }

        /// <summary>
        /// Starts to play the music, if it has been loaded and is not paused.
        /// </summary>
        public void Play()
        {
            if (!Application.IsRunning || Media.IsNotPossible || !Settings.Debug.IsMusicEnabled)
                return;

            if (IsDataLoaded)
            {
                // Calling Play while paused resumes playback natively where it was paused.
                if (!Paused)
                    PlayNative();
                else
                {
                    ResumeNative();
                    // Paused is always true in this branch, so this clears it; a later Pause then
                    // Play takes the resume path again.
                    Paused = !Paused;
                }
            }
            else
                Log.Warning("The music '" + Name + "' could not be loaded, unable to play music!");
        }

        /// <summary>
        /// Pauses the music.
        /// </summary>
        public void Pause()
        {
            // PauseNative is called whatever the current state is.
            PauseNative();
            Paused = true;
        }

        /// <summary>
        /// Stops playing the music.
        /// </summary>
        public void Stop()
        {
            if (State != MediaState.Stopped)
                StopNative();
            // Clearing Paused makes the next Play start with PlayNative instead of resuming.
            Paused = false;
        }

        public void Update()
        {
            // Skipping while Paused leaves lastState unchanged, so a pause is not seen as a
            // transition and resuming raises no Ended.
            if (!Application.IsRunning || !Settings.Debug.IsMusicEnabled || Paused)
                return;

            UpdateNative();

            if (lastState != State)
            {
                // Any change away from Playing counts as the end, to stopped or any other state:
                // play time resets and Ended fires once per transition.
                if (lastState == MediaState.Playing)
                {
                    MediaState state = State;
                    isPlaying = false;
                    playTime = 0f;
                    RaiseEndedEvent();
                }
                lastState = State;
            }
        }
    }
}
