// Stands in for the Jitter Physics 1 library: collision queries, handed on to the Jitter2 world's dynamic tree.
using Jitter.Dynamics;
using Jitter.LinearMath;

namespace Jitter.Collision
{
	public abstract class CollisionSystem
	{
		internal Jitter2.World World;

		/// <summary>
		/// Finds the nearest body hit by the ray; the hit point is rayOrigin + fraction *
		/// rayDirection. A callback that returns false skips that hit.
		/// </summary>
		public bool Raycast(JVector rayOrigin, JVector rayDirection, RaycastCallback raycast,
			out RigidBody body, out JVector normal, out float fraction)
		{
			Jitter2.Collision.DynamicTree.RayCastFilterPost filter = null;
			if (raycast != null)
				filter = result => raycast(Owner(result.Entity), JVector.From(result.Normal), result.Lambda);

			bool hit = World.DynamicTree.RayCast(rayOrigin.ToJitter2(), rayDirection.ToJitter2(), null, filter,
				out Jitter2.Collision.IDynamicTreeProxy proxy, out Jitter2.LinearMath.JVector hitNormal, out fraction);
			body = hit ? Owner(proxy) : null;
			normal = JVector.From(hitNormal);
			return hit;
		}

		private static RigidBody Owner(Jitter2.Collision.IDynamicTreeProxy proxy)
		{
			return (proxy as Jitter2.Collision.Shapes.RigidBodyShape)?.RigidBody.Tag as RigidBody;
		}
	}
}
