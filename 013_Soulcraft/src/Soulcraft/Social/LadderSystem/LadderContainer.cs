/*
 * Holds one league ladder as the client sees it: the players, the challenge events between them,
 * and the own player's identity and league counts. All of it is read from and written to a binary
 * stream in one fixed order. After a read, SortPlayersInLadder ranks and orders the players.
 * RefreshChallengeResults then folds every event that involves the own player into one result per
 * opponent and into the win, draw and loss counts. For an attack, CurrentOpponent must be set;
 * CreateAttackEvent then stores the outcome in LocalLadderEvent.
 */
using System;
using System.Collections.Generic;
using System.IO;


using Delta;
using Delta.Utilities.Datatypes.AntiHack;

namespace Soulcraft.Social.LadderSystem
{
    public class LadderContainer
    {
        #region Properties

        public List<LadderEvent> LadderEvents;
        public List<LadderPlayer> LadderPlayers;
        /// <summary>
        /// Identity of the local player plus its league counters; it is matched against
        /// LadderPlayers by both UserId and CharacterId.
        /// </summary>
        public LadderOwnPlayer OwnPlayer;
        /// <summary>
        /// Entry in LadderPlayers for the local player, picked while sorting. Until a match is
        /// found it is the empty player made by the constructor, and it is never serialized.
        /// </summary>
        public LadderPlayer OwnLadderPlayer { get; set; }
        /// <summary>
        /// Last event built by CreateAttackEvent, null until one succeeds; it is not added to
        /// LadderEvents.
        /// </summary>
        public LadderEvent LocalLadderEvent;

        /// <summary>
        /// Reset when a league is read; once true, later calls to SortPlayersInLadder do nothing.
        /// </summary>
        public bool IsSorted;
        public bool NeedSync { get; set; }

        /// <summary>
        /// Target of the next attack; CreateAttackEvent reads its ids, so it must be non-null by
        /// then.
        /// </summary>
        public LadderPlayer CurrentOpponent;

        #endregion

        #region Constructors

        public LadderContainer()
        {
            LadderEvents = new List<LadderEvent>();
            LadderPlayers = new List<LadderPlayer>();
            OwnPlayer = new LadderOwnPlayer();
            OwnLadderPlayer = new LadderPlayer();
            LocalLadderEvent = null;
            NeedSync = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Both ids must match, so another character of the same user is not the own player.
        /// </summary>
        public bool IsOwnPlayer(LadderPlayer player)
        {
            return player != null && OwnPlayer != null && OwnPlayer.UserId == player.UserId && OwnPlayer.CharacterId == player.CharacterId;
        }

        /// <summary>
        /// False for null, NotChallenged and the two defense-only results; true for every other
        /// result, including combined ones.
        /// </summary>
        public bool AttackDone(LadderPlayer enemy)
        {
            return enemy != null && enemy.LastKnownResult != ChallengeResult.NotChallenged && enemy.LastKnownResult != ChallengeResult.DefenseWon && enemy.LastKnownResult != ChallengeResult.DefenseLost;
        }

        /// <summary>
        /// Linear search that returns the first entry matching both ids, or null when none does.
        /// </summary>
        public LadderPlayer GetPlayer(long userId, int characterId)
        {
            foreach (LadderPlayer p in this.LadderPlayers)
            {
                if (p.UserId == userId && p.CharacterId == characterId)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Layout is an Int32 event count, each event, an Int32 player count, each player, then the
        /// own player; ReadFromStream must read in exactly this order. League counts are not
        /// written because they are rebuilt on read.
        /// </summary>
        public void WriteToStream(BinaryWriter writer)
        {
            writer.Write(LadderEvents.Count);
            foreach (LadderEvent evt in LadderEvents)
            {
                evt.WriteToStream(writer);
            }

            writer.Write(LadderPlayers.Count);
            foreach (LadderPlayer player in LadderPlayers)
            {
                player.WriteToStream(writer);
            }

            OwnPlayer.WriteToStream(writer);
        }

        public void ReadFromStream(BinaryReader reader)
        {
            // Clearing first means a read replaces the ladder instead of appending to it.
            LadderEvents.Clear();
            int eventCount = reader.ReadInt32();
            for (int n = 0; n < eventCount; n++)
            {
                LadderEvent evt = new LadderEvent();
                evt.ReadFromStream(reader);
                LadderEvents.Add(evt);
            }

            LadderPlayers.Clear();
            int playerCount = reader.ReadInt32();
            for (int n = 0; n < playerCount; n++)
            {
                LadderPlayer player = new LadderPlayer();
                player.ReadFromStream(reader);
                LadderPlayers.Add(player);
            }

            // A fresh LadderOwnPlayer starts with its counters at -1; RefreshChallengeResults
            // below sets them.
            OwnPlayer = new LadderOwnPlayer();
            OwnPlayer.ReadFromStream(reader);

            // Cleared so the newly read list gets ranked and ordered even if an earlier list was
            // already sorted.
            IsSorted = false;
            SortPlayersInLadder();
            RefreshChallengeResults();
        }

        public void SortPlayersInLadder()
        {
            if (!IsSorted)
            {
                // Ranks follow the list's order before the sort below, that is, the order it was
                // read in; the own entry is found in the same pass.
                for (int n = 0; n < LadderPlayers.Count; n++)
                {
                    LadderPlayers[n].LastKnownRank = n + 1;

                    if (LadderPlayers[n].UserId == OwnPlayer.UserId && LadderPlayers[n].CharacterId == OwnPlayer.CharacterId)
                    {
                        OwnLadderPlayer = LadderPlayers[n];
                    }
                }

                // Sorts by Points descending, with ties putting the lower PlayerLevel first. For
                // example, two players with 100 points at levels 5 and 3 end up level 3 first.
                // List.Sort is not stable, so fully equal players may swap.
                LadderPlayers.Sort(delegate (LadderPlayer a, LadderPlayer b)
                {
                    int result = b.Points.CompareTo(a.Points);
                    if (result == 0)
                    {
                        return a.PlayerLevel.CompareTo(b.PlayerLevel);
                    }
                    return result;
                });

                IsSorted = true;
            }
        }

        public void RefreshChallengeResults()
        {
            // Results are combined into LastKnownResult from NotChallenged, so calling this
            // twice on the same data gives the same results.
            foreach (LadderPlayer p in this.LadderPlayers)
            {
                p.LastKnownResult = ChallengeResult.NotChallenged;
                // Only UserId is compared, so every character of the own user is skipped and stays
                // NotChallenged.
                if (p.UserId != OwnPlayer.UserId)
                {
                    foreach (LadderEvent evt in this.LadderEvents)
                    {
                        // Positive User1MpPoints means user 1 won. If the own player is user 1
                        // (the attacker), that is AttackWon. If the own player is user 2 (the
                        // defender), the opponent won, giving DefenseLost. Zero or negative points
                        // give the opposite outcome.
                        bool ownVictory = evt.User1MpPoints > 0;
                        if (evt.CharacterId1 == OwnPlayer.CharacterId && evt.UserId1 == OwnPlayer.UserId && evt.CharacterId2 == p.CharacterId && evt.UserId2 == p.UserId)
                        {
                            ChallengeResult result = ownVictory ? ChallengeResult.AttackWon : ChallengeResult.AttackLost;
                            // Only attacks record a score; if there are several attack events, the
                            // last one seen wins.
                            p.ScoreFromChallenge = evt.User1MpPoints;
                            p.CombineResult(result);
                        }
                        else if (evt.CharacterId2 == OwnPlayer.CharacterId && evt.UserId2 == OwnPlayer.UserId && evt.CharacterId1 == p.CharacterId && evt.UserId1 == p.UserId)
                        {
                            ChallengeResult result = ownVictory ? ChallengeResult.DefenseLost : ChallengeResult.DefenseWon;
                            p.CombineResult(result);
                        }
                    }
                }
            }
            // Counts are rebuilt from zero each time, which replaces the -1 a new LadderOwnPlayer
            // starts with.
            OwnPlayer.LeagueWins = 0;
            OwnPlayer.LeagueDraws = 0;
            OwnPlayer.LeagueLosses = 0;
            foreach (LadderPlayer p in this.LadderPlayers)
            {
                if (p.UserId != OwnPlayer.UserId)
                {
                    // Only the three final outcomes are counted; any other value from the helper
                    // adds nothing.
                    switch (SocialHelper.GetFinalChallengeResult(p.LastKnownResult))
                    {
                        case ChallengeResult.Victory:
                            OwnPlayer.LeagueWins++;
                            break;
                        case ChallengeResult.Draw:
                            OwnPlayer.LeagueDraws++;
                            break;
                        case ChallengeResult.Defeat:
                            OwnPlayer.LeagueLosses++;
                            break;
                    }
                }
            }
        }

        public void UpdateAndSortPlayers()
        {
            SortPlayersInLadder();
            RefreshChallengeResults();
        }

        /// <summary>
        /// User 1 is the attacker, and user1MpPoints is read as a win when positive. Challenging
        /// oneself (same user and character) returns false and leaves LocalLadderEvent unchanged.
        /// </summary>
        bool CreateEvent(long userId1, int characterId1, long userId2, int characterId2, SecureInt user1MpPoints)
        {
            if (userId1 == userId2 && characterId1 == characterId2)
            {
                return false;
            }
            // Challenge
            LadderEvent newEvent = new LadderEvent();
            newEvent.UserId1 = userId1;
            newEvent.UserId2 = userId2;
            newEvent.CharacterId1 = characterId1;
            newEvent.CharacterId2 = characterId2;
            newEvent.User1MpPoints = user1MpPoints;
            this.LocalLadderEvent = newEvent;
            return true;
        }

        public bool CreateAttackEvent(SecureInt attackerExperience)
        {
            // The own ladder entry attacks CurrentOpponent; a null CurrentOpponent throws
            // NullReferenceException.
            return CreateEvent(OwnLadderPlayer.UserId, OwnLadderPlayer.CharacterId, CurrentOpponent.UserId, CurrentOpponent.CharacterId, attackerExperience);
        }

        #endregion
    }

    public class LadderEvent
    {
        #region Properties

        public long UserId1;
        public int CharacterId1;
        public long UserId2;
        public int CharacterId2;
        public SecureInt User1MpPoints;

        #endregion

        #region Constructors

        public LadderEvent()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Each event is 22 bytes: two Int64 user ids, each followed by its character id as one
        /// byte, then the points as Int32. Character ids must fit 0 to 255 to read back unchanged.
        /// </summary>
        public void WriteToStream(BinaryWriter writer)
        {
            writer.Write(this.UserId1);
            writer.Write((byte)this.CharacterId1);
            writer.Write(this.UserId2);
            writer.Write((byte)this.CharacterId2);
            writer.Write((int)this.User1MpPoints);
        }

        public void ReadFromStream(BinaryReader reader)
        {
            this.UserId1 = reader.ReadInt64();
            this.CharacterId1 = reader.ReadByte();
            this.UserId2 = reader.ReadInt64();
            this.CharacterId2 = reader.ReadByte();
            this.User1MpPoints = reader.ReadInt32();
        }

        #endregion
    }

    public class LadderOwnPlayer
    {
        #region Properties

        public long UserId;
        public int CharacterId;
        public int LadderX;
        public int LadderY;
        public int LadderXCount;
        public int LeagueWins;
        public int LeagueDraws;
        public int LeagueLosses;

        #endregion

        #region Constructors

        /// <summary>
        /// Counters stay -1 until RefreshChallengeResults counts them.
        /// </summary>
        public LadderOwnPlayer()
        {
            LeagueWins = -1;
            LeagueDraws = -1;
            LeagueLosses = -1;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The layout is 18 bytes: UserId Int64, CharacterId byte, LadderX Int32, LadderY byte,
        /// LadderXCount Int32. CharacterId and LadderY must fit 0 to 255.
        /// </summary>
        public void WriteToStream(BinaryWriter writer)
        {
            writer.Write(UserId);
            writer.Write((byte)CharacterId);
            writer.Write(LadderX);
            writer.Write((byte)LadderY);
            writer.Write(LadderXCount);
        }

        public void ReadFromStream(BinaryReader reader)
        {
            UserId = reader.ReadInt64();
            CharacterId = reader.ReadByte();
            LadderX = reader.ReadInt32();
            LadderY = reader.ReadByte();
            LadderXCount = reader.ReadInt32();
        }

        #endregion
    }

    public class LadderPlayer
    {
        #region Properties

        public long UserId;
        public int CharacterId;

        public SecureInt SpPoints;
        public SecureInt MpPoints;

        public int Shape;
        public int PlayerLevel;

        public int DefenseLevel;
        public string PlayerName;
        public Pictures.ProfilePictureData PictureData;
        public bool Cheater;

        /// <summary>
        /// Chooses the league size GetRankModifier uses; starts at Bronze.
        /// </summary>
        public Ladder CurrentLadder;
        /// <summary>
        /// One-based position set by SortPlayersInLadder; 0 means unranked.
        /// </summary>
        public int LastKnownRank;
        public int ScoreFromChallenge;
        /// <summary>
        /// Outcome against the own player, built by CombineResult from the events.
        /// </summary>
        public ChallengeResult LastKnownResult;

        public int Points
        {
            get
            {
                return (int)this.SpPoints + (int)this.MpPoints;
            }
        }

        /// <summary>
        /// The defense level the player fights with: its own, changed by its rank.
        /// </summary>
        public int ModifiedDefenseLevelByRank
        {
            get
            {
                // Clamped at zero: DefenseLevel 1 with a -2 modifier gives 0, not -1.
                return Math.Max(0, this.DefenseLevel + this.GetRankModifier());
            }
        }

        #endregion

        #region Constructors

        public LadderPlayer()
        {
            PictureData = new Pictures.ProfilePictureData();
            LastKnownRank = 0;
            Cheater = false;
            CurrentLadder = Ladder.Bronze;
        }

        #endregion

        #region Methods

        /// <summary>
        /// CharacterId, Shape, PlayerLevel, DefenseLevel and CurrentLadder go out as single bytes,
        /// so they must fit 0 to 255. PlayerName is length-prefixed and must not be null, because
        /// BinaryWriter.Write(string) throws on null. ReadFromStream mirrors this order.
        /// </summary>
        public void WriteToStream(BinaryWriter writer)
        {
            writer.Write(this.UserId);
            writer.Write((byte)this.CharacterId);
            writer.Write((int)this.SpPoints);
            writer.Write((int)this.MpPoints);
            writer.Write((byte)this.Shape);
            writer.Write((byte)this.PlayerLevel);
            writer.Write((byte)this.DefenseLevel);
            writer.Write(this.Cheater);
            writer.Write((byte)this.CurrentLadder);
            writer.Write(this.PlayerName);
            this.PictureData.WriteToStream(writer);
        }

        public void ReadFromStream(BinaryReader reader)
        {
            this.UserId = reader.ReadInt64();
            this.CharacterId = reader.ReadByte();
            this.SpPoints = reader.ReadInt32();
            this.MpPoints = reader.ReadInt32();
            this.Shape = reader.ReadByte();
            this.PlayerLevel = reader.ReadByte();
            this.DefenseLevel = reader.ReadByte();
            this.Cheater = reader.ReadBoolean();
            this.CurrentLadder = (Ladder)reader.ReadByte();
            this.PlayerName = reader.ReadString();
            this.PictureData.ReadFromStream(reader);
        }

        /// <summary>
        /// Defense levels that the place in the ladder adds: the upper half of a league defends
        /// stronger, the lower half weaker, e.g. in a league of 10 rank 1 gives +2 and rank 10
        /// gives -2. Unranked players get none.
        /// </summary>
        public int GetRankModifier()
        {
            if (this.LastKnownRank <= 0)
            {
                return 0;
            }
            // LeagueSizes is indexed by the ladder tier's enum value.
            int leagueSize = SocialHelper.LeagueSizes[(int)this.CurrentLadder];
            // Integer division truncates toward zero. In a league of 10, ranks 4 to 6 give 0, rank
            // 3 gives +1, and rank 7 gives (5-7)/2 = -1.
            return ((leagueSize + 1) / 2 - this.LastKnownRank) / 2;
        }


        /// <summary>
        /// Merges an attack result with a defense result against the same opponent, e.g. DefenseWon
        /// then AttackWon gives Victory, DefenseWon then AttackLost gives Draw.
        /// </summary>
        public void CombineResult(ChallengeResult newResult)
        {
            // The first result is stored as is; a second one of the other kind turns it into a
            // final Victory, Draw or Defeat.
            switch (LastKnownResult)
            {
                case ChallengeResult.NotChallenged:
                    LastKnownResult = newResult;
                    break;
                case ChallengeResult.DefenseLost:
                    LastKnownResult = (newResult == ChallengeResult.AttackLost ? ChallengeResult.Defeat : ChallengeResult.Draw);
                    break;
                case ChallengeResult.DefenseWon:
                    LastKnownResult = (newResult == ChallengeResult.AttackLost ? ChallengeResult.Draw : ChallengeResult.Victory);
                    break;
                case ChallengeResult.AttackLost:
                    LastKnownResult = (newResult == ChallengeResult.DefenseLost ? ChallengeResult.Defeat : ChallengeResult.Draw);
                    break;
                case ChallengeResult.AttackWon:
                    LastKnownResult = (newResult == ChallengeResult.DefenseLost ? ChallengeResult.Draw : ChallengeResult.Victory);
                    break;
                // Results that are already combined stay unchanged, so further events add nothing.
                default:
                    break;
            }
        }

        #endregion
    }
}
