using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Delta.Utilities.Helpers;

namespace Delta.Utilities.Datatypes
{
	/// <summary>
	/// Two component point or 2D vector (X, Y). Screen points run from (0, 0) top left to
	/// (1, 1) bottom right in quadratic space. Angles are in degrees.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	[DebuggerDisplay("Point(X={X}, Y={Y})")]
	public struct Point : ISaveBinary, IEquatable<Point>
	{
		#region Constants
		public static readonly Point Zero = new Point(0, 0);
		public static readonly Point One = new Point(1, 1);
		public static readonly Point Half = new Point(0.5f, 0.5f);
		public static readonly Point UnitX = new Point(1, 0);
		public static readonly Point UnitY = new Point(0, 1);
		#endregion

		#region Public
		public float X;
		public float Y;

		public float LengthSquared
		{
			get { return X * X + Y * Y; }
		}

		public float Length
		{
			get { return (float)Math.Sqrt(LengthSquared); }
		}
		#endregion

		#region Constructors
		public Point(float setX, float setY)
		{
			X = setX;
			Y = setY;
		}

		/// <summary>
		/// Takes X and Y of the vector and drops Z.
		/// </summary>
		public Point(Vector setVector)
			: this(setVector.X, setVector.Y)
		{
		}

		public Point(BinaryReader reader)
			: this()
		{
			Load(reader);
		}
		#endregion

		#region Static methods
		public static float Distance(Point point1, Point point2)
		{
			return (point1 - point2).Length;
		}

		public static float Dot(Point point1, Point point2)
		{
			return point1.X * point2.X + point1.Y * point2.Y;
		}

		public static Point Normalize(Point point)
		{
			float length = point.Length;
			return length > 0 ? point / length : point;
		}

		public static Point Lerp(Point point1, Point point2, float amount)
		{
			return point1 + (point2 - point1) * amount;
		}

		/// <summary>
		/// Position on the unit circle for the given angle in degrees: 0 gives (1, 0), 90 gives (0, 1).
		/// </summary>
		public static Point GetUnitCirclePosition(float degrees)
		{
			return new Point(MathHelper.Cos(degrees), MathHelper.Sin(degrees));
		}

		/// <summary>
		/// Transforms the point as a position with Z = 0 by the matrix, translation included.
		/// </summary>
		public static void Transform(ref Point point, ref Matrix matrix, out Point result)
		{
			result = new Point(
				point.X * matrix.M11 + point.Y * matrix.M21 + matrix.M41,
				point.X * matrix.M12 + point.Y * matrix.M22 + matrix.M42);
		}

		/// <summary>
		/// Accepts "(x, y)" with invariant-culture floats, the format ToString produces, with or
		/// without braces. A wrong number of values gives Zero; an unparsable number throws.
		/// </summary>
		public static Point FromString(string pointString)
		{
			float[] values = StringHelper.SplitToFloats(pointString);
			if (values.Length != 2)
			{
				return Zero;
			}
			return new Point(values[0], values[1]);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Rotates this point around (0, 0) by the given angle in degrees.
		/// </summary>
		public void Rotate(float degrees)
		{
			float sin = MathHelper.Sin(degrees);
			float cos = MathHelper.Cos(degrees);
			float newX = X * cos - Y * sin;
			Y = X * sin + Y * cos;
			X = newX;
		}

		public void Save(BinaryWriter writer)
		{
			writer.Write(X);
			writer.Write(Y);
		}

		public void Load(BinaryReader reader)
		{
			X = reader.ReadSingle();
			Y = reader.ReadSingle();
		}

		public override string ToString()
		{
			return "(" + X.ToString(CultureInfo.InvariantCulture) + ", " +
				Y.ToString(CultureInfo.InvariantCulture) + ")";
		}
		#endregion

		#region Operators
		public static Point operator +(Point value1, Point value2)
		{
			return new Point(value1.X + value2.X, value1.Y + value2.Y);
		}

		public static Point operator -(Point value1, Point value2)
		{
			return new Point(value1.X - value2.X, value1.Y - value2.Y);
		}

		public static Point operator -(Point value)
		{
			return new Point(-value.X, -value.Y);
		}

		public static Point operator *(Point value1, Point value2)
		{
			return new Point(value1.X * value2.X, value1.Y * value2.Y);
		}

		public static Point operator *(Point value, float scaleFactor)
		{
			return new Point(value.X * scaleFactor, value.Y * scaleFactor);
		}

		public static Point operator *(float scaleFactor, Point value)
		{
			return value * scaleFactor;
		}

		public static Point operator *(Point value, Size size)
		{
			return new Point(value.X * size.Width, value.Y * size.Height);
		}

		public static Point operator /(Point value, float divisor)
		{
			return new Point(value.X / divisor, value.Y / divisor);
		}

		/// <summary>
		/// Width becomes X and Height becomes Y.
		/// </summary>
		public static explicit operator Point(Size size)
		{
			return new Point(size.Width, size.Height);
		}

		public static bool operator ==(Point value1, Point value2)
		{
			return value1.X == value2.X && value1.Y == value2.Y;
		}

		public static bool operator !=(Point value1, Point value2)
		{
			return !(value1 == value2);
		}

		public bool Equals(Point other)
		{
			return this == other;
		}

		public override bool Equals(object obj)
		{
			return obj is Point && Equals((Point)obj);
		}

		public override int GetHashCode()
		{
			return X.GetHashCode() ^ (Y.GetHashCode() << 2);
		}
		#endregion
	}
}
