/*
 * Exposes a readable and writable Vector position on any implementing object.
 */
using Delta.Utilities.Datatypes;

namespace Soulcraft.Engine
{
    public interface IPosition
    {
        Vector Position { get; set; }
    }
}
