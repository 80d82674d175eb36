// Stands in for the Jitter Physics 1 library: a triangle mesh, one Jitter2 triangle shape per triangle.
using System.Collections.Generic;

namespace Jitter.Collision.Shapes
{
	public class TriangleMeshShape : Shape
	{
		private readonly Octree octree;

		public TriangleMeshShape(Octree octree)
		{
			this.octree = octree;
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
