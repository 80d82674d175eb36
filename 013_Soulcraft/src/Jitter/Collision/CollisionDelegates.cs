/*
 * Jitter callback signatures: bool filters for body pairs that passed broadphase or narrowphase,
 * and a raycast hit callback with normal and fraction.
 */
using Jitter.Dynamics;
using Jitter.LinearMath;

namespace Jitter.Collision
{
    public delegate bool PassedBroadphaseHandler(IBroadphaseEntity entity1, IBroadphaseEntity entity2);

    /// <summary>
    /// point and normal are passed by ref, so a handler can change the values the caller sees.
    /// </summary>
    public delegate bool PassedNarrowphaseHandler(RigidBody body1, RigidBody body2, ref JVector point,
        ref JVector normal, float penetration);

    public delegate bool RaycastCallback(RigidBody body, JVector normal, float fraction);
}
