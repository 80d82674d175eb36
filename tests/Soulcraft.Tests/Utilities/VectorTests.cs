/*
 * Checks the vector rules, the angle and direction helpers, point rotation and the string and
 * binary round trips of Vector, Point, Size and Matrix.
 */
using System.IO;
using Delta.Utilities.Datatypes;
using Soulcraft.Helpers;
using Xunit;

namespace Soulcraft.Tests.Utilities
{
	public class VectorTests
	{
		[Fact]
		public void NormalizeCrossAndDotFollowTheVectorRules()
		{
			Vector vector = new Vector(3, 0, 4);
			// A 3-4-5 vector has length 5, so normalizing gives (0.6, 0, 0.8).
			vector.Normalize();
			Assert.Equal(1.0f, vector.Length, 5);
			Assert.True(vector.IsNormalized);
			// Zero has no direction, and normalizing it gives Zero.
			Assert.Equal(Vector.Zero, Vector.Normalize(Vector.Zero));

			Assert.Equal(Vector.UnitZ, Vector.Cross(Vector.UnitX, Vector.UnitY));
			Assert.Equal(-Vector.UnitZ, Vector.Cross(Vector.UnitY, Vector.UnitX));
			// The * of two vectors is the dot product: 4 + 10 + 18 = 32.
			Assert.Equal(32f, new Vector(1, 2, 3) * new Vector(4, 5, 6));
			Assert.Equal(90f, Vector.AngleBetweenVectors(Vector.UnitX, Vector.UnitY), 3);
		}

		[Fact]
		public void AnAngleTakenFromADirectionPointsBackAlongItOnEverySide()
		{
			// Units walk and strike along the angle of the direction to their target, so the angle
			// must tell the two sides of the zero direction apart.
			Assert.Equal(270f, Vector.AngleBetweenVectors(Vector.UnitY, Vector.UnitX), 3);
			foreach (Vector direction in new[] { new Vector(1, 1, 0), new Vector(-1, 1, 0), new Vector(-1, -1, 0), new Vector(1, -1, 0) })
			{
				// A diagonal in each of the four quadrants must survive the trip from direction to
				// angle and back, compared with its normalized form.
				Vector back = AngleHelper.DirectionFromAngle(AngleHelper.AngleFromDirection(direction));
				Assert.True((back - Vector.Normalize(direction)).Length < 0.001f, direction + " came back as " + back);
			}
		}

		[Fact]
		public void PointRotatesCounterClockwiseInDegrees()
		{
			Point point = Point.UnitX;
			// Positive degrees turn counter-clockwise, so UnitX goes to UnitY.
			point.Rotate(90);
			Assert.Equal(0f, point.X, 5);
			Assert.Equal(1f, point.Y, 5);
			Assert.Equal(new Point(2, 3), Point.Zero + (Point)new Size(2, 3));
		}

		[Fact]
		public void StringsAndBinaryDataRoundTrip()
		{
			Vector vector = new Vector(1.5f, -2.25f, 1e-3f);
			Assert.Equal(vector, Vector.FromString(vector.ToString()));
			Assert.Equal(new Point(0.1f, 7), Point.FromString(new Point(0.1f, 7).ToString()));
			Assert.Equal(new Size(0.5f, 2), Size.FromString(new Size(0.5f, 2).ToCommaString()));
			// A two-part string is not a vector and gives Zero.
			Assert.Equal(Vector.Zero, Vector.FromString("(1, 2)"));

			MemoryStream stream = new MemoryStream();
			BinaryWriter writer = new BinaryWriter(stream);
			vector.Save(writer);
			Matrix.CreateRotationZ(30).Save(writer);
			// Rewound so the reader starts where the writer started; values must be read in the
			// order they were written.
			stream.Position = 0;
			BinaryReader reader = new BinaryReader(stream);
			Assert.Equal(vector, Vector.LoadProperty(reader));
			Matrix matrix = Matrix.Zero;
			matrix.Load(reader);
			Assert.Equal(Matrix.CreateRotationZ(30), matrix);
		}
	}
}
