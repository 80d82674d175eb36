using System.IO;

namespace Delta.Utilities.Friends
{
    /// <summary>
    /// Sent as a 32-bit int. Last marks the end of the list, so new types belong before it.
    /// </summary>
    public enum PictureType
    {
        Invalid = 0,
        DirectUrl,
        GoogleId,
        FacebookId,
        Last
    }

    /// <summary>
    /// This stores profile picture data
    /// </summary>
    public class ProfilePictureData
    {
        public PictureType Type;
        public string Data;

        public ProfilePictureData()
        {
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
            // Type is written as a full Int32, unlike Friend.State, which uses one byte.
            writer.Write((int)Type);
            writer.Write(Data);
        }

        public void ReadFromStream(BinaryReader reader)
        {
            // Any int is accepted, so values outside the enum can come back from the stream.
            Type = (PictureType)reader.ReadInt32();
            Data = reader.ReadString();
        }
    }
}
