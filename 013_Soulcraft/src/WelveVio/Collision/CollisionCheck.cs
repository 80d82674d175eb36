using System;
using System.Diagnostics;
using System.Linq;
using BralaVan;
using Delta.Rendering.Basics.Fonts;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using Delta.Utilities.Helpers;
using WelveVio.Geometry;
using WelveVio.Geometry.Primitives;

namespace WelveVio.Collision
{
    public class CollisionCheck
    {
        //the nearest a collision gets
        public const float NearestDistance = 0.001f;

        //epsilon constant to safely check if there is no movement
        public const float NoMovementEpsilon = 1.0000001e-05f;

        /// <summary>
        /// Only sphere-first pairs are dispatched, and Sphere vs Plane is not reachable here. Any
        /// other order or pairing throws.
        /// </summary>
        public static bool Intersect(Primitive primitive, Primitive primitiveOther, out Vector position, out Vector slidingPlaneNormal, out float t0)
        {
            switch(primitive.Type)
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
                    break;
            }
            throw new NotImplementedException("Collision not implemented between: " + primitive.Type + " and " + primitiveOther.Type + " (order is important)");
        }
        
        /// <summary>
        /// Ray/triangle test using barycentric u, v. t0 is measured in units of ray.Direction's
        /// length, and a negative t0 is still returned as a hit.
        /// </summary>
        public static bool Intersect(Ray ray, Triangle triangle, out float t0)
        {
            t0 = 0;

            Vector pvec = Vector.Cross(ray.Direction, triangle.Edge1);
            float det = Vector.Dot(triangle.Edge0, pvec);

            //if the determinant is near zero, ray lies in plane of triangle
            if (det > -0.0001 && det < 0.0001)
            {
                return false;
            }

            float invDet = 1 / det;

            Vector tvec = ray.Position - triangle.Position;
            float u = Vector.Dot(tvec, pvec) * invDet;
            if (u < 0 || u > 1)
            {
                return false;
            }

            Vector qvec = Vector.Cross(tvec, triangle.Edge0);
            float v = Vector.Dot(ray.Direction, qvec) * invDet;
            if (v < 0 || u + v > 1)
            {
                return false;
            }

            float tResult = Vector.Dot(triangle.Edge1, qvec) * invDet;
            t0 = tResult;

            return true;
        }

        private static bool PointInsideTriangle(Vector pointToCheck, Triangle triangle)
        {
            //projected into edge space
            float e00 = Vector.Dot(triangle.Edge0, triangle.Edge0);
            float e01 = Vector.Dot(triangle.Edge0, triangle.Edge1);
            float e11 = Vector.Dot(triangle.Edge1, triangle.Edge1);
            float denom = e00 * e11 - e01 * e01;

            //calculate offset from triangle.position
            Vector offset = pointToCheck - triangle.Position;

            float e0 = Vector.Dot(offset, triangle.Edge0);
            float e1 = Vector.Dot(offset, triangle.Edge1);

            float a = e0 * e11 - e1 * e01;
            float b = e1 * e00 - e0 * e01;

            //the third weight is not needed, since a + b + c equals denom we only compare against it
            float f = a + b - denom;

            // if all weights are positive, then we are inside the triangle
            return f < 0 && a >= 0 && b >= 0;
        }
        /// <summary>
        /// Solves a*t^2 + b*t + c = 0 and reports only the smaller root, and only if it lies
        /// strictly between 0 and maxR. A touch at exactly t = 0 is not reported, and the larger
        /// root is never used even when it is in range.
        /// </summary>
        private static bool GetLowestRoot(float a, float b, float c, float maxR, out float root)
        {
            //initialize to 0 since default returns false
            root = 0;

            //calculate the discriminant
            float discriminant = (b * b) - 4 * a * c;
            if(discriminant < 0)
            {
                return false;
            }

            //calculate square root of discriminant
            float sqrtD = MathHelper.Sqrt(discriminant);

            //calculate roots
            float r1 = (-b - sqrtD) / (2 * a);
            float r2 = (-b + sqrtD) / (2 * a);

            //check if r1 is the higher root (if so reverse them)
            if(r1 > r2)
            {
                float temp = r2;
                r2 = r1;
                r1 = temp;
            }

            //get the lowest root
            if(r1 > 0 && r1 < maxR)
            {
                root = r1;
                return true;
            }

            //return false since there is no lowest root
            return false;
        }

        //Debug text
        public static void Write(string text, int lineNumber)
        {
            // Each lineNumber moves the text down by one font line height from the top of the
            // screen.
            Font.Default.Write(new Rectangle(0, Screen.Area.Top + Font.Default.LineHeight * lineNumber, 1, 1),
                                        text,
                                        Color.White,
                                        0,
                                        TextAlignmentType.TopLeft);
        }

        public static bool Intersect(Sphere sphere, Triangle triangle, out Vector position, out Vector slidingPlaneNormal, out float t0)
        {
            position = Vector.Zero;
            slidingPlaneNormal = triangle.Normal;
            t0 = 0.0f;

            Vector velocity = sphere.Movement;

            //create the plane of the triangle and check the distance to it
            Plane plane = new Plane(triangle.Normal, triangle.Position);

            //calculate distance from last position to the plane along the normal
            float planeDistanceLastPosition = plane.DistanceTo(sphere.LastPosition);

            //velocity time
            float t1 = 1.0f;

            //projected velocity along the triangle normal of the triangle
            float dotVelocityToNormal = Vector.Dot(triangle.Normal, velocity);

            //if dotVelocityToNormal is zero the sphere moves parallel to the plane
            if (dotVelocityToNormal == 0.0f)
            {
                //check if we are further along the normal than the radius of the sphere
                if (MathHelper.Abs(planeDistanceLastPosition) > sphere.Radius)
                {
                    //because the projected distance is outside of its radius, there is no way the sphere can intersect with the plane in this frame
                    return false;
                }

                t0 = 0.0f;
                t1 = 1.0f;
            }

            //if not moving parallel to the plane
            else
            {
                //calculate t0 as the intersection time with the plane when moving towards it
                t0 = (sphere.Radius - planeDistanceLastPosition) / dotVelocityToNormal;

                //calculate t1 as intersection time when moving away from the plane 
                t1 = (-sphere.Radius - planeDistanceLastPosition) / dotVelocityToNormal;
            }
            
            float timeIntersect1 = t0;
            
            bool collisionPlane = true;
            
            //check if the time is in range
            if (timeIntersect1 < 0.0f || timeIntersect1 > 1.0f)
            {
                collisionPlane = false;
            }

            if (collisionPlane)
            {
                Vector planeIntersectionPosition = triangle.Normal;

                //calculate the sphere position at the time of intersection on the plane (we move back the radius of the sphere along the plane normal) 
                //and add the movement up to the time of intersection
                position = sphere.LastPosition - planeIntersectionPosition * sphere.Radius + timeIntersect1 * velocity;

                if (PointInsideTriangle(position, triangle))
                {
                    //if we already were inside the plane before this frame, return false
                    if (planeDistanceLastPosition < sphere.Radius && planeDistanceLastPosition > -sphere.Radius)
                    {
                        return false;
                    }

                    t0 = timeIntersect1;
                    slidingPlaneNormal = planeIntersectionPosition;
                    return true;
                }
            }
            //if there was no intersection with the plane, check for edges

            //collision really did occur
            bool collisionEdge = false;

            //set new low edge nearest distance, default value 2.00f
            t0 = 2.00f;

            //vertices of the triangle at its last position
            Vector vertexLastPosition = triangle.LastPosition;
            Vector vertexLastPositionPlusEdge0 = triangle.LastPosition + triangle.Edge0;
            Vector vertexLastPositionPlusEdge1 = triangle.LastPosition + triangle.Edge1;

            //edges of the triangle
            Vector edge0 = triangle.Edge0;
            Vector edge1 = triangle.Edge1;
            Vector edge2 = vertexLastPositionPlusEdge1 - vertexLastPositionPlusEdge0;

            Vector lastPositionToTriangleLocalPosition = Vector.Zero;

            lastPositionToTriangleLocalPosition = triangle.LastPosition - sphere.LastPosition;

            //check against edge 0
            float a = edge0.LengthSquared * -velocity.LengthSquared + Vector.Dot(velocity, edge0) * Vector.Dot(velocity, edge0);
            float b = edge0.LengthSquared * (2.0f * Vector.Dot(velocity, lastPositionToTriangleLocalPosition)) - 2.0f * Vector.Dot(velocity, edge0) * Vector.Dot(edge0, lastPositionToTriangleLocalPosition);
            float c = edge0.LengthSquared * (sphere.Radius * sphere.Radius - lastPositionToTriangleLocalPosition.LengthSquared) + Vector.Dot(edge0, lastPositionToTriangleLocalPosition) * Vector.Dot(edge0, lastPositionToTriangleLocalPosition);

            float root;
            if (GetLowestRoot(a, b, c, t0, out root))
            {
                float f = (Vector.Dot(edge0, velocity) * root - Vector.Dot(edge0, lastPositionToTriangleLocalPosition)) / edge0.LengthSquared;

                if (f >= 0.0f && f <= 1.0f)
                {
                    t0 = root;
                    collisionEdge = true;
                    position = vertexLastPosition + f * edge0;
                }
            }

            //check against edge 1

            //reset local values for edge 1
            lastPositionToTriangleLocalPosition = triangle.LastPosition - sphere.LastPosition;

            a = edge1.LengthSquared * -velocity.LengthSquared + Vector.Dot(velocity, edge1) * Vector.Dot(velocity, edge1);
            b = edge1.LengthSquared * (2.0f * Vector.Dot(velocity, lastPositionToTriangleLocalPosition)) - 2.0f * Vector.Dot(velocity, edge1) * Vector.Dot(edge1, lastPositionToTriangleLocalPosition);

            c = edge1.LengthSquared * (sphere.Radius * sphere.Radius - lastPositionToTriangleLocalPosition.LengthSquared) + Vector.Dot(edge1, lastPositionToTriangleLocalPosition) * Vector.Dot(edge1, lastPositionToTriangleLocalPosition);

            if (GetLowestRoot(a, b, c, t0, out root))
            {
                float f = (Vector.Dot(edge1, velocity) * root - Vector.Dot(edge1, lastPositionToTriangleLocalPosition)) / edge1.LengthSquared;

                if (f >= 0f && f <= 1.0f)
                {
                    t0 = root;
                    collisionEdge = true;
                    position = vertexLastPosition + f * edge1;
                }
            }

            //check against edge 2

            //reset local values for edge 2
            lastPositionToTriangleLocalPosition = vertexLastPositionPlusEdge0 - sphere.LastPosition;

            a = edge2.LengthSquared * -velocity.LengthSquared + Vector.Dot(velocity, edge2) * Vector.Dot(velocity, edge2);
            b = edge2.LengthSquared * (2.0f * Vector.Dot(velocity, lastPositionToTriangleLocalPosition)) - 2.0f * Vector.Dot(velocity, edge2) * Vector.Dot(edge2, lastPositionToTriangleLocalPosition);

            c = edge2.LengthSquared * (sphere.Radius * sphere.Radius - lastPositionToTriangleLocalPosition.LengthSquared) + Vector.Dot(edge2, lastPositionToTriangleLocalPosition) * Vector.Dot(edge2, lastPositionToTriangleLocalPosition);

            if (GetLowestRoot(a, b, c, t0, out root))
            {
                float f = (Vector.Dot(edge2, velocity) * root - Vector.Dot(edge2, lastPositionToTriangleLocalPosition)) / edge2.LengthSquared;

                if (f >= 0f && f <= 1f)
                {
                    t0 = root;
                    collisionEdge = true;
                    position = vertexLastPositionPlusEdge0 + f * edge2;
                }
            }

            //check if there was an edge collision
            if (collisionEdge && t0 <= 1.0f)
            {
                // For an edge hit the normal points from the contact point back to the sphere's
                // last center, not to its center at the time of impact.
                slidingPlaneNormal = sphere.LastPosition - position;
                slidingPlaneNormal.Normalize();
                return true;
            }

            //return false
            return false;
        }

        public static bool Intersect(Ray ray, TriangleMesh mesh, out Vector position, out Vector normal)
        {
            if(!ray.Direction.IsNormalized)
            {
                ray.Direction.Normalize();
            }

            position = Vector.Zero;
            normal = Vector.Zero;

            Octree octree = mesh.Octree;

            // The octree narrows the candidates, and the loop keeps the nearest hit along the ray.
            int[] trianglesToCheck = octree.GetTrianglesIntersectRay(ray);

            float minimumDistance = float.MaxValue;
            for (int i = 0; i < trianglesToCheck.Length; i++)
            {
                float distance;
                Triangle triangle = octree.GetTriangle(trianglesToCheck[i]);

                if(Intersect(ray, triangle, out distance) && distance >= 0 && distance < minimumDistance)
                {
                    minimumDistance = distance;
                    position = ray.Position + ray.Direction * minimumDistance;
                    normal = triangle.Normal;
                }
            }

            //if the distance has been changed to something
            if(minimumDistance < float.MaxValue)
            {
                return true;
            }

            return false;
        }

        public static bool Intersect(Sphere sphere, TriangleMesh mesh, out Vector position, out Vector slidingPlaneNormal, out float t0)
        {
            bool returnValue = false;

            //set new low edge nearest distance (has to be a float), with default value 2.00f
            t0 = 2.0f;
            position = Vector.Zero;
            slidingPlaneNormal = Vector.Zero;

            //fetch the octree and do intersection check with box
            Octree octree = mesh.Octree;

            //retrieve the indices for the triangles that intersect with the box
            int[] trianglesToCheck = octree.GetTrianglesIntersectBox(sphere.GetMovingBoundingBox());

            //loop over all triangles
            for (int i = 0; i < trianglesToCheck.Length; i++)
            {
                Vector collisionPosition1;
                Vector slidingPlaneNormalIntersect1;
                float localResult;

                Triangle triangle = octree.GetTriangle(trianglesToCheck[i]);
                // Each triangle fetched from the octree takes the mesh movement before it is
                // tested.
                triangle.Movement = mesh.Movement;

                if (Intersect(sphere, triangle, out collisionPosition1, out slidingPlaneNormalIntersect1, out localResult) && localResult < t0)
                {
                    position = collisionPosition1;
                    slidingPlaneNormal = slidingPlaneNormalIntersect1;
                    t0 = localResult;
                    returnValue = true;
                }
            }

            return returnValue;
        }

        public static bool Intersect(Ray ray, Plane plane, out Vector position, out Vector normal)
        {
            if (!ray.Direction.IsNormalized)
            {
                ray.Direction.Normalize();
            }

            position = Vector.Zero;
            normal = plane.Normal;

            float denominator = Vector.Dot(ray.Direction, plane.Normal);
            
            //epsilon precision check
            if (Math.Abs(denominator) < 0.0001f)
            {
                return false;
            }
            
            float numerator = Vector.Dot(plane.Normal, ray.Position) + plane.D;
            // The plane satisfies n·x + D = 0. Example: n = (0,0,1), D = -5, ray from the origin
            // along +z gives distance 5 and position (0,0,5).
            float distance = -numerator / denominator;

            // Hits behind the ray origin are rejected.
            if (distance >= 0)
            {
                position = ray.Position + ray.Direction * distance;
                return true;
            }

            return false;
        }


        /// <summary>
        /// This uses the current Position rather than the movement, and t0 receives the signed
        /// distance rather than a time. Example: normal (0,1,0), D = 0, center y = 0.5, radius 1
        /// gives position y = 0 and t0 = 0.5.
        /// </summary>
        public static bool Intersect(Sphere sphere, Plane plane, out Vector position, out Vector slidingPlaneNormal, out float t0)
        {
            position = Vector.Zero;
            slidingPlaneNormal = Vector.Zero;
            t0 = 0;

            float distance = Vector.Dot(plane.Normal, sphere.Position) + plane.D;

            // A negative distance also passes, so a sphere entirely behind the plane counts as
            // touching it.
            if(distance <= sphere.Radius)
            {
                position = sphere.Position - plane.Normal * distance;
                slidingPlaneNormal = plane.Normal;
                t0 = distance;

                return true;
            }
            return false;
        }

        //returns contact position and the normal
        public static bool Intersect(Ray ray, Sphere sphere, out Vector position, out Vector normal)
        {
            position = Vector.Zero;
            normal = Vector.UnitZ;

            //we are going to work with directions and not endpoints, so direction of the ray..
            Vector direction = ray.Direction;

            //and the vector between the positions of the ray and the circle
            Vector toCenter = ray.Position - sphere.Position;

            //sqr radius
            float sqrRadius = sphere.Radius * sphere.Radius;

            //squared length of the direction
            float sqrDistance = direction.LengthSquared;

            //out default
            float distance = float.MaxValue;

            //if the direction has no length, there is no hit
            if (sqrDistance < NoMovementEpsilon)
            {
                distance = 0.0f;
                return false;
            }

            //calculate dot (that is why it is interesting to use direction and not end points)
            float dot = Vector.Dot(toCenter, direction);

            //sqr length of to center
            float sqrLength = toCenter.LengthSquared;

            //calculate discriminant
            float discriminant = dot * dot - sqrDistance * (sqrLength - sqrRadius);

            //if negative, no hit
            if (discriminant < 0)
            {
                return false;
            }

            float sqrt = (float)Math.Sqrt(discriminant);

            //solve equation for t
            float d0 = (-dot - sqrt) / sqrDistance;
            float d1 = (-dot + sqrt) / sqrDistance;

            //if smallest is larger than one, return false
            if (d0 > 1 || d1 < 0)
            {
                return false;
            }

            //get the distance we moved
            distance = MathHelper.Max(d0, 0.0f);

            //get the position out of it by multiplying the delta to the direction
            //add in the from position
            position = ray.Position + ray.Direction * distance;

            //and the normal is the distance to the middle..
            normal = position - sphere.Position;

            //need it normalized..
            normal.Normalize();

            return true;
        }

        public static bool Intersect(Sphere sphere, Sphere otherSphere, out Vector position, out Vector slidingPlaneNormal, out float t0)
        {
            position = Vector.Zero;
            slidingPlaneNormal = Vector.Zero;
            t0 = 2.0f;

            float initialDistance = (sphere.LastPosition - otherSphere.LastPosition).Length;

            // Spheres that already overlap at the start report no collision.
            if (initialDistance < sphere.Radius + otherSphere.Radius)
            {
                return false;
            }

            Vector movementSpeed = sphere.Movement;

            float a = movementSpeed.LengthSquared;
            float b = 2 * Vector.Dot(movementSpeed, (sphere.LastPosition - otherSphere.LastPosition));
            // Expands to |p1 - p2|^2 - (r1 + r2)^2, so a root is the time when the centers are
            // exactly r1 + r2 apart. Only the first sphere moves; the other stays at its
            // LastPosition.
            float c = sphere.LastPosition.LengthSquared + otherSphere.LastPosition.LengthSquared - 2 * Vector.Dot(sphere.LastPosition, otherSphere.LastPosition) - 2 * sphere.Radius * otherSphere.Radius - sphere.Radius * sphere.Radius - otherSphere.Radius * otherSphere.Radius;

            float tPlaceholder;
            // Without a root t0 stays at 2 and the range check below fails. Example: radii 1 and
            // 1, distance 4, movement 4 towards the other sphere gives a = 16, b = -32, c = 12 and
            // t0 = 0.5.
            if (GetLowestRoot(a, b, c, t0, out tPlaceholder))
            {
                t0 = tPlaceholder;
            }

            if (t0 >= 0.0f && t0 <= 1.0f)
            {
                //calculate center of sphere at t0
                Vector center = sphere.LastPosition + t0 * movementSpeed;

                //calculate the sliding plane
                slidingPlaneNormal = center - otherSphere.LastPosition;
                slidingPlaneNormal.Normalize();
                position = center - sphere.Radius * slidingPlaneNormal;
                return true;
            }

            return false;
        }
    }
}
