/*
 * Round-trips a league through the stream format and checks what reading it derives. Players come
 * out sorted by points and the own player is found by user id. Each opponent's attacks and
 * defences are combined into one result, the own win, draw and loss counts are set, and the
 * rank-based defence bonus is applied. Two small builders make players and attack events.
 */
using System.IO;
using Soulcraft.Social.LadderSystem;
using Xunit;

namespace Soulcraft.Tests.Services
{
	public class LadderTests
	{
		private static LadderPlayer Player(long userId, int points, int defenseLevel)
		{
			return new LadderPlayer
			{
				UserId = userId, SpPoints = points, MpPoints = 0, DefenseLevel = defenseLevel,
				PlayerName = "Player" + userId, CurrentLadder = Ladder.Gold1
			};
		}

		private static LadderEvent Attack(long attacker, long defender, int attackerPoints)
		{
			// Only the attacker's points are set. Direction matters: UserId1 attacks UserId2.
			return new LadderEvent { UserId1 = attacker, UserId2 = defender, User1MpPoints = attackerPoints };
		}

		[Fact]
		public void TheLeagueAsTheServerSendsItIsRankedAndEachOpponentsFightsAreCombined()
		{
			LadderContainer sent = new LadderContainer();
			sent.OwnPlayer.UserId = 1;
			sent.LadderPlayers.Add(Player(2, 100, 10));
			sent.LadderPlayers.Add(Player(1, 300, 10));
			sent.LadderPlayers.Add(Player(3, 200, 10));
			sent.LadderEvents.Add(Attack(1, 2, 10));
			sent.LadderEvents.Add(Attack(2, 1, 5));
			sent.LadderEvents.Add(Attack(1, 3, 8));
			MemoryStream stream = new MemoryStream();
			sent.WriteToStream(new BinaryWriter(stream));
			stream.Position = 0;

			LadderContainer league = new LadderContainer();
			league.ReadFromStream(new BinaryReader(stream));

			// Sorted by points, highest first: 300, 200 and 100 belong to players 1, 3 and 2.
			Assert.Equal(new long[] { 1, 3, 2 }, league.LadderPlayers.ConvertAll(p => p.UserId));
			Assert.Equal(1, league.OwnLadderPlayer.UserId);
			// A won attack and a lost defence against the same player make a draw.
			Assert.Equal(ChallengeResult.Draw, league.GetPlayer(2, 0).LastKnownResult);
			Assert.Equal(ChallengeResult.AttackWon, league.GetPlayer(3, 0).LastKnownResult);
			// The win is the fight against player 3, and the draw is the one against player 2.
			Assert.Equal(1, league.OwnPlayer.LeagueWins);
			Assert.Equal(1, league.OwnPlayer.LeagueDraws);
			Assert.Equal(0, league.OwnPlayer.LeagueLosses);

			// The server's first place in a league of nine defends two levels stronger, an unranked
			// player as it is.
			LadderPlayer first = league.GetPlayer(2, 0);
			Assert.Equal(1, first.LastKnownRank);
			Assert.Equal(2, first.GetRankModifier());
			// 12 is the stored defence level 10 plus the rank modifier 2.
			Assert.Equal(12, first.ModifiedDefenseLevelByRank);
			Assert.Equal(10, Player(4, 0, 10).ModifiedDefenseLevelByRank);
		}
	}
}
