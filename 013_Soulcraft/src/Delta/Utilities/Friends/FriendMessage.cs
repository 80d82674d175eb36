/*
 * Holds one text message between users and writes or reads it in a fixed binary order: time as UTC
 * ticks, sender id, recipient id, sender name and text.
 */
using Delta.Utilities.Helpers;
using System;
using System.IO;

namespace Delta.Utilities.Friends
{
    public class FriendMessage
    {
        public DateTime Time;
        public long FromUserId;
        public long ToUserId;
        public string FromName;
        public string Message;

        /// <summary>
        /// The parameterless form gives ReadFromStream an instance to fill, with ToUserId 0,
        /// FromUserId 0 and Time stamped with the current UTC time.
        /// </summary>
        public FriendMessage() : this(0, "") { }
        public FriendMessage(long setToUserId, string setMessage)
        {
            Time = DateTime.UtcNow;
            FromName = "";
            ToUserId = setToUserId;
            Message = setMessage;
        }
        public void WriteToStream(BinaryWriter writer)
        {
            writer.Write(Time.Ticks);
            writer.Write(FromUserId);
            writer.Write(ToUserId);
            writer.Write(FromName);
            writer.Write(Message);
        }
        public void ReadFromStream(BinaryReader reader)
        {
            // Ticks are restored with Kind Utc, matching the UtcNow the constructor uses.
            Time = new DateTime(reader.ReadInt64(), DateTimeKind.Utc);
            FromUserId = reader.ReadInt64();
            ToUserId = reader.ReadInt64();
            FromName = reader.ReadString();
            Message = reader.ReadString();
        }
    }
}
