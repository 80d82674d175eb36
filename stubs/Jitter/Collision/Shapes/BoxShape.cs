// Stands in for the Jitter Physics 1 library: a box of full extents along X, Y and Z, handed on to Jitter2's.
using System.Collections.Generic;

namespace Jitter.Collision.Shapes
{
	public class BoxShape : Shape
	{
		private readonly float length;
		private readonly float height;
		private readonly float width;

		public BoxShape(float length, float height, float width)
		{
			this.length = length;
			this.height = height;
			this.width = width;
		}

		internal override IEnumerable<Jitter2.Collision.Shapes.RigidBodyShape> CreateShapes()
		{
			yield return new Jitter2.Collision.Shapes.BoxShape(length, height, width);
		}
	}
}
