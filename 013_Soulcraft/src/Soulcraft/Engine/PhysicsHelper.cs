using BralaVan;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;

using WelveVio.Geometry.Primitives;

using Plane = WelveVio.Geometry.Primitives.Plane;

namespace Soulcraft.Engine
{
    public class PhysicsHelper
    {
        /// <summary>
        /// Converts a point on the screen to a JigLibX ray.
        /// </summary>
        public static Ray GetJigRayFromScreenPoint(Point point)
        {
            // The direction is normalized before it is used for plane intersection.
            Ray ray = Screen.GetRayFromScreenPoint(point);
            ray.Direction.Normalize();
            return ray;
        }

        /// <summary>
        /// Gets the plane intersection from a screen point.
        /// </summary>
        public static Vector GetPlaneIntersectionFromScreenPoint(Point point, Plane plane)
        {
            Ray ray = GetJigRayFromScreenPoint(point);

            // The result starts at zero, so this value is returned unless the intersection call
            // writes another; the normal from the call is discarded.
            Vector intersection = Vector.Zero;
            Vector newNormal;
            WelveVio.Collision.CollisionCheck.Intersect(ray, plane, out intersection, out newNormal);
            return intersection;
        }
    }
}
