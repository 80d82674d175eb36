/*
 * Lists playback states; Stopped is 0, so a default value reads Stopped.
 */
namespace Delta.Multimedia
{
    public enum MediaState
    {
        Stopped,
        Playing,
        Paused
    }
}
