// Stands in for the Jitter Physics 1 library: a cone along the local Y axis, handed on to Jitter2's.
using System.Collections.Generic;

namespace Jitter.Collision.Shapes
{
	public class ConeShape : Shape
	{
		private readonly float height;
		private readonly float radius;

		public ConeShape(float height, float radius)
		{
			this.height = height;
			this.radius = radius;
		}

		internal override IEnumerable<Jitter2.Collision.Shapes.RigidBodyShape> CreateShapes()
		{
			yield return new Jitter2.Collision.Shapes.ConeShape(radius, height);
		}
	}
}
