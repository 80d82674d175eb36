/*
 * Two bitwise flag enums that describe a platform: its device categories and its depth buffer
 * formats. Each value can be combined with OR, and None means no bit is set.
 */
using System;

namespace BralaVan.Dynamic
{
    [Flags]
    public enum PlatformCategory
    {
        None = 0,
        Mobile = 1,
        Tablet = 2,
        PC = 4,
        Console = 8,
        Only64Bit = 16,
    }

    [Flags]
    public enum PlatformDepthBuffer
    {
        None = 0,
        BitDepth16 = 1,
        BitDepth24 = 2,
        BitDepth32 = 4,
        FloatingPoint = 32,
        NonLinearZ = 64,
    }
}
