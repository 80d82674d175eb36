/*
 * Carries a username, a 64-byte password hash and a freshly generated TripleDES key and IV for
 * password login or registration. Save writes the key index in clear, then a length-prefixed
 * RSA-encrypted body with username, hash, nonce, key and IV in that order. Load reads them back in
 * the same order. The key and IV are later used by LoginClient to decrypt the token the server
 * returns after a successful login.
 */
using System;
using System.IO;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Networking;

namespace Obledex.Utilities.Authentication.Authentication
{
	public class EncryptedUsernamePasswordData : BaseAuthenticationData
	{
		public string Username;
		public byte[] HashedPassword;
		public byte[] Key;
		public byte[] InitializationVector;

		/// <summary>
		/// Decrypt using PublicKeyIndex
		/// </summary>
		public int PublicKeyIndex { get; private set; }
		public override bool NeedNonce { get { return true; } }

		public EncryptedUsernamePasswordData()
		{
			Username = "";
			HashedPassword = null;
			Key = null;
			InitializationVector = null;
		}

		public EncryptedUsernamePasswordData(string username, byte[] hashedPassword)
		{
			PublicKeyIndex = 0;
			Username = username;
			HashedPassword = hashedPassword;
			// The random key and IV are made before validation, so they exist only on instances
			// that pass the hash check.
			Key = RandomHelper.GetRandomBytes (24);
			InitializationVector = RandomHelper.GetRandomBytes (8);

			// 64 bytes is the SHA-512 digest length that Encryption.Sha512Hash produces, and Save
			// and Load move exactly 64 bytes with no length prefix.
			if (hashedPassword == null || hashedPassword.Length != 64)
				throw new Exception ("HashedPassword is null or not 64 bytes!");
		}

		public override void Save(BinaryWriter writer)
		{
			base.Save (writer);
			writer.Write (PublicKeyIndex);

			using (MemoryStream ms = new MemoryStream ()) {
				BinaryWriter mswriter = new BinaryWriter (ms);
				mswriter.Write (Username);
				// These fixed-length writes (64, 24 and 8 bytes) sit between the length-prefixed
				// username string and the 8-byte nonce; Load depends on this exact layout.
				mswriter.Write (HashedPassword, 0, 64);
				mswriter.Write (Nonce);
				mswriter.Write (Key, 0, 24);
				mswriter.Write (InitializationVector, 0, 8);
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
				Username = msreader.ReadString ();
				HashedPassword = msreader.ReadBytes(64);
				Nonce = msreader.ReadInt64 ();
				Key = msreader.ReadBytes(24);
				InitializationVector = msreader.ReadBytes(8);
			}
		}

		public override string ToString ()
		{
			return Username;
		}
	}
}
