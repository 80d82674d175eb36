/*
 * Round-trips state through a byte array: Save produces it and Load consumes it.
 */
using System;

namespace Delta.Utilities.Helpers
{
    public interface ISaveByteData
    {
        Byte[] Save();
        void Load(Byte[] savedData);
    }
}
