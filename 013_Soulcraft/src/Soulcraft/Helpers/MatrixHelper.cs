using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Soulcraft.Helpers
{
	/// <summary>
	/// Helper class for handling matrices.
	/// </summary>
	public class MatrixHelper
	{
		/// <summary>
		/// Decomposes a Matrixs into its 3 components.
		/// </summary>
		/// <param name="m">Source matrix.</param>
		/// <param name="t">Translation component.</param>
		/// <param name="s">Scaling component.</param>
		/// <param name="r">Rotation component.</param>
		public static void Decompose(ref Matrix m, ref Vector t, ref Vector s, ref Matrix r)
		{
			// Translation
			t = m.Translation;

			// X Scale
			s.X = MathHelper.Sqrt((m.M11 * m.M11) + (m.M12 * m.M12) + (m.M13 * m.M13));

			// Y Scale
			s.Y = MathHelper.Sqrt((m.M21 * m.M21) + (m.M22 * m.M22) + (m.M23 * m.M23));

			// Z Scale
			s.Z = MathHelper.Sqrt((m.M31 * m.M31) + (m.M32 * m.M32) + (m.M33 * m.M33));

			// Rotation
			r = new Matrix(
				m.M11 / s.X, m.M12 / s.X, m.M13 / s.X, 0,
				m.M21 / s.Y, m.M22 / s.Y, m.M23 / s.Y, 0,
				m.M31 / s.Z, m.M32 / s.Z, m.M33 / s.Z, 0,
				0, 0, 0, 1);
		}


		/// <summary>
		/// Test cases for debugging.
		/// </summary>
		public static class Tests
		{
			public static void DecomposeTest()
			{
				Vector inputScaling = new Vector(2.5f, 5.0f, 1.0f);
				Vector inputTranslation = new Vector(10, 0, 1);

				Matrix inputScaleMatrix = Matrix.CreateScale(inputScaling);
				Matrix inputRotationMatrix = Matrix.CreateRotationX(45.0f);
				Matrix inputTranslationMatrix = Matrix.CreateTranslation(inputTranslation);

				Matrix inputMatrix = Matrix.Zero;
				Matrix.Multiply(ref inputScaleMatrix, ref inputRotationMatrix, ref inputMatrix);
				Matrix.Multiply(ref inputMatrix, ref inputTranslationMatrix, ref inputMatrix);

				// Init output values
				Vector outputScaling = Vector.Zero;
				Matrix outputRotation = Matrix.Zero;
				Vector outputTranslation = Vector.Zero;

				// Decompose
				MatrixHelper.Decompose(ref inputMatrix, ref outputTranslation, ref outputScaling, ref outputRotation);

				// Test output values
				Matrix outputScaleMatrix = Matrix.CreateScale(outputScaling);
				Matrix outputRotationMatrix = outputRotation;
				Matrix outputTranslationMatrix = Matrix.CreateTranslation(outputTranslation);

				// Compare
				if(inputScaleMatrix != outputScaleMatrix) Log.Warning("Scaling matrix not equals.");
				if(inputRotationMatrix != outputRotationMatrix) Log.Warning("Rotation matrix not equals.");
				if(inputTranslationMatrix != outputTranslationMatrix) Log.Warning("Translation matrix not equals.");
				
	#if DEBUG
						Log.Message("Done!");
	#endif
			}
		}
	}
}
