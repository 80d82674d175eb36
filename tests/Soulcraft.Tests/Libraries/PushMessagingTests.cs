/*
 * Checks how CommandBuilder expands games, services and users into push commands, and runs a
 * PushClient through authentication, device registration and a timeout against the loopback
 * server.
 */
using System.Collections.Generic;
using System.IO;
using Delta.Utilities.Authentication.Authentication;
using Delta.Utilities.PushMessaging;
using Delta.Utilities.PushMessaging.Command;
using Obledex.Utilities.Authentication.Authentication;
using Xunit;
using StatusCode = Delta.Utilities.Authentication.StatusCode;

namespace Soulcraft.Tests.Libraries
{
	[Collection("Library clients")]
	public class PushMessagingTests
	{
		[Fact]
		public void CommandBuilderMakesOneCommandPerGameServiceAndUser()
		{
			IList<Command> commands = new CommandBuilder().AddGame(1).AddGame(0)
				.AddService(PushServiceMode.Android).AddService(PushServiceMode.Apple)
				.AddUser("11").AddUser("").AddUser("12").AddMessage(new string('x', 200)).Build();
			// Game 0 and the empty user are dropped and the message is cut to 190 characters.
			Assert.Equal(4, commands.Count);
			Assert.All(commands, command => Assert.Equal(CommandType.User, command.CommandType));
			// Param2 holds the message, so each command carries exactly MaxMessageLength
			// characters.
			Assert.All(commands, command => Assert.Equal(CommandBuilder.MaxMessageLength, command.Param2.Length));

			// Without users each service gets one Default command; without services all are used.
			IList<Command> broadcast = new CommandBuilder().AddGame(1).Build();
			// One game across every service except Unknown gives five commands.
			Assert.Equal(5, broadcast.Count);
			Assert.All(broadcast, command => Assert.Equal(CommandType.Default, command.CommandType));
			Assert.DoesNotContain(broadcast, command => command.ServiceMode == PushServiceMode.Unknown);

			// Ladder mode gives a single LadderWinners command even with a user named and no
			// service chosen, and its Param1 is empty.
			Command winners = Assert.Single(new CommandBuilder().AddGame(2).AddUser("11").SetLadder(true).Build());
			Assert.Equal(CommandType.LadderWinners, winners.CommandType);
			Assert.Equal("", winners.Param1);
		}

		[Fact]
		public void PushClientRegistersADeviceAndReportsTheServersAnswer()
		{
			using (LoopbackServer server = new LoopbackServer(PushClient.PushServerPort))
			{
				// The client connects when it is constructed and identifies itself with its user
				// id token.
				PushClient client = new PushClient(new EncryptedUserIdTokenData(7, new byte[32]));
				try
				{
					BinaryReader connect = server.Receive((byte)PushMessages.Connect);
					Assert.Equal("7", connect.ReadString());
					Assert.Equal(PushClient.PushProtocolVersion, connect.ReadInt32());
					// The connect payload carries the user id as a string, the protocol version
					// and the token mode.
					Assert.Equal((byte)AuthenticationMode.WelvofenToken, connect.ReadByte());
					server.Send((byte)PushMessages.ServerAuthenticationResult, writer =>
					{
						writer.Write(true);
						writer.Write((byte)StatusCode.Ok);
					});
					Assert.True(client.BlockUntilAuthenticated(5));
					Assert.True(client.GetAuthenticationResult());

					client.SendRegister(1, PushServiceMode.Android, "device-1");
					BinaryReader register = server.Receive((byte)PushMessages.ClientRegister);
					// The register payload is the game byte, the service byte and the device id.
					Assert.Equal(1, register.ReadByte());
					Assert.Equal((byte)PushServiceMode.Android, register.ReadByte());
					Assert.Equal("device-1", register.ReadString());
					server.Send((byte)PushMessages.ServerRegisterResult, writer =>
					{
						// A false flag with InternalFailure makes GetRegisterResult false and puts
						// that status in ErrorData.
						writer.Write(false);
						writer.Write((byte)StatusCode.InternalFailure);
					});
					Assert.True(client.BlockUntilRegistered(5));
					Assert.False(client.GetRegisterResult());
					Assert.True(client.ErrorData.IsError);
					Assert.Equal((byte)StatusCode.InternalFailure, client.ErrorData.StatusCode);

					// An answer that does not come is reported as a timeout.
					Assert.False(client.BlockUntilUnRegistered(0.05f));
					// The timeout status replaces the InternalFailure left there by the register
					// answer.
					Assert.Equal((byte)StatusCode.OperationTimeout, client.ErrorData.StatusCode);
				}
				finally
				{
					client.Dispose();
				}
			}
		}
	}
}
