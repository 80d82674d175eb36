// Stands in for the game server's social part: the league ranks the accounts it holds by the league fights that travel with their stored savegames, as the clans of their characters do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Soulcraft.Helpers;
using Soulcraft.Skills.Shapes;
using Soulcraft.Social.ClanSystem;
using Soulcraft.Social.LadderSystem;

namespace GameServer
{
	public sealed partial class SoulcraftServer
	{
		/// <summary>
		/// A clan holds at most this many characters.
		/// </summary>
		private const int ClanSize = 6;

		private readonly List<Clan> clans = new List<Clan>();
		private readonly Dictionary<int, List<ClanMessage>> clanMessages = new Dictionary<int, List<ClanMessage>>();
		private readonly Dictionary<long, List<int>> clanInvites = new Dictionary<long, List<int>>();
		private readonly List<ClanEvent> clanEvents = new List<ClanEvent>();
		private readonly List<LadderEvent> ladderEvents = new List<LadderEvent>();
		private readonly Dictionary<long, DailyChallengeFriend> dailyChallengeResults = new Dictionary<long, DailyChallengeFriend>();
		private int clanCount;

		/// <summary>
		/// The token the login server handed out last to each user id, which the friend server
		/// takes as the login.
		/// </summary>
		internal readonly Dictionary<long, byte[]> LoginTokens = new Dictionary<long, byte[]>();

		internal Account FindAccount(long userId)
		{
			return accounts.Values.FirstOrDefault(account => account.UserId == userId);
		}

		/// <summary>
		/// Every account that stored a savegame takes part with its last played character, so an
		/// opponent's defence can be loaded with its savegame. All play in the first league, Bronze,
		/// ranked by the fame their won fights brought; the account gets the fights it took part in,
		/// from which its game counts its wins and losses.
		/// </summary>
		private LadderContainer League(Account account)
		{
			LadderContainer league = new LadderContainer();
			List<LadderPlayer> entries = new List<LadderPlayer>();
			foreach (Account player in accounts.Values)
			{
				LadderPlayer entry = LadderEntry(player);
				if (entry != null)
				{
					entry.MpPoints = ladderEvents.Where(fight => fight.UserId1 == entry.UserId && fight.CharacterId1 == entry.CharacterId && fight.User1MpPoints > 0).Sum(fight => (int)fight.User1MpPoints);
					entries.Add(entry);
				}
			}
			league.LadderPlayers.AddRange(entries.OrderByDescending(entry => entry.Points).ThenBy(entry => entry.PlayerLevel));
			league.LadderEvents.AddRange(ladderEvents.Where(fight => fight.UserId1 == account.UserId || fight.UserId2 == account.UserId));

			LadderPlayer own = LadderEntry(account);
			league.OwnPlayer.UserId = account.UserId;
			league.OwnPlayer.CharacterId = own != null ? own.CharacterId : 0;
			league.OwnPlayer.LadderY = (int)Ladder.Bronze;
			league.OwnPlayer.LadderXCount = 1;
			return league;
		}

		/// <summary>
		/// The last played character of the account's savegame, or null without one.
		/// </summary>
		internal static LadderPlayer LadderEntry(Account account)
		{
			if (account.SavegameXml == null)
			{
				return null;
			}

			XElement accountNode = XDocument.Parse(account.SavegameXml).Descendants("AccountData").FirstOrDefault();
			XElement characterList = accountNode != null ? accountNode.Element("CharacterList") : null;
			if (characterList == null || !characterList.Elements().Any())
			{
				return null;
			}

			int characterId = Math.Min((int?)accountNode.Attribute("LastPlayedCharakterId") ?? 0, characterList.Elements().Count() - 1);
			XElement character = characterList.Elements().ElementAt(characterId);
			SkinId shape;
			Enum.TryParse((string)character.Attribute("ShapeId"), out shape);
			return new LadderPlayer
			{
				UserId = account.UserId,
				CharacterId = characterId,
				Shape = (int)shape,
				PlayerLevel = UnitHelper.GetLevelFromExperience(long.Parse((string)character.Attribute("Experience") ?? "0", CultureInfo.InvariantCulture)),
				DefenseLevel = int.Parse((string)character.Attribute("DefenseLevel") ?? "1", CultureInfo.InvariantCulture),
				PlayerName = (string)character.Attribute("Name") ?? account.Username,
				CurrentLadder = Ladder.Bronze
			};
		}

		/// <summary>
		/// Keeps the league fight the client sent with its savegame, if the account fought it.
		/// </summary>
		private void KeepLadderEvent(Account account, BinaryReader data)
		{
			if (data.ReadBoolean())
			{
				LadderEvent fight = new LadderEvent();
				fight.ReadFromStream(data);
				if (fight.UserId1 == account.UserId)
				{
					ladderEvents.Add(fight);
				}
			}
		}

		/// <summary>
		/// Carries out the clan commands the client sent with its savegame and answers with its
		/// clans, as the account's character sees them now.
		/// </summary>
		private ClanContainer Clans(Account account, BinaryReader data)
		{
			ClanContainer sent = new ClanContainer();
			sent.ReadFromStream(data);
			LadderPlayer entry = LadderEntry(account);
			if (entry != null)
			{
				RunClanCommands(account, new ClanMember
				{
					UserId = account.UserId,
					CharacterId = entry.CharacterId,
					Shape = entry.Shape,
					PlayerLevel = entry.PlayerLevel,
					DefenseLevel = entry.DefenseLevel,
					PlayerName = entry.PlayerName,
					JoinTime = DateTime.UtcNow
				}, sent.Commands);
			}

			ClanContainer answer = new ClanContainer();
			answer.ClanEvents.AddRange(clanEvents.Where(clanEvent => clanEvent.UserId == account.UserId));
			answer.Clans.AddRange(clans.OrderByDescending(clan => clan.Score));
			List<int> invites;
			if (clanInvites.TryGetValue(account.UserId, out invites))
			{
				answer.Invites.AddRange(clans.Where(clan => invites.Contains(clan.ClanId)));
			}

			Clan own = OwnClan(account.UserId);
			if (own != null)
			{
				answer.OwnClan.ClanId = own.ClanId;
				answer.OwnClan.LadderX = answer.Clans.IndexOf(own);
				answer.OwnClan.Messages.AddRange(clanMessages[own.ClanId]);
			}
			answer.OwnClan.LadderXCount = clans.Count;

			foreach (DailyChallengeFriend result in dailyChallengeResults.Values)
			{
				if (result.UserId == account.UserId || (own != null && own.ClanMembers.Any(member => member.UserId == result.UserId)))
				{
					answer.DailyChallengeFriends.Add(result);
				}
			}
			return answer;
		}

		private Clan OwnClan(long userId)
		{
			return clans.FirstOrDefault(clan => clan.ClanMembers.Any(member => member.UserId == userId));
		}

		/// <summary>
		/// Members are kept in the order the client sorts them in, by player level, so the first
		/// one leads the clan on both sides.
		/// </summary>
		private static void Update(Clan clan)
		{
			List<ClanMember> members = clan.ClanMembers.OrderBy(member => member.PlayerLevel).ToList();
			clan.ClanMembers.Clear();
			clan.ClanMembers.AddRange(members);
			clan.UpdateCalculatedProperties();
		}

		private void RunClanCommands(Account account, ClanMember self, ClanCommands commands)
		{
			if (commands.ReportDailyChallengeEvent != null)
			{
				commands.ReportDailyChallengeEvent.UserId = account.UserId;
				dailyChallengeResults[account.UserId] = commands.ReportDailyChallengeEvent;
			}
			Clan own = OwnClan(account.UserId);
			if (own != null)
			{
				ClanMember member = own.ClanMembers.First(candidate => candidate.UserId == account.UserId);
				self.Score = member.Score;
				self.JoinTime = member.JoinTime;
				own.ClanMembers[own.ClanMembers.IndexOf(member)] = self;
				Update(own);
			}
			bool leader = own != null && own.Leader.UserId == account.UserId;
			if (commands.LeaveClan != null)
			{
				Leave(account.UserId, commands.LeaveClan.ClanId);
				own = OwnClan(account.UserId);
			}
			if (commands.JoinClan != null || (commands.AutoJoinClan && own == null))
			{
				Clan join = commands.JoinClan == null
					? clans.FirstOrDefault(clan => clan.Open && clan.ClanMembers.Count < ClanSize)
					: clans.FirstOrDefault(clan => clan.ClanId == commands.JoinClan.ClanId);
				if (join == null && (commands.JoinClan == null || commands.JoinClan.ClanId == -1))
				{
					join = new Clan { ClanId = ++clanCount, Open = true, Name = self.PlayerName };
					if (commands.JoinClan != null)
					{
						join.Name = commands.JoinClan.Name;
						join.Description = commands.JoinClan.Description;
						join.PictureIndex = commands.JoinClan.PictureIndex;
					}
					clans.Add(join);
					clanMessages[join.ClanId] = new List<ClanMessage>();
				}
				if (join != null && join.ClanMembers.Count < ClanSize)
				{
					if (own != null)
					{
						Leave(account.UserId, own.ClanId);
					}
					join.ClanMembers.Add(self);
					Update(join);
					Leave(account.UserId, -1);
					own = join;
					leader = own.Leader.UserId == account.UserId;
				}
			}
			if (own == null)
			{
				return;
			}

			if (commands.UpdateClan != null && leader && commands.UpdateClan.ClanId == own.ClanId)
			{
				own.Name = commands.UpdateClan.Name;
				own.Description = commands.UpdateClan.Description;
				own.PictureIndex = commands.UpdateClan.PictureIndex;
				own.Open = commands.UpdateClan.Open;
			}
			if (commands.InvitePlayer != null && leader && FindAccount(commands.InvitePlayer.UserId) != null)
			{
				List<int> invites;
				if (!clanInvites.TryGetValue(commands.InvitePlayer.UserId, out invites))
				{
					clanInvites[commands.InvitePlayer.UserId] = invites = new List<int>();
				}
				invites.Add(own.ClanId);
			}
			if (commands.KickPlayer != null && leader && commands.KickPlayer.UserId != account.UserId)
			{
				Leave(commands.KickPlayer.UserId, own.ClanId);
			}
			if (commands.WriteMessage != null)
			{
				commands.WriteMessage.FromUserId = account.UserId;
				commands.WriteMessage.FromCharacterId = self.CharacterId;
				commands.WriteMessage.Time = DateTime.UtcNow;
				clanMessages[own.ClanId].Add(commands.WriteMessage);
			}
			if (commands.ReportEvent != null)
			{
				commands.ReportEvent.UserId = account.UserId;
				clanEvents.Add(commands.ReportEvent);
				self.Score += (int)commands.ReportEvent.Score;
				Update(own);
			}
		}

		/// <summary>
		/// Takes the user out of the clan, or declines its invitation; a clan left empty ends. The
		/// id -1 declines every invitation, as joining a clan does.
		/// </summary>
		private void Leave(long userId, int clanId)
		{
			List<int> invites;
			if (clanInvites.TryGetValue(userId, out invites))
			{
				invites.RemoveAll(invite => invite == clanId || clanId == -1);
			}

			Clan clan = clans.FirstOrDefault(candidate => candidate.ClanId == clanId);
			if (clan != null && clan.ClanMembers.RemoveAll(member => member.UserId == userId) > 0)
			{
				if (clan.ClanMembers.Count == 0)
				{
					clans.Remove(clan);
					clanMessages.Remove(clan.ClanId);
				}
				else
				{
					Update(clan);
				}
			}
		}
	}
}
