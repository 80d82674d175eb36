// Stands in for the Jitter Physics 1 library: a capsule along the local Y axis, handed on to Jitter2's.
using System.Collections.Generic;

namespace Jitter.Collision.Shapes
{
	public class CapsuleShape : Shape
	{
		private readonly float length;
		private readonly float radius;

		/// <summary>
		/// Length is the straight part between the two half spheres.
		/// </summary>
		public CapsuleShape(float length, float radius)
		{
			this.length = length;
			this.radius = radius;
		}

		internal override IEnumerable<Jitter2.Collision.Shapes.RigidBodyShape> CreateShapes()
		{
			yield return new Jitter2.Collision.Shapes.CapsuleShape(radius, length);
		}
	}
}
