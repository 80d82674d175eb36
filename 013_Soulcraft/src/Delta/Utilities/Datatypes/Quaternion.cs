/*
 * Holds four floats as a plain value type that can write itself out, read itself back, print
 * itself and compare itself component by component. Save and Load use the same X, Y, Z, W order,
 * four 32-bit floats or 16 bytes, so a value written by one reads back unchanged through the
 * other. Equality, Equals and the hash all rest on exact float comparison, so two values that
 * differ only by rounding are unequal.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Delta.Utilities.Helpers;

namespace Delta.Utilities.Datatypes
{
	/// <summary>
	/// Four component value (X, Y, Z, W), used for rotations of animated bones and as a 4D
	/// position for noise.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	[DebuggerDisplay("Quaternion(X={X}, Y={Y}, Z={Z}, W={W})")]
	public struct Quaternion : ISaveBinary, IEquatable<Quaternion>
	{
		#region Public
		/// <summary>
		/// Sequential layout keeps X, Y, Z and W in this order in memory.
		/// </summary>
		public float X;
		public float Y;
		public float Z;
		public float W;
		#endregion

		#region Constructors
		public Quaternion(float setX, float setY, float setZ, float setW)
		{
			X = setX;
			Y = setY;
			Z = setZ;
			W = setW;
		}
		#endregion

		#region Methods
		/// <summary>
		/// The order here must match Load exactly, or the components come back shifted.
		/// </summary>
		public void Save(BinaryWriter writer)
		{
			writer.Write(X);
			writer.Write(Y);
			writer.Write(Z);
			writer.Write(W);
		}

		public void Load(BinaryReader reader)
		{
			X = reader.ReadSingle();
			Y = reader.ReadSingle();
			Z = reader.ReadSingle();
			W = reader.ReadSingle();
		}

		/// <summary>
		/// Invariant culture keeps a dot as the decimal sign on every system, so a value prints as
		/// (0.5, 0, 0, 1) whatever the machine's locale is.
		/// </summary>
		public override string ToString()
		{
			return "(" + X.ToString(CultureInfo.InvariantCulture) + ", " +
				Y.ToString(CultureInfo.InvariantCulture) + ", " +
				Z.ToString(CultureInfo.InvariantCulture) + ", " +
				W.ToString(CultureInfo.InvariantCulture) + ")";
		}
		#endregion

		#region Operators
		/// <summary>
		/// Plain component-wise difference, with no normalization of the result.
		/// </summary>
		public static Quaternion operator -(Quaternion value1, Quaternion value2)
		{
			return new Quaternion(value1.X - value2.X, value1.Y - value2.Y, value1.Z - value2.Z,
				value1.W - value2.W);
		}

		public static bool operator ==(Quaternion value1, Quaternion value2)
		{
			return value1.X == value2.X && value1.Y == value2.Y && value1.Z == value2.Z &&
				value1.W == value2.W;
		}

		public static bool operator !=(Quaternion value1, Quaternion value2)
		{
			return !(value1 == value2);
		}

		/// <summary>
		/// Goes through the == operator, so IEquatable and the operators always agree.
		/// </summary>
		public bool Equals(Quaternion other)
		{
			return this == other;
		}

		public override bool Equals(object obj)
		{
			return obj is Quaternion && Equals((Quaternion)obj);
		}

		/// <summary>
		/// Equal values have equal components and therefore equal hashes, which Equals requires.
		/// </summary>
		public override int GetHashCode()
		{
			return X.GetHashCode() ^ Y.GetHashCode() ^ Z.GetHashCode() ^ W.GetHashCode();
		}
		#endregion
	}
}
