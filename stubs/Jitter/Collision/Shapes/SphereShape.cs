// Stands in for the Jitter Physics 1 library: a sphere, handed on to Jitter2's.
using System.Collections.Generic;

namespace Jitter.Collision.Shapes
{
	public class SphereShape : Shape
	{
		private readonly float radius;

		public SphereShape(float radius)
		{
			this.radius = radius;
		}

		internal override IEnumerable<Jitter2.Collision.Shapes.RigidBodyShape> CreateShapes()
		{
			yield return new Jitter2.Collision.Shapes.SphereShape(radius);
		}
	}
}
