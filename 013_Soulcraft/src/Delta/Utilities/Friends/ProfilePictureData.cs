/*
 * Pairs a picture type with a data string and serializes them as an Int32 followed by a
 * length-prefixed string, which ReadFromStream reads back in the same order.
 */
using System;
using System.IO;

namespace Delta.Utilities.Friends
{
    public class ProfilePictureData
    {
        public PictureType Type;
        public string Data;

        public ProfilePictureData() {
            Type = PictureType.Invalid;
            Data = "";
        }
        public ProfilePictureData(PictureType type, string data)
        {
            Type = type;
            Data = data;
        }

        public void WriteToStream(BinaryWriter writer)
        {
            writer.Write((int)Type);
            writer.Write(Data);
        }
        public void ReadFromStream(BinaryReader reader)
        {
            // The stored Int32 is cast back to PictureType as it stands.
            Type = (PictureType)reader.ReadInt32();
            Data = reader.ReadString();
        }

    }
}
