using System;
using System.IO;
using System.Linq;

namespace Delta.Utilities.Friends
{
    /// <summary>
    /// Serialized field order is Time ticks, FromUserId, ToUserId, FromName, Message; both stream
    /// methods must stay in step.
    /// </summary>
    public class FriendMessage
    {
        /// <summary>
        /// Only ticks go on the wire, so DateTimeKind is lost in transit and the value is read back
        /// as UTC.
        /// </summary>
        public DateTime Time = DateTime.UtcNow; // Time message was sent
        public long FromUserId; // UserId of who message is from (info provided by the server)
        public long ToUserId;   // FriendUserId associated with this message
        public string FromName = ""; // Name of who message is from - don't need to set this
        public string Message;  // the message text

        /// <summary>
        /// Used before ReadFromStream, which overwrites every field.
        /// </summary>
        public FriendMessage() : this(0, "") { }

        public FriendMessage(long setToUserId, string setMessage)
        {
            ToUserId = setToUserId;
            Message = setMessage;
        }

        public void WriteToStream(BinaryWriter writer)
        {
            writer.Write(Time.Ticks);
            writer.Write(FromUserId);
            writer.Write(ToUserId);
            writer.Write(FromName);
            // A null Message makes BinaryWriter throw, so callers must set it.
            writer.Write(Message);
        }

        public void ReadFromStream(BinaryReader reader)
        {
            Time = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
            FromUserId = reader.ReadInt64();
            ToUserId = reader.ReadInt64();
            FromName = reader.ReadString();
            Message = reader.ReadString();
        }
    }
}
