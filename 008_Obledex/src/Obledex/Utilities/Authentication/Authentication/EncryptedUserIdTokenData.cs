/*
 * Holds a user id and a 32-byte token for token login. It is serialized like EncryptedTokenData:
 * the key index in clear, then a length-prefixed RSA body from Encryption.Encrypt. This type
 * carries no key or IV, and its body order is UserId, Token, Nonce, which Load must mirror
 * exactly.
 */
using System;
using System.IO;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Networking;

namespace Obledex.Utilities.Authentication.Authentication
{
	public class EncryptedUserIdTokenData : BaseAuthenticationData
	{
		public long UserId;
		public byte[] Token;

		/// <summary>
		/// Decrypt using PublicKeyIndex
		/// </summary>
		public int PublicKeyIndex { get; private set; }
		public override bool NeedNonce { get { return true; } }

		public EncryptedUserIdTokenData()
		{
			UserId = 0;
			Token = null;
		}

		public EncryptedUserIdTokenData(long userId, byte[] token)
		{
			PublicKeyIndex = 0;
			UserId = userId;
			Token = token;

			// The check runs after the fields are set. It enforces the 32-byte length because Save
			// writes, and Load reads, a fixed 32-byte block with no length prefix.
			if (token == null || token.Length != 32)
				throw new Exception ("Token is null or not 32 bytes!");
		}

		public override void Save(BinaryWriter writer)
		{
			base.Save (writer);
			// Written in clear so the receiver can choose the matching private key index for
			// Encryption.Decrypt.
			writer.Write (PublicKeyIndex);

			using (MemoryStream ms = new MemoryStream ()) {
				BinaryWriter mswriter = new BinaryWriter (ms);
				mswriter.Write (UserId);
				mswriter.Write (Token, 0, 32);
				mswriter.Write (Nonce);
				mswriter.Flush ();

				byte[] plainTextBytes = ms.ToArray ();
				byte[] encrypted = Encryption.Encrypt (PublicKeyIndex, plainTextBytes);

				writer.Write (encrypted.Length);
				writer.Write (encrypted, 0, encrypted.Length);
			}
		}

		public override void Load(BinaryReader reader)
		{
			base.Load (reader);
			PublicKeyIndex = reader.ReadInt32 ();
			int encryptedBytesCount = reader.ReadInt32 ();
			byte[] encryptedBytes = reader.ReadBytes (encryptedBytesCount);
			byte[] decrypted = Encryption.Decrypt (PublicKeyIndex, encryptedBytes);

			using (MemoryStream ms = new MemoryStream (decrypted)) {
				BinaryReader msreader = new BinaryReader (ms);
				UserId = msreader.ReadInt64 ();
				Token = msreader.ReadBytes (32);
				// Here the nonce is read last, after the token; this order matches Save and
				// differs from the other credential types.
				Nonce = msreader.ReadInt64 ();
			}
		}

		public override string ToString ()
		{
			return UserId.ToString ();
		}
	}
}
