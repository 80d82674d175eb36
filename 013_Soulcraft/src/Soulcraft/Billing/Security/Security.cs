/*
 * Declares an empty constructor and three private static fields: a flag, an eight-byte buffer and
 * a cryptographic random number generator.
 */
using System.Security.Cryptography;
using Delta.Utilities.Helpers;

namespace Soulcraft.Billing.Security
{
	public class Security
	{
		#region Constructors
		public Security()
		{
		}
		#endregion Constructors

		private static bool addedMetroCryptoAlgorithm = false;

		private static byte[] longData = new byte[8];
		private static RNGCryptoServiceProvider RandomGenerator = new RNGCryptoServiceProvider();
	}
}
