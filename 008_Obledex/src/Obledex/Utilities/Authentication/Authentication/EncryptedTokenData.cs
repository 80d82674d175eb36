/*
 * Carries a token credential plus a freshly generated 24-byte key and 8-byte IV. Save writes the
 * key index in clear, then a length-prefixed RSA-encrypted body built by Encryption.Encrypt. Load
 * reverses Save field by field, so both must keep the same order: token string, nonce, key, IV.
 * The key and IV travel inside the encrypted body so the login client can later decrypt the
 * server's symmetric token reply with them.
 */
using System.IO;
using Delta.Utilities.Helpers;
using Delta.Utilities.Helpers.Networking;

namespace Obledex.Utilities.Authentication.Authentication
{
	public class EncryptedTokenData : BaseAuthenticationData
	{
		public string Token;
		public byte[] Key;
		public byte[] InitializationVector;

		/// <summary>
		/// Decrypt using PublicKeyIndex
		/// </summary>
		public int PublicKeyIndex { get; private set; }
		public override bool NeedNonce { get { return true; } }

		/// <summary>
		/// Empty instance meant to be filled by Load; Key and InitializationVector stay null until
		/// then.
		/// </summary>
		public EncryptedTokenData()
		{
			Token = "";
			Key = null;
			InitializationVector = null;
		}

		public EncryptedTokenData(string token)
		{
			PublicKeyIndex = 0;
			Token = token;
			// 24 and 8 bytes are the TripleDES key and block sizes that
			// Encryption.EncryptSymmetric and DecryptSymmetric work with.
			Key = RandomHelper.GetRandomBytes (24);
			InitializationVector = RandomHelper.GetRandomBytes (8);
		}

		public override void Save(BinaryWriter writer)
		{
			base.Save (writer);
			// The index goes out unencrypted because the receiver needs it to pick the private key
			// before it can decrypt anything.
			writer.Write (PublicKeyIndex);

			using (MemoryStream ms = new MemoryStream ()) {
				BinaryWriter mswriter = new BinaryWriter (ms);
				mswriter.Write (Token);
				mswriter.Write (Nonce);
				// Exactly 24 and 8 bytes are written with no length prefix, matching the fixed
				// ReadBytes counts in Load.
				mswriter.Write (Key, 0, 24);
				mswriter.Write (InitializationVector, 0, 8);
				mswriter.Flush ();

				byte[] plainTextBytes = ms.ToArray ();
				byte[] encrypted = Encryption.Encrypt (PublicKeyIndex, plainTextBytes);

				// The length prefix lets Load read exactly the ciphertext with ReadBytes and leave
				// the rest of the stream untouched.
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
				Token = msreader.ReadString ();
				Nonce = msreader.ReadInt64 ();
				Key = msreader.ReadBytes(24);
				InitializationVector = msreader.ReadBytes(8);
			}
		}

		public override string ToString ()
		{
			return "EncryptedTokenData";
		}
	}
}
