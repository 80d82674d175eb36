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
