/*
 * Static cryptographic helpers: block-wise RSA encryption with a built-in public key table, and
 * decryption with private keys read from files by index. It also provides TripleDES symmetric
 * encryption, SHA-512 hashing and byte/hex utilities. RSA providers are created lazily and cached
 * per index, each table under its own lock, so all callers share one provider per key. Encrypt and
 * Decrypt must use the same index. The nested Tests class holds manual checks and key-pair
 * generation in the same XML format the key tables use.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Delta.Utilities.Helpers;

namespace Obledex.Utilities.Authentication
{
	public class Encryption
	{
		/// <summary>
		/// Public int bits size: 2048
		/// </summary>
		private static string[] publicKeys = { "<RSAKeyValue><Modulus>vS5NlK92W4cqSgT24g8+kCohMkcZI2tTt3WDVK1h2wKKKnlMijMr8/lOfM41bWNepazYP6YAX9JklZfWsoujm9OyHbNu6NM9nFKrWjhfe/Jv1nf3zH60Sjz0u7CrwyJE4ESsA6X/yJfUwC2MAd7yjpS7s7YctwdWkjXBNC+zEspP37Ytyi9OJA9FWtsP2l6GKEfp80eKOUIhkuf0o0vhDVlaQuE+tbjuQpqxDTKbmPRkoQugmSpKNr9AWf3F3zw3DlS/pqUmKbMWEoqLzDUxtS4uW73A7TQN1KanfDtWvq4/Wbu9ihzWkm8v0sVs4n8TPxg0ToaBSxIt9e43oA22aQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>" };
		/// <summary>
		/// File names parallel publicKeys by index; a file is read only the first time Decrypt
		/// needs that index.
		/// </summary>
		private static string[] privateKeyNames = { "private.key" };
		public const int CurrentKeyIndex = 0;

		/// <summary>
		/// Both caches stay null until the first Encrypt or Decrypt call, then hold one provider
		/// slot per key entry.
		/// </summary>
		private static RSACryptoServiceProvider[] rsaPublic;
		private static RSACryptoServiceProvider[] rsaPrivate;

		public static byte[] Encrypt(int keyIndex, byte[] dataToEncrypt)
		{
			// The lock covers both lazy creation and every encryption call, so concurrent callers
			// share the cached provider one at a time.
			lock (publicKeys) {
				if(rsaPublic == null)
					rsaPublic = new RSACryptoServiceProvider[publicKeys.Length];

				if(keyIndex >= rsaPublic.Length)
					throw new Exception("Nonexisting key: " + keyIndex);

				if(rsaPublic[keyIndex] == null) {
					rsaPublic[keyIndex] = new RSACryptoServiceProvider();
					rsaPublic[keyIndex].PersistKeyInCsp = false;
					rsaPublic[keyIndex].FromXmlString(publicKeys[keyIndex]);
				}

				byte[] encrypted = null;

				// KeySize is in bits, so a 2048-bit key gives 256-byte ciphertext blocks.
				int KeySize = rsaPublic[keyIndex].KeySize / 8;

				// PKCS#1 v1.5 padding (fOAEP false) uses 11 bytes, so each block carries at most
				// 245 plaintext bytes.
				int bufferSize = KeySize - 11;
				// There is always one block more than the number of full chunks. For example, 300
				// bytes gives 300/245+1 = 2 blocks (245 and 55 bytes), 490 bytes gives 3 blocks
				// with the last encrypting zero bytes, and empty input gives one block.
				int numOfBlocks = dataToEncrypt.Length / bufferSize + 1;
				int offset;
				int bytesToCopy;
				byte[] dataSubset;
				byte[] encryptedSubset;

				encrypted = new byte[numOfBlocks * KeySize];

				for(offset = 0; offset < numOfBlocks; offset++) {
					bytesToCopy = Math.Min(bufferSize, dataToEncrypt.Length - (offset * bufferSize));

					dataSubset = new byte[bytesToCopy];
					Buffer.BlockCopy(dataToEncrypt, offset * bufferSize, dataSubset, 0, bytesToCopy);

					encryptedSubset = rsaPublic[keyIndex].Encrypt(dataSubset, false);
					// RSA ciphertext is always the modulus length, so each block fills its KeySize
					// slot exactly; Decrypt splits on these fixed boundaries.
					Buffer.BlockCopy(encryptedSubset, 0, encrypted, offset * KeySize, KeySize);
				}

				return encrypted;
			}
		}

		public static byte[] Decrypt(int keyIndex, byte[] dataToDecrypt)
		{
			// Locking a different array than Encrypt lets encryption and decryption proceed in
			// parallel.
			lock (privateKeyNames) {
				if(rsaPrivate == null)
					rsaPrivate = new RSACryptoServiceProvider[privateKeyNames.Length];
				
				if(keyIndex >= rsaPrivate.Length)
					throw new Exception("Nonexisting key: " + keyIndex);
				
				if(rsaPrivate[keyIndex] == null) {
					rsaPrivate[keyIndex] = new RSACryptoServiceProvider();
					rsaPrivate[keyIndex].PersistKeyInCsp = false;
					rsaPrivate[keyIndex].FromXmlString(FileHelper.GetText(privateKeyNames[keyIndex]));
				}

				int KeySize = rsaPrivate[keyIndex].KeySize / 8;

				int bufferSize = KeySize - 11;
				// Only whole KeySize blocks are processed; any trailing bytes shorter than a block
				// are ignored.
				int numOfBlocks = dataToDecrypt.Length / KeySize;
				byte[] dataSubset = new byte[KeySize];
				// The buffer is sized for full chunks. Each decrypted chunk lands at i*bufferSize,
				// which stays contiguous because every block except the last holds exactly
				// bufferSize bytes.
				byte[] decryptedData = new byte[numOfBlocks * bufferSize];
				byte[] decryptedSubset;
				byte[] ret;

				int runningBytes = 0;
				
				for(int i = 0; i < numOfBlocks; i++) {
					Buffer.BlockCopy(dataToDecrypt, i * KeySize, dataSubset, 0, KeySize);

					decryptedSubset = rsaPrivate[keyIndex].Decrypt(dataSubset, false);
					Buffer.BlockCopy(decryptedSubset, 0, decryptedData, i * bufferSize, decryptedSubset.Length);
					// runningBytes tracks the true plaintext length, for example 245+55 = 300 for
					// the two-block case above.
					runningBytes += decryptedSubset.Length;
				}

				// Trimming to runningBytes drops the unused tail of the full-block buffer.
				ret = new byte[runningBytes];
				Buffer.BlockCopy(decryptedData, 0, ret, 0, runningBytes);

				return ret;
			}
		}

		public static byte[] EncryptSymmetric(byte[] key, byte[] iv, byte[] dataToEncrypt)
		{
			byte[] encrypted = null;

			using (MemoryStream ms = new MemoryStream()) {
				// The TripleDES defaults are CBC mode with PKCS7 padding, so the output is always
				// a multiple of 8 bytes and at least 8 bytes.
				SymmetricAlgorithm algorithm = new TripleDESCryptoServiceProvider();
				ICryptoTransform encryptor = algorithm.CreateEncryptor(key, iv);
				CryptoStream csEncrypt = new CryptoStream(ms, encryptor, CryptoStreamMode.Write);

				csEncrypt.Write(dataToEncrypt, 0, dataToEncrypt.Length);
				// Close flushes the final padded block; reading ms before it would lose the last
				// block.
				csEncrypt.Close();

				encrypted = ms.ToArray();
			}

			return encrypted;
		}

		/// <summary>
		/// Reverses EncryptSymmetric with the same defaults. Key and IV must be those used to
		/// encrypt, and the padding is removed while copying to output.
		/// </summary>
		public static byte[] DecryptSymmetric(byte[] key, byte[] iv, byte[] dataToDecrypt)
		{
			byte[] decrypted = null;

			using (MemoryStream ms = new MemoryStream(dataToDecrypt)) {
				SymmetricAlgorithm algorithm = new TripleDESCryptoServiceProvider();
				ICryptoTransform decryptor = algorithm.CreateDecryptor(key, iv);
				CryptoStream csDecrypt = new CryptoStream(ms, decryptor, CryptoStreamMode.Read);

				MemoryStream output = new MemoryStream();
				csDecrypt.CopyTo(output);
				decrypted = output.ToArray();
			}

			return decrypted;
		}

		public static byte[] Hash(byte[] input, string algorithm)
		{
			byte[] hash = null;

			// The algorithm is chosen by name; "SHA512" yields a 64-byte digest.
			HashAlgorithm hashAlgorithm = HashAlgorithm.Create (algorithm);
			hash = hashAlgorithm.ComputeHash (input);

			return hash;
		}

		public static byte[] Sha512Hash(byte[] input)
		{
			return Hash (input, "SHA512");
		}

		public static byte[] Sha512Hash(string username, string password, string realm)
		{
			// The parts are joined with colons and encoded as UTF-16 via GetBytes, so both sides
			// must use this exact format and encoding to get matching 64-byte hashes.
			return Sha512Hash (GetBytes (username + ":" + password + ":" + realm));
		}

		public static byte[] Concat(byte[] first, byte[] second)
		{
			byte[] ret = new byte[first.Length + second.Length];
			Array.Copy (first, 0, ret, 0, first.Length);
			Array.Copy (second, 0, ret, first.Length, second.Length);
			return ret;
		}

		public static bool SlowEquals(byte[] first, byte[] second)
		{
			// The length difference seeds diff, and every byte within the shorter length is ORed
			// in without an early exit. For example, {1,2} vs {1,3} gives 0|0|1, which is false.
			int diff = first.Length ^ second.Length;
			for(int i = 0; i < first.Length && i < second.Length; i++)
				diff |= first[i] ^ second[i];
			return diff == 0;
		}

		public static byte[] GetBytes(string input)
		{
			return Encoding.Unicode.GetBytes (input);
		}

		public static string ToHexString(byte[] input)
		{
			StringBuilder sb = new StringBuilder ();
			for (int i=0; i < input.Length; i++) {
				// "X2" gives two uppercase digits per byte, for example {10,255} becomes "0AFF";
				// FromHexString reverses this.
				sb.Append (input [i].ToString ("X2"));
			}
			return sb.ToString ();
		}

		public static byte[] FromHexString(string hexString)
		{
			if (hexString.Length % 2 != 0)
				throw new Exception ("FromHexString: Invalid length!");
				
			int stringLenth = hexString.Length;
			byte[] ret = new byte[stringLenth / 2];
			StringBuilder sb = new StringBuilder (2);
			for (int i = 0; i < stringLenth; i += 2) {
				sb.Append (hexString [i]);
				sb.Append (hexString [i + 1]);
				// Each pair of characters is parsed as hex in either case, for example "0aFF"
				// becomes {0x0A, 0xFF}.
				ret [i / 2] = byte.Parse (sb.ToString(), System.Globalization.NumberStyles.HexNumber);
				sb.Clear ();
			}

			return ret;
		}

		public class Tests
		{
			public static void HashTest()
			{
				string hashMe = "ThisIsSome string we want to hash";
				byte[] bytes = GetBytes (hashMe);
				byte[] hash = Sha512Hash (bytes);
				Log.Info ("Output: " + ToHexString (hash));
			}

			public static void PublicPrivateKeyEncryptionTest()
			{
				RSACryptoServiceProvider rsaKeyPair = new RSACryptoServiceProvider(2048);
				rsaKeyPair.PersistKeyInCsp = false;
				
				string privateKey = rsaKeyPair.ToXmlString(true);
				string publicKey = rsaKeyPair.ToXmlString(false);
				
				Log.Info("PrivateKey: \n" + privateKey);
				Log.Info("\n\nPublicKey: \n" + publicKey);
				
				rsaKeyPair.Clear();
				RSACryptoServiceProvider rsaPrivate = new RSACryptoServiceProvider(0);
				rsaPrivate.PersistKeyInCsp = false;
				rsaPrivate.FromXmlString(privateKey);
				
				RSACryptoServiceProvider rsaPublic = new RSACryptoServiceProvider(0);
				rsaPublic.PersistKeyInCsp = false;
				rsaPublic.FromXmlString(publicKey);
				
				// First encrypt some data using the public key
				string toEncrypt = "This is a secret message!";
				string encrypted = "";
				string decrypted = "";
				
				encrypted = Convert.ToBase64String(rsaPublic.Encrypt(Encoding.UTF8.GetBytes(toEncrypt), false));
				
				//now decrypt the data with the private key
				decrypted = Encoding.UTF8.GetString(rsaPrivate.Decrypt(Convert.FromBase64String(encrypted), false));
				
				Log.Info("Decrypted: " + decrypted);
				if(decrypted == toEncrypt)
					Log.Info("---TEST PASSED---");
			}

			public static void GenerateKeyPair()
			{
				RSACryptoServiceProvider rsaKeyPair = new RSACryptoServiceProvider(2048);
				rsaKeyPair.PersistKeyInCsp = false;
				
				string privateKey = rsaKeyPair.ToXmlString(true);
				string publicKey = rsaKeyPair.ToXmlString(false);

				FileHelper.CreateTextFile (@"C:\public.key", publicKey);
				FileHelper.CreateTextFile (@"C:\private.key", privateKey);

				Log.Info ("Keys generated!");
			}

			public static void ExportPrivate()
			{
				RSACryptoServiceProvider rsaPrivate = new RSACryptoServiceProvider(0);
				rsaPrivate.PersistKeyInCsp = false;
				rsaPrivate.FromXmlString(FileHelper.GetText (@"C:\public.key"));

				RSACryptoServiceProvider rsaPrivate2 = new RSACryptoServiceProvider(0);
				rsaPrivate2.PersistKeyInCsp = false;
				rsaPrivate2.FromXmlString(FileHelper.GetText (@"C:\private.key"));

				rsaPrivate.ExportCspBlob (false);
				rsaPrivate2.ExportCspBlob (true);
			}
		}
	}
}
