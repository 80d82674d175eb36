/*
 * Runs a FriendClient against the loopback server: the client connects and identifies itself,
 * writes a message and gets a success answer, then asks for messages and receives the written one
 * back with the sender filled in. Each Receive checks the type byte of the client's next message
 * before its payload is read.
 */
using System.IO;
using Delta.Utilities.Friends;
using Obledex.Utilities.Authentication.Authentication;
using Xunit;

namespace Soulcraft.Tests.Libraries
{
	[Collection("Library clients")]
	public class FriendsTests
	{
		[Fact]
		public void WrittenFriendMessageComesBackWithTheMessagesOfTheServer()
		{
			using (LoopbackServer server = new LoopbackServer(FriendClient.FriendServerPort))
			{
				// The client connects when it is constructed, so the server's first Receive
				// accepts it and reads the connect message.
				FriendClient client = new FriendClient(new EncryptedUserIdTokenData(7, new byte[32]), 5000);
				try
				{
					// The connect payload carries the user id as a string.
					Assert.Equal("7", server.Receive((byte)FriendMessages.ClientConnect).ReadString());
					client.SendWriteMessage(new FriendMessage(8, "hello"));
					FriendMessage written = new FriendMessage();
					written.ReadFromStream(server.Receive((byte)FriendMessages.ClientWriteMessage));
					server.Send((byte)FriendMessages.ServerWriteMessageResult, writer => writer.Write(true));
					Assert.True(client.BlockUntilMessageWritten(5));
					Assert.True(client.GetMessageWrittenResult());

					// The server fills in the sender before it hands the message on.
					written.FromUserId = 7;
					written.FromName = "seven";
					client.SendGetMessages();
					server.Receive((byte)FriendMessages.ClientGetMessages);
					// The payload is a success flag, the message count and then each message in
					// FriendMessage's own format.
					server.Send((byte)FriendMessages.ServerGetMessagesResult, writer =>
					{
						writer.Write(true);
						writer.Write(1);
						written.WriteToStream(writer);
					});
					Assert.True(client.BlockUntilGetMessages(5));
					FriendMessage received = Assert.Single(client.GetMessagesResult());
					Assert.Equal(8, received.ToUserId);
					Assert.Equal(7, received.FromUserId);
					Assert.Equal("seven", received.FromName);
					Assert.Equal("hello", received.Message);
					// The time set when the message was made survives both round trips.
					Assert.Equal(written.Time, received.Time);
				}
				finally
				{
					client.Dispose();
				}
			}
		}
	}
}
