/*
 * Holds a settable position and direction vector so plain values can be passed wherever
 * IPositionDirection, IPosition or IDirection is expected.
 */
using BralaVan;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Soulcraft.Engine
{
    public class PositionDirectionWrapper : IPositionDirection, IPosition, IDirection
    {
        public Vector Position { get; set; }
        public Vector Direction { get; set; }

        public PositionDirectionWrapper(Vector position, Vector direction)
        {
            this.Position = position;
            this.Direction = direction;
        }
    }
}
