using Delta.Utilities.Datatypes;
using Delta.Utilities.Datatypes.Collisions;

namespace Soulcraft.Engine
{
    /// <summary>
    /// Provides a default interface for an object that can be picked.
    /// </summary>
    public interface IPickable : IPosition
    {
        /// <summary>
        /// Gets the bounding box of this picking object.
        /// </summary>
        BoundingBox PickingBox { get; }

        /// <summary>
        /// Calls the delegate for each pickable this object contains; the bool result comes from
        /// the delegate calls.
        /// </summary>
        bool ForEachPickable(PickableDelegate pickableDelegate);
    }

    /// <summary>
    /// Represents the delegate used in IPickable ForEachPickable.
    /// </summary>
    /// <param name="pickable">The pickable.</param>
    /// <returns></returns>
    public delegate bool PickableDelegate(IPickable pickable);
}
