/*
 * Angle arithmetic in degrees on the XY plane. DeltaBetweenAngles gives the signed shortest turn
 * between two headings. AngleFromDirection and DirectionFromAngle convert between a direction and
 * a heading measured against negative Y. RotateAroundAxis turns a point about a pivot.
 * CollisionHelper's slice tests build on DeltaBetweenAngles.
 */
using System.Linq;

using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;


namespace Soulcraft.Helpers
{
	/// <summary>
	/// Helper class for handling angles.
	/// </summary>
	public class AngleHelper
	{
		/// <summary>
		/// Calculates the shortest distance between two angles in 360 degrees.
		/// Result: Positive = clockwise direction, Negative = cunterclockwise direction.
		/// </summary>
		/// <param name="angle1">Angle 1.</param>
		/// <param name="angle2">Angle 2.</param>
		/// <returns>Short distance.</returns>
		public static float DeltaBetweenAngles(float angle1, float angle2)
		{
			// Get angles in range
			angle1 = angle1 % 360;
			// In C# the % operator keeps the sign of the dividend, so -30 % 360 is -30. Adding 360
			// brings it to 330, which puts both angles in [0, 360).
			if(angle1 < 0) angle1 += 360;
			angle2 = angle2 % 360;
			if(angle2 < 0) angle2 += 360;
			
			// Calc direct distance
			float distance = angle2 - angle1;
			// Calc deltas
			float delta1 = (angle2 - (angle1 + 360));
			// The three candidates are the direct difference and the same difference wrapped one
			// turn either way. With angle1 350 and angle2 10 they are -340, -700 and 20, so 20 is
			// returned.
			float delta2 = ((angle2 + 360) - angle1);
			
			// find shortest distance
			if((MathHelper.Abs(distance) <= MathHelper.Abs(delta1)) && (MathHelper.Abs(distance) <= MathHelper.Abs(delta2)))
			{
				// Ties favour the direct difference. From 0 to 180 the result is 180, while from
				// 180 to 0 it is -180.
				return distance;
			}
			else if((MathHelper.Abs(delta1) <= MathHelper.Abs(distance)) && (MathHelper.Abs(delta1) <= MathHelper.Abs(delta2)))
			{
				return delta1;
			}
			else
			{
				return delta2;
			}
		}

		/// <summary>
		/// Calculates the angle of a 2D direction (Z coordinate will be ignored).
		/// </summary>
		/// <param name="direction">2D Direction.</param>
		/// <returns>Angle in degrees.</returns>
		public static float AngleFromDirection(Vector direction)
		{
			// Z is dropped so only the XY heading affects the result.
			Vector direction2D = new Vector(direction.X, direction.Y, 0);
			// Positive z
			return 360 - Vector.AngleBetweenVectors(-Vector.UnitY, direction2D);
		}

		/// <summary>
		/// Calculates a 2D direction from an angle.
		/// </summary>
		/// <param name="zAngle">Z angle.</param>
		/// <returns>2D Direction.</returns>
		public static Vector DirectionFromAngle(float zAngle)
		{
			return -Matrix.CreateRotationZ(-zAngle).Up;
		}

		/// <summary>
		/// Rotates a source Point around an axis.
		/// </summary>
		/// <param name="source">Source position.</param>
		/// <param name="axis">Axis of rotation.</param>
		/// <param name="angle">Angle in degrees to rotate.</param>
		/// <returns>Rotated position.</returns>
		public static Point RotateAroundAxis(Point source, Point axis, float angle)
		{
			Point relative = source - axis;
			// Rotate turns about the origin, so the point is made relative to the pivot and
			// shifted back afterwards. Source (2, 0) around (1, 0) rotates the offset (1, 0) and
			// then adds (1, 0) again.
			relative.Rotate(angle);
			return axis + relative;
		}
	}
}
