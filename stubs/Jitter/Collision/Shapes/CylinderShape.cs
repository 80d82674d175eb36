// Stands in for the Jitter Physics 1 library: a cylinder along the local Y axis, handed on to Jitter2's.
using System.Collections.Generic;

namespace Jitter.Collision.Shapes
{
	public class CylinderShape : Shape
	{
		private readonly float height;
		private readonly float radius;

		public CylinderShape(float height, float radius)
		{
			this.height = height;
			this.radius = radius;
		}

		internal override IEnumerable<Jitter2.Collision.Shapes.RigidBodyShape> CreateShapes()
		{
			yield return new Jitter2.Collision.Shapes.CylinderShape(height, radius);
		}
	}
}
