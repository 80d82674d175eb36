// Stands in for the Jitter Physics 1 library: a height field over the local X/Z plane, as a Jitter2 triangle mesh.
using System.Collections.Generic;
using Jitter.LinearMath;

namespace Jitter.Collision.Shapes
{
	public class TerrainShape : Shape
	{
		private readonly Octree octree;

		/// <summary>
		/// heights[x, z] is the Y of the grid point at (x * scaleX, z * scaleZ); each grid cell
		/// becomes two triangles facing up.
		/// </summary>
		public TerrainShape(float[,] heights, float scaleX, float scaleZ)
		{
			int sizeX = heights.GetLength(0);
			int sizeZ = heights.GetLength(1);
			var points = new List<JVector>();
			var triangles = new List<TriangleVertexIndices>();
			for (int x = 0; x < sizeX; x++)
				for (int z = 0; z < sizeZ; z++)
					points.Add(new JVector(x * scaleX, heights[x, z], z * scaleZ));

			for (int x = 0; x < sizeX - 1; x++)
				for (int z = 0; z < sizeZ - 1; z++)
				{
					int index = x * sizeZ + z;
					triangles.Add(new TriangleVertexIndices(index, index + sizeZ, index + 1));
					triangles.Add(new TriangleVertexIndices(index + 1, index + sizeZ, index + sizeZ + 1));
				}

			octree = new Octree(points, triangles);
		}

		internal override bool HasVolume
		{
			get { return false; }
		}

		internal override IEnumerable<Jitter2.Collision.Shapes.RigidBodyShape> CreateShapes()
		{
			return Jitter2.Collision.Shapes.TriangleShape.CreateAllShapes(octree.Mesh);
		}
	}
}
