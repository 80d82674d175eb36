// Stands in for the Jitter Physics 1 library: a constraint between two bodies, made as a Jitter2 constraint when added to a world.
namespace Jitter.Dynamics.Constraints
{
	public abstract class Constraint
	{
		internal Jitter2.Dynamics.Constraints.Constraint Jitter2Constraint;

		internal abstract void AddTo(Jitter2.World world);
	}
}
