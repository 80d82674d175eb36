/*
 * Pairs mono or stereo channels with 8- or 16-bit samples.
 */
namespace Delta.Multimedia.BaseOpenAL
{
    public enum SoundFormat
    {
        Mono8,
        Mono16,
        Stereo8,
        Stereo16
    }
}
