// Stands in for the Jitter Physics 1 library: its 3x3 matrix, rows being the rotated axes (the engine's convention).
namespace Jitter.LinearMath
{
	public struct JMatrix
	{
		public float M11, M12, M13;
		public float M21, M22, M23;
		public float M31, M32, M33;

		/// <summary>
		/// Jitter2 multiplies column vectors, so its rotation matrix is the transpose of this one.
		/// </summary>
		internal Jitter2.LinearMath.JQuaternion ToJitter2()
		{
			var matrix = new Jitter2.LinearMath.JMatrix
			{
				M11 = M11, M12 = M21, M13 = M31,
				M21 = M12, M22 = M22, M23 = M32,
				M31 = M13, M32 = M23, M33 = M33
			};
			return Jitter2.LinearMath.JQuaternion.CreateFromMatrix(matrix);
		}

		internal static JMatrix From(Jitter2.LinearMath.JQuaternion orientation)
		{
			var m = Jitter2.LinearMath.JMatrix.CreateFromQuaternion(orientation);
			return new JMatrix
			{
				M11 = m.M11, M12 = m.M21, M13 = m.M31,
				M21 = m.M12, M22 = m.M22, M23 = m.M32,
				M31 = m.M13, M32 = m.M23, M33 = m.M33
			};
		}
	}
}
