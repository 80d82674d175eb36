/*
 * Per-timestep preparation and iteration hooks for a constraint that links Body1 and Body2.
 */
namespace Jitter.Dynamics.Constraints
{
    public interface IConstraint
    {
        void PrepareForIteration(float timestep);

        void Iterate();

        RigidBody Body1 { get; }

        RigidBody Body2 { get; }
    }
}
