/*
 * Checks the matrix conventions. In A * B, the A transform is applied first. Rotations are given
 * in degrees. The rows hold the axes and the translation. Inverse undoes a transform, and gives
 * Zero when no inverse exists.
 */
using Delta.Utilities.Datatypes;
using Xunit;

namespace Soulcraft.Tests.Utilities
{
	public class MatrixTests
	{
		private static void AssertNear(Vector expected, Vector actual)
		{
			// Compares within 0.0001 and names both vectors in the failure message.
			Assert.True(expected.NearlyEquals(actual, 0.0001f), "expected " + expected + " got " + actual);
		}

		[Fact]
		public void MultiplyAppliesTheFirstMatrixFirst()
		{
			Matrix scale = Matrix.CreateScale(2);
			Matrix translation = Matrix.CreateTranslation(1, 0, 0);
			Matrix result = Matrix.Identity;
			// Scale first turns (1, 1, 1) into (2, 2, 2), then the translation adds 1 to x, giving
			// (3, 2, 2); the reverse order gives (1 + 1) * 2 = 4 for x.
			Matrix.Multiply(ref scale, ref translation, ref result);
			AssertNear(new Vector(3, 2, 2), Vector.Transform(Vector.One, result));
			AssertNear(new Vector(4, 2, 2), Vector.Transform(Vector.One, translation * scale));
			// The translation leaves Scaling untouched.
			AssertNear(new Vector(2, 2, 2), result.Scaling);
		}

		[Fact]
		public void RotationsTurnByDegreesAroundTheirAxis()
		{
			AssertNear(Vector.UnitY, Vector.Transform(Vector.UnitX, Matrix.CreateRotationZ(90)));
			AssertNear(Vector.UnitZ, Vector.Transform(Vector.UnitY, Matrix.CreateRotationX(90)));
			AssertNear(Vector.UnitX, Vector.Transform(Vector.UnitZ, Matrix.CreateRotationY(90)));
			Matrix zyx = Matrix.CreateRotationZYX(90, 0, 90);
			// With 90 degrees on the first and last angle, UnitX ends up on UnitZ.
			AssertNear(Vector.UnitZ, Vector.Transform(Vector.UnitX, zyx));
		}

		[Fact]
		public void InverseUndoesTheMatrixAndRowsAreAxes()
		{
			Matrix matrix = Matrix.CreateScale(new Vector(2, 3, 4)) * Matrix.CreateRotationZ(35) *
				Matrix.CreateTranslation(new Vector(5, -6, 7));
			Vector position = new Vector(1, 2, 3);
			AssertNear(position, Vector.Transform(Vector.Transform(position, matrix), matrix.Inverse));
			// A zero scale has no inverse, and Inverse then returns Matrix.Zero.
			Assert.Equal(Matrix.Zero, Matrix.CreateScale(0).Inverse);

			// Translation writes through to M43, so its Z of 7 becomes 8.
			matrix.Translation.Z += 1;
			Assert.Equal(8f, matrix.M43);
			Matrix rotation = Matrix.CreateRotationZ(90);
			// Right and Up read the first two rows, so after 90 degrees about Z they are UnitY and
			// -UnitX.
			AssertNear(Vector.UnitY, rotation.Right);
			AssertNear(-Vector.UnitX, rotation.Up);
		}
	}
}
