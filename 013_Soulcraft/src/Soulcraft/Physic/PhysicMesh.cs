/*
 * Makes a triangle mesh into a static physics object. The mesh is either built from a render mesh
 * or passed in ready-made, and it is added to the inherited body before the body is enabled.
 * Bounding box, ray hits and debug drawing are all passed on to that mesh.
 */
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;
using WelveVio.Collision;
using WelveVio.Geometry.Primitives;

namespace Soulcraft.Physic
{
    public class PhysicMesh : PhysicObject
    {
        protected TriangleMesh triangleMesh;

        public PhysicMesh(Mesh deltaMesh, Vector setPosition)
        {
            triangleMesh = new TriangleMesh(setPosition);
            triangleMesh.CreateMesh(deltaMesh);
            body.AddPrimitive(triangleMesh);
            body.Enable();

            // Position writes straight to the body, so the body starts where the mesh was built.
            Position = setPosition;
            IsStatic = true;
        }

        public PhysicMesh(TriangleMesh setTriangleMesh)
        {
            triangleMesh = setTriangleMesh;
            body.AddPrimitive(triangleMesh);
            body.Enable();

            // The body takes over the position that the given mesh already has.
            Position = setTriangleMesh.Position;
            IsStatic = true;
        }

        public override BoundingBox GetBoundingBox()
        {
            return triangleMesh.GetBoundingBox();
        }

        public override bool Intersect(Ray ray, out Vector position, out Vector normal)
        {
            return CollisionCheck.Intersect(ray, triangleMesh, out position, out normal);
        }

        public override void DrawDebug(Color color)
        {
            triangleMesh.Draw(color);
        }
    }
}
