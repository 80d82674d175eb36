/*
 * Runs one background loop that updates the current video and music about every 100 ms, refreshes
 * the shared sound channel list, and tears all media down on Dispose. Instance creates the
 * singleton lazily, and its constructor starts the loop, so the first read of Instance (as
 * Music.Create and Sound.Create do) is what starts media updates. Update and Dispose share
 * updateLock, so teardown never runs in the middle of an update pass.
 */
using System;
using System.Threading;
using BralaVan.Dynamic;
using Engine = BralaVan;

namespace Delta.Multimedia
{
    [Android.Runtime.Preserve(AllMembers = true)]
    class Media : DynamicModule, IDisposable
    {
        static Media instance;
        Thread thread;
        /// <summary>
        /// Held for a whole Update pass and for all of Dispose, so the two never interleave.
        /// </summary>
        readonly object updateLock = new object();

        public static Media Instance
        {
            get
            {
                if (instance == null)
                    instance = new Media();

                return instance;
            }
        }

        public static bool IsNotPossible
        {
            get;
            internal set;
        }

        Media()
            : base("Media", typeof(Engine.Application))
        {
            thread = new Thread(() =>
            {
                // The loop never exits; the thread ends only with the process.
                while (true)
                {
                    Update();
                    Thread.Sleep(100);      // call every 100ms (no need to do it every frame)
                }
            });
            thread.Name = "Media";
            // A background thread does not keep the process alive, which matters because the loop
            // above never returns.
            thread.IsBackground = true;

            // start the update thread
            thread.Start();
        }

        public override void Run() {
        }

        void Update()
        {
            lock (updateLock)
            {
                try
                {
                    var video = Video.Current;
                    if (video != null)
                        video.Update();

                    var music = Music.Current;
                    if (music != null)
                        music.Update();
                }
                catch (ObjectDisposedException)
                {
                    // replaced and released on another thread; the next pass picks up the new one
                }

                // Runs outside the try, so a disposed video or music does not stop the channel
                // bookkeeping for that pass.
                SoundChannel.UpdateChannelStates();
            }
        }

        public void Dispose()
        {
            lock (updateLock)
            {
            // dispose all sound channels
            for (int i = 0; i < SoundChannel.Channels.Count; i++)
            {
                if (SoundChannel.Channels[i] != null)
                {
                    SoundChannel.Channels[i].Dispose();
                    // Nulling the slot lets UpdateChannelStates skip it and NextFreeIndex report
                    // it as free.
                    SoundChannel.Channels[i] = null;
                }
            }

            // dispose all Sounds
            for (int i = 0; i < Sound.Cache.Count; i++)
            {
                Sound.Cache[i].Dispose();
            }
            Sound.Cache.Clear();
            
            if (Video.Current != null)
            {
                Video.Current.Dispose();
                // Clearing Current makes later Update passes skip it.
                Video.Current = null;
            }

            if (Music.Current != null)
            {
                Music.Current.Dispose();
                Music.Current = null;
            }
            }
        }
    }
}
