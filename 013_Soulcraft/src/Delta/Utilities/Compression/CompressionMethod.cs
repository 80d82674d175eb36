/*
 * Follows ZIP method numbering: 0 is stored and 8 is deflated.
 */
namespace Delta.Utilities.Compression
{
    public enum CompressionMethod
    {
        Stored = 0,
        Deflated = 8,
    }
}
