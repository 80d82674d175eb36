/*
 * Holds the token reply the server encrypts with the TripleDES key and IV the client sent. The
 * plaintext layout is user id, a fixed 32-byte token, then expiration ticks, stored as
 * length-prefixed ciphertext. Save and Load must use the same SymmetricKey, and unlike the RSA
 * credential types no key index is written.
 */
using System;
using Obledex.Utilities.Authentication.Authentication;
using System.IO;
using System.Security.Cryptography;
using Delta.Utilities.Helpers;

namespace Obledex.Utilities.Authentication
{
	public class SymmetricEncryptedUserIdTokenData
	{
		public long UserId;
		public byte[] Token;
		public DateTime ExpirationTime;

		public SymmetricEncryptedUserIdTokenData()
		{
			
		}

		public SymmetricEncryptedUserIdTokenData(long userId, byte[] token, DateTime expirationTime)
		{
			UserId = userId;
			Token = token;
			ExpirationTime = expirationTime;

			// The 32-byte requirement matches the fixed-size token write in Save and read in Load.
			if (token == null || token.Length != 32)
				throw new Exception ("Token is null or not 32 bytes!");
		}

		public void Save(BinaryWriter writer, SymmetricKey symmetricKey)
		{
			using (MemoryStream ms = new MemoryStream ()) {
				BinaryWriter mswriter = new BinaryWriter (ms);
				mswriter.Write (UserId);
				mswriter.Write (Token, 0, 32);
				// Only the ticks are stored and Load marks them as UTC, so ExpirationTime should
				// hold a UTC time when saved.
				mswriter.Write (ExpirationTime.Ticks);
				mswriter.Flush ();

				byte[] plainTextBytes = ms.ToArray ();
				byte[] encrypted = Encryption.EncryptSymmetric (symmetricKey.Key, symmetricKey.InitializationVector, plainTextBytes);

				writer.Write (encrypted.Length);
				writer.Write (encrypted, 0, encrypted.Length);
			}
		}

		public void Load(BinaryReader reader, SymmetricKey symmetricKey)
		{
			// The length prefix written by Save tells Load how many ciphertext bytes belong to
			// this token before decrypting.
			int encryptedBytesCount = reader.ReadInt32 ();
			byte[] encryptedBytes = reader.ReadBytes (encryptedBytesCount);
			byte[] decrypted = Encryption.DecryptSymmetric (symmetricKey.Key, symmetricKey.InitializationVector, encryptedBytes);

			using (MemoryStream ms = new MemoryStream (decrypted)) {
				BinaryReader msreader = new BinaryReader (ms);
				UserId = msreader.ReadInt64 ();
				Token = msreader.ReadBytes (32);
				ExpirationTime = new DateTime (msreader.ReadInt64 (), DateTimeKind.Utc);
			}
		}
	}
}
