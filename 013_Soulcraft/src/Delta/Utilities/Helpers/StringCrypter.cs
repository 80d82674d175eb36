/*
 * Encrypts and decrypts strings with TripleDES, using the key and IV carried by a SymmetricKey.
 * Plaintext is UTF-8 and ciphertext is Base64 text, so StringDecrypt reverses StringEncrypt only
 * when it gets the same key and IV.
 */
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace Delta.Utilities.Helpers;
public static class StringCrypter
{
	public static string StringDecrypt(string data, SymmetricKey key)
	{
		SymmetricAlgorithm algorithm = new TripleDESCryptoServiceProvider();
		var decryptor = algorithm.CreateDecryptor(key.Key, key.InitializationVector);

		// Throws FormatException if data is not valid Base64.
		var rawData = System.Convert.FromBase64String(data);
		var stream = new MemoryStream();
		CryptoStream dencrypt = new CryptoStream(stream, decryptor, CryptoStreamMode.Write);
		dencrypt.Write(rawData, 0, rawData.Length);
		// Processes the last padded block. Without this step the output lacks its final bytes, and
		// a wrong key or damaged data can throw here.
		dencrypt.FlushFinalBlock();
		dencrypt.Close();

		string decrypted = Encoding.UTF8.GetString(stream.ToArray());
		return decrypted;
	}

	public static string StringEncrypt(string data, SymmetricKey key)
	{
		SymmetricAlgorithm algorithm = new TripleDESCryptoServiceProvider();
		var encryptor = algorithm.CreateEncryptor(key.Key, key.InitializationVector);

		var rawData = Encoding.UTF8.GetBytes(data);
		var stream = new MemoryStream();
		CryptoStream encrypt = new CryptoStream(stream, encryptor, CryptoStreamMode.Write);
		encrypt.Write(rawData, 0, rawData.Length);
		encrypt.FlushFinalBlock();
		encrypt.Close();

		string encrypted = System.Convert.ToBase64String(stream.ToArray());
		return encrypted;
	}
}
