#region Using Statements

using System;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Utilities.Helpers;

#endregion

namespace Soulcraft.Engine
{
    public static class DatatypeExtensions
    {
        /// <summary>
        /// Returns the centre of the bounding box.
        /// This is especially useful for debugging or positioning
        /// visual effects.
        /// </summary>
        /// <param name="boundingBox">The BoundingBox to compute the centre from.</param>
        /// <returns>the centre of the given box.</returns>
        public static Vector Centre(this BoundingBox boundingBox)
        {
            // Example: min (0,0,0) and max (2,4,6) give (1,2,3).
            return (boundingBox.Max + boundingBox.Min) * 0.5f;
        }

        /// <summary>
        /// Creates a new BoundingBox that has the given box-size.
        /// </summary>
        /// <param name="center">The center of the box</param>
        /// <param name="size">The width of the box.</param>
        /// <returns>An initialized BoundingBox around the given center.</returns>
        public static BoundingBox CreateBoundingBox(this Vector center, float size)
        {
            // Cube with each edge equal to size; size 2 spans one unit each way from center.
            float halfBoxSize = size * 0.5f;

            Vector min = center + (-Vector.UnitY - Vector.UnitX - Vector.UnitZ) * halfBoxSize;
            Vector max = center + (Vector.UnitY + Vector.UnitX + Vector.UnitZ) * halfBoxSize;

            return new BoundingBox(min, max);
        }

        /// <summary>
        /// Creates a new BoundingBox that has the given box-size.
        /// </summary>
        /// <param name="center">The center of the box</param>
        /// <param name="size">The size of the box.</param>
        public static BoundingBox CreateBoundingBox(this Vector center, Vector size)
        {
            // Per-axis extents; a negative component would produce min above max.
            Vector halfBoxSize = size * 0.5f;

            return new BoundingBox(center - halfBoxSize, center + halfBoxSize);
        }

        /// <summary>
        /// Tries to extract the euler angles from the given rotation matrix.
        /// </summary>
        /// <param name="matrix">The rotation matrix to get the new euler angles from.</param>
        /// <returns>The yaw, pitch and roll angles in the x-, y-, and z-component of a vector.</returns>
        public static Vector ToYawPitchRoll(this Matrix matrix)
        {
            // Angles come out in degrees. Roll uses Asin, so M21 outside -1..1 gives NaN.
            float yaw = MathHelper.RadiansToDegrees((float)Math.Atan2(matrix.M31, matrix.M11));
            float pitch = MathHelper.RadiansToDegrees((float)Math.Atan2(matrix.M23, matrix.M22));
            float roll = MathHelper.RadiansToDegrees((float)Math.Asin(matrix.M21));

            return new Vector(yaw, pitch, roll);
        }
    }
}
