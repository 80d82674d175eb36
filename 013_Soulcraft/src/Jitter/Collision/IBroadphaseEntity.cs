/*
 * Exposes an entity's JBBox bounds and whether it is static or inactive.
 */
using Jitter.LinearMath;

namespace Jitter.Collision
{
    public interface IBroadphaseEntity
    {
        JBBox BoundingBox { get; }

        bool IsStaticOrInactive { get; }
    }
}
