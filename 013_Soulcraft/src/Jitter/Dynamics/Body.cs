/*
 * Minimal body contract: a readable and writable JVector Position.
 */
using Jitter.LinearMath;

namespace Jitter.Dynamics
{
    public interface Body
    {
        JVector Position { get; set; }
    }
}
