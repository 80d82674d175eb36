using Delta.Utilities.Datatypes;

namespace Soulcraft.Engine
{
    /// <summary>
    /// Provides a default interface for an object with direction.
    /// </summary>
    public interface IDirection
    {
        /// <summary>
        /// Direction the object faces or moves; settable, so callers may change it directly.
        /// </summary>
        Vector Direction { get; set; }
    }
}
