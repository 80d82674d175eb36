// Stands in for the friend server: the friends of the game server's accounts, their names and pictures and the messages between them, kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Delta.Utilities.Authentication;
using Delta.Utilities.Friends;
using Obledex.Utilities.Authentication.Authentication;

namespace GameServer
{
	/// <summary>
	/// Answers a FriendClient. A client signs in with the user id and the token of its last login;
	/// a user who never sent a name is asked for one first. Two users are friends once each added
	/// the other; until then one is invited by the other. Messages go between friends.
	/// </summary>
	public sealed class FriendServer : MessageServer
	{
		private class User
		{
			public string Name;
			public ProfilePictureData PictureData = new ProfilePictureData();
			public readonly HashSet<long> Added = new HashSet<long>();
		}

		private readonly Dictionary<long, User> users = new Dictionary<long, User>();
		private readonly List<FriendMessage> messages = new List<FriendMessage>();

		public FriendServer(SoulcraftServer accounts, int port)
			: base(accounts, port)
		{
		}

		private User GetUser(long userId)
		{
			User user;
			if (!users.TryGetValue(userId, out user))
			{
				users[userId] = user = new User();
			}
			return user;
		}

		protected override void Handle(Connection connection, byte messageType, BinaryReader data)
		{
			FriendMessages message = (FriendMessages)messageType;
			if (message == FriendMessages.ClientConnect)
			{
				SignIn(connection, data);
				return;
			}

			User user = connection.UserId != 0 ? GetUser(connection.UserId) : null;
			bool signedIn = user != null && user.Name != null;
			switch (message)
			{
				case FriendMessages.ClientAddFriend:
					Result(connection, FriendMessages.ServerAddFriendResult, signedIn && Add(connection.UserId, data.ReadInt64()));
					break;
				case FriendMessages.ClientAddFriendByName:
					string name = data.ReadString();
					long friendId = users.FirstOrDefault(pair => string.Equals(pair.Value.Name, name, StringComparison.OrdinalIgnoreCase)).Key;
					Result(connection, FriendMessages.ServerAddFriendResult, signedIn && Add(connection.UserId, friendId));
					break;
				case FriendMessages.ClientRemoveFriend:
					long removedId = data.ReadInt64();
					bool removed = signedIn && user.Added.Remove(removedId) | GetUser(removedId).Added.Remove(connection.UserId);
					Result(connection, FriendMessages.ServerRemoveFriendResult, removed);
					break;
				case FriendMessages.ClientGetFriends:
					Send(connection, (byte)FriendMessages.ServerGetFriendsResult, writer =>
					{
						writer.Write(signedIn);
						if (signedIn)
						{
							List<Friend> friends = Friends(connection.UserId);
							writer.Write(friends.Count);
							friends.ForEach(friend => friend.WriteToStream(writer));
						}
					});
					break;
				case FriendMessages.ClientWriteMessage:
					FriendMessage written = new FriendMessage();
					written.ReadFromStream(data);
					bool befriended = signedIn && user.Added.Contains(written.ToUserId) && GetUser(written.ToUserId).Added.Contains(connection.UserId);
					if (befriended)
					{
						written.FromUserId = connection.UserId;
						written.FromName = user.Name;
						written.Time = DateTime.UtcNow;
						messages.Add(written);
					}
					Result(connection, FriendMessages.ServerWriteMessageResult, befriended);
					break;
				case FriendMessages.ClientGetMessages:
					Send(connection, (byte)FriendMessages.ServerGetMessagesResult, writer =>
					{
						writer.Write(signedIn);
						if (signedIn)
						{
							List<FriendMessage> own = messages.FindAll(candidate => candidate.FromUserId == connection.UserId || candidate.ToUserId == connection.UserId);
							writer.Write(own.Count);
							own.ForEach(candidate => candidate.WriteToStream(writer));
						}
					});
					break;
				case FriendMessages.ClientUpdateUserInfo:
					string newName = data.ReadString();
					ProfilePictureData pictureData = new ProfilePictureData();
					pictureData.ReadFromStream(data);
					bool taken = users.Any(pair => pair.Key != connection.UserId && string.Equals(pair.Value.Name, newName, StringComparison.OrdinalIgnoreCase));
					bool updated = user != null && newName.Trim() != "" && !taken;
					if (updated)
					{
						user.Name = newName;
						user.PictureData = pictureData;
					}
					Status(connection, FriendMessages.ServerUpdateUserInfoResult, updated,
						updated ? StatusCode.Ok : user == null ? StatusCode.NotValidated : StatusCode.UsernameAlreadyExists);
					break;
			}
		}

		/// <summary>
		/// The token must be the one the login server handed out last for the user id.
		/// </summary>
		private void SignIn(Connection connection, BinaryReader data)
		{
			data.ReadString();
			data.ReadInt32();
			data.ReadByte();
			EncryptedUserIdTokenData login = new EncryptedUserIdTokenData();
			login.Load(data);
			byte[] token;
			if (!Accounts.LoginTokens.TryGetValue(login.UserId, out token) || !token.SequenceEqual(login.Token))
			{
				connection.UserId = 0;
				Status(connection, FriendMessages.ServerAuthenticationStatus, false, StatusCode.NotValidated);
				return;
			}

			connection.UserId = login.UserId;
			bool named = GetUser(login.UserId).Name != null;
			Status(connection, FriendMessages.ServerAuthenticationStatus, named, named ? StatusCode.Ok : StatusCode.UserInfoRequired);
		}

		private bool Add(long userId, long friendId)
		{
			return friendId != 0 && friendId != userId && Accounts.FindAccount(friendId) != null && GetUser(userId).Added.Add(friendId);
		}

		/// <summary>
		/// The user's own entry comes first, then everyone the user added or was added by.
		/// </summary>
		private List<Friend> Friends(long userId)
		{
			User user = GetUser(userId);
			List<Friend> friends = new List<Friend> { Entry(userId, FriendState.Befriended) };
			foreach (KeyValuePair<long, User> other in users)
			{
				bool added = user.Added.Contains(other.Key);
				bool addedBy = other.Value.Added.Contains(userId);
				if (added || addedBy)
				{
					friends.Add(Entry(other.Key, added && addedBy ? FriendState.Befriended : added ? FriendState.YouAreInvited : FriendState.InvitePending));
				}
			}
			return friends;
		}

		private Friend Entry(long userId, FriendState state)
		{
			User user = GetUser(userId);
			return new Friend
			{
				UserId = userId,
				Name = user.Name ?? Accounts.FindAccount(userId).Username,
				PictureData = user.PictureData,
				State = state
			};
		}

		private static void Result(Connection connection, FriendMessages message, bool success)
		{
			Send(connection, (byte)message, writer => writer.Write(success));
		}

		private static void Status(Connection connection, FriendMessages message, bool success, StatusCode statusCode)
		{
			Send(connection, (byte)message, writer =>
			{
				writer.Write(success);
				writer.Write((byte)statusCode);
			});
		}
	}
}
