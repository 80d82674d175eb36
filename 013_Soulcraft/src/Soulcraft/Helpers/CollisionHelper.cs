/*
 * Tests whether points lie in areas on the XY plane. The three slice tests share one angular check
 * built on AngleHelper.DeltaBetweenAngles. They differ only in whether the distance from the
 * centre must also stay within an outer radius, or within both an outer and an inner radius.
 * InsideRectangle tests a point against a box spanned by two edges that start at one corner.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Soulcraft.Helpers
{
	/// <summary>
	/// Helper class for collision detection.
	/// </summary>
	public class CollisionHelper
	{
		/// <summary>
		/// Checks if a position is inside a slice area with unlimited radius.
		/// </summary>
		/// <param name="circlePosition">Circle position.</param>
		/// <param name="zeroAngleDirection">Direction of angle 0.</param>
		/// <param name="angle">Angle of the slice.</param>
		/// <param name="positionToCheck">Position that should be checked for collision.</param>
		/// <returns>True = Position in slice, False = Not in slice.</returns>
		public static bool InsideUnlimitedSlice(Vector circlePosition, Vector zeroAngleDirection, float angle, Vector positionToCheck)
		{
			Vector directionFromCenter = positionToCheck - circlePosition;
			// Only the offset is flattened; zeroAngleDirection is used exactly as passed in.
			directionFromCenter.Z = 0;
			// DeltaBetweenAngles(0, x) maps the angle into the signed range [-180, 180]. As a
			// result the slice is measured symmetrically around zeroAngleDirection.
			float posDeltaAngle = AngleHelper.DeltaBetweenAngles(0, Vector.AngleBetweenVectors(zeroAngleDirection, directionFromCenter));
			posDeltaAngle += (angle / 2.0f);
			// Adding half the slice turns the condition |delta| <= angle / 2 into a single range
			// test. For a 90 degree slice, an offset 30 degrees off gives 75, which is inside, and
			// one 60 degrees off gives 105, which is outside. Both edges count as inside.
			return ((posDeltaAngle >= 0) && (posDeltaAngle <= angle));
		}
		
		/// <summary>
		/// Checks if a position is inside a slice area.
		/// </summary>
		/// <param name="circlePosition">Circle position.</param>
		/// <param name="circleRadius">Circle radius.</param>
		/// <param name="zeroAngleDirection">Direction of angle 0.</param>
		/// <param name="angle">Angle of the slice.</param>
		/// <param name="positionToCheck">Position that should be checked for collision.</param>
		/// <returns>True = Position in slice, False = Not in slice.</returns>
		public static bool InsideSlice(Vector circlePosition, float circleRadius, Vector zeroAngleDirection, float angle, Vector positionToCheck)
		{
			Vector directionFromCenter = positionToCheck - circlePosition;
			directionFromCenter.Z = 0;

			// Check radius
			if(directionFromCenter.LengthSquared <= (circleRadius * circleRadius))
			{
				// This is reached only when the squared distance is within circleRadius squared,
				// so no square root is needed. A point exactly on the rim counts as inside.
				float posDeltaAngle = AngleHelper.DeltaBetweenAngles(0, Vector.AngleBetweenVectors(zeroAngleDirection, directionFromCenter));
				posDeltaAngle += (angle / 2.0f);
				return ((posDeltaAngle >= 0) && (posDeltaAngle <= angle));
			}

			return false;
		}

		/// <summary>
		/// Checks if a position is inside a slice area.
		/// </summary>
		/// <param name="circlePosition">Circle position.</param>
		/// <param name="circleRadius">Circle radius.</param>
		/// <param name="circleMinRadius">Circle min radius.</param>
		/// <param name="zeroAngleDirection">Direction of angle 0.</param>
		/// <param name="angle">Angle of the slice.</param>
		/// <param name="positionToCheck">Position that should be checked for collision.</param>
		/// <returns>True = Position in slice, False = Not in slice.</returns>
		public static bool InsideSlice(Vector circlePosition, float circleRadius, float circleMinRadius, Vector zeroAngleDirection, float angle, Vector positionToCheck)
		{
			Vector directionFromCenter = positionToCheck - circlePosition;
			directionFromCenter.Z = 0;

			// Check radius
			float distanceSquared = directionFromCenter.LengthSquared;
			// The distance must lie in the ring [circleMinRadius, circleRadius], with both bounds
			// inclusive. If circleMinRadius is larger than circleRadius, no point passes. A min
			// radius of 0 behaves like the overload above.
			if(distanceSquared <= (circleRadius * circleRadius) && distanceSquared >= (circleMinRadius * circleMinRadius))
			{
				float posDeltaAngle = AngleHelper.DeltaBetweenAngles(0, Vector.AngleBetweenVectors(zeroAngleDirection, directionFromCenter));
				posDeltaAngle += (angle / 2.0f);
				return ((posDeltaAngle >= 0) && (posDeltaAngle <= angle));
			}

			return false;
		}


		/// <summary>
		/// Checks if a point p is inside a rectangle defined by points a, b, c. (Counter clockwise!)
		/// </summary>
		/// <param name="p">Point to check.</param>
		/// <param name="a">First rectangle point.</param>
		/// <param name="b">Second rectangle point.</param>
		/// <param name="c">Third rectangle point.</param>
		/// <returns>True = Point is inside the rectangle, False = Point is not inside the rectnalge.</returns>
		public static bool InsideRectangle(Point p, Point a, Point b, Point c)
		{
			Point AM = p - a;
			Point AB = b - a;
			Point AD = c - a;

			// The point's offset from a is projected onto the edges b - a and c - a. It passes
			// when each projection lies between 0 and that edge's squared length.
			var AMdotAB = Point.Dot(AM, AB);
			var ABdotAB = Point.Dot(AB, AB);
			var AMdotAD = Point.Dot(AM, AD);
			var ADdotAD = Point.Dot(AD, AD);
			// Example: a (0, 0), b (2, 0), c (0, 1) and p (1, 0.5) give 2 within [0, 4] and 0.5
			// within [0, 1], so the result is true. The test describes a rectangle only when both
			// edges start at a and are perpendicular. Boundary points count as inside.
			return 0 <= AMdotAB && AMdotAB <= ABdotAB && 0 <= AMdotAD && AMdotAD <= ADdotAD;
		}
	}
}
