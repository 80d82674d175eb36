/*
 * Abstract base for Music and Sound that holds volume, looping and play-state fields, exposes an
 * Ended event and declares the native play, stop and update hooks each backend implements. Dispose
 * stops native playback before the base content is released.
 */
using Delta.ContentSystem;
using BralaVan.Dynamic;

namespace Delta.Multimedia
{
    /// <summary>
    /// Defines a common base implementation of media, which can be Music or a Video.
    /// </summary>
    public abstract class MediaContent : Content
    {
        protected float volume;
        protected bool isLooping;
        protected MediaState lastState;
        protected float playTime;
        protected bool isPlaying;

        public abstract float Volume { get; set; }
        public virtual MediaState State { get; protected set; }
        public virtual bool Looping
        {
            get { return isLooping; }
            set { isLooping = value;  }
        }

        public abstract bool IsDataLoaded { get; }

        public event RunDelegate Ended;

        protected MediaContent(string contentName, ContentType type)
            : base(contentName, type, false)
        {
            // Volume is abstract, so this runs the derived setter, with its volume curve, before
            // the derived constructor body executes.
            Volume = 1.0f;
            Looping = false;
        }

        protected abstract void PlayNative();
        protected abstract void StopNative();
        protected abstract void UpdateNative();

        protected void RaiseEndedEvent()
        {
            // Raised by Music.Update when playback leaves the Playing state; it does nothing when
            // there are no subscribers.
            if (Ended != null)
                Ended();
        }

        public override void Dispose()
        {
            StopNative();
            base.Dispose();
        }
    }
}
