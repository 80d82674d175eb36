/*
 * Tests the login encryption helpers and the LoginClient handshake. The first test compares the
 * password hash with one built by SHA-512, then swaps in a fresh RSA key pair as key 0 through
 * reflection to check that Encrypt and Decrypt round-trip data larger than one block, and restores
 * the original key afterwards. The second test acts as the login server through LoopbackServer: it
 * checks the connect message and answers with a token encrypted under the symmetric key of the
 * credentials, which the client must decrypt.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Delta.Utilities.Authentication.Authentication;
using Delta.Utilities.Helpers;
using Obledex.Utilities.Authentication;
using Obledex.Utilities.Authentication.Authentication;
using Xunit;
using StatusCode = Delta.Utilities.Authentication.StatusCode;

namespace Soulcraft.Tests.Libraries
{
	[Collection("Library clients")]
	public class ObledexTests
	{
		[Fact]
		public void PasswordHashAndPublicKeyEncryptionWorkAsTheLoginServerExpects()
		{
			// The server rebuilds the hash from "username:password:realm" in UTF-16.
			byte[] hash = Encryption.Sha512Hash("user@mail.example", "abc123", LoginClient.Realm);
			// Encoding.Unicode is UTF-16 little-endian, so the comparison fixes both the joined
			// text and its byte form.
			Assert.Equal(SHA512.HashData(Encoding.Unicode.GetBytes("user@mail.example:abc123:" + LoginClient.Realm)), hash);
			// Changing one character of the password changes the hash.
			Assert.NotEqual(hash, Encryption.Sha512Hash("user@mail.example", "abc124", LoginClient.Realm));

			// The login server's private key is not part of the project, so a key pair made here
			// takes the place of key 0 while data longer than one RSA block goes through.
			using (RSA keyPair = RSA.Create(2048))
			{
				string privateKeyFile = Path.GetTempFileName();
				// ToXmlString(true) includes the private parameters, and the file's path is handed
				// over as the private key name of key 0.
				File.WriteAllText(privateKeyFile, keyPair.ToXmlString(true));
				string[] realKeys = UseKeys(keyPair.ToXmlString(false), privateKeyFile);
				try
				{
					byte[] data = new byte[600];
					// A fixed seed gives the same 600 bytes on every run.
					new Random(5).NextBytes(data);
					byte[] encrypted = Encryption.Encrypt(0, data);
					// A 2048-bit key gives 256-byte blocks, and the 600 bytes are expected to take
					// three of them, 768 bytes in all.
					Assert.Equal(3 * 256, encrypted.Length);
					Assert.Equal(data, Encryption.Decrypt(0, encrypted));
				}
				finally
				{
					// Putting the original key back in finally keeps later tests on the real key
					// even when an assertion failed.
					UseKeys(realKeys[0], realKeys[1]);
					File.Delete(privateKeyFile);
				}
			}
		}

		[Fact]
		public void LoginClientSendsItsCredentialsAndDecryptsTheTokenOfTheResult()
		{
			using (LoopbackServer server = new LoopbackServer(LoginClient.LoginServerPort))
			{
				EncryptedUsernamePasswordData credentials = new EncryptedUsernamePasswordData("user@mail.example",
					Encryption.Sha512Hash("user@mail.example", "abc123", LoginClient.Realm));
				// The client connects when it is constructed, and the server's first Receive
				// accepts it.
				LoginClient client = new LoginClient((byte)AuthenticationMode.Welvofen, credentials, 5000);
				try
				{
					BinaryReader connect = server.Receive((byte)LoginMessages.ClientConnect);
					// The connect payload starts with the username, then the protocol version and
					// the mode byte, followed by two integers the test expects to be 0 and 256.
					Assert.Equal("user@mail.example", connect.ReadString());
					Assert.Equal(LoginClient.LoginProtocolVersion, connect.ReadInt32());
					Assert.Equal((byte)AuthenticationMode.Welvofen, connect.ReadByte());
					Assert.Equal(0, connect.ReadInt32());
					Assert.Equal(256, connect.ReadInt32());

					byte[] token = new byte[32];
					// A non-zero last byte lets the final comparison tell a decoded token from an
					// empty one.
					token[31] = 9;
					SymmetricEncryptedUserIdTokenData tokenData = new SymmetricEncryptedUserIdTokenData(42, token, new DateTime(2030, 1, 1));
					server.Send((byte)LoginMessages.ServerAuthenticationResult, writer =>
					{
						writer.Write(true);
						writer.Write((byte)StatusCode.Ok);
						writer.Write((byte)AuthenticationMode.Welvofen);
						// The token is saved with the Key and InitializationVector of the client's
						// own credentials, the pair the client holds to decrypt it.
						tokenData.Save(writer, new SymmetricKey(credentials.Key, credentials.InitializationVector));
					});

					Assert.True(client.BlockUntilAuthenticated(5));
					Assert.True(client.GetAuthenticationResult());
					Assert.False(client.ErrorData.IsError);
					Assert.Equal(42, client.CurrentTokenData.UserId);
					Assert.Equal(token, client.CurrentTokenData.Token);
					Assert.Equal(new DateTime(2030, 1, 1), client.CurrentTokenData.ExpirationTime);
				}
				finally
				{
					client.Dispose();
				}
			}
		}

		/// <summary>
		/// Sets key 0 of Encryption and returns the public key and private key file it had.
		/// </summary>
		private static string[] UseKeys(string publicKey, string privateKeyName)
		{
			// The fields are private statics, so reflection reaches them with the NonPublic and
			// Static flags.
			BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
			string[] publicKeys = (string[])typeof(Encryption).GetField("publicKeys", flags).GetValue(null);
			string[] privateKeyNames = (string[])typeof(Encryption).GetField("privateKeyNames", flags).GetValue(null);
			lock (publicKeys)
			{
				// The previous values are copied before the swap so that the caller can restore
				// them.
				string[] previous = { publicKeys[0], privateKeyNames[0] };
				publicKeys[0] = publicKey;
				privateKeyNames[0] = privateKeyName;
				// rsaPublic and rsaPrivate are reset to null together with the key swap.
				typeof(Encryption).GetField("rsaPublic", flags).SetValue(null, null);
				typeof(Encryption).GetField("rsaPrivate", flags).SetValue(null, null);
				return previous;
			}
		}
	}
}
