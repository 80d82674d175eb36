using Android.Runtime;
using BralaVan;

namespace Delta.Multimedia.MonoDroid
{
    /// <summary>
    /// One playback of a sound; it stops by itself once the length of the sound has passed.
    /// </summary>
    [Preserve(AllMembers = true)]
    internal class MonoDroidSoundChannel : SoundChannel
    {
        private long startMilliseconds;

        public MonoDroidSoundChannel(Sound setParent)
            : base(setParent)
        {
        }

        protected internal override void PlayNative()
        {
            startMilliseconds = Time.Milliseconds;
            State = MediaState.Playing;
        }

        protected internal override void StopNative()
        {
            State = MediaState.Stopped;
        }

        protected internal override void UpdateNative()
        {
            if (State == MediaState.Playing && Time.Milliseconds - startMilliseconds >= ParentSound.Length * 1000)
                State = MediaState.Stopped;
        }

        public override void Dispose()
        {
            StopNative();
        }
    }
}
