// Stands in for the Jitter Physics 1 library: a body's surface values, written through to its Jitter2 body.
namespace Jitter.Dynamics
{
	public class Material
	{
		private readonly RigidBody owner;
		private float restitution;
		private float kineticFriction = 0.2f;

		internal Material(RigidBody owner)
		{
			this.owner = owner;
		}

		public float Restitution
		{
			get { return restitution; }
			set
			{
				restitution = value;
				owner.ApplyMaterial();
			}
		}

		/// <summary>
		/// Jitter2 resolves contacts with this one friction coefficient.
		/// </summary>
		public float KineticFriction
		{
			get { return kineticFriction; }
			set
			{
				kineticFriction = value;
				owner.ApplyMaterial();
			}
		}

		public float StaticFriction { get; set; }
	}
}
