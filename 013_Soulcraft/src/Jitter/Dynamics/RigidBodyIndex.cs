/*
 * Selects the first (0) or second (1) rigid body of a pair.
 */
namespace Jitter.Dynamics
{
    public enum RigidBodyIndex
    {
        RigidBody1 = 0,
        RigidBody2 = 1
    }
}
