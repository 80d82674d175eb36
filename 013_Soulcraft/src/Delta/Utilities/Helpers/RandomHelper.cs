using System;
using System.Collections.Generic;

namespace Delta.Utilities.Helpers
{
	/// <summary>
	/// Random numbers from one shared generator; safe to call from several threads.
	/// </summary>
	public static class RandomHelper
	{
		#region Private
		private static readonly Random random = new Random();
		#endregion

		#region Methods
		/// <summary>
		/// Any non-negative int.
		/// </summary>
		public static int RandomInt()
		{
			lock (random)
			{
				return random.Next();
			}
		}

		/// <summary>
		/// 0 up to but not including max.
		/// </summary>
		public static int RandomInt(int max)
		{
			return RandomInt(0, max);
		}

		/// <summary>
		/// min up to but not including max, so it can pick an index of an array of length max.
		/// max not above min gives min.
		/// </summary>
		public static int RandomInt(int min, int max)
		{
			if (max <= min)
			{
				return min;
			}
			lock (random)
			{
				return random.Next(min, max);
			}
		}

		public static long RandomLong()
		{
			lock (random)
			{
				return random.NextInt64();
			}
		}

		/// <summary>
		/// 0 up to but not including 1.
		/// </summary>
		public static float RandomFloat()
		{
			lock (random)
			{
				return (float)random.NextDouble();
			}
		}

		public static float RandomFloat(float min, float max)
		{
			return min + RandomFloat() * (max - min);
		}

		public static byte[] GetRandomBytes(int count)
		{
			byte[] bytes = new byte[count];
			lock (random)
			{
				random.NextBytes(bytes);
			}
			return bytes;
		}

		/// <summary>
		/// Picks an index of the list with a chance in proportion to its factor, so { 40, 60 } gives
		/// 0 in 40% and 1 in 60% of calls. An empty list or only zero factors give 0.
		/// </summary>
		public static int GetRandomValueWithFactors(List<int> factors)
		{
			int sum = 0;
			foreach (int factor in factors)
			{
				sum += factor;
			}
			if (sum <= 0)
			{
				return 0;
			}
			int roll = RandomInt(sum);
			for (int i = 0; i < factors.Count; i++)
			{
				if (roll < factors[i])
				{
					return i;
				}
				roll -= factors[i];
			}
			return factors.Count - 1;
		}

		/// <summary>
		/// A new random positive number that identifies this device.
		/// </summary>
		public static long CreateDeviceIdentifier()
		{
			return RandomLong() & long.MaxValue;
		}
		#endregion
	}
}
