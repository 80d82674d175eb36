// Stands in for the Jitter Physics 1 library: a collision shape, built anew as Jitter2 shapes for each body that uses it.
using System.Collections.Generic;

namespace Jitter.Collision.Shapes
{
	public abstract class Shape
	{
		internal abstract IEnumerable<Jitter2.Collision.Shapes.RigidBodyShape> CreateShapes();

		/// <summary>
		/// Triangles have no volume, so a body made of them keeps the mass it has.
		/// </summary>
		internal virtual bool HasVolume
		{
			get { return true; }
		}
	}
}
