using System;
using System.Collections.Generic;
using System.IO;

namespace Soulcraft.Social.ClanSystem
{
    /// <summary>
    /// All Clan related data.
    /// </summary>
    public class ClanContainer
    {
        /// <summary>
        /// Events done by our own account (Attacked Clans)
        /// </summary>
        public List<ClanEvent> ClanEvents;

        /// <summary>
        /// All Clans in Ladder
        /// </summary>
        public List<Clan> Clans;

        /// <summary>
        /// All Accept-Invites
        /// </summary>
        public List<Clan> Invites;

        /// <summary>
        /// Our Own Clan (optimized for messages)
        /// </summary>
        public OwnClan OwnClan;

        /// <summary>
        /// Reference to the own clan (not the optimized version)
        /// </summary>
        public Clan PlayerClan;

        /// <summary>
        /// Commands to execute on the server.
        /// </summary>
        public ClanCommands Commands;

        /// <summary>
        /// List of DailyChallengeWeeklyResult from friends.
        /// </summary>
        public List<Soulcraft.Social.LadderSystem.DailyChallengeFriend> DailyChallengeFriends;

        /// <summary>
        /// True once the ladders have been sorted.
        /// </summary>
        private bool isSorted;

        public ClanContainer()
        {
            ClanEvents = new List<ClanEvent>();
            Clans = new List<Clan>();
            Invites = new List<Clan>();
            OwnClan = new OwnClan();
            PlayerClan = new Clan();
            Commands = new ClanCommands();
            DailyChallengeFriends = new List<Social.LadderSystem.DailyChallengeFriend>();
        }

        /// <summary>
        /// For Serialization
        /// </summary>
        public void WriteToStream(BinaryWriter writer)
        {
            // The stream order here (events, ladder clans, invites, daily challenge friends, own
            // clan, commands) must match ReadFromStream exactly; each list is written as an Int32
            // count followed by its items.
            writer.Write(ClanEvents.Count);
            foreach( var clanEvent in ClanEvents)
            {
                clanEvent.WriteToStream(writer);
            }

            writer.Write(Clans.Count);
            foreach( var clan in Clans)
            {
                clan.WriteToStream(writer);
            }

            writer.Write(Invites.Count);
            foreach( var clan in Invites)
            {
                clan.WriteToStream(writer);
            }

            writer.Write(DailyChallengeFriends.Count);
            foreach (var dailyChallengeFriend in DailyChallengeFriends)
            {
                dailyChallengeFriend.WriteToStream(writer);
            }

            OwnClan.WriteToStream(writer);
            Commands.WriteToStream(writer);
        }

        /// <summary>
        /// For DeSerialization
        /// </summary>
        public void ReadFromStream(BinaryReader reader)
        {
            // Each list is cleared before reading, so a load replaces the previous contents rather
            // than appending to them.
            ClanEvents.Clear();
            int count = reader.ReadInt32();
            for( int i = 0; i < count; i++)
            {
                var clanEvent = new ClanEvent();
                clanEvent.ReadFromStream(reader);
                ClanEvents.Add(clanEvent);
            }

            Clans.Clear();
            count = reader.ReadInt32();
            for( int i = 0; i < count; i++)
            {
                var clan = new Clan();
                clan.ReadFromStream(reader);
                Clans.Add(clan);
            }

            Invites.Clear();
            count = reader.ReadInt32();
            for( int i = 0; i < count; i++)
            {
                var clan = new Clan();
                clan.ReadFromStream(reader);
                Invites.Add(clan);
            }

            DailyChallengeFriends.Clear();
            count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var dailyChallengeFriend = new Social.LadderSystem.DailyChallengeFriend();
                dailyChallengeFriend.ReadFromStream(reader);
                DailyChallengeFriends.Add(dailyChallengeFriend);
            }

            // OwnClan and Commands are replaced with new instances instead of being refilled, so
            // references held elsewhere to the old objects no longer see updates.
            OwnClan = new OwnClan();
            OwnClan.ReadFromStream(reader);
            Commands = new ClanCommands();
            Commands.ReadFromStream(reader);

            // Sorting also sets PlayerClan, but it runs only once per container because isSorted
            // is never reset; clans or friends loaded by a later read stay in stream order.
            SortClansInLadder();
        }

        /// <summary>
        /// Sort the Clan Ladders
        /// </summary>
        public void SortClansInLadder()
        {
            // PlayerClan keeps its previous value when no ladder clan has OwnClan.ClanId; with
            // duplicate ids the last match wins.
            if (!isSorted)
            {
                //Get reference of player's clan:
                for (int i = 0; i < Clans.Count; i++)
                {
                    if (Clans[i].ClanId == OwnClan.ClanId)
                        PlayerClan = Clans[i];
                }

                // sort clans in ladder by score
                Clans.Sort((a, b) => (b.Score.CompareTo(a.Score)));

                // sort daily challenge scores
                DailyChallengeFriends.Sort((a, b) =>
                {
                    // Higher score ranks first; on equal scores the smaller Seconds value ranks
                    // first, e.g. 500 in 40s ahead of 500 in 55s.
                    var scoreCompare = b.Score.CompareTo(a.Score);
                    if (scoreCompare == 0)
                        return a.Seconds.CompareTo(b.Seconds);

                    return scoreCompare;
                }
                );

                isSorted = true;
            }
        }

        /// <summary>
        /// Checks if this player already played against this clan.
        /// </summary>
        public bool AlreadyPlayedAgainstClan(int clanId)
        {
            // Matches any event against the clan, whoever made it; the overload below also
            // requires the user and character.
            foreach( var cEvent in ClanEvents)
            {
                if (cEvent.AttackedClanId == clanId)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Universal Find (own Clan + Invites)
        /// </summary>
        public List<ClanMember> GetClanMembers()
        {
            // Invite members come first, then ladder members; a member found in both lists appears
            // twice.
            var result = new List<ClanMember>();
            foreach (var invite in Invites)
            {
                foreach (var member in invite.ClanMembers)
                    result.Add(member);
            }
            foreach (var clan in Clans)
            {
                foreach (var member in clan.ClanMembers)
                    result.Add(member);
            }
            return result;
        }

        /// <summary>
        /// Checks if this player already played against this clan.
        /// </summary>
        public bool AlreadyPlayedAgainstClan(int clanId, long userId, int characterId)
        {
            foreach (var cEvent in ClanEvents)
            {
                if (cEvent.AttackedClanId == clanId
                    && cEvent.UserId == userId
                    && cEvent.CharacterId == characterId)
                    return true;
            }
            return false;
        }
    }
}
