/*
 * A movable, active sphere in the physics world. The sphere primitive is added to the body before
 * the body is enabled, and Radius, bounding box, ray tests and debug drawing all go to that
 * sphere.
 */
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using WelveVio.Collision;
using WelveVio.Geometry.Primitives;

namespace Soulcraft.Physic
{
    public class PhysicSphere : PhysicObject
    {
        private Sphere sphere;

        public float Radius
        {
            get { return sphere.Radius; }
            set { sphere.Radius = value; }
        }

        public PhysicSphere(float setRadius, Vector setPosition)
        {
            // Unlike PhysicMesh, this constructor never sets Position; the position is given only
            // to the sphere primitive.
            sphere = new Sphere(setPosition, setRadius);
            body.AddPrimitive(sphere);
            body.Enable();

            IsActive = true;
            IsStatic = false;
        }

        public override BoundingBox GetBoundingBox()
        {
            return sphere.GetBoundingBox();
        }


        public override bool Intersect(Ray ray, out Vector position, out Vector normal)
        {
            return CollisionCheck.Intersect(ray, sphere, out position, out normal);
        }

        public override void DrawDebug(Color color)
        {
            sphere.Draw(color);
        }
    }
}
