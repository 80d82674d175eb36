/*
 * Loads sounds once per content name into a static cache and plays each Play call on a new
 * SoundChannel created by the backend. Play adds that channel to the shared SoundChannel list
 * under its lock, marks the sound Playing and counts the channel. The Media thread later counts
 * finished channels down through ActiveSoundChannels, which sets the sound back to Stopped at
 * zero. Stop only changes State, and the next channel pass stops and disposes every channel of
 * that sound.
 */
using System;
using System.Collections.Generic;
using BralaVan;
using BralaVan.Dynamic;
using BralaVan.Dynamic.Attributes;
using Delta.ContentSystem;
using Delta.Utilities.Helpers;

namespace Delta.Multimedia
{
    /// <summary>
    /// Defines a class to play sounds and low level functions needed to provide this functionality.
    /// </summary>
    [Setting(SettingItems.AudioModule)]
    public abstract class Sound : MediaContent
    {
        protected static bool UseLogarithmicVolume = true;
        /// <summary>
        /// Shared by Create, DisposeSound and Media.Dispose, with entries matched by Name.
        /// </summary>
        internal static List<Sound> Cache = new List<Sound>();
        public static int MaxSounds = 250;

        public abstract float Length { get; }

        int activeChannels;

        protected abstract SoundChannel CreateChannel();

        public static new Sound Create(string contentName)
        {
            if (Media.Instance == null)
                return null;
            
            // search in cache
            for (int i = 0; i < Cache.Count; i++)
                if (Cache[i].Name == contentName)
                    return Cache[i];

            // load the new sound
            Sound sound = Factory.Create<Sound>(contentName);

            // we didn't find a file nor an implementation
            if (sound == null)
            {
                Log.Warning("The sound couldn't be loaded. Either the content is missing, or the type could not be loaded because no specific implementation module was found (like Delta.Multimedia.Xna)");
                return null;
            }

            // add to cache
            Cache.Add(sound);
            // Going over the limit only logs a warning; the sound is still cached and returned.
            if (Cache.Count > MaxSounds)
                Log.Warning("The sound cache got bigger than " + MaxSounds + " entries! Please dispose some unused sounds via 'Media.DisposeSound(...)'");
            sound.ForceLoad();

            return sound;
        }

        public static void DisposeSound(string contentName)
        {
            for (int i = 0; i < Cache.Count; i++)
            {
                // Only the first match is disposed and removed; an unknown name does nothing.
                if (Cache[i].Name.Equals(contentName))
                {
                    Cache[i].Dispose();
                    Cache.RemoveAt(i);
                    return;
                }
            }
        }

        public override float Volume
        {
            get { return volume; }
            set
            {
                // Zero and negative inputs both map to silence. Positive inputs follow the same
                // halving curve as Music, so 0.8 gives 0.5^2 = 0.25.
                if (value <= 0f)
                    volume = 0f;
                else
                {
                    if (UseLogarithmicVolume)
                    {
                        value = MathHelper.Pow(0.5f, (1.0f - value) * 10.0f);

                        volume = MathHelper.Clamp(value, 0, 1);
                    }
                    else
                        volume = value;
                }
            }
        }

        internal int ActiveSoundChannels
        {
            get { return activeChannels; }
            set
            {
                activeChannels = value;
                // Reaching zero or below marks the whole sound Stopped; UpdateChannelStates
                // decrements this once for each finished channel.
                if (activeChannels <= 0)
                    State = MediaState.Stopped;
            }
        }

        public Sound(string contentName) : base(contentName, ContentType.Sound) {
        }

        protected override object LoadFallbackData()
        {
            Log.Warning("A fallback sound (for '" + Name + "') can't be generated.");
            return null;
        }

        /// <summary>
        /// Starts to play the sound, if it has been loaded.
        /// </summary>
        public void Play()
        {
            if (!Application.IsRunning || Media.IsNotPossible || !Settings.Debug.IsSoundEnabled)
                return;

            if (!IsDataLoaded)
            {
                Log.Warning("The sound '" + Name + "' could not be loaded, unable to play sound!");
                return;
            }

            // The Media thread updates and removes channels, so the list is shared under its lock.
            lock (SoundChannel.Channels)
            {
            int nextIndex = SoundChannel.NextFreeIndex;
            // ActiveChannels is recounted only by the channel pass, so channels added since the
            // last pass are not yet included; at 32 the request is dropped without a warning.
            if (SoundChannel.ActiveChannels >= SoundChannel.MaxChannels)
                return;
            SoundChannel channel = CreateChannel();

            channel.Pitch = 1.0f;
            // The channel takes the sound's already-curved volume at play time; later Volume
            // changes do not reach this channel here.
            channel.Volume = Volume;
            // The channel is started and listed while the lock is held, so the channel pass only
            // ever sees it fully set up.
            channel.PlayNative();

            SoundChannel.Channels.Add(channel);

            State = MediaState.Playing;
            // Balanced by the decrement in UpdateChannelStates when this channel stops.
            ActiveSoundChannels++;
            }
        }

        /// <summary>
        /// Stops the sound.
        /// </summary>
        public void Stop()
        {
            // No channel is touched here; on its next pass UpdateChannelStates sees the Stopped
            // parent and stops and disposes that sound's channels.
            if (State != MediaState.Stopped)
                State = MediaState.Stopped;
        }

        /// <summary>
        /// Empty because sound output lives in each SoundChannel, which also makes the StopNative
        /// call in Dispose do nothing for a Sound.
        /// </summary>
        protected override void UpdateNative()
        {
        }

        protected override void PlayNative()
        {
        }

        protected override void StopNative()
        {
        }
    }
}
