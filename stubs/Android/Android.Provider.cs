// Stands in for the Android host: android.provider, answering from this machine.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Android.Content;

namespace Android.Provider
{
	public static class Settings
	{
		public static class Secure
		{
			public const string AndroidId = "android_id";

			/// <summary>
			/// Answers a secure setting. The Android id is 16 hex digits made from this machine's id.
			/// </summary>
			public static string GetString(ContentResolver resolver, string name)
			{
				if (name != AndroidId)
					return null;
				string machine = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
				byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(machine));
				return Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
			}
		}
	}
}
