/*
 * Internal bit flags for a compression entry header, combined and tested with bitwise operators.
 */
using System;

namespace Delta.Utilities.Compression
{
    [Flags]
    internal enum GeneralBitFlags
    {
        Encrypted = 1,
        /// <summary>
        /// Six sets bits 1 and 2 together, so it is a two-bit field; test it with a mask, not as
        /// one flag.
        /// </summary>
        Method = 6,
        Descriptor = 8,
        Reserved = 16, // 0x00000010
        Patched = 32, // 0x00000020
        StrongEncryption = 64, // 0x00000040
        EnhancedCompress = 4096, // 0x00001000
        HeaderMasked = 8192, // 0x00002000
    }
}
