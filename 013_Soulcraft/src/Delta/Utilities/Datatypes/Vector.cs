using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Delta.Utilities.Helpers;

namespace Delta.Utilities.Datatypes
{
	/// <summary>
	/// Three component vector (X, Y, Z) with Z pointing up. Angles are in degrees.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	[DebuggerDisplay("Vector(X={X}, Y={Y}, Z={Z})")]
	public struct Vector : ISaveBinary, IEquatable<Vector>
	{
		#region Constants
		public static readonly Vector Zero = new Vector(0, 0, 0);
		public static readonly Vector One = new Vector(1, 1, 1);
		public static readonly Vector Half = new Vector(0.5f, 0.5f, 0.5f);
		public static readonly Vector UnitX = new Vector(1, 0, 0);
		public static readonly Vector UnitY = new Vector(0, 1, 0);
		public static readonly Vector UnitZ = new Vector(0, 0, 1);
		#endregion

		#region Public
		public float X;
		public float Y;
		public float Z;

		public float LengthSquared
		{
			get { return X * X + Y * Y + Z * Z; }
		}

		public float Length
		{
			get { return (float)Math.Sqrt(LengthSquared); }
		}

		/// <summary>
		/// True when the length is 1 within a small tolerance.
		/// </summary>
		public bool IsNormalized
		{
			get { return Math.Abs(LengthSquared - 1.0f) < MathHelper.Epsilon * 2; }
		}
		#endregion

		#region Constructors
		public Vector(float setX, float setY, float setZ)
		{
			X = setX;
			Y = setY;
			Z = setZ;
		}

		public Vector(Point setPoint, float setZ)
			: this(setPoint.X, setPoint.Y, setZ)
		{
		}

		public Vector(BinaryReader reader)
			: this()
		{
			Load(reader);
		}
		#endregion

		#region Static methods
		public static float Dot(Vector vector1, Vector vector2)
		{
			return vector1.X * vector2.X + vector1.Y * vector2.Y + vector1.Z * vector2.Z;
		}

		public static Vector Cross(Vector vector1, Vector vector2)
		{
			return new Vector(
				vector1.Y * vector2.Z - vector1.Z * vector2.Y,
				vector1.Z * vector2.X - vector1.X * vector2.Z,
				vector1.X * vector2.Y - vector1.Y * vector2.X);
		}

		public static float Distance(Vector vector1, Vector vector2)
		{
			return (vector1 - vector2).Length;
		}

		public static float DistanceSquared(Vector vector1, Vector vector2)
		{
			return (vector1 - vector2).LengthSquared;
		}

		public static void DistanceSquared(ref Vector vector1, ref Vector vector2, ref float result)
		{
			result = (vector1 - vector2).LengthSquared;
		}

		/// <summary>
		/// Returns a vector of length 1 in the same direction; the zero vector stays zero.
		/// </summary>
		public static Vector Normalize(Vector vector)
		{
			vector.Normalize();
			return vector;
		}

		public static Vector Min(Vector vector1, Vector vector2)
		{
			return new Vector(Math.Min(vector1.X, vector2.X), Math.Min(vector1.Y, vector2.Y),
				Math.Min(vector1.Z, vector2.Z));
		}

		public static Vector Max(Vector vector1, Vector vector2)
		{
			return new Vector(Math.Max(vector1.X, vector2.X), Math.Max(vector1.Y, vector2.Y),
				Math.Max(vector1.Z, vector2.Z));
		}

		/// <summary>
		/// Clamps each component of value between the same component of min and max.
		/// </summary>
		public static void Clamp(ref Vector value, ref Vector min, ref Vector max, ref Vector result)
		{
			result = new Vector(MathHelper.Clamp(value.X, min.X, max.X),
				MathHelper.Clamp(value.Y, min.Y, max.Y), MathHelper.Clamp(value.Z, min.Z, max.Z));
		}

		/// <summary>
		/// Angle from the first direction to the second in degrees, turning counterclockwise about
		/// Z, 0 to 360: from X to Y is 90, from Y to X 270. Directions whose cross product has no
		/// Z part, such as a normal and the Z axis, give the angle between them, 0 to 180. A zero
		/// vector gives 0.
		/// </summary>
		public static float AngleBetweenVectors(Vector vector1, Vector vector2)
		{
			float lengths = vector1.Length * vector2.Length;
			if (lengths == 0)
			{
				return 0;
			}
			float cosine = MathHelper.Clamp(Dot(vector1, vector2) / lengths, -1.0f, 1.0f);
			float angle = MathHelper.RadiansToDegrees((float)Math.Acos(cosine));
			return Cross(vector1, vector2).Z < 0 ? 360 - angle : angle;
		}

		/// <summary>
		/// Transforms the position by the matrix, translation included (row vector times matrix).
		/// </summary>
		public static Vector Transform(Vector position, Matrix matrix)
		{
			return new Vector(
				position.X * matrix.M11 + position.Y * matrix.M21 + position.Z * matrix.M31 + matrix.M41,
				position.X * matrix.M12 + position.Y * matrix.M22 + position.Z * matrix.M32 + matrix.M42,
				position.X * matrix.M13 + position.Y * matrix.M23 + position.Z * matrix.M33 + matrix.M43);
		}

		public static void Transform(ref Vector position, ref Matrix matrix, ref Vector result)
		{
			result = Transform(position, matrix);
		}

		/// <summary>
		/// Random X and Y in -size to size, Z is 0.
		/// </summary>
		public static Vector GetRandomSquareVector(float size)
		{
			return new Vector(RandomHelper.RandomFloat(-size, size), RandomHelper.RandomFloat(-size, size), 0);
		}

		public static Vector Lerp(Vector vector1, Vector vector2, float amount)
		{
			return vector1 + (vector2 - vector1) * amount;
		}

		/// <summary>
		/// Reads a vector written by Save.
		/// </summary>
		public static Vector LoadProperty(BinaryReader reader)
		{
			return new Vector(reader);
		}

		/// <summary>
		/// Accepts "(x, y, z)" with invariant-culture floats, the format ToString produces, with or
		/// without braces. A wrong number of values gives Zero; an unparsable number throws.
		/// </summary>
		public static Vector FromString(string vectorString)
		{
			float[] values = StringHelper.SplitToFloats(vectorString);
			if (values.Length != 3)
			{
				return Zero;
			}
			return new Vector(values[0], values[1], values[2]);
		}
		#endregion

		#region Methods
		public void Normalize()
		{
			float length = Length;
			if (length > 0)
			{
				float inverse = 1.0f / length;
				X *= inverse;
				Y *= inverse;
				Z *= inverse;
			}
		}

		public Point ToPoint()
		{
			return new Point(X, Y);
		}

		public bool NearlyEquals(Vector other, float epsilon)
		{
			return Math.Abs(X - other.X) <= epsilon && Math.Abs(Y - other.Y) <= epsilon &&
				Math.Abs(Z - other.Z) <= epsilon;
		}

		public void Save(BinaryWriter writer)
		{
			writer.Write(X);
			writer.Write(Y);
			writer.Write(Z);
		}

		public void Load(BinaryReader reader)
		{
			X = reader.ReadSingle();
			Y = reader.ReadSingle();
			Z = reader.ReadSingle();
		}

		public override string ToString()
		{
			return "(" + X.ToString(CultureInfo.InvariantCulture) + ", " +
				Y.ToString(CultureInfo.InvariantCulture) + ", " + Z.ToString(CultureInfo.InvariantCulture) + ")";
		}
		#endregion

		#region Operators
		public static Vector operator +(Vector value1, Vector value2)
		{
			return new Vector(value1.X + value2.X, value1.Y + value2.Y, value1.Z + value2.Z);
		}

		public static Vector operator -(Vector value1, Vector value2)
		{
			return new Vector(value1.X - value2.X, value1.Y - value2.Y, value1.Z - value2.Z);
		}

		public static Vector operator -(Vector value)
		{
			return new Vector(-value.X, -value.Y, -value.Z);
		}

		/// <summary>
		/// The dot product, as Dot.
		/// </summary>
		public static float operator *(Vector value1, Vector value2)
		{
			return Dot(value1, value2);
		}

		public static Vector operator *(Vector value, float scaleFactor)
		{
			return new Vector(value.X * scaleFactor, value.Y * scaleFactor, value.Z * scaleFactor);
		}

		public static Vector operator *(float scaleFactor, Vector value)
		{
			return value * scaleFactor;
		}

		public static Vector operator /(Vector value, float divisor)
		{
			return value * (1.0f / divisor);
		}

		public static bool operator ==(Vector value1, Vector value2)
		{
			return value1.X == value2.X && value1.Y == value2.Y && value1.Z == value2.Z;
		}

		public static bool operator !=(Vector value1, Vector value2)
		{
			return !(value1 == value2);
		}

		public bool Equals(Vector other)
		{
			return this == other;
		}

		public override bool Equals(object obj)
		{
			return obj is Vector && Equals((Vector)obj);
		}

		public override int GetHashCode()
		{
			return X.GetHashCode() ^ (Y.GetHashCode() << 2) ^ (Z.GetHashCode() >> 2);
		}
		#endregion
	}
}
