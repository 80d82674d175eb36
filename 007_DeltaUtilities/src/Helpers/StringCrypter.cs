/*
 * Encrypts strings to Base64 text with Triple DES and decrypts them back, using the key and
 * initialization vector from a SymmetricKey. Both directions push bytes through a CryptoStream
 * into a memory stream, with UTF-8 as the text encoding. Decryption restores the text only when
 * the same key and vector are used.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Delta.Utilities.Helpers
{
    public static class StringCrypter
    {
        public static string StringDecrypt(string data, SymmetricKey key)
        {
            SymmetricAlgorithm ea = new TripleDESCryptoServiceProvider();
            ICryptoTransform ct = ea.CreateDecryptor(key.Key, key.InitializationVector);

            // Input that is not valid Base64 throws here, before any decryption.
            byte[] ndata = Convert.FromBase64String(data);

            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            cs.Write(ndata, 0, ndata.Length);
            // Processes the last block and its padding; without this the output would lack its
            // final bytes.
            cs.FlushFinalBlock();
            cs.Close();
            // ToArray still returns the buffer after the CryptoStream has closed the memory
            // stream.
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static string StringEncrypt(string data, SymmetricKey key)
        {
            SymmetricAlgorithm ea = new TripleDESCryptoServiceProvider();
            ICryptoTransform ct = ea.CreateEncryptor(key.Key, key.InitializationVector);

            byte[] ndata = Encoding.UTF8.GetBytes(data);

            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
            cs.Write(ndata, 0, ndata.Length);
            cs.FlushFinalBlock();
            cs.Close();

            // Base64 turns the binary ciphertext into text, which is the form StringDecrypt
            // expects.
            return Convert.ToBase64String(ms.ToArray());
        }
    }
}
