using System.IO;
using Android.Runtime;
using BralaVan;
using Delta.Utilities.Helpers;

namespace Delta.Multimedia.MonoDroid
{
    /// <summary>
    /// Music streamed from a file of the content; its length comes from the content index.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class MonoDroidMusic : Music
    {
        private long startMilliseconds;
        private long pausedMilliseconds;

        public MonoDroidMusic(string contentName)
            : base(contentName)
        {
        }

        /// <summary>
        /// Length in seconds.
        /// </summary>
        public override float Length
        {
            get { return data.TimeLength; }
        }

        /// <summary>
        /// Seconds played since the music started or looped.
        /// </summary>
        public override float TimePlayed
        {
            get { return State == MediaState.Playing ? (Time.Milliseconds - startMilliseconds) / 1000.0f : 0; }
        }

        public override bool IsDataLoaded
        {
            get
            {
                Load();
                return CachedData != null;
            }
        }

        /// <summary>
        /// Music is streamed while it plays, so loading only makes sure the file is there.
        /// </summary>
        protected override object LoadData(string filename)
        {
            using (Stream stream = FileHelper.OpenFileAsStream(filename, useAssetManager: true))
                return filename;
        }

        protected override void PlayNative()
        {
            startMilliseconds = Time.Milliseconds;
            isPlaying = true;
            State = MediaState.Playing;
        }

        protected override void StopNative()
        {
            isPlaying = false;
            State = MediaState.Stopped;
        }

        protected override void PauseNative()
        {
            if (State != MediaState.Playing)
                return;
            pausedMilliseconds = Time.Milliseconds;
            State = MediaState.Paused;
        }

        /// <summary>
        /// The time spent paused is not counted as played.
        /// </summary>
        protected override void ResumeNative()
        {
            if (State != MediaState.Paused)
                return;
            startMilliseconds += Time.Milliseconds - pausedMilliseconds;
            State = MediaState.Playing;
        }

        /// <summary>
        /// At its end the music starts again when looping, otherwise it stops.
        /// </summary>
        protected override void UpdateNative()
        {
            if (State != MediaState.Playing || Length <= 0 || TimePlayed < Length)
                return;
            if (Looping)
                startMilliseconds = Time.Milliseconds;
            else
                StopNative();
        }
    }
}
