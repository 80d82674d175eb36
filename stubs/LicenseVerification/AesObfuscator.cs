// Stand-in for the licence verification library's AesObfuscator: AES with a key made from the salt, package and device.
using System;
using System.Security.Cryptography;
using System.Text;

namespace LicenseVerificationLibrary.Obfuscator
{
	public class AesObfuscator : IObfuscator
	{
		private readonly byte[] key;

		public AesObfuscator(byte[] salt, string packageName, string deviceId)
		{
			key = Rfc2898DeriveBytes.Pbkdf2(packageName + deviceId, salt, 1024, HashAlgorithmName.SHA256, 32);
		}

		/// <summary>
		/// Encrypts the key name followed by the text, so Unobfuscate can tell a value stored under
		/// another key.
		/// </summary>
		public string Obfuscate(string original, string keyName)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = key;
				byte[] encrypted = aes.EncryptCbc(Encoding.UTF8.GetBytes(keyName + original), new byte[16]);
				return Convert.ToBase64String(encrypted);
			}
		}

		public string Unobfuscate(string obfuscated, string keyName)
		{
			using (Aes aes = Aes.Create())
			{
				aes.Key = key;
				string text = Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(obfuscated), new byte[16]));
				if (!text.StartsWith(keyName))
					throw new CryptographicException("Value was not stored under '" + keyName + "'");
				return text.Substring(keyName.Length);
			}
		}
	}
}
