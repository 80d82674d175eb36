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
