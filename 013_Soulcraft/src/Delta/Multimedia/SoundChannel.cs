/*
 * Holds the static list of live sound channels shared by Sound.Play and the Media thread, plus the
 * per-channel state, volume and pitch that a backend subclass turns into native playback.
 * UpdateChannelStates runs about every 100 ms. It lets each channel update natively, stops
 * channels whose parent sound stopped, recounts the playing ones, and disposes and removes the
 * finished ones.
 */
using System;
using System.Collections.Generic;
using BralaVan.Dynamic;
using BralaVan.Dynamic.Attributes;

namespace Delta.Multimedia
{
    [Setting(SettingItems.AudioModule)]
    public abstract class SoundChannel : IDisposable
    {
        internal const int MaxChannels = 32;
        public static int ActiveChannels { get; set; }

        internal static int NextFreeIndex
        {
            get
            {
                // Returns the index of the first null or Stopped slot, or -1 when the cap is
                // reached or no slot is free.
                if (ActiveChannels >= MaxChannels)
                    return -1;

                for (int i = 0; i < Channels.Count; i++)
                {
                    if (Channels[i] == null || Channels[i].State == MediaState.Stopped)
                        return i;
                }

                return -1;
            }
        }

        internal static List<SoundChannel> Channels = new List<SoundChannel>();

        public MediaState State
        {
            get;
            set;
        }
        public virtual float Volume
        {
            get;
            set;
        }
        public float Pitch
        {
            get;
            set;
        }
        /// <summary>
        /// Set once by the constructor and read on every channel pass, so it must not be null.
        /// </summary>
        internal Sound ParentSound { get; private set; }
        
        protected internal abstract void UpdateNative();
        protected internal abstract void PlayNative();
        protected internal abstract void StopNative();

        public abstract void Dispose();

        internal static void UpdateChannelStates()
        {
            // Sound.Play adds channels from the game thread under the same lock.
            lock (Channels)
            {
            // Recounted from scratch each pass, so it reflects only the channels still playing
            // after this update.
            ActiveChannels = 0;
            List<SoundChannel> channelsToRemove = new List<SoundChannel>();

            // Channels in any state other than Playing or Stopped stay listed but are not counted.
            // For example, channels that are Playing, Stopped and Paused give ActiveChannels 1 and
            // one removal.
            for (int i = 0; i < Channels.Count; i++)
            {
                if (Channels[i] != null)
                {
                    SoundChannel channel = Channels[i];
                    channel.UpdateNative();
                    if (channel.ParentSound.State == MediaState.Stopped)
                        channel.State = MediaState.Stopped;

                    if (channel.State == MediaState.Playing)
                        ActiveChannels++;
                    else if (channel.State == MediaState.Stopped)
                    {
                        // this channel can be removed from our running channels because it has finished
                        channel.ParentSound.ActiveSoundChannels--;
                        channel.Dispose();
                        // Collected here and removed after the loop, so the indexed loop does not
                        // skip entries.
                        channelsToRemove.Add(channel);
                    }
                }
            }

            // remove the non-running channels
            foreach(SoundChannel channel in channelsToRemove)
                Channels.Remove(channel);
            }
        }

        protected SoundChannel(Sound setParent)
        {
            ParentSound = setParent;
        }
    }
}
