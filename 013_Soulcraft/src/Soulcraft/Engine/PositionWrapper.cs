/*
 * Holds a settable position vector so a plain Vector can be passed wherever an IPosition is
 * expected.
 */
using BralaVan;
using Delta.Rendering.Enums;
using Delta.Utilities.Datatypes;
using Delta.Utilities.Helpers;

namespace Soulcraft.Engine
{
    public class PositionWrapper : IPosition
    {
        public Vector Position { get; set; }

        public PositionWrapper(Vector position)
        {
            this.Position = position;
        }
    }
}
