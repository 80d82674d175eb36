// Stands in for the Jitter Physics 1 library: its vector, handed on to Jitter2's as the simulation needs it.
namespace Jitter.LinearMath
{
	public struct JVector
	{
		public float X;
		public float Y;
		public float Z;

		public JVector(float x, float y, float z)
		{
			X = x;
			Y = y;
			Z = z;
		}

		public static JVector operator +(JVector value1, JVector value2)
		{
			return new JVector(value1.X + value2.X, value1.Y + value2.Y, value1.Z + value2.Z);
		}

		/// <summary>
		/// The vector is a row, multiplied from the left.
		/// </summary>
		public static JVector Transform(JVector position, JMatrix matrix)
		{
			return new JVector(
				position.X * matrix.M11 + position.Y * matrix.M21 + position.Z * matrix.M31,
				position.X * matrix.M12 + position.Y * matrix.M22 + position.Z * matrix.M32,
				position.X * matrix.M13 + position.Y * matrix.M23 + position.Z * matrix.M33);
		}

		internal Jitter2.LinearMath.JVector ToJitter2()
		{
			return new Jitter2.LinearMath.JVector(X, Y, Z);
		}

		internal static JVector From(Jitter2.LinearMath.JVector vector)
		{
			return new JVector(vector.X, vector.Y, vector.Z);
		}
	}
}
