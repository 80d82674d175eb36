/*
 * Holds one byte, bool, int, float and optional string value and compares them field by field. It
 * converts them to and from a versioned byte array through a BinaryWriter and BinaryReader over a
 * MemoryStream.
 */
using Delta.Utilities.Helpers;
using System;
using System.Linq;

namespace Delta.Utilities.Datatypes
{
    public class DataContainer : ISaveByteData
    {
        /// <summary>
        /// Save writes this first and Load checks it first, so change it together with the field
        /// order of both methods.
        /// </summary>
        const int VersionNumber = 1;
        public byte ByteData = 0;
        public bool BoolData = false;
        public int IntData = 0;
        public float FloatData = 0.0f;
        public string? StringData = null;


        /// <summary>
        /// Two containers are equal when all five stored values match; any other object type falls
        /// back to reference equality.
        /// </summary>
        public override bool Equals(object? otherObject)
        {
            if (otherObject is DataContainer)
            {
                DataContainer otherData = (DataContainer)otherObject;
                return ((otherData.BoolData == BoolData) &&
                        (otherData.ByteData == ByteData) &&
                        (otherData.FloatData == FloatData) &&
                        (otherData.IntData == IntData) &&
                        (otherData.StringData == StringData));
            }
            else
                return base.Equals(otherObject);
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The layout is an Int32 version, a byte, a bool, an Int32, a Single, then a bool flag
        /// and, only when StringData is non-null, a length-prefixed string.
        /// </summary>
        public byte[] Save()
        {
            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
            {
                System.IO.BinaryWriter writer = new System.IO.BinaryWriter(memoryStream);

                writer.Write(VersionNumber);
                writer.Write(ByteData);
                writer.Write(BoolData);
                writer.Write(IntData);
                writer.Write(FloatData);
                bool hasString = (StringData != null);
                writer.Write(hasString);
                if (hasString)
                    writer.Write(StringData!);

                return memoryStream.ToArray();
            }
        }
        public void Load(byte[] savedData)
        {
            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(savedData))
            {
                System.IO.BinaryReader reader = new System.IO.BinaryReader(memoryStream);
                // Version specific load save
                int version = reader.ReadInt32();
                // On a version mismatch nothing after the version is read, and every field keeps
                // its current value.
                if (version == VersionNumber)
                {
                    ByteData = reader.ReadByte();
                    BoolData = reader.ReadBoolean();
                    IntData = reader.ReadInt32();
                    FloatData = reader.ReadSingle();
                    // StringData is assigned only when the flag is set, so loading data saved with
                    // a null string leaves whatever value this instance already held.
                    if (reader.ReadBoolean())
                        StringData = reader.ReadString();
                }
                else
                {
                    Log.WarnInvalidVersion(GetType().Name, version, VersionNumber);
                }
            }
        }
    }
}
