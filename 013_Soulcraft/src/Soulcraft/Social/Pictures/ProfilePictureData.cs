using System.IO;

namespace Soulcraft.Social.Pictures
{
    /// <summary>Defines the data of a user-given profile picture</summary>
    public class ProfilePictureData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProfilePictureData"/> class.
        /// </summary>
        public ProfilePictureData()
        {
            // The default instance has an empty string rather than null, so WriteToStream can
            // write it.
            this.Type = PictureType.Invalid;
            this.Data = "";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProfilePictureData"/> class.
        /// </summary>
        /// <param name="type">The media type of the data.</param>
        /// <param name="data">pricture data in an internet-friendly format (i.e. Base64)</param>
        public ProfilePictureData(PictureType type, string data)
        {
            this.Type = type;
            this.Data = data;
        }

        #region Properties
        /// <summary>Gets or sets the type.</summary>
        /// <value>The type.</value>
        public PictureType Type;

        /// <summary>Gets or sets the picture data.</summary>
        /// <value>The picture data.</value>
        public string Data;
        #endregion

        #region Conversion

        /// <summary>The same data as the friend server has it.</summary>
        public static implicit operator ProfilePictureData(Delta.Utilities.Friends.ProfilePictureData data)
        {
            return new ProfilePictureData((PictureType)data.Type, data.Data);
        }

        /// <summary>The data as the friend server has it.</summary>
        public static implicit operator Delta.Utilities.Friends.ProfilePictureData(ProfilePictureData data)
        {
            return new Delta.Utilities.Friends.ProfilePictureData((Delta.Utilities.Friends.PictureType)data.Type, data.Data);
        }
        #endregion

        #region Network IO

        /// <summary>Writes the data to the stream.</summary>
        /// <param name="writer">The writer.</param>
        public void WriteToStream(BinaryWriter writer)
        {
            // The field order and types here must match ReadFromStream exactly: an int type first,
            // then a length-prefixed string.
            writer.Write((int)Type);
            // BinaryWriter throws on null, so Data must not be null when written.
            writer.Write(Data);
        }

        /// <summary>Reads the data from the stream.</summary>
        /// <param name="reader">The reader.</param>
        public void ReadFromStream(BinaryReader reader)
        {
            // The int is cast without a range check, so an unknown value yields an undefined
            // PictureType.
            Type = (PictureType)reader.ReadInt32();
            Data = reader.ReadString();
        }
        #endregion
    }
}
