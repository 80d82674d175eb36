using System;

namespace Delta.Utilities.Helpers
{
	/// <summary>
	/// Float math for the engine. Sin, Cos, Atan and every other angle here are in degrees.
	/// </summary>
	public static class MathHelper
	{
		#region Constants
		public const float Pi = (float)Math.PI;
		public const float TwoPi = Pi * 2;
		public const float PiOver2 = Pi / 2;
		/// <summary>
		/// Tolerance for comparing floats that went through some arithmetic.
		/// </summary>
		public const float Epsilon = 0.0001f;
		#endregion

		#region Methods
		public static float Sin(float degrees)
		{
			return (float)Math.Sin(DegreeToRadians(degrees));
		}

		public static float Cos(float degrees)
		{
			return (float)Math.Cos(DegreeToRadians(degrees));
		}

		/// <summary>
		/// Angle of the direction (x, y) in degrees, -180 to 180.
		/// </summary>
		public static float Atan(float y, float x)
		{
			return RadiansToDegrees((float)Math.Atan2(y, x));
		}

		public static float DegreeToRadians(float degrees)
		{
			return degrees * (Pi / 180.0f);
		}

		public static float RadiansToDegrees(float radians)
		{
			return radians * (180.0f / Pi);
		}

		public static float Sqrt(float value)
		{
			return (float)Math.Sqrt(value);
		}

		public static float Pow(float value, float power)
		{
			return (float)Math.Pow(value, power);
		}

		public static float Abs(float value)
		{
			return Math.Abs(value);
		}

		public static int Abs(int value)
		{
			return Math.Abs(value);
		}

		public static float Min(float value1, float value2)
		{
			return Math.Min(value1, value2);
		}

		public static int Min(int value1, int value2)
		{
			return Math.Min(value1, value2);
		}

		public static float Max(float value1, float value2)
		{
			return Math.Max(value1, value2);
		}

		public static int Max(int value1, int value2)
		{
			return Math.Max(value1, value2);
		}

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static int Clamp(int value, int min, int max)
		{
			return value < min ? min : value > max ? max : value;
		}

		/// <summary>
		/// -1, 0 or 1.
		/// </summary>
		public static float Sign(float value)
		{
			return Math.Sign(value);
		}

		/// <summary>
		/// Rounds to the nearest whole number, halves away from zero (2.5 gives 3).
		/// </summary>
		public static int Round(float value)
		{
			return (int)Math.Round(value, MidpointRounding.AwayFromZero);
		}

		public static int Ceiling(float value)
		{
			return (int)Math.Ceiling(value);
		}

		/// <summary>
		/// Amount 0 gives value1, 1 gives value2.
		/// </summary>
		public static float Lerp(float value1, float value2, float amount)
		{
			return value1 + (value2 - value1) * amount;
		}

		/// <summary>
		/// The multiple of multipleOf closest to value, e.g. 149 and 100 give 100, 150 gives 200.
		/// </summary>
		public static int GetNearestMultiple(int value, int multipleOf)
		{
			return (int)Math.Round(value / (double)multipleOf, MidpointRounding.AwayFromZero) * multipleOf;
		}
		#endregion
	}
}
