using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;

namespace WelveVio.Geometry
{
    /// <summary>
    /// Intersection tests between rays and axis-aligned boxes.
    /// </summary>
    public static class Intersection
    {
        /// <summary>
        /// True when the ray, from its Position onwards along Direction, passes through the box from
        /// min to max; a ray that starts inside the box hits it, a box behind the ray is missed.
        /// </summary>
        public static bool RayBoxIntersection(Ray ray, Vector min, Vector max)
        {
            float near = 0;
            float far = float.MaxValue;
            return ClipToSlab(ray.Position.X, ray.Direction.X, min.X, max.X, ref near, ref far) &&
                ClipToSlab(ray.Position.Y, ray.Direction.Y, min.Y, max.Y, ref near, ref far) &&
                ClipToSlab(ray.Position.Z, ray.Direction.Z, min.Z, max.Z, ref near, ref far);
        }

        /// <summary>
        /// Narrows the ray's range [near, far] to the part between min and max on one axis, and
        /// tells whether any of it is left.
        /// </summary>
        private static bool ClipToSlab(float start, float direction, float min, float max, ref float near, ref float far)
        {
            if (direction == 0)
            {
                return start >= min && start <= max;
            }

            float enter = (min - start) / direction;
            float leave = (max - start) / direction;
            if (enter > leave)
            {
                float swap = enter;
                enter = leave;
                leave = swap;
            }
            if (enter > near)
            {
                near = enter;
            }
            if (leave < far)
            {
                far = leave;
            }
            return near <= far;
        }
    }
}
