/*
 * Gives one byte buffer several typed views. All four array fields sit at offset 16, so after
 * construction they all refer to the single byte array. The three length fields record how many
 * whole elements of each size fit in that buffer.
 */
using System.Runtime.InteropServices;

namespace Soulcraft.Level
{
    [StructLayout(LayoutKind.Explicit)]
    public class ArrayWrapper
    {
        #region Public Variables

        [FieldOffset(0)]
        public int ByteLength;

        [FieldOffset(4)]
        public int ShortLength;

        [FieldOffset(8)]
        public int FloatLength;

        [FieldOffset(16)]
        public byte[] ByteData;

        [FieldOffset(16)]
        public sbyte[] SignedByteData;

        [FieldOffset(16)]
        public short[] ShortData;

        [FieldOffset(16)]
        public float[] FloatData;

        #endregion


        #region Public Constructors

        public ArrayWrapper(int byteCount)
        {
            ByteLength = byteCount;
            // Integer division drops leftover bytes: for 10 bytes, ShortLength is 5 and
            // FloatLength is 2.
            ShortLength = byteCount / 2;
            FloatLength = byteCount / 4;

            // Only the byte array is allocated; the signed, short and float views reach it through
            // the shared offset.
            ByteData = new byte[byteCount];
        }

        #endregion
    }
}
