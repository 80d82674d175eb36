/*
 * Selects a deflate strategy: Default (0), Filtered (1) or HuffmanOnly (2).
 */
namespace Delta.Utilities.Compression.Deflaters
{
    public enum DeflateStrategy
    {
        Default,
        Filtered,
        HuffmanOnly
    }
}
