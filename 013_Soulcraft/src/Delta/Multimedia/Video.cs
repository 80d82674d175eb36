using Delta.ContentSystem;

namespace Delta.Multimedia
{
    /// <summary>
    /// Defines a class to play videos; only one video is current at a time.
    /// </summary>
    public abstract class Video : MediaContent
    {
        internal static Video Current;

        protected Video(string contentName)
            : base(contentName, ContentType.Video)
        {
        }

        public void Update()
        {
            UpdateNative();
        }
    }
}
