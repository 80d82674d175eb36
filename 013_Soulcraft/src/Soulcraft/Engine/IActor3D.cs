using Delta.Rendering;
using Delta.Utilities.Datatypes;

namespace Soulcraft.Engine
{
    /// <summary>
    /// Extends the IPosition interface with orientation and scale.
    /// </summary>
    public interface IActor3D : IPositionDirection
    {
        /// <summary>
        /// Orientation and scale complete position and direction from the base interface into a
        /// full transform.
        /// </summary>
        Vector Orientation { get; set; }
        Vector Scale { get; set; }
    }
}
