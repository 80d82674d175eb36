using System.IO;

namespace Soulcraft.Social.ClanSystem
{
    public class ClanCommands
    {
        /// <summary>
        /// Should the player be automatically be joined into any clan?
        /// </summary>
        public bool AutoJoinClan;

        /// <summary>
        /// Takes the clan argument for no reason then just sending it back as state.
        /// If null, nothing has been done 
        /// </summary>
        public Clan LeaveClan;

        /// <summary>
        /// If null, no event to report.
        /// </summary>
        public ClanEvent ReportEvent;

        /// <summary>
        /// If null, no message to write.
        /// </summary>
        public ClanMessage WriteMessage;

        /// <summary>
        /// If null, no clan to join.
        /// </summary>
        public Clan JoinClan;

        /// <summary>
        /// If null, no ClanData to write. Is inside a Clan. Requires Owner privileges
        /// </summary>
        public Clan UpdateClan;

        /// <summary>
        /// If null, no Invitation to write. Is inside a ClanMember. Requires Owner privileges
        /// </summary>
        public ClanMember InvitePlayer;

        /// <summary>
        /// If null, no one to kick. Is inside a Member. Requires Owner privileges.
        /// </summary>
        public ClanMember KickPlayer;

        /// <summary>
        /// How many daily Challenge players have played. So the server can validate the received data.
        /// </summary>
        public Soulcraft.Social.LadderSystem.DailyChallengeFriend ReportDailyChallengeEvent;

        public ClanCommands()
        {
            // A new instance starts with no pending commands and auto-join switched off.
            Reset();
        }

        /// <summary>
        /// Resets to null.
        /// </summary>
        public void Reset()
        {
            AutoJoinClan = false;
            LeaveClan = null;
            ReportEvent = null;
            WriteMessage = null;
            JoinClan = null;
            UpdateClan = null;
            InvitePlayer = null;
            KickPlayer = null;
            ReportDailyChallengeEvent = null;
        }

        /// <summary>
        /// For Serialization
        /// </summary>
        public void WriteToStream(BinaryWriter writer)
        {
            writer.Write(AutoJoinClan);
            // Each optional command is written as a bool presence flag followed by its data only
            // when the flag is true; ReadFromStream depends on this order and pairing.
            writer.Write(LeaveClan != null);
            if (LeaveClan != null)
                LeaveClan.WriteToStream( writer);

            writer.Write(ReportEvent != null);
            if (ReportEvent != null)
                ReportEvent.WriteToStream( writer);

            writer.Write(WriteMessage != null);
            if (WriteMessage != null)
                WriteMessage.WriteToStream(writer);

            writer.Write(JoinClan != null);
            if (JoinClan != null)
                JoinClan.WriteToStream( writer);

            writer.Write(UpdateClan != null);
            if (UpdateClan != null)
                UpdateClan.WriteToStream(writer);

            writer.Write(InvitePlayer != null);
            if (InvitePlayer != null)
                InvitePlayer.WriteToStream( writer);

            writer.Write(KickPlayer != null);
            if (KickPlayer != null)
                KickPlayer.WriteToStream(writer);

            writer.Write(ReportDailyChallengeEvent != null);
            if (ReportDailyChallengeEvent != null)
                ReportDailyChallengeEvent.WriteToStream(writer);
        }

        /// <summary>
        /// For DeSerialization
        /// </summary>
        public void ReadFromStream(BinaryReader reader)
        {
            AutoJoinClan = reader.ReadBoolean();
            // Each field is nulled before its flag is read, so an absent command clears any
            // earlier value.
            LeaveClan = null;
            if (reader.ReadBoolean())
            {
                LeaveClan = new Clan();
                LeaveClan.ReadFromStream(reader);
            }

            ReportEvent = null;
            if (reader.ReadBoolean())
            {
                ReportEvent = new ClanEvent();
                ReportEvent.ReadFromStream(reader);
            }

            WriteMessage = null;
            if (reader.ReadBoolean())
            {
                WriteMessage = new ClanMessage();
                WriteMessage.ReadFromStream(reader);
            }

            JoinClan = null;
            if( reader.ReadBoolean())
            {
                JoinClan = new Clan();
                JoinClan.ReadFromStream(reader);
            }

            UpdateClan = null;
            if (reader.ReadBoolean())
            {
                UpdateClan = new Clan();
                UpdateClan.ReadFromStream(reader);
            }

            InvitePlayer = null;
            if( reader.ReadBoolean() )
            {
                InvitePlayer = new ClanMember();
                InvitePlayer.ReadFromStream(reader);
            }

            KickPlayer = null;
            if (reader.ReadBoolean())
            {
                KickPlayer = new ClanMember();
                KickPlayer.ReadFromStream(reader);
            }

            ReportDailyChallengeEvent = null;
            if (reader.ReadBoolean())
            {
                ReportDailyChallengeEvent = new Soulcraft.Social.LadderSystem.DailyChallengeFriend();
                ReportDailyChallengeEvent.ReadFromStream(reader);
            }
        }
    }
}
