/*
 * Converts a rendering mesh into collision geometry for the Jitter physics library. The
 * out-parameter CreateFrom transforms each used vertex position by the local-space matrix and
 * regroups the flat index buffer into triangles, optionally reversing their winding. The
 * shape-returning overload calls it, then builds an octree over the result and wraps that in a
 * triangle mesh shape.
 */
using System;
using System.Collections.Generic;
using Delta.Rendering.Models;
using Delta.Utilities.Datatypes;
using JCollision = global::Jitter.Collision;
using JMath = global::Jitter.LinearMath;
using JShapes = global::Jitter.Collision.Shapes;

namespace Delta.PhysicsEngine.Jitter
{
    public static class Helpers
    {
        public static void CreateFrom(Mesh mesh, Matrix localSpaceMatrix, bool invertTriangles, out List<JMath.JVector> vertices, out List<JCollision.TriangleVertexIndices> indices)
        {
            vertices = new List<JMath.JVector>();
            indices = new List<JCollision.TriangleVertexIndices>();

            Matrix transformMatrix = localSpaceMatrix;
            Vector transformedPosition;

            // Only NumberOfUsedVertices positions are converted, and each keeps its position in
            // the list, so the mesh's index buffer still addresses the same vertices.
            for (int i = 0; i < mesh.Geometry.Data.NumberOfUsedVertices; i++)
            {
                transformedPosition = Vector.Transform(mesh.Geometry.Data.GetPosition(i), transformMatrix);
                vertices.Add(JitterDatatypesMapping.Convert(transformedPosition));
            }

            ushort[] triangles = mesh.Geometry.Data.Indices;
            // Swapping the first and last index reverses winding, e.g. indices (0,1,2) become
            // (2,1,0), which flips the side the triangle faces.
            if (invertTriangles)
            {
                for (int i = 0; i < triangles.Length; i += 3)
                    indices.Add(new JCollision.TriangleVertexIndices(triangles[i + 2], triangles[i + 1], triangles[i]));
            }
            else
            {
                for (int i = 0; i < triangles.Length; i += 3)
                    indices.Add(new JCollision.TriangleVertexIndices(triangles[i], triangles[i + 1], triangles[i + 2]));
            }
        }

        public static JShapes.TriangleMeshShape CreateFrom(Mesh mesh, Matrix localSpaceMatrix, bool invertTriangles)
        {
            List<JMath.JVector> vertices;
            List<JCollision.TriangleVertexIndices> indices;
            CreateFrom(mesh, localSpaceMatrix, invertTriangles, out vertices, out indices);

            // The octree is built over the transformed vertices and regrouped triangles, and the
            // returned shape wraps it.
            JCollision.Octree octree = new JCollision.Octree(vertices, indices);
            return new JCollision.Shapes.TriangleMeshShape(octree);
        }
    }
}
