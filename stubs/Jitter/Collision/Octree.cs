// Stands in for the Jitter Physics 1 library: triangle mesh data, handed on to a Jitter2 triangle mesh.
using System.Collections.Generic;
using Jitter.LinearMath;

namespace Jitter.Collision
{
	public class Octree
	{
		internal readonly Jitter2.Collision.Shapes.TriangleMesh Mesh;

		/// <summary>
		/// A triangle faces the side from which its corners run clockwise; Jitter2's face the
		/// other side, so each is handed on reversed. Degenerate triangles are skipped.
		/// </summary>
		public Octree(List<JVector> points, List<TriangleVertexIndices> triangles)
		{
			var vertices = new Jitter2.LinearMath.JVector[points.Count];
			for (int i = 0; i < vertices.Length; i++)
				vertices[i] = points[i].ToJitter2();

			var indices = new int[triangles.Count * 3];
			for (int i = 0; i < triangles.Count; i++)
			{
				indices[i * 3] = triangles[i].I0;
				indices[i * 3 + 1] = triangles[i].I2;
				indices[i * 3 + 2] = triangles[i].I1;
			}

			Mesh = new Jitter2.Collision.Shapes.TriangleMesh(vertices, indices, true);
		}
	}
}
