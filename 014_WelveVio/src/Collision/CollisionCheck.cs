/*
 * Swept and static intersection tests between spheres, triangles, triangle meshes, planes and
 * rays, all as static methods. The primitive-pair dispatcher sends sphere-first pairs to the
 * sphere tests. Those tests treat the sphere's Movement as a path from LastPosition, with time 0
 * at the start and 1 at the end, and report the earliest contact time through t0. The
 * sphere-triangle test is the core: it tries the triangle's face first, then falls back to
 * quadratic tests against the three vertices and the three edges, using GetLowestRoot so that a
 * later test only wins with an earlier time. Mesh tests ask the mesh's Octree for candidate
 * triangles and keep the nearest hit.
 */
using WelveVio.Geometry;
using WelveVio.Geometry.Primitives;

namespace WelveVio.Collision
{
    /// <summary>
    /// Holds no state: every method is static, results come back through out parameters, and the
    /// bool return says whether they hold a hit.
    /// </summary>
    public class CollisionCheck
    {
        public const float NearestDistance = 0.001f;
        public const float NoMovementEpsilon = 1.0000001e-05f;

        #region Different Intersect Functions
        // Following functions will return true is the given objects intersect
        // position will contain the intersection point
        // normal will contain a vector normal to the returned position (used for reflections etc.)

        //Now some general functions to check whether the intersect
        public static bool Intersect(Primitive primitive, Primitive primitiveOther, out Delta.Utilities.Datatypes.Vector position, out Delta.Utilities.Datatypes.Vector slidingPlaneNormal, out float t0)
        {
            // The second primitive is cast with as, so this routing relies on each primitive's
            // Type matching its runtime class.
            switch (primitive.Type)
            {
                case PrimitiveType.Sphere:
                    switch (primitiveOther.Type)
                    {
                            case PrimitiveType.Sphere:
                            return Intersect(primitive as Sphere, primitiveOther as Sphere, out position, out slidingPlaneNormal, out t0);
                        case PrimitiveType.Triangle:
                            return Intersect(primitive as Sphere, primitiveOther as Triangle, out position, out slidingPlaneNormal, out t0);
                        case PrimitiveType.TriangleMesh:
                            return Intersect(primitive as Sphere, primitiveOther as TriangleMesh, out position, out slidingPlaneNormal, out t0);
                    }
                    // A sphere paired with a plane, and any pair whose first primitive is not a
                    // sphere, reaches the exception below even though a sphere-plane overload
                    // exists.
                    break;
            }
            
            throw new System.NotImplementedException(string.Concat(new object[] { "Collision not implemented between: ", primitive.Type, " and ", primitiveOther.Type, " (order is important)" }));
        }

        /// <summary>
        /// Expresses the hit point as barycentric weights (u, v) on Edge0 and Edge1 from the
        /// triangle's Position, plus a parameter t along Direction, using only cross and dot
        /// products. The sign of t is not checked, so a triangle behind the ray start still returns
        /// true with a negative t0; the mesh overload filters those out.
        /// </summary>
        public static bool Intersect(Delta.Utilities.Datatypes.Collisions.Ray ray, Triangle triangle, out float t0)
        {
            t0 = 0f;
            //Possibility: http://www.siggraph.org/education/materials/HyperGraph/raytrace/rtinter3.htm
            //or here: http://www.graphics.cornell.edu/pubs/1997/MT97.pdf (used in ODE, included just because...)
            Delta.Utilities.Datatypes.Vector pvec = Delta.Utilities.Datatypes.Vector.Cross(ray.Direction, triangle.Edge1);
            float det = Delta.Utilities.Datatypes.Vector.Dot(triangle.Edge0, pvec);

            // A det near zero means Direction lies in the triangle's plane. A negative det is
            // accepted, so triangles are hit from either side.
            if (det > -0.0001f && det < 0.0001f)
            {
                return false;
            }

            float inv_det = 1 / det;

            Delta.Utilities.Datatypes.Vector rayToTriangle = ray.Position - triangle.Position;

            float u = Delta.Utilities.Datatypes.Vector.Dot(rayToTriangle, pvec) * inv_det;

            // The point is inside only when u and v are both non-negative and u + v is at most 1;
            // each test returns as soon as one bound fails.
            if (u < 0.0f || u > 1.0f)
            {
                return false;
            }

            Delta.Utilities.Datatypes.Vector qvec = Delta.Utilities.Datatypes.Vector.Cross(rayToTriangle, triangle.Edge0);

            float v = Delta.Utilities.Datatypes.Vector.Dot(ray.Direction, qvec) *inv_det;

            if (v < 0.0f || u + v > 1.0f)
            {
                return false;
            }

            // t is measured in multiples of Direction, so it equals a distance only when Direction
            // has unit length.
            float t = Delta.Utilities.Datatypes.Vector.Dot(triangle.Edge1, qvec) * inv_det;

            t0 = t;
            return true;
        }

        /// <summary>
        /// Checks whether a point is inside a trinagle (only checks in 2 dimemsions)
        /// </summary>
        /// <param name="pointToCheck">The 2d point to check</param>
        /// <param name="triangle">The triangle to check in</param>
        /// <returns>True if it lies inside</returns>
        private static bool PointInsideTriangle(Delta.Utilities.Datatypes.Vector pointToCheck, Triangle triangle)
        {
            // Dot products with the edges project the point onto the triangle's plane. The
            // barycentric weights are then left scaled by the Gram determinant (denominator),
            // which avoids a division.
            float dotEdge0 = Delta.Utilities.Datatypes.Vector.Dot(triangle.Edge0, triangle.Edge0);
            float dotEdge1 = Delta.Utilities.Datatypes.Vector.Dot(triangle.Edge0, triangle.Edge1);
            float dotEdge2 = Delta.Utilities.Datatypes.Vector.Dot(triangle.Edge1, triangle.Edge1);

            float denominator = dotEdge0 * dotEdge2 - dotEdge1 * dotEdge1;

            Delta.Utilities.Datatypes.Vector pointToTriangle = pointToCheck - triangle.Position;

            float dotPointToEdge0 = Delta.Utilities.Datatypes.Vector.Dot(pointToTriangle, triangle.Edge0);
            float dotPointToEdge1 = Delta.Utilities.Datatypes.Vector.Dot(pointToTriangle, triangle.Edge1);

            float u = dotPointToEdge0 * dotEdge2 - dotPointToEdge1 * dotEdge1;
            float v = dotPointToEdge1 * dotEdge0 - dotPointToEdge0 * dotEdge1;
            // u + v < denominator is the scaled form of u + v < 1, so points on the edge opposite
            // Position are excluded while u or v may be zero. Example: Edge0 (1,0,0), Edge1
            // (0,1,0), point (0.25,0.25,0) with Position at the origin gives denominator 1, u
            // 0.25, v 0.25 and w −0.5, so the point is inside.
            float w = u + v - denominator;

            return w < 0f && u >= 0 && v >= 0;
        }

        /// <summary>
        /// Calculates the lowest root in a given parameters
        /// </summary>
        /// <param name="a">The A parameter</param>
        /// <param name="b">The B parameter</param>
        /// <param name="c">The Cparameter</param>
        /// <param name="maxR">The maximum root</param>
        /// <param name="root">Will contain the lowest root</param>
        /// <returns>True if there is aroot available that is smaller than the max    root</returns>
        private static bool GetLowestRoot(float a, float b, float c, float maxR, out float root)
        {
            root = 0f;

            // Check if a solution exists
            float determinant = b * b - 4.0f * a * c;

            // If determinant is negative it means no solutions.
            if (determinant < 0.0f)
            {
                return false;
            }

            // calculate the two roots: (if determinant == 0 then
            // x1==x2 but let’s disregard that slight optimization)
            float sqrtD = Delta.Utilities.Helpers.MathHelper.Sqrt(determinant);
            // When a is zero the divisions give NaN or infinities, every later comparison fails
            // and false is returned; zero movement therefore never yields a root.
            float root1 = (-b - sqrtD) / (2 * a);
            float root2 = (-b + sqrtD) / (2 * a);

            //Order the roots to get the smallest first
            if (root1 > root2)
            {
                float temp = root2;
                root2 = root1;
                root1 = temp;
            }

            // Roots must be strictly above 0 and strictly below maxR, so a touch at exactly time 0
            // or at maxR is rejected. Callers pass their best time so far as maxR.
            if (root1 > 0 && root1 < maxR)
            {
                root = root1;
                return true; 
            }

            if (root2 > 0 && root2 < maxR)
            {
                root = root2;
                return true;
            }

            return false; // No (valid) solutions
        }

        

        /// <summary>
        /// Draws text in white at the left edge, lineNumber font line heights below the top of
        /// BralaVan.Screen.Area; no collision state is involved.
        /// </summary>
        public static void Write(string text, int lineNumber)
        {
            Delta.Rendering.Basics.Fonts.Font.Default.Write(new Delta.Utilities.Datatypes.Rectangle(0f, BralaVan.Screen.Area.Top + Delta.Rendering.Basics.Fonts.Font.Default.LineHeight * lineNumber, 1f, 1f), text, Delta.Utilities.Datatypes.Color.White, 0f);
        }

        /// <summary>
        /// position receives the contact point on the triangle. slidingPlaneNormal receives the
        /// triangle normal for a face hit, or the unit direction from the contact point to the
        /// sphere's start for a vertex or edge hit.
        /// </summary>
        public static bool Intersect(Sphere sphere, Triangle triangle, out Delta.Utilities.Datatypes.Vector position, out Delta.Utilities.Datatypes.Vector slidingPlaneNormal, out float t0)
        {
            position = Delta.Utilities.Datatypes.Vector.Zero;
            slidingPlaneNormal = triangle.Normal;
            t0 = 0f;
            Delta.Utilities.Datatypes.Vector movement = sphere.Movement;

            Plane plane = new Plane(triangle.Normal, triangle.Position);

            float distanceToPlane1 = plane.DistanceTo(sphere.LastPosition);
            float planeNormalMovementDot = Delta.Utilities.Datatypes.Vector.Dot(triangle.Normal, movement);
            
            // Movement parallel to the plane: a sphere farther from it than its radius can never
            // reach it; otherwise it is treated as touching from time 0.
            if (planeNormalMovementDot == 0.0f)
            {
                if (Delta.Utilities.Helpers.MathHelper.Abs(distanceToPlane1) > sphere.Radius)
                {
                    return false;
                }
                else
                {
                    t0 = 0f;
                }
            }
            else
            {
                // This is the time at which the centre's signed distance from the plane falls to
                // the radius. Example: radius 1, start distance 3 and normal·movement −4 give (1 −
                // 3) / −4 = 0.5.
                t0 = (sphere.Radius - distanceToPlane1) / planeNormalMovementDot;
            }

            float planeIntersectionTime = t0;
            bool triangleCollision = true;
            // Times up to 1.1 are still tried against the face, so a face hit can return a t0
            // slightly past the end of the move.
            if (planeIntersectionTime < 0 || planeIntersectionTime > 1.1f)
            {
                triangleCollision = false;
            }

            Delta.Utilities.Datatypes.Vector slidingNormal;
            if (triangleCollision)
            {
                slidingNormal = triangle.Normal;
                // This is the sphere's surface point nearest the plane, moved to the plane contact
                // time, which puts it on the plane itself.
                position = sphere.LastPosition - slidingNormal * sphere.Radius + planeIntersectionTime * movement;

                if (PointInsideTriangle(position, triangle))
                {
                    // A sphere that already lay within its radius of the plane at the start gets
                    // no face hit, and returns false here without the vertex and edge tests.
                    if (distanceToPlane1 < sphere.Radius && distanceToPlane1 > -sphere.Radius)
                    {
                        return false;
                    }
                    t0 = planeIntersectionTime;
                    slidingPlaneNormal = slidingNormal;
                    return (true);
                }
            }

            #region Check points on the vertices
            // Reached when the face gave no hit: the sphere may still graze a vertex or an edge
            // first, so each is tested and the earliest time is kept.
            Delta.Utilities.Datatypes.Vector p0 = triangle.LastPosition;
            Delta.Utilities.Datatypes.Vector p1 = triangle.LastPosition + triangle.Edge0;
            Delta.Utilities.Datatypes.Vector p2 = triangle.LastPosition + triangle.Edge1;

            float newT;
            bool collision = false;
            // Starting at 2 lets any root up to 2 through here; a time past 1 is not reported below.
            t0 = 2f;

            //Check p0
            float A = movement.LengthSquared;
            // Solves |LastPosition + t·movement − p|² = radius², which expands to A t² + B t + C.
            // Example: start (0,0,0), movement (4,0,0), vertex (3,0,0), radius 1 gives A 16, B
            // −24, C 8, roots 0.5 and 1, so t 0.5.
            float B = 2 * Delta.Utilities.Datatypes.Vector.Dot(movement, sphere.LastPosition - p0);
            float C = sphere.LastPosition.LengthSquared + p0.LengthSquared - 2 * Delta.Utilities.Datatypes.Vector.Dot(sphere.LastPosition, p0) - sphere.Radius * sphere.Radius;

            if (GetLowestRoot(A, B, C, t0, out newT))
            {
                t0 = newT;
                position = p0;
                collision = true;
            }
            
            //Check p1
            B = 2 * Delta.Utilities.Datatypes.Vector.Dot(movement, sphere.LastPosition - p1);
            C = sphere.LastPosition.LengthSquared + p1.LengthSquared - 2 * Delta.Utilities.Datatypes.Vector.Dot(sphere.LastPosition, p1) - sphere.Radius * sphere.Radius;

            if (GetLowestRoot(A, B, C, t0, out newT))
            {
                t0 = newT;
                position = p1;
                collision = true;
            }
            
            //Check p2
            B = 2 * Delta.Utilities.Datatypes.Vector.Dot(movement, sphere.LastPosition - p2);
            C = sphere.LastPosition.LengthSquared + p2.LengthSquared - 2 * Delta.Utilities.Datatypes.Vector.Dot(sphere.LastPosition, p2) - sphere.Radius * sphere.Radius;

            if (GetLowestRoot(A, B, C, t0, out newT))
            {
                t0 = newT;
                position = p2;
                collision = true;
            }
            #endregion

            #region Check edges
            Delta.Utilities.Datatypes.Vector edge0 = triangle.Edge0;
            Delta.Utilities.Datatypes.Vector edge1 = triangle.Edge1;
            Delta.Utilities.Datatypes.Vector edge2 = p2 - p1;

            Delta.Utilities.Datatypes.Vector p;
            // p runs from the sphere's start to the edge's first vertex; edges 0 and 1 both start
            // at p0.
            p = triangle.LastPosition - sphere.LastPosition;
            //Edge 0

            float edgeSquared = edge0.LengthSquared;
            float edgeDotMovement = Delta.Utilities.Datatypes.Vector.Dot(edge0, movement);
            float edgeDotTriangleToSphereLocation = Delta.Utilities.Datatypes.Vector.Dot(edge0, p);

            // Finds when the centre's distance to the infinite line through the edge equals the
            // radius. These coefficients have the opposite sign to the vertex ones, so A is at
            // most zero up to rounding, which the swap in GetLowestRoot handles.
            A = edgeSquared * -movement.LengthSquared + edgeDotMovement * edgeDotMovement;
            B = edgeSquared * (2 * Delta.Utilities.Datatypes.Vector.Dot(movement, p)) - 2.0f * edgeDotMovement * edgeDotTriangleToSphereLocation;
            C = edgeSquared * (sphere.Radius * sphere.Radius - p.LengthSquared) + edgeDotTriangleToSphereLocation * edgeDotTriangleToSphereLocation;

            if (GetLowestRoot(A, B, C, t0, out newT))
            {
                // f is the contact's fraction along the edge from its first vertex. Only 0 to 1
                // lies on the segment; contacts beyond the ends are left to the vertex tests
                // above.
                float f = (edgeDotMovement * newT - edgeDotTriangleToSphereLocation) / edgeSquared;
                if (f >= 0 && f <= 1)
                {
                    t0 = newT;
                    collision = true;
                    position = p0 + f * edge0; 
                }
            }
            
            //Edge 1
            p = triangle.LastPosition - sphere.LastPosition;
            edgeSquared = edge1.LengthSquared;
            edgeDotMovement = Delta.Utilities.Datatypes.Vector.Dot(edge1, movement);
            edgeDotTriangleToSphereLocation = Delta.Utilities.Datatypes.Vector.Dot(edge1, p);

            A = edgeSquared * -movement.LengthSquared + edgeDotMovement * edgeDotMovement;
            B = edgeSquared * (2 * Delta.Utilities.Datatypes.Vector.Dot(movement, p)) - 2.0f * edgeDotMovement * edgeDotTriangleToSphereLocation;
            C = edgeSquared * (sphere.Radius * sphere.Radius - p.LengthSquared) + edgeDotTriangleToSphereLocation * edgeDotTriangleToSphereLocation;

            if (GetLowestRoot(A, B, C, t0, out newT))
            {
                float f = (edgeDotMovement * newT - edgeDotTriangleToSphereLocation) / edgeSquared;
                if (f >= 0 && f <= 1)
                {
                    t0 = newT;
                    collision = true;
                    position = p0 + f * edge1;
                }
            }

            //Edge 2
            p = p1 - sphere.LastPosition;
            edgeSquared = edge2.LengthSquared;
            edgeDotMovement = Delta.Utilities.Datatypes.Vector.Dot(edge2, movement);
            edgeDotTriangleToSphereLocation = Delta.Utilities.Datatypes.Vector.Dot(edge2, p);

            A = edgeSquared * -movement.LengthSquared + edgeDotMovement * edgeDotMovement;
            B = edgeSquared * (2 * Delta.Utilities.Datatypes.Vector.Dot(movement, p)) - 2.0f * edgeDotMovement * edgeDotTriangleToSphereLocation;
            C = edgeSquared * (sphere.Radius * sphere.Radius - p.LengthSquared) + edgeDotTriangleToSphereLocation * edgeDotTriangleToSphereLocation;

            if (GetLowestRoot(A, B, C, t0, out newT))
            {
                float f = (edgeDotMovement * newT - edgeDotTriangleToSphereLocation) / edgeSquared;
                if (f >= 0 && f <= 1)
                {
                    t0 = newT;
                    collision = true;
                    position = p1 + f * edge2;
                }
            }
            
            #endregion

            // t0 started at 2, so a collision with t0 at most 1 means a vertex or edge root inside
            // the move. The normal then points from the contact point to the sphere's start
            // position.
            if (collision && t0 <= 1f)
            {
                slidingPlaneNormal = sphere.LastPosition - position;
                slidingPlaneNormal.Normalize();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tests only the triangles the octree reports the ray may cross and keeps the smallest
        /// non-negative t. The normal is that triangle's face normal; with no hit, position and
        /// normal stay zero.
        /// </summary>
        public static bool Intersect(Delta.Utilities.Datatypes.Collisions.Ray ray, TriangleMesh mesh, out Delta.Utilities.Datatypes.Vector position, out Delta.Utilities.Datatypes.Vector normal)
        {
            if (!ray.Direction.IsNormalized)
            {
                ray.Direction.Normalize();
            }
            position = Delta.Utilities.Datatypes.Vector.Zero;
            normal = Delta.Utilities.Datatypes.Vector.Zero;

            Octree currentOctree = mesh.Octree;
            int[] meshIndices = currentOctree.GetTrianglesIntersectRay(ray);

            float nearestDistance = float.MaxValue;

            for (int i = 0; i < meshIndices.Length; i++)
            {
                float currentDistance;
                Triangle currentTriangle = currentOctree.GetTriangle(meshIndices[i]);

                if (Intersect(ray, currentTriangle, out currentDistance))
                {
                    // A negative t means the triangle lies behind the ray start, which the
                    // ray-triangle test does not reject on its own.
                    if (currentDistance >= 0 && currentDistance < nearestDistance)
                    {
                        nearestDistance = currentDistance;
                        position = ray.Position + ray.Direction * nearestDistance;
                        normal = currentTriangle.Normal;
                    }
                }
            }

            if (nearestDistance < float.MaxValue)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Tests only triangles returned for the box the sphere sweeps through, and keeps the
        /// earliest hit. The mesh's Movement is assigned to each candidate before its test.
        /// </summary>
        public static bool Intersect(Sphere sphere, TriangleMesh mesh, out Delta.Utilities.Datatypes.Vector position, out Delta.Utilities.Datatypes.Vector slidingPlaneNormal, out float t0)
        {
            bool result = false;
            // A true result from the triangle test always has t at most 1.1, below this start
            // value, so the first hit is always taken; result, not t0, tells whether anything was
            // hit.
            t0 = 2f;
            position = Delta.Utilities.Datatypes.Vector.Zero;
            slidingPlaneNormal = Delta.Utilities.Datatypes.Vector.Zero;

            Octree currentOctree = mesh.Octree;
            int[] meshIndices = currentOctree.GetTrianglesIntersectBox(sphere.GetMovingBoundingBox());

            for (int i = 0; i < meshIndices.Length; i++)
            {
                Delta.Utilities.Datatypes.Vector currentPosition, currentNormal;
                float currentT;
                Triangle currentTriangle = currentOctree.GetTriangle(meshIndices[i]);
                currentTriangle.Movement = mesh.Movement;
                if (Intersect(sphere, currentTriangle, out currentPosition, out currentNormal, out currentT))
                {
                    if (currentT < t0)
                    {
                        position = currentPosition;
                        slidingPlaneNormal = currentNormal;
                        t0 = currentT;
                        result = true;
                    }
                }
            }

            return result;
        }
        /// <summary>
        /// Treats the plane as Normal·x + D = 0 and solves for t along the ray. Example: Normal
        /// (0,1,0), D 0 and a ray from (0,5,0) with Direction (0,−1,0) give denominator −1,
        /// numerator 5, t 5 and a position at the origin.
        /// </summary>
        public static bool Intersect(Delta.Utilities.Datatypes.Collisions.Ray ray, Plane plane, out Delta.Utilities.Datatypes.Vector position, out Delta.Utilities.Datatypes.Vector normal)
        {
            if (!ray.Direction.IsNormalized)
            {
                ray.Direction.Normalize();
            }
            position = Delta.Utilities.Datatypes.Vector.Zero;
            normal = plane.Normal;

            float denominator = Delta.Utilities.Datatypes.Vector.Dot(ray.Direction, plane.Normal);

            if (System.Math.Abs(denominator) < 0.0001f)
            {
                return false;
                //No collission, ray is parallel to plane
            }

            float numerator = Delta.Utilities.Datatypes.Vector.Dot(plane.Normal, ray.Position) + plane.D;

            float t = -numerator / denominator;

            // A t of 0 counts, so a ray starting on the plane hits at its start.
            if (t >= 0)
            {
                position = ray.Position + ray.Direction * t;
                return true;
            }

            return false;
            //Collission behind ray start
        }

        /// <summary>
        /// A static test on the sphere's current Position, with no sweep. t0 receives the signed
        /// distance from the plane rather than a time, and a centre behind the plane always counts,
        /// since only distance ≤ radius is checked.
        /// </summary>
        public static bool Intersect(Sphere sphere, Plane plane, out Delta.Utilities.Datatypes.Vector position, out Delta.Utilities.Datatypes.Vector slidingPlaneNormal, out float t0)
        {
            position = Delta.Utilities.Datatypes.Vector.Zero;
            slidingPlaneNormal = Delta.Utilities.Datatypes.Vector.Zero;
            t0 = 0f;

            float distanceToPlane = Delta.Utilities.Datatypes.Vector.Dot(plane.Normal, sphere.Position) + plane.D;

            if (distanceToPlane <= sphere.Radius)
            {
                // Projects the centre along the normal onto the plane.
                position = sphere.Position - plane.Normal * distanceToPlane;
                slidingPlaneNormal = plane.Normal;
                t0 = distanceToPlane;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Treats the ray as the segment from Position to Position + Direction: a hit needs the
        /// entry time t1 at most 1 and the exit time t2 at least 0. Example: ray from (0,0,−5),
        /// Direction (0,0,10), unit sphere at the origin gives a −50, delta 100, t1 0.4 and t2 0.6,
        /// so position (0,0,−1) and normal (0,0,−1).
        /// </summary>
        public static bool Intersect(Delta.Utilities.Datatypes.Collisions.Ray ray, Sphere sphere, out Delta.Utilities.Datatypes.Vector position, out Delta.Utilities.Datatypes.Vector normal)
        {
            position = Delta.Utilities.Datatypes.Vector.Zero;
            normal = Delta.Utilities.Datatypes.Vector.UnitZ;

            Delta.Utilities.Datatypes.Vector d = ray.Direction;
            Delta.Utilities.Datatypes.Vector l = ray.Position - sphere.Position;

            float sphereRadiusSquared = sphere.Radius * sphere.Radius;

            float raySphereLineDistance = d.LengthSquared;
            float t = float.MaxValue;
            // A zero Direction leaves no quadratic to solve.
            if (raySphereLineDistance <= 0)
            {
                t = 0;
                return false;
            }

            float a = Delta.Utilities.Datatypes.Vector.Dot(l,d);
            float l2 = l.LengthSquared;

            float delta = a * a - raySphereLineDistance * (l2 - sphereRadiusSquared);

            if (delta < 0)
            {
                return false;
            }

            float dsq = (float)System.Math.Sqrt(delta);
            float t1 = (-a - dsq) / raySphereLineDistance;
            float t2 = (-a + dsq) / raySphereLineDistance;

            if (t1 > 1 || t2 < 0)
            {
                return false;
            }

            // A ray starting inside the sphere has a negative t1, so t is clamped to 0 and the
            // ray's own start is reported.
            t = Delta.Utilities.Helpers.MathHelper.Max(t1, 0);

            position = ray.Position + ray.Direction * t;
            normal = position - sphere.Position;
            normal.Normalize();

            return true;
        }

        /// <summary>
        /// Sweeps the first sphere along its Movement against the second sphere held at its
        /// LastPosition. Spheres that already overlap at the start return false.
        /// </summary>
        public static bool Intersect(Sphere sphere, Sphere otherSphere, out Delta.Utilities.Datatypes.Vector position, out Delta.Utilities.Datatypes.Vector slidingPlaneNormal, out float t0)
        {
            position = Delta.Utilities.Datatypes.Vector.Zero;
            slidingPlaneNormal = Delta.Utilities.Datatypes.Vector.Zero;
            t0 = 2f;

            float distance = (sphere.LastPosition - otherSphere.LastPosition).Length;
            if (distance < sphere.Radius + otherSphere.Radius)
            {
                return false;
            }

            Delta.Utilities.Datatypes.Vector v = sphere.Movement;
            
            float A = v.LengthSquared;
            // C expands to |distance between starts|² minus the squared radius sum, so the roots
            // are the times at which the centres are exactly one radius sum apart.
            float B = 2 * Delta.Utilities.Datatypes.Vector.Dot(v, sphere.LastPosition - otherSphere.LastPosition);
            float C = sphere.LastPosition.LengthSquared 
                      + otherSphere.LastPosition.LengthSquared 
                      - 2 * Delta.Utilities.Datatypes.Vector.Dot(sphere.LastPosition, otherSphere.LastPosition) 
                      - 2 * sphere.Radius * otherSphere.Radius 
                      - sphere.Radius * sphere.Radius
                      - otherSphere.Radius * otherSphere.Radius;

            float newT;
            // With no root, t0 stays 2 and the range check below rejects it.
            if (GetLowestRoot(A, B, C, t0, out newT))
            {
                t0 = newT;
            }

            if (t0 >= 0 && t0 <= 1)
            {
                Delta.Utilities.Datatypes.Vector newSpherePosition = sphere.LastPosition + t0 * v;
                slidingPlaneNormal = newSpherePosition - otherSphere.LastPosition;
                slidingPlaneNormal.Normalize();
                // The contact point lies on the moving sphere's surface, one radius from its
                // centre toward the other sphere.
                position = newSpherePosition - sphere.Radius * slidingPlaneNormal;

                return true;
            }

            return false;
        }
        #endregion
    }
}
