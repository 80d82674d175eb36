using System;
using Delta.Utilities.Helpers;

namespace Delta.Utilities.Datatypes
{
	/// <summary>
	/// A float range from Start to End, e.g. the life time or size of particles, which picks a
	/// random value inside or a value along the way from Start to End.
	/// </summary>
	public struct Range : IEquatable<Range>
	{
		#region Constants
		public static readonly Range Zero = new Range(0, 0);
		#endregion

		#region Public
		public float Start;
		public float End;

		/// <summary>
		/// A new random value between Start and End on every read.
		/// </summary>
		public float RandomValue
		{
			get { return RandomHelper.RandomFloat(Start, End); }
		}
		#endregion

		#region Constructors
		public Range(float setStart, float setEnd)
		{
			Start = setStart;
			End = setEnd;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Start for 0 and End for 1; percentages outside 0 to 1 are clamped.
		/// </summary>
		public float GetValue(float percentage)
		{
			return GetValueUnclamped(MathHelper.Clamp(percentage, 0, 1));
		}

		/// <summary>
		/// As GetValue, but goes on past End for percentages above 1 (and before Start below 0).
		/// </summary>
		public float GetValueUnclamped(float percentage)
		{
			return Start + (End - Start) * percentage;
		}
		#endregion

		#region Operators
		/// <summary>
		/// A range that always gives the same value.
		/// </summary>
		public static explicit operator Range(float value)
		{
			return new Range(value, value);
		}

		public static bool operator ==(Range range1, Range range2)
		{
			return range1.Start == range2.Start && range1.End == range2.End;
		}

		public static bool operator !=(Range range1, Range range2)
		{
			return !(range1 == range2);
		}

		public bool Equals(Range other)
		{
			return this == other;
		}

		public override bool Equals(object obj)
		{
			return obj is Range && Equals((Range)obj);
		}

		public override int GetHashCode()
		{
			return Start.GetHashCode() ^ (End.GetHashCode() << 2);
		}
		#endregion
	}
}
