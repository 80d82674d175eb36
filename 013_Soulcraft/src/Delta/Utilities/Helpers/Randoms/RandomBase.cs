using System;

namespace Delta.Utilities.Helpers.Randoms
{
	/// <summary>
	/// Base for random algorithms that can stand in for System.Random: a subclass only implements
	/// Next(), and every other Random method is built on it. The seeded base generator gives
	/// subclasses the numbers to set up their state.
	/// </summary>
	public abstract class RandomBase : Random
	{
		private readonly Random baseRandom;

		protected RandomBase(int seed)
		{
			baseRandom = new Random(seed);
		}

		/// <summary>
		/// Any non-negative int.
		/// </summary>
		public abstract override int Next();

		/// <summary>
		/// 0 up to but not including 1, from Next().
		/// </summary>
		protected override double Sample()
		{
			return Next() / ((double)int.MaxValue + 1);
		}

		protected double GetBaseNextDouble()
		{
			return baseRandom.NextDouble();
		}

		protected uint GetBaseNextUInt32()
		{
			return (uint)baseRandom.NextInt64(0, (long)uint.MaxValue + 1);
		}

		protected static int ConvertToInt32(uint value)
		{
			return (int)value;
		}
	}
}
