using System.Collections.Generic;
using System.IO;

namespace Soulcraft.Social.ClanSystem
{
    /// <summary>
    /// Shortcut.
    /// </summary>
    public class OwnClan
    {
        /// <summary>
        /// Which clan is ours. Passes reference to Clan.
        /// </summary>
        public int ClanId;

        /// <summary>
        /// Where we got in the ladder.
        /// </summary>
        public int LadderX;

        /// <summary>
        /// Where we got in the ladder.
        /// </summary>
        public int LadderXCount;

        /// <summary>
        /// Reference to Messages.
        /// </summary>
        public List<ClanMessage> Messages;

        /// <summary>
        /// True if client locally updated or downloaded.
        /// </summary>
        private bool messagesUpdated;

        /// <summary>
        /// Check if the OwnClan has new messages since last time checked; Perform this ONLY ONCE per frame. 
        /// </summary>
        private bool isNotifierNecessary;

        /// <summary>
        /// Check if the OwnClan has new messages since last time checked; Perform this ONLY ONCE per frame. 
        /// UI can check for this to display an Icon.
        /// </summary>
        public bool IsNotifierNecessary
        {
            get
            {
                // The scan runs only while messagesUpdated is set; once isNotifierNecessary
                // becomes true this getter never sets it back to false.
                if (messagesUpdated)
                {
                    foreach( ClanMessage message in Messages)
                {
                    // Both the account user id and the character id must match before a message
                    // counts as the player's own.
                    var isMine = (Program.RootScene.AccountData.UserId == message.FromUserId
                    && Program.RootScene.Player.PlayerId == message.FromCharacterId);
                        // Only messages newer than the player's last seen timestamp raise the
                        // notifier.
                        if (!isMine && (Program.RootScene.Player.LastClanMessageTimeStamp < message.Time))
                    {
                        isNotifierNecessary = true;
                        break;
                    }
                }

                return isNotifierNecessary;
            }
            return isNotifierNecessary;
        }
    }

    public OwnClan()
        {
            Messages = new List<ClanMessage>();
            // Starts true so the first read of IsNotifierNecessary scans the messages.
            messagesUpdated = true; // Trigger a new check when downloaded
        }

        /// <summary>
        /// Write to stream for serialization.
        /// </summary>
        public void WriteToStream(BinaryWriter writer)
        {
            writer.Write(ClanId);
            writer.Write(LadderX);
            writer.Write(LadderXCount);

            // Messages use the same count-then-items layout that ReadFromStream expects.
            writer.Write(Messages.Count);
            foreach( var msg in Messages)
            {
                msg.WriteToStream(writer);
            }
        }

        /// <summary>
        /// Read in for serialization.
        /// </summary>
        public void ReadFromStream(BinaryReader reader)
        {
            ClanId = reader.ReadInt32();
            LadderX = reader.ReadInt32();
            LadderXCount = reader.ReadInt32();
            Messages.Clear();
            // Every load marks the messages for a new notifier scan.
            messagesUpdated = true;
            int msgCount = reader.ReadInt32();
            for (int i = 0; i < msgCount; i++)
            {
                var msg = new ClanMessage();
                msg.ReadFromStream(reader);
                Messages.Add(msg);
            }
        }
    }
}
