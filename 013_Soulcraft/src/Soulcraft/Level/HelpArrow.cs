
/*
 * Holds the position and colored 2D material of one help arrow; both can still be changed after
 * construction.
 */
using Delta;
using Delta.Rendering.Basics.Materials;
using Delta.Utilities.Datatypes;

namespace Soulcraft.Level
{
    public class HelpArrow
    {
        public Vector Position { get; set; }
        public Material2DColored ArrowMaterial { get; set; }

        public HelpArrow(Vector position, Material2DColored arrowMaterial)
        {
            Position = position;
            ArrowMaterial = arrowMaterial;
        }
    }
}
