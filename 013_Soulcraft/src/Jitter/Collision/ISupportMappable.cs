/*
 * Support mapping gives the farthest shape point along a direction, plus a center point.
 */
using Jitter.LinearMath;

namespace Jitter.Collision
{
    public interface ISupportMappable
    {
        void SupportMapping(ref JVector direction, out JVector result);

        void SupportCenter(out JVector center);
    }
}
