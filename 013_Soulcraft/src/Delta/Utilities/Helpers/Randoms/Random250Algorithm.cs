/*
 * Produces integers from a table of 250 words. Each new word is the XOR of the word at the next
 * position and the word 103 places behind it, wrapping around the table.
 */
using System;

namespace Delta.Utilities.Helpers.Randoms
{
	public class Random250Algorithm : RandomBase
	{
		private static readonly int P = 250;
		private static readonly int Q = 103;
		private static readonly int L = 32;
		private readonly uint[] x;
		private int p;

		public Random250Algorithm()
			: this(Convert.ToInt32(DateTime.Now.Ticks & Int32.MaxValue))
		{
		}

		public Random250Algorithm(int seed)
			: base(seed)
		{
			x = new uint[P];
			uint[] B = new uint[P];
			uint[] C = new uint[2 * P];

			// Add some randomness by discarding 7 integers
			for (int i = 0; i < 7; i++)
			{
				x[i] = GetBaseNextUInt32();
			}

			p = Convert.ToInt32(P * GetBaseNextDouble());

			for (int i = 0; i < P; i++)
			{
				// s grows from 0 to 31 across the table (i = 100 gives 12), and bit s is then
				// forced on in B[i].
				int s = (L * i) / P;
				B[i] = GetBaseNextUInt32() << s;
				B[i] |= 1u << s;
			}

			for (int i = 0; i < P; i++)
			{
				C[i] = GetBaseNextDouble() > 0.5 ? (uint)1 : (uint)0;
			}

			for (int j = P; j < 2 * P; j++)
			{
				C[j] = C[j - P] ^ C[j - Q];
			}

			for (int k = 0; k < P; k++)
			{
				x[k] = 0;

				for (int l = 0; l < P; l++)
				{
					if (C[k + l] != 0)
					{
						// Bitwise XOR
						x[k] = x[k] ^ B[l];
					}
				}
			}

			// With p at the last slot, the first Next wraps to index 0.
			p = P - 1;
		}

		public override int Next()
		{
			int p1 = p;

			if (p1 == P - 1)
			{
				p1 = 0;
			}
			else
			{
				p1++;
			}

			uint xp;
			// Wraps the lag around the table: p1 = 0 pairs with x[147], and p1 = 200 pairs with
			// x[97].
			if (p1 < Q)
			{
				xp = x[p1] ^ x[p1 - Q + P];
			}
			else
			{
				xp = x[p1] ^ x[p1 - Q];
			}

			p = p1;
			x[p] = xp;
			// Masking off the sign bit keeps the result non-negative.
			return ConvertToInt32(xp & 0x7fffffff);
		}
	}
}
