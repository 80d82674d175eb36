using System.IO;

namespace Delta.Utilities.Friends
{
    public enum FriendState
    {
        Unknown = 0,
        InvitePending, // user has added our user
        YouAreInvited, // our user has added other user
        Befriended,    // both have added each other
        Blocked,
        Declined,      // an invite has been declined
    }

    /// <summary>
    /// Wire layout is UserId (8 bytes), Name (length-prefixed string), picture data, then State as
    /// one byte; ReadFromStream must read in the same order.
    /// </summary>
    public class Friend
    {
        public long UserId;                   // Which Delta user (user id) is this associated with
        public string Name;                   // User Name of the user on delta users database
        public ProfilePictureData PictureData; // User's profile picture url
        public FriendState State;             // State of this friend (invited, befriended, blocked, ...)

        public Friend() 
        {
            UserId = 0;
            Name = "";
            PictureData = new ProfilePictureData();
            State = FriendState.Unknown;
        }

        public void WriteToStream(BinaryWriter writer)
        {
            writer.Write(UserId);
            writer.Write(Name);
            PictureData.WriteToStream(writer);
            // State goes out as a single byte, so FriendState values must stay below 256.
            writer.Write((byte)State);
        }

        public void ReadFromStream(BinaryReader reader)
        {
            UserId = reader.ReadInt64();
            Name = reader.ReadString();
            // Reads into the existing PictureData object, so it relies on the constructor having
            // created one.
            PictureData.ReadFromStream(reader);
            State = (FriendState)reader.ReadByte();
        }
    }
}
