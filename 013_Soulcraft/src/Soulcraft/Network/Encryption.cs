/*
 * Turns a string into an uppercase hex digest. The text is encoded as UTF-16 (Encoding.Unicode),
 * then hashed with SHA-512 or with any algorithm name that HashAlgorithm.Create accepts. The
 * three-argument overload joins username, password and realm with colons before hashing.
 */
using System.Text;

namespace Soulcraft.Network
{
    public class Encryption
    {
        public static string Hash(string input, string algorithm)
        {
            byte[] buffer = null;
            if (algorithm == "SHA512")
            {
                System.Security.Cryptography.HashAlgorithm hash = new System.Security.Cryptography.SHA512Managed();
                buffer = hash.ComputeHash(Encoding.Unicode.GetBytes(input));
            }
            else
            {
                System.Security.Cryptography.HashAlgorithm hash = System.Security.Cryptography.HashAlgorithm.Create(algorithm);
                buffer = hash.ComputeHash(Encoding.Unicode.GetBytes(input));
            }

            StringBuilder hashSB = new StringBuilder();
            for (int i = 0; i < buffer.Length; i++)
            {
                // "X2" gives two uppercase hex digits per byte, so a 64-byte SHA-512 result
                // becomes a 128-character string.
                hashSB.Append(buffer[i].ToString("X2"));
            }

            return hashSB.ToString();
        }

        public static string Sha512Hash(string input)
        {
            return Hash(input, "SHA512");
        }

        public static string Sha512Hash(string username, string password, string realm)
        {
            return Sha512Hash(username + ":" + password + ":" + realm);
        }
    }
}
